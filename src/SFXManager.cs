using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SFXManager : MonoBehaviour {
    public AudioSource audioSource;
    public List<AudioClip> clips;

    /// <summary>
    /// Plays the clip of that name after delay seconds, at the sound volume of that moment.
    /// </summary>
    public void PlayEffect(string name, float delay) {
        AudioClip clip = clips.Find(c => c.name == name);
        DOVirtual.DelayedCall(delay, () => {
            audioSource.PlayOneShot(clip, DGSingleton<GameData>.Instance.SoundFxVolumn / 100f);
        });
    }
}
