/*
 * Plays two cursor particle effects: a drag effect that follows the mouse while the left button is
 * held, and a click effect cloned at each left press. A static flag keeps only the first instance
 * across scene loads and destroys later ones.
 */
using Dordaria.Core;
using UnityEngine;
namespace Dordaria.Animation.UIAnimation
{
    public class Mouseclickparticle : MonoBehaviour
    {
        static bool inited=false;
        public ParticleSystem pdrag;
        public ParticleSystem pclick;
        public Camera cam;
        bool pressed;
        ParticleSystem ptmp;
        void Start()
        {
          
        }
        void Awake()
        {
            if (!inited)
                DontDestroyOnLoad(this);
            else
                Destroy(gameObject);
            inited = true;
        }
        // Update is called once per frame
        void Update()
        {
            if (pressed)
            {
                // Adding 5 to z gives ScreenToWorldPoint a depth of 5 units from the camera, as
                // Input.mousePosition has a z of 0.
                pdrag.transform.position = cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 5));
            }
            if(Input.GetMouseButtonDown(0))
            {
                pressed = true;
                 pdrag.transform.position = cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 5));
                pdrag.Play(true);
                
            }
            if (Input.GetMouseButtonUp(0))
            {
                pressed = false;
                pdrag.Stop();
            }
            if (Input.GetMouseButtonDown(0))
            {
               // Each press clones pclick, so overlapping clicks each get their own effect instead
               // of restarting a single one.
               ptmp=Instantiate(pclick);
                ptmp.transform.position = cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 5));
                ptmp.Play(true);
                StartCoroutine(GlobalConstants.DelayDestroy(ptmp.gameObject, 2));
            }



        }
    }
}
