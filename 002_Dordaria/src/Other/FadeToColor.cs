/*
 * Fades an Image toward a target colour. Start splits the difference into step equal increments,
 * and each frame adds one while step stays above zero. For example, with step 10 from black to
 * white, each channel rises by 0.1 per frame.
 */
namespace Dordaria.Other {
	using UnityEngine;
	using UnityEngine.UI;

	public class FadeToColor : MonoBehaviour {
		public Image Target;
		public Color color;
		private Color colordelta;
		public float step;
        void Start() {
			this.colordelta = (this.color - this.Target.color) / this.step;
        }

        void Update() {
            if(this.step > 0) {
				this.Target.color += this.colordelta;
				this.step--;
			}
        }
	}
}
