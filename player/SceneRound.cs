/*
 * Lays out the round's world and UI through the Scene helpers. Round sets the canvas size and the
 * camera, then calls Pitch, BallAndGoal, Squads, the stage manager, Hud, Screens and TutorialSteps
 * in that order. BallAndGoal must run before Squads because it stores the CoinFly prefab in
 * coinFly, which Squads hands to PlayerCoin. Run the other way, Set would receive null and record
 * the field as left empty, and Fill would keep it null. The player, enemy and item prefabs are
 * built here and passed to their managers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GartaNix;

// The scene of a round: the ball, players, enemies, goal and keeper, cameras, HUD, revive and result screens, tutorial.
// Axes: x across the pitch, y up, z toward the goal; players on z = 0, goal line at z = 60. Every collider a shot
// (80 u/s, 2.7 u a frame) must meet is at least 3 deep in z.
public static partial class Scene
{
    static void Round()
    {
        // The canvas gets a portrait size of 1080 by 1920 through its RectTransform.
        Set(Add<RectTransform>(Canvas), "sizeDelta", new Vector2(1080, 1920));
        // The camera sits 12 up and 18 behind the players' line at z = 0.
        Add<GameCamera>(Go("Main Camera").At(0, 12, -18), "switchToShootDuration", 5f, "shootPhaseFOV", 60f);
        Pitch();
        BallAndGoal();
        Squads();
        // woken after the ball and the players' manager: a new game takes the player's kit and skill before the stage's settings
        Add<StageManager>(Go("Managers/Stage"), "loops", new[] { ScriptableObject.CreateInstance<LoopData>() });
        Hud();
        Screens();
        TutorialSteps();
    }

    /// <summary>
    /// The CoinFly prefab, set in BallAndGoal and read by the players' coin in Squads.
    /// </summary>
    static GameObject coinFly;

    /// <summary>
    /// Returns the object, not the collider, so a detector component can be added to the same
    /// object in one expression.
    /// </summary>
    static GameObject WithCollider<T>(GameObject go, params object[] fields) where T : Collider
    {
        Add<T>(go, fields);
        return go;
    }

    /// <summary>
    /// Makes children P0, P1, and so on under root at the given world positions and returns their
    /// transforms in order. A second call with the same root reuses and moves them.
    /// </summary>
    static Transform[] Points(string root, params Vector3[] at)
    {
        return at.Select((p, i) => Go(root + "/P" + i).At(p.x, p.y, p.z).transform).ToArray();
    }

    static void Pitch()
    {
        GameObject pitch = Go("Pitch");
        Part(pitch, typeof(MeshRenderer));
        // If render is a component-typed field, Convert hands over the pitch's component of that
        // type, such as the MeshRenderer added just above.
        Add<ScrollTexture>(pitch, "speed", new Vector2(0, 1), "render", pitch);
        Add<Pitch>(pitch, "textures", new[] { Asset<Texture>() });
        // walk-offs are collected at the sides and behind the players
        foreach (var (name, x, z, size) in new[] { ("Left", -35f, 30f, new Vector3(10, 20, 200)), ("Right", 35f, 30f, new Vector3(10, 20, 200)), ("Back", 0f, -30f, new Vector3(100, 20, 10)) })
            Add<OutboundCollector>(WithCollider<BoxCollider>(Go("OutboundCollectors/" + name).At(x, 0, z), "isTrigger", true, "size", size));
        GameObject crowd = Go("Crowd");
        // One inactive layer per stage, Layer0 to Layer(MAX_STAGE - 1).
        Add<CrowdController>(crowd, "layers", Enumerable.Range(0, LoopData.MAX_STAGE).Select(i => Go(crowd, "Layer" + i, false)).ToArray(),
            "pickableMaterials", new[] { Asset<Material>() });
    }

    static void BallAndGoal()
    {
        Go("Goal", tag: "Goal").At(0, 5, 60);
        // The goal mouth trigger spans x -15 to 15, y 0 to 12 and z 60 to 64. The posts are 1.5
        // wide at x = ±15.75 and the crossbar is 1.5 high at y = 12.75, so their inner faces lie
        // exactly on that edge. OutsideGoal, 200 by 40 at z 66 to 70, lies behind the goal.
        WithCollider<BoxCollider>(Go("Goal/InsideGoal", tag: "InsideGoal").At(0, 6, 62), "isTrigger", true, "size", new Vector3(30, 12, 4));
        WithCollider<BoxCollider>(Go("Goal/PostLeft", tag: "Post").At(-15.75f, 6, 60), "size", new Vector3(1.5f, 12, 3));
        WithCollider<BoxCollider>(Go("Goal/PostRight", tag: "Post").At(15.75f, 6, 60), "size", new Vector3(1.5f, 12, 3));
        WithCollider<BoxCollider>(Go("Goal/Crossbar", tag: "Post").At(0, 12.75f, 60), "size", new Vector3(33, 1.5f, 3));
        WithCollider<BoxCollider>(Go("Goal/OutsideGoal", tag: "OutsideGoal").At(0, 20, 68), "isTrigger", true, "size", new Vector3(200, 40, 4));
        // The penalty area trigger covers z 40 to 60, up to the goal line, and x -30 to 30.
        WithCollider<BoxCollider>(Go("PenaltyArea", tag: "PenaltyArea").At(0, 5, 50), "isTrigger", true, "size", new Vector3(60, 20, 20));

        // the reticle runs from the top right corner out wide, then back across the goal to the keeper: an early tap
        // scores, a later one hits the post or goes wide, a late one scores low or is caught
        GameObject reticle = Go("Reticle", tag: "Reticle").At(13, 9, 60);
        // Traced against the mouth: WP0 (13, 9) is inside, the leg to WP1 (25, 9) crosses the
        // right post at x 15 to 16.5, WP2 (25, 5) is wide, and the last leg comes back in at
        // height 5 to the keeper at x = 0.
        Vector3[] way = { new Vector3(13, 9, 60), new Vector3(25, 9, 60), new Vector3(25, 5, 60), new Vector3(0, 5, 60) };
        ReticleWayPoint[] wps = way.Select((p, i) => Add<ReticleWayPoint>(Go(reticle, "WP" + i).At(p.x, p.y, p.z), "point", p)).ToArray();
        Add<Reticle>(reticle, "wayPoints", wps, "TopCorner", wps[0].gameObject, "RecticleCenter", new Vector3(0, 5, 0), "ReticleMoveArea", new Vector2(10, 5),
            "reticleSpeedInWaypoint", new MinMaxFloat { minValue = 10, maxValue = 20 }, "reticleAccelerateInWaypoint", 5f, "myRenderer", Part(reticle, typeof(SpriteRenderer)));

        // The start x of -6.5 is the left spawn at x = -8 plus the 1.5 offset of BallPointRight
        // set in Squads; y and z match that point.
        GameObject ball = Go("Ball", tag: "Ball").At(-6.5f, 0.5f, 0.5f);
        Add<Rigidbody>(ball, "useGravity", false);
        WithCollider<SphereCollider>(ball, "radius", 0.5f, "isTrigger", true);
        // Go(ball, "Model") here and further down resolves to one child, which carries both the
        // Animator and the MeshRenderer.
        Add<BallController>(ball, "animator", Add<Animator>(Go(ball, "Model")), "tutorialX", 13f, "tutorialY", 12f);
        // Added but disabled, so the component receives no update calls until something enables
        // it.
        Add<ShotController>(ball).enabled = false;
        // One material object serves both as the model's shared material and as matNormal.
        Material normal = Asset<Material>();
        MeshRenderer model = (MeshRenderer)Part(Go(ball, "Model"), typeof(MeshRenderer));
        model.sharedMaterial = normal;
        GameObject kick = Go(ball, "VFX_Kick", false), hit = Go(ball, "VFX_GoalHit", false);
        // Both effect objects start inactive, each with a ParticleSystem and AutoDestruct.
        foreach (GameObject vfx in new[] { kick, hit }) { Add<ParticleSystem>(vfx); Add<AutoDestruct>(vfx); }
        // Range(2, 4) yields 2 to 5, which gives four combo trails, Combo2 to Combo5.
        Add<BallAppearance>(ball, "vfxKick", kick.transform, "vfxFireball", Go(ball, "VFX_Fireball", false).transform, "vfxGoalHit", hit.transform,
            "vfxGoalTrail", Add<ParticleSystem>(Go(ball, "GoalTrail")), "vfxSolidTrail", Part(Go(ball, "SolidTrail"), typeof(TrailRenderer)),
            "vfxComboTrail", Enumerable.Range(2, 4).Select(i => Add<ParticleSystem>(Go(ball, "Combo" + i))).ToList(),
            "matNormal", normal, "matSuperMode", Asset<Material>(), "renderer", model);
        coinFly = Prefab("CoinFly");
        Add<RectTransform>(coinFly);
        Add<AutoDestruct>(coinFly, "delay", 2f);
        Add<BallComboDetector>(WithCollider<SphereCollider>(Go(ball, "ComboDetector"), "isTrigger", true, "radius", 3.5f), "vfxCoinFly", coinFly, "maxCombo", 5);
        Add<BallEnemyDetector>(WithCollider<SphereCollider>(Go(ball, "EnemyDetector"), "isTrigger", true, "radius", 1f));

        // The keeper's box spans y 0 to 8 and z 56.5 to 59.5, just in front of the goal line.
        GameObject gk = Go("Goalkeeper", tag: "Goalkeeper").At(0, 4, 58);
        Add<Rigidbody>(gk, "isKinematic", true, "useGravity", false);
        WithCollider<BoxCollider>(gk, "size", new Vector3(3, 8, 3));
        Add<Goalkeeper>(gk, "topCornerPoint", Go(gk, "TopCorner").At(12, 11, 60).transform, "GKJumpRadius", 10f, "animator", Add<Animator>(Go(gk, "Model")),
            "MyCollider", gk.GetComponent<BoxCollider>(), "BallPoint", Go(gk, "Hands").At(0, 9, 59).transform, "GKChargeSpeed", 10f);
        GameObject jump = Go("GKJumpDetector").At(0, 0, 43);
        // The box is centered 10 up at z = 43 and spans z 41 to 45, 200 wide. It starts disabled,
        // so nothing triggers it until it is enabled.
        Add<BoxCollider>(jump, "isTrigger", true, "center", new Vector3(0, 10, 0), "size", new Vector3(200, 40, 4), "enabled", false);
        Add<GKJumpDetector>(jump);
        Add<ShotTimeline>(Go("ShotTimeline"));
    }

    static void Squads()
    {
        // The player's capsule trigger runs from y 0 to 4; the head coin further down sits at its
        // top, y = 4.
        GameObject player = Prefab("Player");
        player.tag = "Player";
        Add<Rigidbody>(player, "isKinematic", true, "useGravity", false);
        Add<CapsuleCollider>(player, "isTrigger", true, "radius", 0.5f, "height", 4f, "center", new Vector3(0, 2, 0));
        // the celebrations (the cup's and each CelebData's) call the screenshot a second in, through the model's AnimEventTrigger
        GameObject model = Go(player, "Model");
        Add<AnimEventTrigger>(model);
        var celebrations = new RuntimeAnimatorController { animationClips = Resources.LoadAll<CelebData>("Data/Celeb Data").Select(c => c.animName).Append("Celebrate_Cup")
            .Select(n => new AnimationClip { name = n, events = new[] { new AnimationEvent { time = 1f, functionName = "TriggerScreenShotWhenCelebratation" } } }).ToArray() };
        Add<PlayerController>(player, "animator", Add<Animator>(model, "runtimeAnimatorController", celebrations), "ballPointLeft", Go(player, "BallPointLeft").At(-1.5f, 0.5f, 0.5f).transform,
            "ballPointRight", Go(player, "BallPointRight").At(1.5f, 0.5f, 0.5f).transform, "markingPointLeft", Go(player, "MarkingPointLeft").At(-2, 0, 1.5f).transform,
            "markingPointRight", Go(player, "MarkingPointRight").At(2, 0, 1.5f).transform, "CupAttached", Go(player, "Cup", false),
            "playerInOutSpeed", 15f, "playerRunSpeedInShootPhase", 5f);
        GameObject heads = Go(player, "Heads");
        // One inactive head per CharacterData under Heads, named by its modelName.
        foreach (CharacterData c in Resources.LoadAll<CharacterData>("Data/Character Data")) Go(heads, c.modelName, false);
        Add<PlayerAppearance>(player, "kitRenderer", Part(Go(player, "Kit"), typeof(SkinnedMeshRenderer)), "heads", heads.transform,
            "ally1", Go(heads, "Ally1", false), "ally2", Go(heads, "Ally2", false), "VFX_SuperMode", Go(player, "VFX_SuperMode", false),
            "shadow", Add<ShadowComponent>(Go(player, "Shadow")));
        GameObject headCoin = Go(player, "HeadCoin").At(0, 4, 0);
        Add<PlayerCoin>(player, "headCoin", headCoin.transform, "coinAnimator", Add<Animator>(headCoin), "coinDuration", 1.5f, "vfxCoinFly", coinFly);
        Add<PlayerEnemyDetector>(WithCollider<SphereCollider>(Go(player, "EnemyDetector"), "isTrigger", true, "radius", 1.5f));
        Add<CameraPoint>(Go(player, "Cam Point").At(0, 6, -10));
        // Both left spawn points are at x = -8 and both right ones at x = 8.
        Add<PlayerManager>(Go("PlayerManager"), "playerPrefab", player, "leftSpawnPoints", Points("PlayerManager/Left", new Vector3(-8, 0, 0), new Vector3(-8, 0, 0)),
            "rightSpawnPoints", Points("PlayerManager/Right", new Vector3(8, 0, 0), new Vector3(8, 0, 0)));

        // Pass-phase enemies start 100 ahead at x -8, 0 and 8. Shoot-phase ones start at (-20,
        // 35), (-25, 40) and (-30, 45), stepping outward and toward the goal on the left.
        Add<EnemyManager>(Go("EnemyManager"), "defaultPrefab", EnemyPrefab<EnemyDefault>("EnemyDefault"), "sprinterPrefab", EnemyPrefab<EnemySprinter>("EnemySprinter"),
            "magnetPrefab", EnemyPrefab<EnemyMagnet>("EnemyMagnet"), "heavyPrefab", EnemyPrefab<EnemyHeavy>("EnemyHeavy"), "defenderPrefab", EnemyPrefab<EnemyDefender>("EnemyDefender"),
            "passPhaseSpawnPoints", Points("EnemyManager/Pass", new Vector3(-8, 0, 100), new Vector3(0, 0, 100), new Vector3(8, 0, 100)),
            "shootPhaseSpawnPoints", Points("EnemyManager/Shoot", new Vector3(-20, 0, 35), new Vector3(-25, 0, 40), new Vector3(-30, 0, 45)));

        GameObject bottle = Prefab("Bottle");
        bottle.tag = "Item";
        WithCollider<SphereCollider>(bottle, "isTrigger", true, "radius", 1f);
        Add<Rigidbody>(bottle, "isKinematic", true);
        GameObject collect = Prefab("VFX_ItemCollect");
        Add<AutoDestruct>(collect);
        Add<Bottle>(bottle, "vfxItemCollect", collect, "speed", 5f);
        // Bottles spawn at z = 50 and y = 1, at x -4, 0 and 4, inside the penalty area trigger.
        Add<ItemManager>(Go("ItemManager"), "itemPrefab", bottle, "spawnPoints", Points("ItemManager/Spawn", new Vector3(-4, 1, 50), new Vector3(0, 1, 50), new Vector3(4, 1, 50)));
    }

    /// <summary>
    /// Every enemy prefab gets the same body: a kinematic capsule 2 tall, an animated Model, Kit
    /// and Circle renderers, and a TackleRange trigger of radius 3. T picks the behaviour class.
    /// </summary>
    static GameObject EnemyPrefab<T>(string name) where T : Enemy
    {
        GameObject e = Prefab(name);
        e.tag = "Enemy";
        Add<Rigidbody>(e, "isKinematic", true, "useGravity", false);
        WithCollider<CapsuleCollider>(e, "radius", 1f, "height", 2f, "center", new Vector3(0, 1, 0));
        GameObject model = Go(e, "Model");
        Add<T>(e, "animator", Add<Animator>(model), "kitRenderer", Part(Go(e, "Kit"), typeof(SkinnedMeshRenderer)), "circleRenderer", Part(Go(e, "Circle"), typeof(SpriteRenderer)));
        // Only EnemyDefender is given display, because Set throws MissingFieldException on a class
        // without the field.
        if (typeof(T) == typeof(EnemyDefender)) Set(e.GetComponent<T>(), "display", model.transform);
        Add<TackleRange>(WithCollider<SphereCollider>(Go(e, "TackleRange"), "isTrigger", true, "radius", 3f));
        return e;
    }

    // the action phase's HUD: pass and super bars, score and goal effects, coins, pause
    static void Hud()
    {
        string h = "Canvas/ActionMenu/HUD/";
        Add<PassProgressBar>(Add<Slider>(Go(h + "PassBar")).gameObject);
        GameObject super = Go(h + "SuperBar");
        Add<Slider>(super);
        Add<SuperProgressBar>(super, "animator", Add<Animator>(super), "lerpSpeed", 0.3f, "bar", Add<Image>(Go(super, "Bar")), "barGlow", Add<Image>(Go(super, "Glow")),
            "fillingSprite", Asset<Sprite>(), "drainSprite", Asset<Sprite>());
        GameObject screen = Go(h + "SuperModeScreen");
        Add<SuperModeScreen>(screen, "VFX_SuperModeScreen", Go(screen, "VFX", false), "myParticles", new[] { Add<ParticleSystem>(Go(screen, "Particles")) }.ToList());
        // ScoreVFX and GoalText each get a Text and an Animator; the next two lines find the same
        // objects and add their effect scripts.
        foreach (string vfx in new[] { "ScoreVFX", "GoalText" }) Add<Animator>(Text(h + vfx).gameObject);
        Add<ScoreTextVFX>(Go(h + "ScoreVFX"));
        Add<GoalTextVFX>(Go(h + "GoalText"));
        Add<TotalCoinText>(Text(h + "Coins").gameObject);
        Add<Animator>(Go(h + "Coins/Anim"));
        Button pause = Button(h + "Pause", () => GameEvent.GAME_PAUSE.Raise(true));
        // The bar and the screen are passed as objects; if those fields are component-typed,
        // Convert hands over the matching component. The mission banner made here is found again
        // by Missions for the HUD's MissionLoader.
        Add<ActionPhaseUIController>(MenuAction, "SuperProgressBar", super, "SuperModeScreen", screen, "enemyFlag", Add<Image>(Go(h + "EnemyFlag")),
            "PauseButton", pause.gameObject, "missionBanner", Go(h + "MissionBanner", false), "completeBanner", Go(h + "CompleteBanner", false));
    }

    // revive (rewarded ad), result, and the end-of-stage ad the UIManager shows after a revived stage
    static void Screens()
    {
        // Expects a UIManager already on the canvas; the end-stage IV is wired into it below.
        UIManager ui = Canvas.GetComponent<UIManager>();
        // The reward listeners run in the order given: revive, hide the revive menu, then show the
        // action menu.
        EnterSectionIV revive = Add<EnterSectionIV>(MenuRevive, "adsLocation", AdsLocation.ENTER_SECTION_REVIVE_DOUBLE_ONCE,
            "rewardEvent", Event(() => GameManager.Instance.OnRevive(), () => MenuRevive.SetActive(false), () => MenuAction.SetActive(true)));
        Button("Canvas/ReviveMenu/Revive", revive.ShowIV);
        Button("Canvas/ReviveMenu/NoThanks", () => GameManager.Instance.OnSkipRevive());
        // Uses the same AdsLocation as the revive; its finish and error events go back to the
        // UIManager.
        EnterSectionIV endStage = Add<EnterSectionIV>(Go("Canvas/EndStageIV"), "adsLocation", AdsLocation.ENTER_SECTION_REVIVE_DOUBLE_ONCE,
            "rewardEvent", Event(() => InventoryManager.Instance.RewardIVRevive()), "finishedEvent", Event(ui.OnFinishedShowIV), "errorEvent", Event(ui.OnErrorShowIV));
        Set(ui, "enterSectionIV", endStage);
        Set(ui, "showIvEvent", Event(endStage.ShowIV));

        string r = "Canvas/ResultMenu/";
        Add<HighScoreText>(Text(r + "HighScore").gameObject);
        Add<TotalCoinText>(Text(r + "Coins").gameObject);
        Add<Animator>(Go(r + "Coins/Anim"));
        ExitSectionTrigger exit = Add<ExitSectionTrigger>(MenuResult, "adsLocation", AdsLocation.EXIT_SECTION_REVIVE);
        Add<ResultMenu>(MenuResult, "buttonShare", Button(r + "Share", () => GameManager.Instance.ShareScreenshot()).gameObject,
            "buttonShop", Button(r + "Shop", () => { MenuResult.SetActive(false); MenuShop.SetActive(true); }).gameObject,
            "timeOutBanner", Go(r + "TimeOutBanner", false), "missionBanner", Go(r + "MissionBanner", false));
        // Home runs in this order: the game returns home, the UI goes back, the result menu is
        // hidden, and the exit trigger fires last.
        Button(r + "Home", () => { GameManager.Instance.Home(); ui.OnBackToHome(); MenuResult.SetActive(false); exit.OnExit(); });
        Button(r + "Replay", () => GameManager.Instance.OnGameStart());
    }

    // hints, index = TUTORIAL_STEPS; a shown hint stops time until touched
    static void TutorialSteps()
    {
        GameObject t = Go("Canvas/Tutorial");
        // Go only ever deactivates, so this makes sure the tutorial root is active even if an
        // earlier call created it inactive.
        t.SetActive(true);
        TutorialManager tm = Add<TutorialManager>(t);
        // GetNames lists names by value, so with steps numbered 0 to COUNT - 1, Take keeps every
        // step and drops COUNT itself. Each step becomes an inactive child with an Animator.
        GameObject[] steps = System.Enum.GetNames(typeof(TutorialManager.TUTORIAL_STEPS)).Take((int)TutorialManager.TUTORIAL_STEPS.COUNT)
            .Select(n => { GameObject s = Go(t, n, false); Add<Animator>(s); return s; }).ToArray();
        // When a step has this name, Go finds that step object, keeps it inactive and puts this
        // button on it.
        Button("Canvas/Tutorial/NEW_SHOOTING_PART2", tm.OnTouchToScreen, false);
        Set(tm, "TutorialStep", steps);
        Button touch = Button("Canvas/Tutorial/TouchPanel", tm.OnTouchToScreen, false);
        FullScreen.Add(touch);
        Set(tm, "TouchPanel", touch.gameObject);
    }
}
