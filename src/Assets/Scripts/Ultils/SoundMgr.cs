/*
 * Central audio service. It keeps reference-counted clips, loaded asynchronously from Resources
 * through named sound packs, and a growable pool of SFX AudioSources, plus a dedicated source per
 * ID for sounds flagged alone or continues. LateUpdate completes pending loads, runs the head of a
 * command queue, and every tenth frame deactivates pool sources that have stopped, which marks
 * them free. Alone sounds pause and resume on their own source with tracked fades; continues
 * sounds hand their source back on pause and later restart from a saved sample position. Volumes
 * go to the AudioMixer in decibels and persist in PlayerPrefs.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;

using SoundDefine;

using GartaNix;

/// <summary>
/// Names a folder under Audios/ and the clip paths inside it; LoadSoundPack and UnloadSoundPack
/// walk it the same way.
/// </summary>
public class SoundDataPack : ScriptableObject {

    public string basePath;
    public string[] names;
}

/// <summary>
/// LateUpdate calls Run on the queue head once per frame with unscaled delta time and dequeues it
/// only when Run returns true, so commands run strictly one after another.
/// </summary>
public abstract class SoundCommand {

    public abstract bool Run(float dt);
}

public class SoundMgr : MonoBehaviour {
    /// <summary>
    /// The clip stays null until its async request completes; refCount counts the pack loads that
    /// still need it.
    /// </summary>
    public class SoundData {
        public AudioClip clip;
        public int refCount;
    }
    public class SoundDataRequest {
        public ResourceRequest request;
        public string name;
    }
    public static SoundMgr Instance = null;

    private Dictionary<string, SoundDataPack> soundDataPackCache;
    /// <summary>
    /// Keyed by file name only, so two paths ending in the same file name share one entry, one clip
    /// and one count.
    /// </summary>
    private Dictionary<string, SoundData> soundLibrary;
    private List<SoundDataRequest> soundDataRequestList;
    private Queue<SoundCommand> soundCommandQueue;
    public GameObject sfxPrefab;
    /// <summary>
    /// Shared pool; a source whose GameObject is inactive counts as free.
    /// </summary>
    public List<AudioSource> sfxAudioSrcChannel;

    /// <summary>
    /// Sources taken out of the pool, one per alone or continues ID, so repeated plays of that ID
    /// reuse one source.
    /// </summary>
    public Dictionary<SoundDefine.ID, AudioSource> aloneAudioSourceChannel;

    /// <summary>
    /// The fade coroutine driving each alone sound, kept so the next pause or unpause can stop it
    /// before starting the opposite fade.
    /// </summary>
    private Dictionary<SoundDefine.ID, IEnumerator> aloneAudioSourceFadeCommand;

    /// <summary>
    /// Alone IDs that PauseSFX has begun fading out. The source is still playing during that fade,
    /// so UnPauseSFX needs this set to tell it apart from a running sound.
    /// </summary>
    private HashSet<SoundDefine.ID> aloneAudioSourcePausing;

    /// <summary>
    /// Sample position saved when a continues sound pauses, applied to whatever source it gets on
    /// resume.
    /// </summary>
    private Dictionary<SoundDefine.ID, int> continuosTimeSampleDict;

    public float sfxVolume;
    public float musicVolume;

    public AudioMixer currentMixer;
    public AudioMixerGroup SFX_MixerGroup;
    public AudioMixerGroup AP_MixerGroup;

    /// <summary>
    /// Pool sources that Init creates up front; the pool grows past this on demand.
    /// </summary>
    public int numberOfDefaultSFX = 8;

    private enum LayerMusicName {
        MENU_A,
        MENU_B,
        GAMEPLAY_ACTIVE,
        GAMEPLAY_IDLE
    }

    //  Database
    public SFXDefine m_database;

    [SerializeField]
    private AudioSource m_IGMusicController;

    [SerializeField]
    private AudioSource m_MMMusicController;

    [SerializeField]
    private List<LayerMusicSource> LayerMusicSourceList;

    public List<QueueMusicController> QueueMusicList;

    public bool isAdPauseUserMusic;

    /// <summary>
    /// Each pack is loaded from Audios/Soundpack/Packs once, then served from the cache for later
    /// loads and unloads.
    /// </summary>
    private SoundDataPack GetSoundDataPack(string name) {
        SoundDataPack result;
        if (soundDataPackCache.TryGetValue(name, out result)) {
            return result;
        }

        result = Resources.Load< SoundDataPack>("Audios/Soundpack/Packs/" + name);

        soundDataPackCache.Add(name, result);

        return result;
    }

    public void LoadSoundPack(string name) {
        Debug.Log("Load sound pack : " + name);

        SoundDataPack pack = GetSoundDataPack(name);

        string basePath = pack.basePath;

        for (int i = 0; i < pack.names.Length; i++) {
            LoadSoundData(basePath, pack.names[i]);
        }
    }

    /// <summary>
    /// Either bumps an existing entry's count, or creates one with count 1 and queues an async load
    /// of Audios/&lt;folder&gt; combined with path. For the path "ui/click" the key is "click". The
    /// returned entry may still hold a null clip.
    /// </summary>
    private SoundData LoadSoundData(string folder, string path) {
        SoundData data;
        string name = System.IO.Path.GetFileName(path);
        if (soundLibrary.TryGetValue(name, out data)) {
            data.refCount++;
        }
        else {
            data = new SoundData();
            data.clip = null;
            data.refCount = 1;
            soundLibrary.Add(name, data);

            SoundDataRequest request = new SoundDataRequest();
            request.request = Resources.LoadAsync<AudioClip>(System.IO.Path.Combine("Audios/" + folder, path));
            request.name = name;
            soundDataRequestList.Add(request);
        }

        return data;
    }

    /// <summary>
    /// Mirrors LoadSoundPack, so each unload undoes one earlier load of every name in the pack.
    /// </summary>
    public void UnloadSoundPack(string name) {
        Debug.Log("Unload sound pack : " + name);

        SoundDataPack pack = GetSoundDataPack(name);

        string basePath = pack.basePath;

        for (int i = 0; i < pack.names.Length; i++) {
            UnloadSoundData(basePath, pack.names[i]);
        }
    }

    public bool IsLoadingSound() {

        return (soundDataRequestList.Count != 0);
    }

    private void UnloadSoundData(string folder, string path) {
        SoundData data;
        string name = System.IO.Path.GetFileName(path);
        if (!soundLibrary.TryGetValue(name, out data)) {
            return;
        }

        data.refCount--;
        // At zero the entry is removed. If its request is still pending, UpdateRequestList later
        // finds no entry and unloads the asset it delivers.
        if (data.refCount == 0) {
            if (data.clip != null) {
                data.clip.UnloadAudioData();
                Resources.UnloadAsset(data.clip);
                data.clip = null;
            }

            soundLibrary.Remove(name);
        }
    }

    /// <summary>
    /// Compacts the list in place: finished requests hand their asset to the library entry and are
    /// skipped, while pending ones are copied down to index j. With [done, pending, done, pending],
    /// j ends at 2 and RemoveRange(2, 2) leaves the two pending requests in order.
    /// </summary>
    private void UpdateRequestList() {
        int len = soundDataRequestList.Count;

        if (len > 0) {
            int j = 0;

            for (int i = 0; i < len; i++) {
                SoundDataRequest dataRequest = soundDataRequestList[i];
                if (dataRequest.request.isDone) {
                    SoundData soundData;
                    if (!soundLibrary.TryGetValue(dataRequest.name, out soundData)) {
                        Resources.UnloadAsset(dataRequest.request.asset);
                    }
                    else {
                        soundData.clip = (dataRequest.request.asset as AudioClip);
                    }
                    dataRequest.request = null;
                }
                else {
                    soundDataRequestList[j++] = dataRequest;
                }
            }

            if (j < len) {
                soundDataRequestList.RemoveRange(j, len - j);
            }
        }
    }

    public void SetVolume(string name, float value) {
        // Converts a linear value to decibels: 1 gives 0 dB, 0.5 about -6 dB, and anything under
        // 0.001 is pinned at -80 dB instead of taking the log of zero. The linear value is stored
        // in PlayerPrefs under the same name.
        float dbValue = 20f * (value < 0.001f ? -4f : Mathf.Log10(value));
        currentMixer.SetFloat(name, dbValue);
        PlayerPrefs.SetFloat(name, value);
    }

    private void Awake() {
        Instance = this;

        soundDataPackCache = new Dictionary<string, SoundDataPack>();
        soundDataRequestList = new List<SoundDataRequest>();
        soundLibrary = new Dictionary<string, SoundData>();
        soundCommandQueue = new Queue<SoundCommand>();

        sfxAudioSrcChannel = new List<AudioSource>();
        aloneAudioSourceChannel = new Dictionary<ID, AudioSource>();
        aloneAudioSourceFadeCommand = new Dictionary<ID, IEnumerator>();
        aloneAudioSourcePausing = new HashSet<ID>();
        continuosTimeSampleDict = new Dictionary<ID, int>();

        // Disabled so that LateUpdate, which uses the pool and the queue, waits for Init to
        // finish.
        enabled = false;

        StartCoroutine(Init());
    }

    /// <summary>
    /// Fills the pool, waits a frame before reading the saved volumes, registers the ad and
    /// user-music callbacks, then enables the component.
    /// </summary>
    public IEnumerator Init() {
        for (int i = 0; i < numberOfDefaultSFX; i++) {
            AudioSource sfx = Instantiate(sfxPrefab, transform, false).GetComponent<AudioSource>();
            sfxAudioSrcChannel.Add(sfx);
        }

        yield return null;

        // load save data (after Awake, when the mixer takes its values)
        LoadSave();

        LoopWrapper.Instance.RegisterPauseUserMusicCallback(OnAdPauseUserMusic);
        LoopWrapper.Instance.RegisterResumeUserMusicCallback(OnAdResumeUserMusic);
        LoopWrapper.Instance.RegisterUserMusicStatusCallback(SoundFocusChangeCallback);

        enabled = true;
    }

    /// <summary>
    /// The flag applies master mute only on an actual change, so repeated notifications do nothing.
    /// </summary>
    private void OnAdPauseUserMusic() {
        if (!isAdPauseUserMusic) {
            isAdPauseUserMusic = true;
            SetMute(isAdPauseUserMusic);
        }
    }

    private void OnAdResumeUserMusic() {
        if (isAdPauseUserMusic) {
            isAdPauseUserMusic = false;
            SetMute(isAdPauseUserMusic);
        }
    }

    private void SoundFocusChangeCallback(bool isUserMusicPlaying) {
        m_IGMusicController.mute = isUserMusicPlaying;
        m_MMMusicController.mute = isUserMusicPlaying;
    }

    public int GetSoundCommandLength() {
        return soundCommandQueue.Count;
    }

    private void LateUpdate() {
        float dt = Time.unscaledDeltaTime;

        UpdateRequestList();
        if (soundCommandQueue.Count > 0) {
            SoundCommand sfxCmd = soundCommandQueue.Peek();
            if (sfxCmd.Run(dt)) {
                soundCommandQueue.Dequeue();
            }
        }

        // Deactivating finished pool sources is what returns them to GetFreeSFXChannel. Sources
        // held per ID are not in this list and stay active.
        if (Time.frameCount % 10 == 0) {
            for (int i = 0; i < sfxAudioSrcChannel.Count; i++) {
                AudioSource aSrc = sfxAudioSrcChannel[i];
                if (!aSrc.isPlaying && aSrc.gameObject.activeSelf) {
                    aSrc.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first inactive pool source, or a new one added to the pool when all are busy.
    /// </summary>
    private AudioSource GetFreeSFXChannel() {
        var freeSrc = sfxAudioSrcChannel.Find(x => !x.gameObject.activeSelf);

        if (freeSrc == null) {
            var aSrc = Instantiate(sfxPrefab, this.transform, false).GetComponent<AudioSource>();
            sfxAudioSrcChannel.Add(aSrc);
            return aSrc;
        }
        return freeSrc;
    }

    /// <summary>
    /// Returns the ID's existing source. Otherwise it takes a free source out of the pool, so
    /// pooled playback and the periodic sweep no longer touch it, or instantiates one, and records
    /// it for the ID.
    /// </summary>
    private AudioSource GetAloneAudioSource(ID soundID) {
        AudioSource aSrc;
        if (!aloneAudioSourceChannel.TryGetValue(soundID, out aSrc)) {
            aSrc = sfxAudioSrcChannel.Find(x => !x.gameObject.activeSelf);
            if (aSrc == null) {
                aSrc = Instantiate(sfxPrefab, this.transform, false).GetComponent<AudioSource>();
            }
            else {
                sfxAudioSrcChannel.Remove(aSrc);
            }

            aloneAudioSourceChannel.Add(soundID, aSrc);
        }

        return aSrc;
    }

    private AudioSource GetNewSFXChannel() {
        return Instantiate(sfxPrefab, this.transform, false).GetComponent<AudioSource>();
    }

    /// <summary>
    /// Always uses a pool source, even for alone or continues assets, so the fade here is untracked
    /// and PauseSFX cannot reach the sound by ID.
    /// </summary>
    public AudioSource PlaySFX(SFXData sfxData) {
        var source = GetFreeSFXChannel();

        // The source may have been used before, so position, spatial blend, pan, volume, loop,
        // routing and pitch are all reset; the asset's own mixer group overrides the default SFX
        // group.
        source.timeSamples = 0;
        source.spatialBlend = 0;
        source.panStereo = 0;
        source.volume = 1;
        source.loop = sfxData.IsLoop;
        source.outputAudioMixerGroup = sfxData.SpecificMixerGroup != null ? sfxData.SpecificMixerGroup : SFX_MixerGroup;

        if (sfxData.IsPitch) {
            // Random pitch within about ±6 percent of 1.
            source.pitch = UnityEngine.Random.Range(0.94f, 1.06f);
        }
        else {
            source.pitch = 1f;
        }

        source.clip = sfxData.GetClip();
        source.gameObject.SetActive(true);

        source.Play();

        if (sfxData.IsAlone || sfxData.IsContinues) {
            if (sfxData.FadeInTime > 0) {
                StartCoroutine(Coroutine_FadeInSFX(source, sfxData.FadeInTime));
            }
        }

        return source;
    }

    public AudioSource PlaySFX(ID soundID) {
        if (soundID == ID.NONE) {
            return null;
        }

        // Linear search; the first mapping with this ID wins.
        SoundMapping soundMapping = m_database.soundMappingList.Find(x => x.id == soundID);
        if(soundMapping == null) {
            Debug.LogError("SoundMgr " + soundID + " missing mapping !");

            return null;
        }
        SFXData sfxData = soundMapping.data;
        AudioSource source;
        // A dedicated source means a replay restarts that same source from sample 0 instead of
        // layering a second copy.
        if (sfxData.IsAlone || sfxData.IsContinues) {
            source = GetAloneAudioSource(soundID);
        }
        else {
            source = GetFreeSFXChannel();
        }

        source.timeSamples = 0;
        source.spatialBlend = 0;
        source.panStereo = 0;
        source.volume = 1;
        source.loop = sfxData.IsLoop;
        source.outputAudioMixerGroup = sfxData.SpecificMixerGroup!=null? sfxData.SpecificMixerGroup : SFX_MixerGroup;

        if (sfxData.IsPitch) {
            source.pitch = UnityEngine.Random.Range(0.94f, 1.06f);
        }
        else {
            source.pitch = 1f;
        }

        source.clip = sfxData.GetClip();
        source.gameObject.SetActive(true);

        source.Play();

        if (sfxData.IsAlone || sfxData.IsContinues) {
            if (sfxData.FadeInTime > 0) {
                IEnumerator fadeCommand = Coroutine_FadeInSFX(source, sfxData.FadeInTime);
                if (sfxData.IsAlone) {
                    // Only alone fades are recorded; the indexer replaces any earlier entry for
                    // this ID.
                    aloneAudioSourceFadeCommand[soundID] = fadeCommand;
                }
                StartCoroutine(fadeCommand);
            }
        }

        return source;
    }

    /// <summary>
    /// Alone sounds resume on their own source with a fade-in, or start fresh if they never had
    /// one. Continues sounds restart through PlaySFX and jump to their saved sample.
    /// </summary>
    public void UnPauseSFX(ID soundID) {
        SoundMapping soundMapping = m_database.soundMappingList.Find(x => x.id == soundID);
        if (soundMapping == null) {
            Debug.LogWarning("Can't find data!");
            return;
        }
        SFXData sfxData = soundMapping.data;

        if (sfxData.IsAlone) {
            AudioSource sfxAudioSrc;
            if (aloneAudioSourceChannel.TryGetValue(soundID, out sfxAudioSrc)) {
                // Prevent duplicate unpause (a pause still fading out is undone)
                if (!aloneAudioSourcePausing.Remove(soundID) && sfxAudioSrc.isPlaying) {
                    return;
                }
                // if it have active fade out, stop first
                IEnumerator fadeCommand;
                if (aloneAudioSourceFadeCommand.TryGetValue(soundID, out fadeCommand)) {
                    aloneAudioSourceFadeCommand.Remove(soundID);
                    StopCoroutine(fadeCommand);
                }

                sfxAudioSrc.UnPause();
                // The fade-in starts from zero even when a fade-out was cut short. Add cannot
                // collide because any old entry was removed above.
                fadeCommand = Coroutine_FadeInSFX(sfxAudioSrc, sfxData.FadeInTime);
                aloneAudioSourceFadeCommand.Add(soundID, fadeCommand);
                StartCoroutine(fadeCommand);
            }
            else {
                PlaySFX(soundID);
            }
        }
        else if (sfxData.IsContinues) {
            AudioSource sfxAudioSrc;
            if (aloneAudioSourceChannel.TryGetValue(soundID, out sfxAudioSrc)) {
                // A source still held for the ID and playing means there is nothing to resume.
                if (sfxAudioSrc.isPlaying) {
                    return;
                }
            }

            // PlaySFX starts at sample 0; the saved position then moves playback, so a sound
            // paused at sample 44100 resumes there. With no saved position it plays from the
            // start.
            sfxAudioSrc = PlaySFX(soundID);
            int timeSamples;
            if (continuosTimeSampleDict.TryGetValue(soundID, out timeSamples)) {
                sfxAudioSrc.timeSamples = timeSamples;
            }
        }
    }

    /// <summary>
    /// Raises volume linearly on unscaled time, so it also runs while timeScale is 0; with time 2
    /// the volume is 0.25 after 0.5 s. It stops early if the source is destroyed. A time of 0 or
    /// less sets full volume at once.
    /// </summary>
    private IEnumerator Coroutine_FadeInSFX(AudioSource aSrc, float time, System.Action action = null) {
        float timeOut = 0;
        while (timeOut < time) {
            timeOut += Time.unscaledDeltaTime;
            float volume = timeOut / time;
            if (aSrc == null) {
                yield break;
            }
            aSrc.volume = volume;
            yield return null;
        }

        if (aSrc == null) {
            yield break;
        }
        aSrc.volume = 1;

        action?.Invoke();
    }

    /// <summary>
    /// Volume falls linearly from 1 to 0, then action runs. A time of 0 or less zeroes the volume
    /// and runs action on the first step.
    /// </summary>
    private IEnumerator Coroutine_FadeOutSFX(AudioSource aSrc, float time, System.Action action = null) {
        float timeOut = time;
        while (timeOut > 0f) {
            timeOut -= Time.unscaledDeltaTime;
            float volume = timeOut / time;
            aSrc.volume = volume;
            yield return null;
        }

        aSrc.volume = 0;

        action?.Invoke();
    }

    public void PauseSFX(ID soundID) {
        SoundMapping soundMapping = m_database.soundMappingList.Find(x => x.id == soundID);
        if (soundMapping == null) {
            Debug.LogWarning("Can't find data!");
            return;
        }
        SFXData sfxData = soundMapping.data;

        AudioSource sfxAudioSrc;
        // Nothing happens unless the ID has a dedicated source that is playing.
        if (aloneAudioSourceChannel.TryGetValue(soundID, out sfxAudioSrc) && sfxAudioSrc.isPlaying) {
            if (sfxData.IsAlone) {
                // if it have active fade in, stop first
                IEnumerator fadeCommand;
                if (aloneAudioSourceFadeCommand.TryGetValue(soundID, out fadeCommand)){
                    aloneAudioSourceFadeCommand.Remove(soundID);
                    StopCoroutine(fadeCommand);
                }

                // execute fade out
                fadeCommand = Coroutine_FadeOutSFX(sfxAudioSrc, sfxData.FadeOutTime, () => sfxAudioSrc.Pause());
                aloneAudioSourceFadeCommand.Add(soundID, fadeCommand);
                // Marking the ID lets UnPauseSFX undo this pause even though the source keeps
                // playing until the fade ends.
                aloneAudioSourcePausing.Add(soundID);
                StartCoroutine(fadeCommand);
            }

            if (sfxData.IsContinues) {
                // The position is kept here rather than on the source, because the source goes
                // back to the pool, stops after its fade and may then be reused by any sound.
                continuosTimeSampleDict[soundID] = sfxAudioSrc.timeSamples;
                aloneAudioSourceChannel.Remove(soundID);
                sfxAudioSrcChannel.Add(sfxAudioSrc);

                StartCoroutine(Coroutine_FadeOutSFX(sfxAudioSrc, sfxData.FadeOutTime, () => sfxAudioSrc.Stop()));
            }
        }
    }

    /// <summary>
    /// One value drives both SFX and ambience. SetVolume stores it in PlayerPrefs, but it reaches
    /// disk only when PlayerPrefs.Save runs.
    /// </summary>
    public void OnChangedSFXVolume(float volumeValue) {
        sfxVolume = volumeValue;
        SetVolume("SFXVolume", volumeValue);
        SetVolume("AmbienceVolume", volumeValue);
    }

    public void OnChangedMusicVolume(float volumeValue) {
        musicVolume = volumeValue;
        SetVolume("MusicVolume", volumeValue);
    }

    /// <summary>
    /// Master mute used by the ad callbacks: 0 maps to -80 dB and 1 to 0 dB.
    /// </summary>
    public void SetMute(bool isMute = true) {
        SetVolume("MasterVolume", isMute ? 0 : 1);
    }

    /// <summary>
    /// Sets SFX and ambience fully on or off, plays UI_SELECT only when unmuting, then saves.
    /// </summary>
    public void SetSFXMute(bool isMute = true) {
        sfxVolume = isMute ? 0 : 1;
        SetVolume("SFXVolume", sfxVolume);
        SetVolume("AmbienceVolume", sfxVolume);

        if (!isMute) {
            PlaySFX(ID.UI_SELECT);
        }

        Save();
    }

    public void SetMusicMute(bool isMute = true) {
        musicVolume = isMute ? 0 : 1;
        SetVolume("MusicVolume", musicVolume);

        // Unlike SetSFXMute, this plays UI_SELECT on both mute and unmute.
        PlaySFX(ID.UI_SELECT);

        Save();
    }

    /// <summary>
    /// The action-phase volume has no field and is not written by Save; LoadSave resets it to full.
    /// </summary>
    public void SetActionPhaseSFXMute(bool isMute = true) {
        SetVolume("ActionPhaseVolume", isMute ? 0 : 1);
    }

    public void ResumeActionPhaseSFX() {
        SetActionPhaseSFXMute(false);
    }

    public void PauseActionPhaseSFX() {
        SetActionPhaseSFXMute(true);
    }

    private void LoadSave() {
        // Missing keys default to full volume, and ambience follows the SFX value.
        sfxVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);
        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);

        SetVolume("MusicVolume", musicVolume);
        SetVolume("SFXVolume", sfxVolume);
        SetVolume("AmbienceVolume", sfxVolume);
        SetVolume("ActionPhaseVolume", 1);
    }

    private void Save() {
        PlayerPrefs.SetFloat("SFXVolume", sfxVolume);
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);
        PlayerPrefs.Save();
    }
}
