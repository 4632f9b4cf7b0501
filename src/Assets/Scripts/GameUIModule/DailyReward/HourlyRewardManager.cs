/*
 * Drives the hourly reward countdown with a state machine stepped in Update, and publishes display
 * text through the static HOURLY_REWARD_INFO action. Init builds HourlyReward and enters SET_DATA,
 * which becomes COOLDOWN on the next frame. COOLDOWN recomputes the remaining time every frame,
 * publishes it about once a second and switches to END_COOLDOWN at zero. When the online check
 * fails the machine moves to OFFLINE, which remembers the prior state and restores it later.
 * OnClaimPressed opens the reward, plays the gacha cutscene and restarts the cycle at SET_DATA.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HourlyRewardManager : MonoBehaviour {

    public static Action<string> HOURLY_REWARD_INFO;

    /// <summary>
    /// Shown only in END_COOLDOWN, when a claim is possible.
    /// </summary>
    [SerializeField]GameObject ActiveContainer;
    public static HourlyRewardManager Instance;

    Text counterTextInactive;
    Text counterTextActive;

    HourlyReward m_hourlyReward;

    TimeSpan m_cooldownTime;

    State m_state;
    State m_previousState;

    /// <summary>
    /// The first text update comes after 0.1 seconds, and later ones come every second.
    /// </summary>
    float m_timerToUpdateText = 0.1f;

    enum State {
        SET_DATA,
        COOLDOWN,
        END_COOLDOWN,
        OFFLINE
    }

    void Awake() {
        Instance = this;
        Init();
    }

    void Init() {
        counterTextActive = ActiveContainer.GetComponentInChildren<Text>();
        counterTextInactive = counterTextActive;

        m_hourlyReward = new HourlyReward();

        SetState(State.SET_DATA);
    }

    public void OnClaimPressed() {
        Claim();
        SetState(State.SET_DATA);
    }

    public TimeSpan TimeOut {
        get { return m_cooldownTime; }
    }

    void Claim() {
        m_hourlyReward.OpenReward();
        CinematicGachaController.Instance.PlayGachaCutscene(false);
    }

    public string GetSaveString() {
        return m_hourlyReward.GetSaveString();
    }

    void SetState(State state) {
        switch (state) {
            case State.SET_DATA :
                break;

            case State.END_COOLDOWN :
                HOURLY_REWARD_INFO.Raise(Localization.Instance.GetString("UI_HR_CLAIM"));
                break;

            case State.OFFLINE :
                // m_state is read here before it is overwritten below. Update enters OFFLINE only
                // from another state, so the remembered state is never OFFLINE.
                m_previousState = m_state;
                HOURLY_REWARD_INFO.Raise(string.Empty);
                break;
        }

        m_state = state;

        ActiveContainer.SetActive(m_state == State.END_COOLDOWN);
    }

    void Update() {

        // Unscaled time keeps the text refresh ticking when the time scale is zero.
        float dt = Time.unscaledDeltaTime;

        if (m_state != State.OFFLINE) {
            // Kiem tra app dang o trang thai offline hay online. Neu offline chuyen sang trang thai offline
            if (!GartaNix.LoopWrapper.Instance.IsOnline) SetState(State.OFFLINE);
        }

        switch (m_state) {
            case State.SET_DATA :
                SetState(State.COOLDOWN);
                break;

            case State.COOLDOWN :
                m_cooldownTime = m_hourlyReward.GetTimeToNextReward() - GartaNix.LoopWrapper.Instance.GetDateTimeNowSync();

                if (m_cooldownTime.TotalSeconds <= 0)
                    SetState(State.END_COOLDOWN);
                else {
                    m_timerToUpdateText -= dt;
                    if (m_timerToUpdateText < 0) {
                        m_timerToUpdateText = 1f;
                        // Tinh toan thoi gian con lai countdown time sau bao lau claim reward
                        string timerState = string.Empty;
                        // Waits over 60 minutes publish an empty string. Shorter ones use the
                        // Minutes and Seconds components, so 4 min 7 s becomes "04:07".
                        if (m_cooldownTime.TotalMinutes > 60) {
                            timerState = string.Empty;
                        } else {
                            timerState = string.Format("{0}:{1}", m_cooldownTime.Minutes.ToString("00"), m_cooldownTime.Seconds.ToString("00"));
                        }
                        HOURLY_REWARD_INFO.Raise(timerState);
                    }
                }
                break;

            case State.OFFLINE :
                if (GartaNix.LoopWrapper.Instance.IsOnline)
                    SetState(m_previousState);
                break;
            case State.END_COOLDOWN:
                // While a claim is possible, the claim text is republished every frame.
                HOURLY_REWARD_INFO.Raise(Localization.Instance.GetString("UI_HR_CLAIM"));
                break;
        }
    }
}
