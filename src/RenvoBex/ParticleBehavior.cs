/*
 * Pooled particle effect. Enabling it plays every child ParticleSystem and schedules its own
 * return to SimplePool after lifetime seconds. Disabling it stops the children.
 */
using ObroVik;
using UnityEngine;

namespace RenvoBex
{
    public class ParticleBehavior : MonoBehaviour
    {
        public float lifetime = 2f;

        private void OnEnable()
        {
            // Each direct child must carry a ParticleSystem, since the GetComponent result is used
            // without a null check.
            foreach (Transform effect in transform)
            {
                GameObject go = effect.gameObject;
                go.GetComponent<ParticleSystem>().Play();
            }

            // Uses the default lifetime of 2, so the object is despawned 2 seconds after each
            // enable.
            Invoke("RemoveParticles", lifetime);
        }

        void RemoveParticles()
        {
            SimplePool.Despawn(gameObject);
        }

        void Update()
        {       
        }

        private void OnDisable()
        {
            foreach (Transform effect in transform)
            {
                GameObject go = effect.gameObject;
                go.GetComponent<ParticleSystem>().Stop();
            }
        }
    }
}
