/*
 * Shows the currently selected skin. A UI holder only swaps the spinner Image sprite. Otherwise
 * the old model is hidden, the selected prefab is instantiated as a child if no child with its
 * name exists yet, and that child is shown. Refreshes on TTSkinsManager.OnSkinUpdated, which is
 * subscribed in Awake and removed in OnDestroy, and on every OnRunEnter.
 */
namespace RenvoBex
{
    using ObroVik;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// This behaviour:
    /// 1. switches between several prefabs, the selected prefab is determined by the SkinsManager.
    /// </summary>
    public class SkinHolder : TTBehaviour
    {
        #region Public members

        public GameObject spinner;
        public bool isUi;
        #endregion

        #region Private members

        private GameObject selectedModel;

        #endregion


        void Awake()
        {
            base.Awake();
            TTSkinsManager.OnSkinUpdated += SkinUpdated;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TTSkinsManager.OnSkinUpdated -= SkinUpdated;
        }

        private void OnEnable()
        {


        }
        public void SkinUpdated()
        {
            if (skinsManager.selectedSkinData == null)
            {
                // With nothing selected, the current model or sprite is left as it is.
                return;
            }
            if (isUi)
            {
                spinner.GetComponent<Image>().sprite = skinsManager.selectedSkinData.skinImage;
                // UI holders only get a sprite change; no child models are touched.
                return;
            }
            var selectedPrefab = skinsManager.selectedSkinData.skinPrefab;
            var selectedName = selectedPrefab.name;
            Debug.Log("Replace skin = " + selectedName);
            if (selectedModel)
            {
                selectedModel.SetActive(false);
            }
            else
            {
                // On the first call no model is remembered yet, so every child whose name matches
                // a skin's gamePrefab is hidden, whatever was active before.
                foreach (var skin in skinsManager.skinsData.skins)
                {
                    var child = transform.Find(skin.gamePrefab.name);
                    if (child)
                    {
                        child.gameObject.SetActive(false);

                    }
                }
            }
            // Children are found by name, so a new clone is renamed without "(Clone)" to match
            // selectedPrefab.name. Later selections of the same skin then reuse that child instead
            // of instantiating again.
            if (!transform.Find(selectedName))
            {
                var go = Instantiate(selectedPrefab, transform.position, Quaternion.identity);
                // Passing worldPositionStays false keeps the prefab's local transform. The
                // localPosition is reset to zero below in any case.
                go.transform.SetParent(transform, false);
                go.name = go.name.Replace("(Clone)", string.Empty);
            }
            selectedModel = transform.Find(selectedName).gameObject;
            selectedModel.transform.localPosition = Vector3.zero;
            selectedModel.SetActive(true);
        }

        #region TTBehaviour block

        public override void OnRunEnter()
        {
            SkinUpdated();
        }

        public override void OnRunExit()
        {

        }

        public override void OnRunStart()
        {

        }

        public override void OnRunEnd()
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
