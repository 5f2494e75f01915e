using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the sound effects by clip name, none while the sound setting is off. The clips are art:
/// one missing from Resources/Sounds gets a blank clip of that name in its place.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    AudioSource source;
    Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public void PlaySound(string name)
    {
        if (Singleton<GameSetting>.Instance.sound == 0)
        {
            return;
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        AudioClip clip;
        if (!clips.TryGetValue(name, out clip))
        {
            clip = Resources.Load("Sounds/" + name) as AudioClip;
            if (clip == null)
            {
                clip = AudioClip.Create(name, 1, 1, 44100, false);
            }
            clips[name] = clip;
        }
        source.PlayOneShot(clip);
    }
}
