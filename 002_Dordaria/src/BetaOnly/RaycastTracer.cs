using UnityEngine;
using CustomPrint;

namespace Dordaria.BetaOnly
{
    /// <summary>
    /// 射线跟踪器，发射1个射线跟踪点击目标
    /// </summary>
    public class RaycastTracer : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Needs a Camera on the same GameObject.
                Vector3 worldPoint = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
                Vector2 p = (Vector2)worldPoint;
                // A zero direction reports only a 2D collider containing the click point; UI
                // elements without colliders always log "not hit".
                RaycastHit2D hit = Physics2D.Raycast(p, Vector2.zero);
                if (hit.collider != null)
                {
                    Q.print("Click On " + hit.collider.transform.name, Q.ERR);
                }
                else
                {
                    Q.print("not hit", Q.ERR);
                }

            }
        }
    }

}
