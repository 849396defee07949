/*
 * Draws a test arrow: a LineRenderer from start to end and a sprite head placed at end, pointing
 * along the direction. Start caches both renderers, so Show and Hidden work only after Start.
 */
using UnityEngine;

namespace Dordaria._Selector
{
    /// <summary>
    /// 箭头测试类
    /// </summary>
    public class ArrowTest : Arrow
    {
        private SpriteRenderer sr;
        private LineRenderer lr;

        public override void Show(Vector3 start, Vector3 end)
        {
            sr.enabled = true;
            lr.enabled = true;

            transform.up = (end - start).normalized;
            transform.position = end;

            // Only the line points get z -5; the head keeps end's z.
            start.z = -5;
            end.z = -5;
            lr.SetPosition(0, start);
            lr.SetPosition(1, end);

        }

        public override void Hidden()
        {
            sr.enabled = false;
            lr.enabled = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            sr = GetComponent<SpriteRenderer>();
            lr = GetComponent<LineRenderer>();
            sr.enabled = false;
        }
        
        void Update()
        {

        }
    }
}
