/*
 * Tints an enemy's renderers with the shared TTHudManager.enemyColor on Start. SetParts fills the
 * renderer list by finding named child objects anywhere below the enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using ObroVik;

namespace RenvoBex
{
	public class EnemySkinTone : MonoBehaviour
	{
		public List<Renderer> parts = new List<Renderer> ();

		private void Start()
		{
			foreach (var p in parts) {
				// Reading Renderer.material gives each renderer its own material instance, so the
				// tint affects only this enemy.
				p.material.color = TTHudManager.enemyColor;
			}
		}

		public void SetParts()
		{
			// Every listed child must exist below this transform, because a null lookup fails at
			// GetComponent.
			parts.Add (FindDeepChild(transform, "enemy_0020_body").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0017_eyeshade").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0010_openblink2").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0009_openblink1").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0008_eyebrowDown").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0018_brow-down-Shade").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0006_body-spark").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "enemy_0003_hand-holding").GetComponent<Renderer>());
			parts.Add (FindDeepChild(transform, "blur").GetComponent<Renderer>());
		}

		public static Transform FindDeepChild(Transform aParent, string aName)
		{
			// Depth-first search: it checks direct children by name first, then recurses into each
			// child in order, and returns the first match or null.
			var result = aParent.Find(aName);
			if (result != null)
				return result;
			foreach(Transform child in aParent)
			{
				result = FindDeepChild(child, aName);
				if (result != null)
					return result;
			}
			return null;
		}
	}
}
