/*
 * Stores the object's local position at Start so that resetpos can move it back there.
 */
using UnityEngine;

namespace Dordaria.Animation.UIAnimation
{
    public class Case : MonoBehaviour
    {
        Vector3 pos;
        void Start()
        {
            pos = this.transform.localPosition;
        }

        void Update()
        {

        }
        public void resetpos()
        {
            transform.localPosition = pos;
        }
    }
}
