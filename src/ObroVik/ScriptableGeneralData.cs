/*
 * Holds tuning numbers for play, revive, boosts, rewards and background switching in one asset.
 * Code can overwrite these numbers at runtime through reflection. CopyFrom clones every public
 * field from another instance, and SetField changes one field chosen by its name.
 */
using System.Reflection;
using UnityEngine;

namespace ObroVik
{
    [CreateAssetMenu(fileName = "General/GeneralParams", menuName = "FlipSide/General Data", order = 1)]
    public class ScriptableGeneralData : ScriptableObject
    {
        public bool invincibleMode;

        [Header("Play Manager Stuff")]
        public float normalGameSpeed = 1;
        public float maxHealth = 100;
        public int reviveCounterSeconds = 10;
        public int reviveMinScoreRequirement = 10;
        public float reviveBestScorePercentageRequirement = 0.4f;
        public int enemyDelayAfterRevive = 3;
        public int boostCostMagnet = 100;
        public int boostCostExtraLife = 100;
        public int boostCostDoubleCoin= 100;
        public float boostMagnetScaleMultiplier = 2;
        public float spinnerSizeFactor = 1f;
        public float gameSpeed = 1f;
        public float spinnerSizeInMenu = 2.5f;
        public float spinnerResizeTime = 0.5f;
        public float healthCameraEffectRatio = 0.1f;
        public float tutorialShowTime = 1.5f;
        public float spinnerLoseHealthAmount = 2f;

        [Header("Rewards")]
        public float rewardSteadyTime = 3;
        public float rewardBlinkTime = 3;
        public float rewardMoveTime = 1;
        public int rewardBlinkFrames = 10;
        public int rewardBlinkOffFrames = 5;
        public float rewardMinMove = 10;
        public float rewardMaxMove = 30;
        public float rewardMagnetizedMoveTime = 10;
        public float rewardCollectAnimationTime = 0.5f;

        [Header("UX Stuff")]
        public float bgSwitchTime = 2;

        /// <summary>
        /// Reads and writes each public field that GetFields finds on this object's runtime type,
        /// so a field added later is copied with no change here. Private fields and properties are
        /// not copied. If otherData lacks a field of this runtime type, GetValue throws.
        /// </summary>
        public void CopyFrom(ScriptableGeneralData otherData)
        {
            foreach (FieldInfo field in GetType().GetFields())
            {
                field.SetValue(this, field.GetValue(otherData));
            }
        }
        
        /// <summary>
        /// Compares names exactly and case-sensitively. An unknown name changes nothing. A value
        /// whose type does not fit the field makes FieldInfo.SetValue throw.
        /// </summary>
        public void SetField(string name, object value)
        {
            foreach (FieldInfo field in GetType().GetFields())
            {
                if (field.Name == name)
                {
                    field.SetValue(this, value);
                }
            }
        }
    }
}
