/*
 * Inspector-edited asset describing one sound effect: its candidate clips, flags for looping,
 * random pitch, a dedicated source (alone), a resumable position (continues) and ordered playback,
 * plus mixer routing and fade times. GetClip picks the clip and Play hands the asset to the
 * SoundMgr singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sample data for sound
/// </summary>
[CreateAssetMenu()]
public class SFXData : ScriptableObject {

    [SerializeField]
    private List<AudioClip> clips;

    [SerializeField]
    private bool isLoop;

    [SerializeField]
    private bool isPitch;

    [SerializeField]
    private bool isAlone;

    [SerializeField]
    private bool isContinues;

    [SerializeField]
    private bool isSequence;

    public AudioMixerGroup specificMixerGroup;

    public bool IsLoop { get { return isLoop; } }

    public bool IsPitch { get { return isPitch; } }

    public bool IsAlone { get { return isAlone; } }
    public bool IsContinues { get { return isContinues; } }

    public bool IsSequence { get { return isSequence; } }

    public AudioMixerGroup SpecificMixerGroup { get { return specificMixerGroup; } }

    [SerializeField]
    private float fadeInTime;

    [SerializeField]
    private float fadeOutTime;

    public float FadeInTime { get { return fadeInTime; } }

    public float FadeOutTime { get { return fadeOutTime; } }

    /// <summary>
    /// This field is not serialized, so the cycle lives in memory and is shared by every caller of
    /// the asset. Starting at -1 makes the first sequenced call return clips[0], then 1, 2 and so
    /// on, wrapping back to 0 through the modulo.
    /// </summary>
    private int currentSequenceIndex = -1;

    public AudioClip GetClip() {
        if (IsSequence && clips.Count > 0) {
            currentSequenceIndex = (currentSequenceIndex + 1) % clips.Count;
            return clips[currentSequenceIndex];
        }
        else if (clips.Count > 0) {
            int randomIndex = Random.Range(0, clips.Count);
            return clips[randomIndex];
        }

        // An empty list yields a null clip.
        return null;
    }

    public void Play() {
        SoundMgr.Instance.PlaySFX(this);
    }
}
