/*
 * Runs the skin menu. In Awake it creates a SkinData and a menu item for each configured skin, and
 * restores each purchase flag and the selected skin name (default "Ninja5") from TTPlayerPrefs.
 * DisplaySkin previews one skin and shows either its purchase or its select button. SelectSkin and
 * PurchaseSkin both act on that displayed skin, so DisplaySkin must have run first, which Start
 * ensures. Menu items are found again by their GameObject name, which Awake sets to the skin name.
 * OnSkinUpdated fires after Start, a selection, a purchase or RefreshSkin, so listeners can read
 * selectedSkinData again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObroVik;
using UnityEngine;
using UnityEngine.UI;

namespace ObroVik
{
    public class TTSkinsManager : TTBehaviour
    {
        /// <summary>
        /// Starts with an empty delegate, so raising it with no subscribers does not throw.
        /// </summary>
        public static event Action OnSkinUpdated = delegate { };
        public GameObject menuSkinItemPrefab;
        public GameObject menuSkinsContent;
        public GameObject menuDisplayedSpinner;
        public GameObject selectButton;
        public GameObject purchaseButton;

        /// <summary>
        /// selectedSkin is the equipped skin saved under "SelectedSkin"; displayedSkin is the one
        /// being previewed.
        /// </summary>
        public string selectedSkin = string.Empty;
        public string displayedSkin = string.Empty;

        List<GameObject> menuSkinItems = new List<GameObject>();
        List<SkinData> skins = new List<SkinData>();

        public SkinData selectedSkinData;
        public SkinData displayedSkinData;

        void Awake()
        {
            base.Awake();

            selectedSkin = TTPlayerPrefs.GetString("SelectedSkin", "Ninja5");
            displayedSkin = selectedSkin;

            foreach (var skin in dataHolder.skinsData.skins)
            {
                SkinData skinData = new SkinData(skin);

                // If nothing has been saved for this skin, its configured isPurchased value is
                // used.
                skinData.isPurchased = TTPlayerPrefs.GetBool("IsSkinPurchased_" + skin.skinName, skin.isPurchased);
                // If the saved name matches no skin, no skin is selected here and the fallback
                // below applies.
                skinData.isSelected = skinData.skinName == selectedSkin;
                if (skinData.isSelected){
                    selectedSkinData = skinData;
                }


                skins.Add(skinData);
                GameObject item = Instantiate(menuSkinItemPrefab, Vector3.zero, Quaternion.identity);
                item.name = skinData.skinName;
                item.transform.SetParent(menuSkinsContent.transform);
                // Items first receive the selected name; DisplaySkin later passes them the clicked
                // name instead.
                item.GetComponent<SkinItemUpdater>().SetData(skinData, selectedSkin);
                item.transform.localScale = Vector3.one;
                menuSkinItems.Add(item);
            }

            // If the saved name is unknown, the first purchased skin becomes both selected and
            // displayed. First throws if no skin is purchased. The fallback name is not saved
            // until SelectSkin runs.
            if (skins.Count(s => s.skinName == displayedSkin) == 0)
            {
                selectedSkinData = skins.First(s => s.isPurchased);
                displayedSkinData = selectedSkinData;
                selectedSkin = selectedSkinData.skinName;
                displayedSkin = selectedSkin;
            }
        }

        public void Start()
        {
            DisplaySkin(displayedSkin);
            OnSkinUpdated();
        }

        /// <summary>
        /// First throws for a name that is not in the skin list. The purchase button is shown only
        /// for unowned skins, and its Button component is disabled when the cost can't be afforded.
        /// Every menu item is then refreshed with the clicked name.
        /// </summary>
        public void DisplaySkin(string clickedName)
        {
            displayedSkinData = skins.First(s => s.skinName == clickedName);

            menuDisplayedSpinner.GetComponent<Image>().sprite = displayedSkinData.skinImage;

            purchaseButton.SetActive(!displayedSkinData.isPurchased);
            selectButton.SetActive(displayedSkinData.isPurchased);
            purchaseButton.GetComponent<Button>().enabled = CanAffordCurrency(displayedSkinData.cost);
           
            
            foreach (var skin in skins)
            {
                GameObject item = menuSkinItems.First(si => si.name == skin.skinName);
                item.GetComponent<SkinItemUpdater>().SetData(skin, clickedName);
            }
        }

        /// <summary>
        /// Returns false and changes nothing if the previewed skin isn't owned. Otherwise it saves
        /// the skin's name, sets isSelected on exactly the skins with that name, refreshes every
        /// item and raises OnSkinUpdated.
        /// </summary>
        public bool SelectSkin()
        {
            if (!displayedSkinData.isPurchased)
            {
               return false;
            }

            string selectedName = displayedSkinData.skinName;
            selectedSkinData = displayedSkinData;
            TTPlayerPrefs.SetString("SelectedSkin", selectedSkinData.skinName);

            foreach (var skin in skins)
            {
                skin.isSelected = (skin.skinName == selectedName);
                GameObject item = menuSkinItems.First(si => si.name == skin.skinName);
                item.GetComponent<SkinItemUpdater>().SetData(skin, selectedSkinData.skinName);
            }

            OnSkinUpdated();
            return true;
        }

        /// <summary>
        /// Returns false if the displayed skin is already owned or can't be afforded. Otherwise it
        /// pays, saves ownership, reports one "UnlockSkin" stat event and equips the skin.
        /// </summary>
        public bool PurchaseSkin()
        {
            Debug.Log("PurchaseSin");
            if (displayedSkinData.isPurchased)
            {
                return false;
            }

            if (!CanAffordCurrency(displayedSkinData.cost))
            {
                return false;
            }

            // The flag must be set before SelectSkin, which rejects unowned skins.
            displayedSkinData.isPurchased = true;
            PayCurrency(displayedSkinData.cost);
            TTPlayerPrefs.SetBool("IsSkinPurchased_" + displayedSkinData.skinName, true);
            statisticsManager.ReportEvent("UnlockSkin", 1);
            SelectSkin();
            
            // SelectSkin has already raised OnSkinUpdated, so a successful purchase raises it
            // twice.
            OnSkinUpdated();
            return true;
        }

        public void RefreshSkin()
        {
            OnSkinUpdated();
        }



        #region Run Event Methods

        public override void OnRunEnter()
        {
        }

        public override void OnRunStart()
        {
        }

        public override void OnRunEnd()
        {
        }

        public override void OnRunExit()
        {
        }

        public override void OnRunPause()
        {
        }

        public override void OnRunResume()
        {
        }

        public override void OnRunContinue()
        {
        }

        public override void OnRunLose()
        {
        }

        public override void OnRunStartSwitchLevel()
        {
        }

        public override void OnRunEndSwitchLevel()
        {
        }

        #endregion
    }

}
