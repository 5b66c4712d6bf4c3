/*
 * Keeps the player's health, the arena bounds and three purchasable boosts, and shares them with
 * the other components through public fields and a static health event. Each write to Health
 * raises OnHealthUpdated with the old and new values. Awake loads the boost flags from
 * TTPlayerPrefs and derives the arena edges and spinner radius that other code clamps against. A
 * purchase pays the cost, then sets both the stored and the in-memory flag. OnRunExit clears every
 * flag, so a bought boost lasts until the run is exited or, for the extra life, until UseExtraLife
 * consumes it.
 */
using System;
using UnityEngine;

namespace ObroVik
{
	public class PlayerState : TTBehaviour
	{
		/// <summary>
		/// Static, so every PlayerState shares one invocation list. The empty lambda lets it be
		/// raised before anything subscribes.
		/// </summary>
		public static event Action<float, float> OnHealthUpdated = (float oldHealth, float newHealth) => { };

		public float spinnerRadius;

		private float health;

		/// <summary>
		/// The setter raises OnHealthUpdated on every assignment, even when the value is unchanged.
		/// Code that writes the private field directly skips the event.
		/// </summary>
		public float Health
		{
			get
			{
				return health;
			}
			set
			{
				float oldHealth = health;
				health = value;
				OnHealthUpdated(oldHealth, health);
			}
		}

		public GameObject spinner;
		public RectTransform arena;
		public bool isMagnetBoostActive;
		public bool isExtraLifeBoostActive;
		public bool isDoubleCoinBoostActive;

		/// <summary>
		/// True while at least one of the three boosts is active.
		/// </summary>
		public bool isBoostActive
		{
			get
			{
				return isMagnetBoostActive || isExtraLifeBoostActive || isDoubleCoinBoostActive;
			}
		}

		/// <summary>
		/// World-space arena edges, set in Awake from the arena's centre and scale. For example, an
		/// arena at x = 2 with localScale.x = 10 gives minX = -3 and maxX = 7.
		/// </summary>
		public float minX, maxX, minY, maxY;

		public bool isLosingHealth;

		private void AddListeners()
		{
		}

		private void RemoveListeners()
		{
		}

		/// <summary>
		/// Does nothing once health is zero. Health is clamped at zero: with health 3 and amount 5
		/// it becomes 0, while LoseEnergy still reports 5. The int cast truncates, so 2.7 is
		/// reported as 2. StopRotating is sent only on the call that reaches zero, because later
		/// calls fail the health &gt; 0 test.
		/// </summary>
		public void DescreaseHealth(float amount)
		{
			if (health > 0)
			{
				if (TTUserSettings.VibratesOn) Handheld.Vibrate();
				Health = Mathf.Max(health - amount, 0);
				statisticsManager.ReportEvent("LoseEnergy", (int)amount);
				if (Health == 0)
				{
					statisticsManager.ReportEvent("StopRotating", 1);
				}
			}
		}

		/// <summary>
		/// Compares the health fraction with a threshold. With maxHealth 100 and
		/// healthCameraEffectRatio 0.25, health 25 gives 0.25 &lt;= 0.25, which is true.
		/// </summary>
		public bool IsLowHealth()
		{
			return (health / dataHolder.currentGeneralData.maxHealth <= dataHolder.currentGeneralData.healthCameraEffectRatio);
		}

		/// <summary>
		/// The boost flags come from stored prefs, so a boost bought earlier is active again when
		/// the component wakes. The arena and spinner must be assigned, and the spinner needs a
		/// child named "Collider".
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			isMagnetBoostActive = TTPlayerPrefs.GetBool("MagnetBoostActive", false);
			isExtraLifeBoostActive = TTPlayerPrefs.GetBool("ExtraLifeBoostActive", false);
			isDoubleCoinBoostActive = TTPlayerPrefs.GetBool("DoubleCoinBoostActive", false);

			minX = arena.position.x + arena.localScale.x * -0.5f;
			maxX = arena.position.x + arena.localScale.x * 0.5f;
			minY = arena.position.y + arena.localScale.y * -0.5f;
			maxY = arena.position.y + arena.localScale.y * 0.5f;
			// The radius is half the Collider child's x scale.
			spinnerRadius = spinner.transform.Find("Collider").localScale.x * 0.5f;
		}

		public void PurchaseMagnet()
		{
			PayCurrency(dataHolder.currentGeneralData.boostCostMagnet);
			TTPlayerPrefs.SetBool("MagnetBoostActive", true);
			isMagnetBoostActive = true;
		}

		public void PurchaseExtraLife()
		{
			PayCurrency(dataHolder.currentGeneralData.boostCostExtraLife);
			TTPlayerPrefs.SetBool("ExtraLifeBoostActive", true);
			isExtraLifeBoostActive = true;
		}

		public void PurchaseDoubleCoins()
		{
			PayCurrency(dataHolder.currentGeneralData.boostCostDoubleCoin);
			TTPlayerPrefs.SetBool("DoubleCoinBoostActive", true);
			isDoubleCoinBoostActive = true;
		}

		/// <summary>
		/// Assigning through Health fires OnHealthUpdated. Clearing the stored and in-memory flags
		/// makes the extra life usable once.
		/// </summary>
		public void UseExtraLife()
		{
			Health = dataHolder.currentGeneralData.maxHealth;
			TTPlayerPrefs.SetBool("ExtraLifeBoostActive", false);
			isExtraLifeBoostActive = false;
		}

		public override void OnRunEnter()
		{
			isLosingHealth = false;
		}

		public override void OnRunStart()
		{
			isLosingHealth = false;
		}

		public override void OnRunPause()
		{
		}

		public override void OnRunResume()
		{
		}

		public override void OnRunEnd()
		{
			isLosingHealth = false;
		}

		public override void OnRunLose()
		{
		}

		public override void OnRunContinue()
		{
			isLosingHealth = false;
		}

		/// <summary>
		/// Only the stored flags of active boosts are rewritten. All three fields are then reset
		/// regardless.
		/// </summary>
		public override void OnRunExit()
		{
			if (isMagnetBoostActive)
			{
				TTPlayerPrefs.SetBool("MagnetBoostActive", false);
			}
			if (isExtraLifeBoostActive)
			{
				TTPlayerPrefs.SetBool("ExtraLifeBoostActive", false);
			}
			if (isDoubleCoinBoostActive)
			{
				TTPlayerPrefs.SetBool("DoubleCoinBoostActive", false);
			}
			isMagnetBoostActive = false;
			isExtraLifeBoostActive = false;
			isDoubleCoinBoostActive = false;
		}

		public override void OnRunStartSwitchLevel()
		{
		}

		public override void OnRunEndSwitchLevel()
		{
		}
	}
}
