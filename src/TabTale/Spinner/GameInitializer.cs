/*
 * Boots the app from Awake. It sets up the PSDK, then the billing and social services, and loads
 * the opening scene named in the Inspector. A failed PSDK setup logs an error and stops before any
 * scene loads. A missing billing or social service is only logged, and loading continues.
 */
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;
using UnityEngine.SceneManagement;



namespace TabTale.Spinner
{
    public class GameInitializer : MonoBehaviour
    {
        public String OpeningScene = "Game2";

        void Awake()
        {
            InitApp();
        }

        private void InitApp()
        {
            if (!PSDKMgr.Instance.Setup())
            {
                Debug.LogError("PSDK failed to initialize.");
                return;
            }

            InitBilling();
            InitSocial();

            Debug.Log("PSDK initialized successfully.");

            SceneManager.LoadScene(OpeningScene);
        }

        private void InitBilling()
        {
            var billingService = PSDKMgr.Instance.GetBilling();
            if (billingService == null)
            {
                Debug.LogError("Billing service not initialized.");
                return;
            }

            // Calls InitBilling only when the service reports it is not yet initialised, so an
            // already initialised service is not initialised again.
            if (!billingService.IsInitialised())
            {
                billingService.InitBilling();
            }
        }

        private void InitSocial()
        {
            var socialService = PSDKMgr.Instance.GetSocial();
            if (socialService == null)
            {
                Debug.LogError("Social service not initialized.");
                return;
            }
            socialService.Init();
        }

    }
}
