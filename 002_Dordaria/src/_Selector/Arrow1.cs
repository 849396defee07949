/*
 * Shows or hides a selection arrow by playing or stopping a ParticleSystem on the same GameObject.
 */
using UnityEngine;

namespace Dordaria._Selector
{
    public class Arrow1 : Arrow
    {
        private ParticleSystem p;

        void Start()
        {
            // Start caches the particle component, so Hidden and Show rely on it having run first.
            p = GetComponent<ParticleSystem>();
            
        }
        public override void Hidden()
        {
            p.Stop();
        }
        public override void Show(Vector3 start, Vector3 end)
        {
            p.Play();
        }
    }
}
