/*
 * Plays one clip chosen at random from a weighted list, on a temporary GameObject created for each
 * call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Sound : MonoBehaviour
{
    public List<SoundData> Sounds = new List<SoundData>();

    /// <summary>
    /// Returns null for a null or empty list. Otherwise each entry owns the interval [running sum,
    /// running sum + Probability), and the pick lands in one of them. For example, weights 1 and 3
    /// give a sum of 4, and a pick of 2.5 falls in [1,4), selecting the second entry.
    /// </summary>
    private SoundData FindSound()
    {
        if (Sounds == null)
        {
            return null;
        }
        if (Sounds.Count == 0)
        {
            return null;
        }

        float weightSum = 0f;
        foreach (SoundData s in Sounds)
        {
            weightSum += s.Probability;
        }

        float pick = UnityEngine.Random.value * weightSum;
        float weightCurrSum = 0f;

        foreach (SoundData s in Sounds)
        {
            if ((pick >= weightCurrSum) && (pick < weightCurrSum + s.Probability))
            {
                return s;
            }
            weightCurrSum += s.Probability;
        }
        // Reached when no interval matches, e.g. when Random.value is 1 or all weights are 0, and
        // returns the last entry.
        return Sounds[Sounds.Count - 1];
    }

    public AudioSource Play()
    {
        return Play(1.0f);
    }
    public AudioSource Play(float pitch)
    {
        SoundData sound = FindSound();
        if (sound == null)
        {
            return null;
        }
        GameObject soundO = new GameObject();
        AudioSource audioSource = soundO.AddComponent<AudioSource>();
        audioSource.clip = sound.Clip;
        audioSource.volume = sound.Volume;
        audioSource.pitch = pitch;
        audioSource.loop = sound.Loop;

        // The GameObject is created even when sound effects are disabled, so the caller still gets
        // an AudioSource.
        if (!Persistence.DisableSoundEffects)
        {
            audioSource.Play();
        }

        if (!sound.Loop)
        {
            // Dividing by the pitch matches the playback time, e.g. a 2-second clip at pitch 2 is
            // destroyed after 1 second. Looping sounds are never destroyed here and are left to
            // the caller.
            Destroy(soundO, sound.Clip.length / pitch);
        }

        return audioSource;
    }

    [Serializable]
    public class SoundData
    {
        [SerializeField]
        public AudioClip Clip;
        [SerializeField]
        public bool Loop;
        [SerializeField]
        public float Volume = 1.0f;
        [SerializeField]
        public float Probability = 1.0f;
    }
}
