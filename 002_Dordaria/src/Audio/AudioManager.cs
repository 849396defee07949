using UnityEngine;

namespace Dordaria.Audio
{
    /// <summary>
    /// Stops the sounds of a kind, on every Custom_AudioSource in the open scenes.
    /// </summary>
    public class AudioManager
    {
        private static AudioManager current;

        public static AudioManager Current => current ?? (current = new AudioManager());

        public void StopAll(CustomAudioType type)
        {
            foreach (Custom_AudioSource s in Object.FindObjectsOfType<Custom_AudioSource>())
            {
                if (s.type == type)
                {
                    s.Stop();
                }
            }
        }
    }
}
