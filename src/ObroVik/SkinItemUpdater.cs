/*
 * Fills one entry in a skin list from a SkinData record and forwards clicks on it. SetData puts
 * the skin sprite on three images, then shows the locked or unlocked image and the price panel
 * from the purchase state. It also sets the selected marker and the sale banner, and swaps the
 * coin icon colour by whether this skin is the one on display. SkinClicked reports the
 * GameObject's name to skinsManager, so that name is what identifies the skin. The lifecycle
 * overrides are empty.
 */
using UnityEngine.UI;
using UnityEngine;

namespace ObroVik
{
    public class SkinItemUpdater : TTBehaviour
    {       
        public Button skinButton;
        public GameObject displayedImage;
        public GameObject selectedImage;
        public GameObject pricePanel;
        public GameObject coinsBlue;
        public GameObject coinsWhite;
        public GameObject skinImage;
        public GameObject skinLockedImage;
        public GameObject saleBannerImage; 

        public Text priceText;

        //------------------------------------------------------------------
        override public void OnRunEnter() { 
        }

        override public void OnRunStart() {
        }

        override public void OnRunPause() {
        }

        override public void OnRunResume() {
        }

        override public void OnRunEnd() { 
        }

        override public void OnRunLose() {
        }

        override public void OnRunContinue() {
        }

        override public void OnRunExit() {
        }

        override public void OnRunStartSwitchLevel() {
        }

        override public void OnRunEndSwitchLevel() {
        }

        public void SetData(SkinData skinData, string displayedSkinName) { 
            // The button and both images share one sprite; the lock state only chooses which image
            // is visible.
            skinButton.GetComponent<Image>().sprite = skinData.skinImage;
            skinImage.GetComponent<Image>().sprite = skinData.skinImage;
            skinLockedImage.GetComponent<Image>().sprite = skinData.skinImage;
            selectedImage.SetActive(skinData.isSelected);
            skinImage.SetActive(skinData.isPurchased);
            skinLockedImage.SetActive(!skinData.isPurchased);
            // The price panel shows only for skins not yet bought, but the price text is set in
            // every case.
            pricePanel.SetActive(!skinData.isPurchased);
            priceText.text = skinData.cost.ToString();
            

            // Exact, case-sensitive string match against the name of the skin on display.
            bool isDisplayed = skinData.skinName == displayedSkinName;
            displayedImage.SetActive(isDisplayed);
            // Exactly one coin icon is active: white when this skin is on display, blue otherwise.
            coinsBlue.SetActive(!isDisplayed);
            coinsWhite.SetActive(isDisplayed);

            saleBannerImage.SetActive(skinData.showSaleBanner); 
        }

        public void SkinClicked() {
            // Sends the GameObject name, not the SkinData given to SetData.
            skinsManager.DisplaySkin(gameObject.name);
        }
    }
}
