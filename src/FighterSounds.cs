/*
 * Holds a character's hit, crit and miss clips and picks one at random from the asked set, which
 * must not be empty.
 */
using UnityEngine;

[System.Serializable]
public class FighterSounds
{
    public AudioClip[] hits;
    public AudioClip[] crits;
    public AudioClip[] misses;

    public AudioClip Hit()
    {
        return AnyOf(hits);
    }

    public AudioClip Crit()
    {
        return AnyOf(crits);
    }

    public AudioClip Miss()
    {
        return AnyOf(misses);
    }

    AudioClip AnyOf(AudioClip[] clips)
    {
        return clips[Random.Range(0, clips.Length)];
    }
}
