namespace ObroVik
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Used to Debug how many objects that are not in the pull are instantiated. 
    /// </summary>
    public class ObjectCounter : MonoBehaviour
    {
        #region Public members



        #endregion

        #region Private members
        private Text txt;
        private int _lastObjectCount;
        #endregion

        #region MonoBehaviour methods

        private void Start()
        {
            txt = GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            // The label is rewritten only when the pool count changes, avoiding a new string each
            // frame.
            if (_lastObjectCount != SimplePool.totalObjects)
            {
                _lastObjectCount = SimplePool.totalObjects;
                txt.text = "objects: " + _lastObjectCount;
            }
        }

        #endregion
    }
}
