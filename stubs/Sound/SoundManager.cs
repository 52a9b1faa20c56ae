// Stand-in for the sound player: there is no audio device, so nothing is played.
using UnityEngine;

namespace RalvoRo
{
    public static class SoundManager
    {
        public static void EnableSoundImmediate() { }

        public static void PlaySFX(AudioClip clip, bool loop, float volume) { }
    }
}
