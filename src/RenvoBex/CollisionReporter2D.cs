/*
 * Re-broadcasts this object's 2D trigger enter, stay and exit callbacks as static events carrying
 * this object and the other object. Listeners can then react to touches from every reporter
 * without holding references to them.
 */
using System;
using UnityEngine;

namespace RenvoBex
{
    public class CollisionReporter2D : MonoBehaviour
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public static event System.Action<GameObject, GameObject> TouchEnter2D = delegate { };

        public static event System.Action<GameObject, GameObject> TouchStay2D = delegate { };
        public static event System.Action<GameObject, GameObject> TouchExit2D = delegate { };

        // Use this for initialization
        void Start()
        {
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            // An event is raised only while the object is active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                TouchEnter2D(gameObject, col.gameObject);
            }
        }
        void OnTriggerExit2D(Collider2D col)
        {
            if (gameObject.activeInHierarchy)
            {
                TouchExit2D(gameObject, col.gameObject);
            }
        }
        void OnTriggerStay2D(Collider2D col)
        {
            if (gameObject.activeInHierarchy)
            {
                TouchStay2D(gameObject, col.gameObject);
            }
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
