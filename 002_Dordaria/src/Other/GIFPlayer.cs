/*
 * Plays a sprite sequence on an Image, starting by itself on enable when autoplay is set. Each
 * frame lasts delay/30 seconds, so the default delay of 1 shows about 30 frames per second. With
 * loop on, playback repeats until the object is disabled. Otherwise the Image is hidden after one
 * pass.
 */
namespace Dordaria.Other {
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class GIFPlayer : MonoBehaviour {
		public Image targets;
		public Sprite[] sp;
		public int delay = 1;
		public bool autoplay = true;
        public bool loop = true;
		bool playing;
		int c;

        public bool Playing {
			get => this.playing;
			// Setting this only shows or hides the Image; the playback coroutine does not read it.
			set {
				this.playing = value;
				this.targets.enabled = this.playing;
			}
		}

		private void Awake() {
		}

		private void OnEnable()
        {
			if (autoplay)
            {
				StartCoroutine(EPlay());
			}
		}

		[ContextMenu("play")]
		public void Play() {
			StartCoroutine(EPlay());
		}

		IEnumerator EPlay() {
		    do {
		        for (int i = 0; i < sp.Length; i++) {
                    this.targets.enabled  = true;
                    this.targets.sprite = sp[i];
                    yield return new WaitForSeconds(this.delay / 30f);
                }
            } while (loop);

            this.targets.enabled = false;
        }
    }
}
