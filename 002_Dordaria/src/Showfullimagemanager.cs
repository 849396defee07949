/*
 * Each call to fullimg flips the child named "Scroll View" between active and inactive, with hided
 * recording whether it is currently hidden.
 */
using UnityEngine;
using TMPro;
public class Showfullimagemanager : MonoBehaviour
{
    private bool hided;
    public bool Hided
    {
        get
        {
            return hided;
        }

        set
        {
            hided = value;
        }
    }

    public void fullimg()
    {
        if (!hided)
        {
            hided = true;
            transform.Find("Scroll View").gameObject.SetActive(false);
        }
        else
        {
            hided = false;
            transform.Find("Scroll View").gameObject.SetActive(true);
        }
    }


}
