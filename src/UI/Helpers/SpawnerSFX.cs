/*
 * Plays a copy of a sound source on an object of its own and removes that object when the clip
 * has played out, so the sound outlives the button that asked for it.
 */
using UnityEngine;

namespace UI.Helpers
{
    public static class SpawnerSFX
    {
        public static void SpawnAudio(AudioSource source)
        {
            AudioSource copy = Object.Instantiate(source);
            copy.Play();
            Object.Destroy(copy.gameObject, copy.clip.length);
        }
    }
}
