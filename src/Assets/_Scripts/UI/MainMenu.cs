/*
 * Drives the main menu. Each time the menu is shown it plays a random idle animation (3, 4 or 5)
 * and opens the daily rewards. Holding Escape asks whether to quit, and an offline check offers to
 * open the wifi settings. The `SHOW_MM_BANNER` event turns the section trigger on or off, and
 * `GoToGacha` plays the gacha cutscene.
 */
using GartaNix;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private EnterSectionTrigger enterSectionTrigger;
    private AvatarController avatarController;
    [SerializeField] private DailyRewardManager dailyRewardManager;

    void Awake()
    {
        avatarController = GameObject.FindGameObjectWithTag("Avatar").GetComponent<AvatarController>();
    }

    void OnEnable()
    {
        // Skips the idle while the avatar has no animator. `Start` plays one as well.
        if (avatarController.animator != null)
            avatarController.PlayIdle(Random.Range(3, 6));
        dailyRewardManager.Show();
    }

    void Start()
    {
        avatarController.PlayIdle(Random.Range(3, 6));
        // Subscribed in `Start` and removed in `OnDestroy`, so the handler stays attached while
        // the menu is hidden.
        GameEvent.SHOW_MM_BANNER += ShowMmBanner;
    }

    void OnDestroy()
    {
        GameEvent.SHOW_MM_BANNER -= ShowMmBanner;
    }

    // Update is called once per frame
    void Update()
    {
        // `GetKey` is true on every frame the key is held. The popup check stops repeats once the
        // quit question is showing.
        if (Input.GetKey(KeyCode.Escape) && !UIManager.Instance.IsShowingPopUP())
        {
            UIEvent.UI_SHOW_QUESTION_POPUP.Raise(Localization.Instance.GetString("UI_QUIT"), () =>
            {
                Debug.Log("App quit");
                Application.Quit();
            }, null);
        }
    }
    public void CheckOnlineStatus()
    {
        if (!LoopWrapper.Instance.IsOnline)
        {
            // Confirming opens the device wifi settings. The null argument means declining does
            // nothing extra.
            UIEvent.UI_SHOW_QUESTION_POPUP.Raise(Localization.Instance.GetString("UI_OFFLINE_BODY"), () =>
        {
            NativePlatformUtils.OpenWifiSetting();
        }, null);
        }
    }
    private void ShowMmBanner(bool isShow)
    {
        Debug.Log("ShowMmBanner isShow = " + isShow);
        enterSectionTrigger.enabled = isShow;
    }
    public void GoToGacha()
    {
        CinematicGachaController.Instance.PlayGachaCutscene(true);
    }
}
