/*
 * Plays a shuffled music playlist on one AudioSource and starts a new clip whenever the current
 * one ends while the controller is in the playing state. Awake gives each clip in clipList a
 * repeat counter, which GetClip spends and refills. Play, Pause, UnPause and Stop drive the source
 * and record a state, which Update and FixedUpdate poll to move on to the next clip. FadeIn and
 * FadeOut ramp the volume in coroutines on unscaled time, each paired with a low-pass cutoff sweep
 * when an AudioLowPassFilter is present; FadeOut ends by pausing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class RandomVariationMusicController : MonoBehaviour {
    /// <summary>
    /// Per-clip entry whose counter says how many more draws the clip may win before it sits out
    /// one draw.
    /// </summary>
    private class RandomMusic {
        public AudioClip clip;
        public int randomDuplicateAllow;
    }

    public List<AudioClip> clipList;

    [SerializeField]
    private int randomDuplicateAllow = 1;

    /// <summary>
    /// Built only in Awake, so later changes to clipList are not picked up.
    /// </summary>
    private List<RandomMusic> randomList;
    [SerializeField]
    private AudioSource m_audioSrc;
    private AudioLowPassFilter m_lowPassFilter;
    private Coroutine m_fadeCoroutine;
    private Coroutine m_lowPassFilterCoroutine;

    private enum State {
        INIT,
        STOP,
        PAUSE,
        PLAYING,
    }

    /// <summary>
    /// Only PLAYING lets the polling start the next clip; Pause and Stop set other states so a
    /// silent source is left alone.
    /// </summary>
    private State m_state;

    private void Awake() {
        m_state = State.STOP;

        randomList = new List<RandomMusic>();
        foreach (var clip in clipList) {
            var music = new RandomMusic();
            music.clip = clip;
            music.randomDuplicateAllow = randomDuplicateAllow;
            randomList.Add(music);
        }
        // Optional; with no filter on this GameObject the sweeps are skipped and fades change only
        // volume.
        m_lowPassFilter = GetComponent<AudioLowPassFilter>();
    }

    /// <summary>
    /// Draws from clips whose counter is above zero. With randomDuplicateAllow 1 and clips A, B, C,
    /// a draw of A sets A to 0; the next call picks from B and C only, and refills A for the draw
    /// after that.
    /// </summary>
    private AudioClip GetClip() {
        var candidates = randomList.FindAll(x => x.randomDuplicateAllow > 0);

        // Refilling happens after the candidates are taken, so a clip zeroed by the previous draw
        // misses only this one.
        foreach (var music in randomList) {
            if (music.randomDuplicateAllow == 0) {
                music.randomDuplicateAllow = randomDuplicateAllow;
            }
        }
        // With a single clip, its counter is 0 here, so the whole list is used and the clip
        // repeats.
        if (candidates.Count == 0) {
            candidates = randomList;
        }

        int randomIndex = Random.Range(0, candidates.Count);
        candidates[randomIndex].randomDuplicateAllow--;

        Debug.LogWarning("RandomVariationMusicController Music name: " + candidates[randomIndex].clip.name);

        return candidates[randomIndex].clip;
    }

    public void Play() {
        m_audioSrc.clip = GetClip();
        m_audioSrc.volume = 1;
        m_audioSrc.Play();
        m_state = State.PLAYING;
    }

    public void Pause() {
        m_audioSrc.Pause();
        m_state = State.PAUSE;
    }

    public void UnPause() {
        m_audioSrc.UnPause();
        m_state = State.PLAYING;
    }

    public void Stop() {
        m_audioSrc.Stop();
        m_state = State.STOP;
    }

    private void FixedUpdate() {
        // A clip that ended on its own leaves isPlaying false while the state is still PLAYING,
        // which starts the next draw; Update runs the same check.
        if (!m_audioSrc.isPlaying && m_state == State.PLAYING) {
            Play();
        }
    }

    private void Update() {
        //When audio complete, play next track
        if (!m_audioSrc.isPlaying && m_state == State.PLAYING) {
            Play();
        }
    }

    public AudioSource GetAudioSource() {
        return m_audioSrc;
    }

    /// <summary>
    /// Cancels any running fade, reopens the filter and resumes; the state becomes PLAYING at once
    /// and the volume ramps up from near zero.
    /// </summary>
    public void FadeIn(float time) {
        if (m_fadeCoroutine != null) {
            StopCoroutine(m_fadeCoroutine);
        }

        AddLowPassFilter(false);
        UnPause();
        m_fadeCoroutine = StartCoroutine(Coroutine_FadeIn(time));
    }

    /// <summary>
    /// The state stays PLAYING and the source keeps playing until the fade ends and its Pause
    /// callback runs.
    /// </summary>
    public void FadeOut(float time) {
        if (m_fadeCoroutine != null) {
            StopCoroutine(m_fadeCoroutine);
        }

        AddLowPassFilter(true);
        m_fadeCoroutine = StartCoroutine(Coroutine_FadeOut(time, () => Pause()));
    }

    private IEnumerator Coroutine_FadeIn(float time, System.Action action = null) {
        float timeOut = 0;
        while (timeOut < time) {
            timeOut += Time.unscaledDeltaTime;
            // For example, with time 2 the volume is 0.25 after 0.5 s. Unscaled time keeps the
            // fade running while timeScale is 0. A time of 0 or less skips the loop and sets full
            // volume.
            float volume = timeOut / time;
            if (m_audioSrc == null) {
                yield break;
            }
            m_audioSrc.volume = volume;
            yield return null;
        }

        if (m_audioSrc == null) {
            yield break;
        }
        m_audioSrc.volume = 1;

        if (action != null) {
            action();
        }
    }

    /// <summary>
    /// Volume falls linearly from 1. A time of 0 or less zeroes it at once, then runs action (the
    /// Pause passed in by FadeOut).
    /// </summary>
    private IEnumerator Coroutine_FadeOut(float time, System.Action action = null) {
        float timeOut = time;
        while (timeOut > 0f) {
            timeOut -= Time.unscaledDeltaTime;
            float volume = timeOut / time;
            m_audioSrc.volume = volume;
            yield return null;
        }

        m_audioSrc.volume = 0;

        if (action != null) {
            action();
        }
    }

    /// <summary>
    /// Turning the filter off sweeps the cutoff up to 22000 over 0.1 s and disables the filter only
    /// when the sweep ends. Turning it on sweeps down to 350 over 0.075 s.
    /// </summary>
    public void AddLowPassFilter(bool active, float time = 0.001f) {
        if (m_lowPassFilter != null) {
            if (!active) {
                m_lowPassFilter.enabled = true;
                ChangeLowPassFilter(22000, 0.1f, () => m_lowPassFilter.enabled = false);
            }
            else {
                m_lowPassFilter.enabled = true;
                ChangeLowPassFilter(350, 0.075f, null);
            }
        }
    }

    /// <summary>
    /// Only one sweep runs at a time. Stopping the previous sweep also drops its completion action.
    /// </summary>
    public void ChangeLowPassFilter(float value, float time, System.Action action) {
        if (m_lowPassFilterCoroutine != null) {
            StopCoroutine(m_lowPassFilterCoroutine);
        }

        m_lowPassFilterCoroutine = StartCoroutine(Coroutine_ChangeLowPassFilter(value, time, action));
    }

    /// <summary>
    /// Starts from the current cutoff, so an interrupted sweep continues from where it stopped. For
    /// example, 22000 to 350 over 0.075 s gives about 14783 Hz after 0.025 s. Mathf.Lerp clamps t,
    /// and the exact target is set after the loop.
    /// </summary>
    private IEnumerator Coroutine_ChangeLowPassFilter(float value, float time, System.Action action) {
        float timePassed = 0;
        float startValue = m_lowPassFilter.cutoffFrequency;

        while (timePassed < time) {
            timePassed += Time.unscaledDeltaTime;
            var t = timePassed / time;
            m_lowPassFilter.cutoffFrequency = Mathf.Lerp(startValue, value, t);
            yield return null;
        }

        m_lowPassFilter.cutoffFrequency = value;

        action?.Invoke();

        yield return null;
    }
}
