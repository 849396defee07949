/*
 * Starts named Animator states on this object: each public method plays the state whose name
 * matches the method name. The Animator on this GameObject therefore needs states with exactly
 * these names.
 */
using UnityEngine;

namespace Dordaria.Animation.UIAnimation
{
    public class Cristalcontroller : MonoBehaviour
    {
        /// <summary>
        /// The Animator is looked up again on each call instead of being cached.
        /// </summary>
        public void fade()
        {
            GetComponent<Animator>().Play("fade");
        }
        public void appear()
        {

            GetComponent<Animator>().Play("appear");
        }
        public void destroy()
        {
            GetComponent<Animator>().Play("destroy");
	    }
	    public void reset()
        {
            GetComponent<Animator>().Play("reset");
        }
        public void appearfill()
        {
            GetComponent<Animator>().Play("appearfill");

        }
        
        public void notenoughempty()
        {
            GetComponent<Animator>().Play("notenoughempty");

        }
        public void notenoughfill()
        {
            GetComponent<Animator>().Play("notenoughfill");

        }
    }

}
