/*
 * Stores the skin catalogue in one asset. Each entry pairs a name, image and game prefab with a
 * cost and purchased, selected and sale-banner flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObroVik
{
    [Serializable]
    public class ScriptableSkin
    {
        public string skinName;
        public Sprite skinImage;
        public GameObject gamePrefab;
        public int cost;
        public bool isPurchased;
        public bool isSelected;
        public bool showSaleBanner;
    }
    
    [CreateAssetMenu(fileName = "SkinsData", menuName = "ObroVik/Skins Data")]
    public class ScriptableSkins : ScriptableObject
    {
        [SerializeField] public List<ScriptableSkin> skins;
    }
}
