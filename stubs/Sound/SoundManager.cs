// Stand-in for the sound player: no audio device; it keeps whether sound is on and what was played last.
using UnityEngine;

namespace RalvoRo
{
    public static class SoundManager
    {
        public static bool Enabled { get; private set; }
        public static AudioClip LastPlayed { get; private set; }

        public static void EnableSoundImmediate() => Enabled = true;

        public static void PlaySFX(AudioClip clip, bool loop, float volume)
        {
            if (Enabled && clip != null) LastPlayed = clip;
        }
    }
}
