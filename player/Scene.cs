/*
 * Builds the game's first scene in code in one of two ways: Launcher makes only the boot object,
 * while Build clears the shared collections and then runs Managers, Cameras, Menus, Round, Shops
 * and Fill in that fixed order. Menus sets the public menu fields, and the button handlers read
 * those fields later, when clicked. A handler such as Play therefore only works after Build has
 * run. Managers also makes a sound database with one mapping per SoundDefine.ID value, each
 * holding its own data with one blank clip.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GartaNix;

// What the game's first scene holds, built from the game's own classes: the boot first, then the managers,
// the avatar and cameras, and the UI canvas with its menus and popups. Round() and Shops() add the rest.
public static partial class Scene
{
    /// <summary>
    /// Set by Menus on each Build; the button lambdas read these fields at click time, so they see
    /// the objects of the latest Build.
    /// </summary>
    public static GameObject Canvas, MenuMain, MenuAction, MenuShop, MenuPause, MenuResult, MenuRevive;
    /// <summary>
    /// Cleared at the start of each Build, so buttons recorded by an earlier build do not remain.
    /// </summary>
    public static readonly System.Collections.Generic.List<Button> FullScreen = new System.Collections.Generic.List<Button>();

    public static void Launcher()
    {
        // Launcher resets only built; leftEmpty and FullScreen are left as they are until Build
        // clears them.
        built.Clear();
        Add<LoopStartUp>(Go("LoopStartUp"));
    }

    public static void Build()
    {
        // All three collections are emptied before any step runs, so a second Build does not keep
        // what the previous one recorded.
        built.Clear();
        leftEmpty.Clear();
        FullScreen.Clear();
        Managers();
        Cameras();
        Menus();
        Round();
        Shops();
        // Fill runs last, after every other step has made its objects.
        Fill();
    }

    static void Managers()
    {
        GameObject m = Go("Managers");
        Add<GameManager>(m);
        Add<GameSetting>(m);
        Add<DataManager>(m);
        Add<InventoryManager>(m);
        Add<ProgressionManager>(m);
        Add<TrackingManager>(m);
        Add<AchievementUnlockedTracking>(m);
        // The data asset comes from Resources; if it is missing, Resources.Load returns null and
        // that null is passed on.
        Add<PushNotificationMgr>(m, "localPushNotificationData", Resources.Load<LocalPushNotificationData>("Data/LocalPushNotificationData"));
        Add<LaunchResumeManager>(m);
        GameObject sfx = Prefab("SFX");
        Add<AudioSource>(sfx);
        SoundDefine.SFXDefine db = ScriptableObject.CreateInstance<SoundDefine.SFXDefine>();
        // One mapping per SoundDefine.ID value, in enum order, each with its own SFXData from
        // Sound(). For example, an enum of 3 ids yields 3 mappings and 3 separate data objects.
        db.soundMappingList = System.Enum.GetValues(typeof(SoundDefine.ID)).Cast<SoundDefine.ID>().Select(id => new SoundDefine.SoundMapping { id = id, data = Sound() }).ToList();
        Add<SoundMgr>(Go("Managers/Sound"), "sfxPrefab", sfx, "m_database", db);
        Add<MusicController>(Go("Managers/Music"));
    }

    // A sound's data with one blank clip.
    static SFXData Sound()
    {
        // A new ScriptableObject on each call, so no two mappings share a data object; Set is
        // given the field name clips and a one-element list.
        SFXData d = ScriptableObject.CreateInstance<SFXData>();
        Set(d, "clips", new System.Collections.Generic.List<AudioClip> { Asset<AudioClip>() });
        return d;
    }

    static void Cameras()
    {
        Add<Camera>(Go("Main Camera", tag: "MainCamera"));
        Add<Camera>(Go("AvatarCamera", tag: "AvatarCamera"));
        Add<Camera>(Go("UICamera", tag: "UICamera"));
        GameObject avatar = Go("Avatar", tag: "Avatar");
        // One head per CharacterData in Resources/Data/Character Data, placed under Heads and
        // named by its modelName.
        foreach (CharacterData c in Resources.LoadAll<CharacterData>("Data/Character Data"))
            Go(avatar, "Heads/" + c.modelName, false);
        Add<AvatarController>(avatar, "heads", Go(avatar, "Heads").transform, "swappingClip", Asset<AnimationClip>());
    }

    static void Menus()
    {
        Canvas = Go("Canvas", tag: "CanvasUI");
        MenuMain = Go("Canvas/MainMenu", false);
        MenuAction = Go("Canvas/ActionMenu", false);
        MenuShop = Go("Canvas/ShopMenu", false);
        MenuPause = Go("Canvas/PauseMenu", false);
        MenuResult = Go("Canvas/ResultMenu", false);
        MenuRevive = Go("Canvas/ReviveMenu", false);

        GameObject question = Popup("Canvas/Popups/Question"), ok = Popup("Canvas/Popups/OK");
        GameObject adsConfirm = Popup("Canvas/Popups/AdsConfirm"), rate = Popup("Canvas/Popups/RateGame");
        GameObject reward = Go("Canvas/Popups/Reward", false);
        // The popup's OK button below only hides the popup; it calls nothing on RewardPopUp.
        Add<RewardPopUp>(reward, "msg", Text("Canvas/Popups/Reward/Message"), "title", Text("Canvas/Popups/Reward/Title"));
        Button("Canvas/Popups/Reward/OK", () => reward.SetActive(false));

        GameObject transition = Go("Canvas/Transition", false);
        // Seven LevelUI entries are made, named UI_LEVEL_ plus each stage name, for example
        // UI_LEVEL_ROUND_16; only their name field is set here.
        Add<TransitionScreenController>(transition, "mainContainer", Go("Canvas/Transition/Container", false),
            "cupText", Text("Canvas/Transition/Container/Cup"), "levelText", Text("Canvas/Transition/Container/Level"),
            "levelUI", new[] { "GROUP_1", "GROUP_2", "GROUP_3", "ROUND_16", "QUARTER_FINAL", "SEMI_FINAL", "FINAL" }.Select(n => new TransitionScreenController.LevelUI { name = "UI_LEVEL_" + n }).ToArray());

        // UIManager goes on the Canvas object and is handed every menu and popup made above, so
        // this call has to come after them.
        Add<UIManager>(Go("Canvas"), "menuMain", MenuMain, "menuAction", MenuAction, "menuShop", MenuShop, "menuPause", MenuPause,
            "menuResult", MenuResult, "menuRevive", MenuRevive, "popupQuestion", question, "popupOK", ok, "rewardPopup", reward,
            "adsConfirmPopup", adsConfirm, "rateGamePopup", rate, "menuTransition", transition,
            "loadingScreen", Go("Canvas/Loading", false), "tutorial", Go("Canvas/Tutorial", false));

        // main menu: coins, high score, cup; Play opens the shops, where the game starts
        Add<TotalCoinText>(Text("Canvas/MainMenu/Coins").gameObject);
        Add<Animator>(Go("Canvas/MainMenu/Coins/Anim"));
        Add<HighScoreText>(Text("Canvas/MainMenu/HighScore").gameObject);
        Add<WonCupText>(Text("Canvas/MainMenu/Cup").gameObject);
        // Kept in main because the LuckyDraw and Online buttons bind its methods directly.
        MainMenu main = Add<MainMenu>(MenuMain, "enterSectionTrigger", Trigger(MenuMain, AdsLocation.ENTER_SECTION_MAIN_MENU_BANNER));
        Button("Canvas/MainMenu/Play", () => { MenuMain.SetActive(false); MenuShop.SetActive(true); });
        // Declared as null first so the two lambdas can capture the variable and reach the button
        // once Button has returned it.
        Button luckyDraw = null;
        luckyDraw = Button("Canvas/MainMenu/LuckyDraw", IV("Canvas/MainMenu/GachaIV", AdsLocation.ENTER_SECTION_MAIN_MENU_GACHA, main.GoToGacha,
            () => luckyDraw.interactable = true, () => luckyDraw.interactable = false).ShowIV);
        Button("Canvas/MainMenu/Online", main.CheckOnlineStatus);

        // pause: music and sound toggles (on = muted), resume, home
        EnterSectionTrigger actionTrigger = Trigger(MenuAction, AdsLocation.ENTER_SECTION_ACTION_PHASE_BANNER);
        Toggle music = Add<Toggle>(Go("Canvas/PauseMenu/Music")), sound = Add<Toggle>(Go("Canvas/PauseMenu/Sound"));
        Add<PauseMenu>(MenuPause, "music", music, "sound", sound, "actionMenuEnterSectionTrigger", actionTrigger);
        // SoundMgr.Instance is read when a toggle changes, not while the scene is being built.
        music.onValueChanged.AddListener(on => SoundMgr.Instance.SetMusicMute(on));
        sound.onValueChanged.AddListener(on => SoundMgr.Instance.SetSFXMute(on));
        // The pause menu is hidden before the game resumes.
        Button("Canvas/PauseMenu/Resume", () => { MenuPause.SetActive(false); GameManager.Instance.Resume(); });
        // The PauseMenu component is fetched from MenuPause at click time, and GoToHome runs
        // before GameManager.Home.
        Button("Canvas/PauseMenu/Home", () => { MenuPause.SetActive(false); MenuPause.GetComponent<PauseMenu>().GoToHome(); GameManager.Instance.Home(); });
    }

    /// <summary>
    /// Each popup needs children named Description, Yes and No; Yes and No are wired to the
    /// PopUpControl's click handlers.
    /// </summary>
    static GameObject Popup(string path)
    {
        GameObject p = Go(path, false);
        PopUpControl c = Add<PopUpControl>(p, "description", Text(path + "/Description"));
        Button(path + "/Yes", c.OnYesClick);
        Button(path + "/No", c.OnNoClick);
        return p;
    }

    /// <summary>
    /// Public so other build steps can attach an ads trigger for a location to any object.
    /// </summary>
    public static EnterSectionTrigger Trigger(GameObject go, AdsLocation location)
    {
        return Add<EnterSectionTrigger>(go, "adsLocation", location);
    }
}

