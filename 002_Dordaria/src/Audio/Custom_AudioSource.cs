using UnityEngine;

namespace Dordaria.Audio
{
    /// <summary>
    /// The kinds of sound that AudioManager stops together.
    /// </summary>
    public enum CustomAudioType
    {
        General,
    }

    /// <summary>
    /// Plays the AudioSource beside it. With Loop set, the clip starts again each time it runs out,
    /// until AudioManager stops it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class Custom_AudioSource : MonoBehaviour
    {
        public CustomAudioType type = CustomAudioType.General;
        [SerializeField] private bool loop;
        private AudioSource source;
        private bool playing;

        public bool Loop { get => loop; set => loop = value; }

        private AudioSource Source => source != null ? source : source = GetComponent<AudioSource>();

        public void Play()
        {
            Source.enabled = true;
            Source.time = 0;
            Source.Play();
            playing = true;
        }

        /// <summary>
        /// A disabled AudioSource is silent.
        /// </summary>
        public void Stop()
        {
            playing = false;
            Source.enabled = false;
        }

        private void Update()
        {
            if (playing && loop && !Source.isPlaying)
            {
                Source.Play();
            }
        }
    }
}
