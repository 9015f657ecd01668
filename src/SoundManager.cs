/*
 * Plays clips through one AudioSource per clip, made on first use and reused after that, so a
 * clip's play state can be checked or stopped. It also holds the menu and game music and the
 * player's and enemy's sound sets for other code.
 */
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance;

    [Header("Music")]
    public AudioClip musicMenu;
    public AudioClip musicGame;

    [Header("Fighters")]
    public float enemyVolume;
    public FighterSounds playerSound;
    public FighterSounds enemySound;

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    public void PlaySound(AudioClip clip, float volume = 1f)
    {
        AudioSource source = SourceFor(clip);
        source.volume = volume;
        source.Play();
    }

    public void PlaySoundIfNotPlaying(AudioClip clip, float volume = 1f)
    {
        // This checks only this clip's source, so a different clip may be playing at the same
        // time.
        if (!SourceFor(clip).isPlaying)
        {
            PlaySound(clip, volume);
        }
    }

    public void StopSound(AudioClip clip)
    {
        SourceFor(clip).Stop();
    }

    public void RegisterPlayerAndEnemy(CharacterData player, CharacterData enemy)
    {
        playerSound = player.sounds;
        enemySound = enemy.sounds;
    }

    AudioSource SourceFor(AudioClip clip)
    {
        // Sources are matched by clip reference, so each distinct clip adds one component to this
        // object.
        AudioSource source = GetComponents<AudioSource>().FirstOrDefault(s => s.clip == clip);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
        }
        return source;
    }
}
