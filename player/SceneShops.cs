/*
 * Builds the meta game's objects. Shops adds the managers under Managers, the avatar and the gacha
 * cutscene, then calls Shop, Rewards, Missions and Tools in that order. Helpers cover repeated
 * shapes: Event bundles calls into a UnityEvent, IV creates a rewarded-ad component whose events
 * call game code, BuyButton and ItemShop wire a shop's controls to its fields by name, and
 * CoinsOffer, Tile and MissionPanel build repeated panels. Paths and components made by the
 * round's builder, such as the result menu's banners and the UIManager, are looked up again here,
 * so Go reuses them instead of making copies.
 */
using GartaNix;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The shops, lucky draw, daily and hourly rewards, missions, achievements, rate popup, cheats and share.
public static partial class Scene
{
    static void Shops()
    {
        // managers of the meta game
        GameObject m = Go("Managers");
        // Five entries: gold worth 50 with weight 3, then one each of character, ball, celebration
        // and kit with value 0 and weight 1, so the weights sum to 7.
        Add<GachaMgr>(Go(m, "Gacha"), "DefaultGachaList", new[] { Gacha(RewardType.GOLD, 50, 3), Gacha(RewardType.CHARACTER, 0, 1),
            Gacha(RewardType.BALL, 0, 1), Gacha(RewardType.CELEB, 0, 1), Gacha(RewardType.KIT, 0, 1) }.ToList());
        Add<MissionMgr>(Go(m, "Missions"));
        Add<AchievementMgr>(Go(m, "Achievements"));
        Add<RateGameManager>(Go(m, "RateGame"));
        Add<AdsRewardManager>(Go(m, "AdsReward"));
        Add<SimpleTracker>(Go(m, "Tracker"));

        // the avatar as the shops dress it
        GameObject avatar = Go("Avatar");
        // Both Go(avatar, "Kit") calls resolve to one child, which carries the kit Animator and
        // the kit renderer.
        Add<AvatarController>(avatar, "animator", Add<Animator>(avatar), "kitAnimator", Add<Animator>(Go(avatar, "Kit")),
            "kitRenderer", Part(Go(avatar, "Kit"), typeof(SkinnedMeshRenderer)), "ballRenderer", Part(Go(avatar, "Ball"), typeof(SkinnedMeshRenderer)),
            "defaultKitMat", Asset<Material>(), "vfxRevealKit", Prefab("VfxRevealKit"), "vfxRevealCeleb", Prefab("VfxRevealCeleb"), "vfxRevealFace", Prefab("VfxRevealFace"));

        // lucky draw cutscene: two gacha balls that fly to the avatar camera
        GameObject cut = Go("GachaCutscene", false);
        GachaBall[] balls = new[] { "Ball1", "Ball2" }.Select(n =>
        {
            GameObject b = Go(cut, n);
            Part(b, typeof(MeshRenderer));
            return Add<GachaBall>(b, "vfxBallReveal", Prefab("VfxBallReveal"), "texDefault", Asset<Texture>(), "texGold", Asset<Texture>());
        }).ToArray();
        // The controller sits under Managers while the balls live under the cutscene root, and
        // hideDuringCutscene holds MenuMain alone.
        Add<CinematicGachaController>(Go(m, "GachaCutscene"), "cutsceneRoot", cut, "gachaBalls", balls, "hideDuringCutscene", new[] { MenuMain },
            "introTime", 1f, "revealInterval", 0.5f, "outroTime", 1.5f);

        Shop();
        Rewards();
        Missions();
        Tools();
    }

    static GachaElement Gacha(RewardType type, int value, float weight)
    {
        return new GachaElement { type = type, itemValue = value, weight = weight };
    }

    /// <summary>
    /// Listeners are added, and so invoked, in the order given; the revive sequence in Screens
    /// depends on this.
    /// </summary>
    static UnityEvent Event(params UnityAction[] calls)
    {
        UnityEvent e = new UnityEvent();
        foreach (UnityAction c in calls) e.AddListener(c);
        return e;
    }

    // A rewarded-ad pointcut: its reward event calls the reward.
    static EnterSectionIV IV(string path, AdsLocation location, UnityAction reward, bool triggerOnEnable = false)
    {
        return Add<EnterSectionIV>(Go(path), "adsLocation", location, "rewardEvent", Event(reward), "isTriggerOnEnabled", triggerOnEnable);
    }

    // One that asks for its ad when shown and after each ad; its enable and disable events tell the button.
    static EnterSectionIV IV(string path, AdsLocation location, UnityAction reward, UnityAction enabled, UnityAction disabled)
    {
        EnterSectionIV iv = IV(path, location, reward, true);
        // Beside triggering on enable, this one triggers after each finished ad. enabled and
        // disabled are wrapped in separate events, although ItemShop passes the same call for
        // both.
        Set(iv, "isTriggerAfterFinished", true);
        Set(iv, "enableEvent", Event(enabled));
        Set(iv, "disableEvent", Event(disabled));
        Set(iv, "finishedEvent", Event(() => GameManager.Instance.Resume()));   // its reward shows no popup to resume the game
        return iv;
    }

    static void Label(string path)
    {
        // The label's Text starts empty, and LocalizationText is added on the same object.
        Add<LocalizationText>(Text(path).gameObject);
    }

    static void Shop()
    {
        string s = "Canvas/ShopMenu/";
        // All four shops start inactive.
        GameObject chars = Go(s + "CharacterShop", false), kits = Go(s + "KitShop", false), balls = Go(s + "BallShop", false), celebs = Go(s + "CelebrationShop", false);
        GameObject[] all = { chars, kits, balls, celebs };
        Add<ShopMenu>(MenuShop, "charShop", chars, "kitShop", kits, "ballShop", balls, "celebShop", celebs);
        string[] tabs = { "Characters", "Kits", "Balls", "Celebrations" };
        for (int i = 0; i < 4; i++)
        {
            // Copied on each pass because the lambda would otherwise capture i, which is 4 by the
            // time a tab is clicked. Pressing tab i activates shop i and deactivates the other
            // three.
            GameObject shown = all[i];
            Button(s + tabs[i], () => { foreach (GameObject g in all) g.SetActive(g == shown); });
        }
        Button(s + "Back", () => { MenuShop.SetActive(false); MenuMain.SetActive(true); });

        CharacterShop c = Add<CharacterShop>(chars);
        // The character and ball shops use the field names charTitle and skillIcon; the
        // celebration shop uses txtTitle and celeIcon.
        ItemShop(c, s + "CharacterShop", "charTitle", "skillIcon", c.OnNextCharacter, c.OnPrevCharacter, c.OnBtnBuyClicked, c.OnAdsReward, c.UpdateWatchAdsButton);
        BallShop b = Add<BallShop>(balls);
        ItemShop(b, s + "BallShop", "charTitle", "skillIcon", b.OnNextBall, b.OnPrevBall, b.OnBtnBuyClicked, b.OnAdsReward, b.UpdateWatchAdsButton);
        CelebrationShop e = Add<CelebrationShop>(celebs, "vfxRevealCeleb", Prefab("VfxRevealCeleb"));
        ItemShop(e, s + "CelebrationShop", "txtTitle", "celeIcon", e.OnNextCeleb, e.OnPrevCeleb, e.OnBtnBuyClicked, e.OnAdsReward, e.UpdateWatchAdsButton);

        // The kit shop gets only BuyButton's controls plus its gacha entry, with no icon ad,
        // watch-ads bar or daily-only badge.
        KitShop k = Add<KitShop>(kits, "GachaIcon", Asset<Sprite>(), "GachaTitle", "Lucky Kit", "GachaDescription", "Win a random kit",
            "txtRoll", Text(s + "KitShop/Buy/Roll", "ROLL"), "kitIcon", Add<Image>(Go(s + "KitShop/Icon")));
        BuyButton(k, s + "KitShop", "txtTitle", k.OnNextKit, k.OnPrevKit, k.OnBtnBuyClicked);
        Button(s + "KitShop/Gacha", k.GoToGacha);
    }

    // Next / previous, the buy-or-play button with its price, page, title and description.
    static void BuyButton(Component shop, string path, string title, UnityAction next, UnityAction prev, UnityAction buy)
    {
        // Next and Prev are stored as GameObjects and Buy as its Button. Set throws
        // MissingFieldException for any name the class lacks, so every shop passed here must
        // declare all of these fields.
        Set(shop, "nextBtn", Button(path + "/Next", next).gameObject);
        Set(shop, "prevBtn", Button(path + "/Prev", prev).gameObject);
        Set(shop, "btn", Button(path + "/Buy", buy));
        Set(shop, "txtPrice", Text(path + "/Buy/Price"));
        Set(shop, "imgPlay", Add<Image>(Go(path + "/Buy/Play")));
        Label(path + "/Buy/Play/UI_PLAY");
        Set(shop, "txtPage", Text(path + "/Page"));
        Set(shop, title, Text(path + "/Title"));
        Set(shop, "txtDescription", Text(path + "/Description"));
    }

    // A shop of items bought with coins, watched ads or the daily reward.
    static void ItemShop(Component shop, string path, string title, string icon, UnityAction next, UnityAction prev, UnityAction buy, UnityAction adsReward,
        UnityAction adsUpdate)
    {
        BuyButton(shop, path, title, next, prev, buy);
        Set(shop, icon, Add<Image>(Go(path + "/Icon")));
        // The watch-ads update call runs both when the ad component is enabled and when it is
        // disabled, so the button is refreshed on either change.
        EnterSectionIV iv = IV(path + "/ShopIV", AdsLocation.ENTER_SECTION_UNLOCK_SHOP_ITEM, adsReward, adsUpdate, adsUpdate);
        Set(shop, "enterSectionIvShop", iv);
        Set(shop, "btnWatchAds", Button(path + "/WatchAds", iv.ShowIV));
        Set(shop, "txtProgress", Text(path + "/WatchAds/Progress"));
        GameObject bar = Go(path + "/WatchAds/Bar");
        // Three full and three empty markers, Full0 to Full2 and Empty0 to Empty2.
        Set(shop, "progressFill", Add<WatchAdsProgressBar>(bar, "full", Enumerable.Range(0, 3).Select(i => Go(bar, "Full" + i)).ToArray(),
            "empty", Enumerable.Range(0, 3).Select(i => Go(bar, "Empty" + i)).ToArray()));
        Set(shop, "btnDailyReward", Go(path + "/DailyOnly", false));
        Label(path + "/DailyOnly/UI_DAILY_ONLY");
    }

    static void Rewards()
    {
        GameObject m = Go("Managers");
        string p = "Canvas/Popups/";

        // daily reward: the week's strip, claim, then the result popup
        GameObject screen = Go(p + "DailyRewardScreen", false), result = Go(p + "DailyRewardResult", false);
        // Expects an EnterSectionTrigger already on the main menu; both daily popups share it.
        EnterSectionTrigger banner = MenuMain.GetComponent<EnterSectionTrigger>();
        // Six tile prefabs: claimed, claimable and not yet claimable, for a normal day and for the
        // last day.
        Add<DailyRewardPopup>(screen, "grid", Go(screen, "Grid").transform, "enterSectionTrigger", banner,
            "normalDayClaimedPrefab", Tile("DayClaimed"), "normalDayClaimPrefab", Tile("DayClaim"), "normalDayUnclaimPrefab", Tile("DayUnclaim"),
            "specialDayClaimedPrefab", Tile("LastDayClaimed"), "specialDayClaimPrefab", Tile("LastDayClaim"), "lastDayUnclaimPrefab", Tile("LastDayUnclaim"));
        Label(p + "DailyRewardScreen/UI_DAILY_REWARD");
        Add<DailyRewardResultPopup>(result, "enterSectionTrigger", banner);
        DailyRewardManager daily = Add<DailyRewardManager>(Go(m, "DailyReward"), "dailyRewardScreen", screen, "resultPopup", result,
            "txtRewardCoin", Text(p + "DailyRewardResult/Coin"), "txtRewardItem", Text(p + "DailyRewardResult/Item"),
            "imgRewardIcon", Add<Image>(Go(p + "DailyRewardResult/Icon")), "iconKit", Asset<Sprite>(), "iconChar", Asset<Sprite>(),
            "iconBall", Asset<Sprite>(), "iconCeleb", Asset<Sprite>(), "uiMainMenu", MenuMain.transform, "uiShop", MenuShop.transform,
            "charShop", Go("Canvas/ShopMenu/CharacterShop").transform, "kitShop", Go("Canvas/ShopMenu/KitShop").transform,
            "ballShop", Go("Canvas/ShopMenu/BallShop").transform, "celebShop", Go("Canvas/ShopMenu/CelebrationShop").transform);
        Button(p + "DailyRewardScreen/Claim", daily.ClaimDailyReward);
        // The reward of this ad calls ClaimDailyReward once more, and OneMore opens the ad; Ok and
        // Skip share one handler.
        EnterSectionIV doubleIV = IV(p + "DailyRewardResult/DoubleIV", AdsLocation.ENTER_SECTION_DOUBLE_DAILY_REWARD, daily.ClaimDailyReward);
        Set(daily, "btnOneMore", Button(p + "DailyRewardResult/OneMore", doubleIV.ShowIV));
        Set(daily, "btnOkey", Button(p + "DailyRewardResult/Ok", daily.OnOkOrSkipButtonClicked));
        Set(daily, "btnSkip", Button(p + "DailyRewardResult/Skip", daily.OnOkOrSkipButtonClicked));
        // The UIManager and MainMenu are expected to exist already, and are pointed at the same
        // screen, popup and manager.
        Set(Canvas.GetComponent<UIManager>(), "dailyRewardScreen", screen);
        Set(Canvas.GetComponent<UIManager>(), "dailyRewardPopup", result);
        Set(MenuMain.GetComponent<MainMenu>(), "dailyRewardManager", daily);

        // hourly reward: the claim button when due, the mini popup's countdown
        string mm = "Canvas/MainMenu/";
        GameObject claim = Go(mm + "HourlyClaim");
        Text(mm + "HourlyClaim/Text", "FREE");
        // ActiveContainer is the claim button object itself.
        HourlyRewardManager hourly = Add<HourlyRewardManager>(Go(m, "HourlyReward"), "ActiveContainer", claim);
        Button(mm + "HourlyClaim", hourly.OnClaimPressed);
        Image bubble = Add<Image>(Go(mm + "HourlyMiniPopup"));
        Text bubbleText = Text(mm + "HourlyMiniPopup/Text");
        bubble.enabled = bubbleText.enabled = false;          // shown by the first reward info
        Add<HourlyRewardMiniPopup>(Go(mm + "HourlyMiniPopup"), "popupImage", bubble, "popupText", bubbleText);

        // coins for a rewarded ad, on the main menu and the result screen
        CoinsOffer(mm + "CoinsAd", AdsLocation.ENTER_SECTION_MAIN_MENU_CURRENCY, "UI_WATCH_ADS_MM", "IV_Reward_SC_MM", "4", () => InventoryManager.Instance.RewardIVMM());
        CoinsOffer("Canvas/ResultMenu/CoinsAd", AdsLocation.ENTER_SECTION_RESULT_CURRENCY, "UI_WATCH_ADS_RESULT", "IV_Reward_SC_Result_Menu", "10",
            () => InventoryManager.Instance.RewardIVResult());

        // reward coins fly to the coin counter of the main menu
        Go(mm + "Coins/TotalCoinIcon");
        GameObject coin = Prefab("FlyingCoin");
        // Setting startTransform and endTransform to null records them in leftEmpty, so Fill does
        // not create children for them.
        Add<FlyingUIElement>(coin, "EndTranformName", "TotalCoinIcon", "startTransform", null, "endTransform", null, "isCurve", true, "time", 1f,
            "randomRangeValueX", new MinMaxFloat { minValue = -2, maxValue = 2 }, "randomRangeValueY", new MinMaxFloat { minValue = -2, maxValue = 2 });
        GameObject flying = Go("Canvas/FlyingCoins");
        // snapUI is added to the flying-coin object itself and targets the reward popup's Message.
        Add<FlyingCoinController>(flying, "TotalCoins", 10, "FlyingCoinPrefab", coin,
            "snapUI", Add<SnapWithUIPosition>(flying, "target", Go("Canvas/Popups/Reward/Message").transform));

        // rate popup: the answer is tracked
        foreach (var (name, option) in new[] { ("Yes", TrackingEvents.TRACKING_RATE_OPTIONS.TRACKING_RATE_OPTIONS_YES_REDIRECTED_TO_SHOP),
            ("No", TrackingEvents.TRACKING_RATE_OPTIONS.TRACKING_RATE_OPTIONS_NO_POPUP_CLOSED) })
        {
            // The Yes and No objects, and the Description text below, must already carry a Button
            // or a Text. Otherwise GetComponent gives null and the next call throws.
            GameObject b = Go(p + "RateGame/" + name);
            b.GetComponent<Button>().onClick.AddListener(Add<RateGameTracking>(b, "option", option).Track);
        }
        Go(p + "RateGame/Description").GetComponent<Text>().text = "Enjoying the game? Rate it!";
        Label(p + "RateGame/UI_RATE_TITLE");
    }

    // A day tile of the daily reward strip.
    static GameObject Tile(string name)
    {
        GameObject t = Prefab(name);
        Add<DailyRewardItem>(t, "txtDay", Add<Text>(Go(t, "Day")), "txtReward", Add<Text>(Go(t, "Reward")), "imgIcon", Add<Image>(Go(t, "Icon")),
            "iconGold", Asset<Sprite>(), "iconKit", Asset<Sprite>(), "iconChar", Asset<Sprite>(), "iconBall", Asset<Sprite>(), "iconCeleb", Asset<Sprite>());
        return t;
    }

    // Button "+N" asks to watch an ad; the ad's reward pays. Not interactable while no ad is available.
    static void CoinsOffer(string path, AdsLocation location, string textId, string field, string value, UnityAction reward)
    {
        // The IV, Confirm and Status objects are siblings named by suffix, such as CoinsAdIV,
        // while the label is the child Text.
        EnterSectionIV iv = IV(path + "IV", location, reward, true);
        Button button = null;
        // Confirming the popup shows the ad, and the ad's reward then pays through reward.
        WatchAdsValidation confirm = Add<WatchAdsValidation>(Go(path + "Confirm"), "textId", textId, "rewardField", field,
            "defaultRewardValue", value, "confirmEvent", Event(iv.ShowIV));
        button = Button(path, confirm.ShowConfirmPopUp);
        // Starts non-interactable; IVStatus turns it on when an ad is available and off while
        // loading or unavailable.
        button.interactable = false;
        Add<IVStatus>(Go(path + "Status"), "adsChecker", iv, "OnAvailable", Event(() => button.interactable = true),
            "OnLoading", Event(() => button.interactable = false), "OnUnavailable", Event(() => button.interactable = false));
        // The label is formatted as +{0}, and TextConfig gets the same field and default as the
        // confirm popup.
        Add<TextConfig>(Go(path + "Confirm"), "text", Text(path + "/Text", "+{0}"), "field", field, "defaultValue", value);
    }

    // The main menu's and result screen's panel; the action phase's banner (shown by ActionPhaseUIController once the game counted).
    static void Missions()
    {
        MissionPanel("Canvas/MainMenu/MissionPanel", "Canvas/MainMenu/MissionPanel/TimeOut", "Canvas/MainMenu/MissionPanel/Mission");
        // For the HUD, the panel and the banner are the same object, so the loader sits on the
        // banner and no time-out part is made.
        MissionPanel("Canvas/ActionMenu/HUD/MissionBanner", null, "Canvas/ActionMenu/HUD/MissionBanner");
        // TimeOutBanner and MissionBanner here are the objects Screens already gave to ResultMenu.
        MissionPanel("Canvas/ResultMenu/MissionPanel", "Canvas/ResultMenu/TimeOutBanner", "Canvas/ResultMenu/MissionBanner");
    }

    // The current mission with its progress, or the time left before the next one (an ad skips the wait); without a
    // time-out banner (the HUD's), only the mission.
    static void MissionPanel(string path, string timeOutPath, string missionPath)
    {
        // Both banners are set inactive, including objects made earlier, because Go deactivates on
        // every call with active = false.
        GameObject banner = Go(missionPath, false), timeOut = timeOutPath == null ? null : Go(timeOutPath, false);
        MissionLoader loader = Add<MissionLoader>(Go(path), "description", Text(missionPath + "/Description"), "progress", Text(missionPath + "/Progress"),
            "bar", Add<Image>(Go(missionPath + "/Bar")), "timeOutBanner", timeOut, "missionBanner", banner);
        Label(missionPath + "/UI_MISSION");
        // Without a time-out banner the method stops here, so no timer text and no replace ad are
        // made.
        if (timeOut == null) return;
        Set(loader, "timeRemain", Text(timeOutPath + "/Time"));
        // The replace ad skips the mission cooldown, and its finish event resumes the game.
        EnterSectionIV iv = IV(timeOutPath + "/ReplaceIV", AdsLocation.ENTER_SECTION_MISSION_REPLACE, () => MissionMgr.Instance.SkipCooldown());
        Set(iv, "finishedEvent", Event(() => GameManager.Instance.Resume()));
        Button(timeOutPath + "/Replace", iv.ShowIV);
        Label(timeOutPath + "/UI_NEXT_MISSION");
    }

    static void Tools()
    {
        // cheat menu: its button opens the debug panel with the mission, tutorial, tracker and opponent tools
        string d = "Canvas/Cheat/DebugPanel/";
        // The panel and its Info part start inactive; Open toggles the panel.
        GameObject panel = Go("Canvas/Cheat/DebugPanel", false);
        GameObject info = Go(panel, "Info", false);
        DebugPanel debug = Add<DebugPanel>(panel, "AllInfoContainer", info, "layoutRoot", Add<RectTransform>(Go(info, "Layout")),
            "FPSToggle", Add<Toggle>(Go(info, "FPSToggle")), "SFXToggle", Add<Toggle>(Go(info, "SFXToggle")));
        // Eight DebugPanel fields, each filled with the Text of the child that has the same name.
        foreach (string t in new[] { "ShowControlButtonText", "FPSTimeText", "FPSRateText", "FPSScreenText", "StageText", "TotalPlatformsText", "RandomSeedText", "SFXText" })
            Set(debug, t, Add<Text>(Go(info, t)));
        Add<CheatMenu>(Go("Canvas/Cheat"), "debugPanel", panel,
            "groupObjects", new[] { "Missions", "Tutorial", "Tracker", "Opponent" }.Select(g => Go(panel, g)).ToArray());
        Button("Canvas/Cheat/Open", () => panel.SetActive(!panel.activeSelf));
        Button(d + "Missions/SkipMission", () => MissionMgr.Instance.SkipMission());
        Button(d + "Missions/SkipCooldown", () => MissionMgr.Instance.SkipCooldown());
        // Tutorial() can return null, and then the button does nothing.
        Button(d + "Tutorial/Cheat", () => Tutorial()?.TriggerCheatTuto());
        Button(d + "Tutorial/Reset", () => Tutorial()?.ResetTuto());
        // Finds the tracker that Shops put under Managers. Without it, GetComponent would give
        // null and tracker.EndTrack would throw on the next line.
        SimpleTracker tracker = Go("Managers/Tracker").GetComponent<SimpleTracker>();
        Set(MenuResult.GetComponent<ResultMenu>(), "onEnableEvent", Event(tracker.EndTrack));    // each game's row, after the game's own tracking
        Button(d + "Tracker/ExportJson", tracker.ExportToTextFile);
        Button(d + "Tracker/ExportCsv", tracker.ExportToCSVFile);
        Button(d + "Tracker/Clear", tracker.ClearTrackerReport);
        GameObject flag = Prefab("Flag");
        // The flag's Image is also its flag field, and a click calls OnFlagClicked;
        // MenuChooseOpponent receives the prefab as nationPrefab.
        CheatFlag cf = Add<CheatFlag>(flag, "flag", Add<Image>(flag), "txtName", Add<Text>(Go(flag, "Name")));
        Add<Button>(flag).onClick.AddListener(cf.OnFlagClicked);
        Add<MenuChooseOpponent>(Go(d + "Opponent"), "nationPrefab", flag);

        // the celebration's screenshot, shared from the result screen
        GameObject shot = Go("ScreenshotCamera", false);
        // The inactive screenshot camera renders into a 512 by 512 texture with a 24-bit depth
        // buffer.
        Add<ScreenshotCamera>(shot, "screenshotCamera", Add<Camera>(shot, "targetTexture", new RenderTexture(512, 512, 24)));
        // Expects a GameManager already on Managers; Set throws on a null target.
        Set(Go("Managers").GetComponent<GameManager>(), "screenshotCamera", shot.GetComponent<ScreenshotCamera>());
    }

    // The round's tutorial, if the scene has one.
    static TutorialManager Tutorial()
    {
        // Prefers the live singleton, then the component on Canvas/Tutorial, and gives null when
        // neither is found.
        return TutorialManager.Instance != null ? TutorialManager.Instance : Session.Find("Canvas/Tutorial")?.GetComponent<TutorialManager>();
    }
}
