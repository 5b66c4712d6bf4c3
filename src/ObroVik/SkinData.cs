/*
 * Holds one skin's display and shop state as plain fields, copied from a ScriptableSkin asset when
 * constructed.
 */
using UnityEngine;
using ObroVik;
using UnityEngine.SceneManagement;

namespace ObroVik
{
    public class SkinData
    {
        public string skinName;
        public Sprite skinImage;
        public GameObject skinPrefab;
        public int cost;
        public bool isPurchased;
        public bool isSelected;
        public bool showSaleBanner;

        /// <summary>
        /// Copies each value once, so later changes to the ScriptableSkin asset do not reach this
        /// object, and changes here do not reach the asset.
        /// </summary>
        public SkinData(ScriptableSkin skin)
        {
            skinName = skin.skinName;
            skinImage = skin.skinImage;
            skinPrefab = skin.gamePrefab;
            cost = skin.cost;
            isPurchased = skin.isPurchased;
            isSelected = skin.isSelected;
            showSaleBanner = skin.showSaleBanner;
        }
    }
}
