/*
 * World scripts (R4) and utilities (U1) that the route's level does not hold, each set up as a
 * scene would hold it and run by the engine stand-in.
 */
using System.Collections.Generic;

using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds game scripts onto hand-made objects, steps the engine and checks their effects. The
/// scripts covered are triggers, portal culling, streamed level sections, additive scene loads and
/// a set of small utilities. Helpers make several things: inactive objects whose fields can be
/// filled before a script wakes, trigger boxes, a car the triggers recognise, a section bundle
/// file, and a recorder of level loads. Most tests start from TestGame.Reset, a fresh engine with
/// no game; those needing the booted game use TestGame.Boot instead. Frame counts below rely on 30
/// steps to the second, as the FPS test shows.
/// </summary>
public class WorldTests : GameTests
{
    // An inactive object with the script, so that its fields are set before it wakes.
    static T Inactive<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // A component added to an inactive object does not run Awake or OnEnable until the object
        // is activated. The caller's SetActive(true) is what wakes it.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static GameObject Box(string name, Vector3 position, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        // True makes a zone the car drives into; false makes a solid body such as the car itself
        // or a stud.
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        return go;
    }

    static GameObject Player(Vector3 position)
    {
        // The car takes the collider name GlobalDefines._cCollisionCollider and the Player layer.
        // The stud check shows that a box without them does not set a trigger's signals off.
        GameObject car = Box(GlobalDefines._cCollisionCollider, position, false);
        car.layer = LayerMask.NameToLayer("Player");
        return car;
    }

    // The level's section bundle where StreamedLevelInit looks for it, holding the named assets.
    static void WriteSectionBundle(string bundle, string contents)
    {
        // The file goes in an assetbundles folder beside the data path, with the _iOS suffix, and
        // TestGame.Made registers it so disposal deletes it. The contents name the assets, one per
        // line as the caller writes them.
        string folder = System.IO.Path.Combine(Application.dataPath, "..", "assetbundles");
        System.IO.Directory.CreateDirectory(folder);
        System.IO.File.WriteAllText(TestGame.Made(System.IO.Path.Combine(folder, bundle + "_iOS.assetbundle")), contents);
    }

    static List<string> RecordLevelLoads()
    {
        List<string> loads = new List<string>();
        // Assigning replaces any earlier hook. Each load is recorded by name, with + appended for
        // an additive one.
        EngineHost.OnLevelLoad = (name, additive) => loads.Add(name + (additive ? "+" : ""));
        return loads;
    }

    [Fact]
    public void R4_TriggersActivateDeactivateMoveAndRestart()
    {
        // VehicleEngine.Instance is read at the end, so the game is booted and route1 loaded
        // first, with two steps for the load.
        TestGame.Boot();
        Application.LoadLevel("route1");
        EngineHost.Step(2);
        GameObject hidden = new GameObject("Hidden");
        hidden.SetActive(false);
        GameObject shown = new GameObject("Shown");
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(3f, 0f, 3f);
        GameObject restart = new GameObject("RestartPoint");
        restart.transform.position = new Vector3(-5f, 0f, -5f);
        restart.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

        // All four trigger boxes sit at the origin, and a single step is expected to fire every
        // one. The deactivated object is still moved to the target at (3, 0, 3).
        Box("Activate", Vector3.zero, true).AddComponent<ActivateTrigger>().objects = new[] { hidden };
        Box("Deactivate", Vector3.zero, true).AddComponent<DeactivateTrigger>().objects = new[] { shown };
        MoveObjectTrigger move = Box("Move", Vector3.zero, true).AddComponent<MoveObjectTrigger>();
        move.objectToMove = shown;
        move.targetTransform = target.transform;
        Box("Restart", Vector3.zero, true).AddComponent<RestartTrigger>()._restartPoint = restart.transform;
        EngineHost.Step();

        Assert.True(hidden.activeSelf);
        Assert.False(shown.activeSelf);
        Assert.Equal(target.transform.position, shown.transform.position);
        // The vehicle takes the restart point's position and its 90-degree yaw; the yaw is
        // compared to three places.
        Assert.Equal(restart.transform.position, VehicleEngine.Instance.transform.position);
        Assert.Equal(90f, VehicleEngine.Instance.transform.rotation.eulerAngles.y, 3);
    }

    [Fact]
    public void R4_PortalCullersSwitchRenderersOneAtATime()
    {
        TestGame.Reset();
        GameObject room = new GameObject("Room");
        new GameObject("Wall").transform.parent = room.transform;
        new GameObject("Roof").transform.parent = room.transform;
        MeshRenderer[] renderers = { room.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>(), room.transform.GetChild(1).gameObject.AddComponent<MeshRenderer>() };
        renderers[0].enabled = renderers[1].enabled = false;
        PortalCullEnable enable = Box("Enable", Vector3.zero, true).AddComponent<PortalCullEnable>();
        enable.gameObjectsToEnable = new[] { room };
        enable.delayBetweenRenderers = 0.5f;
        // The car starts at z = -10, outside the enable box, so the first step leaves the
        // renderers off.
        GameObject car = Player(new Vector3(0f, 0f, -10f));
        EngineHost.Step();
        Assert.False(renderers[0].enabled);

        car.transform.position = Vector3.zero;
        // Entering the box switches on the first renderer at once. The second follows after the
        // 0.5 s delay, which is 15 steps at 30 a second.
        EngineHost.Step();
        Assert.True(renderers[0].enabled);
        Assert.False(renderers[1].enabled);
        EngineHost.Step(15);
        Assert.True(renderers[1].enabled);

        // Disabling turns both renderers off within two steps, with no delay between them.
        PortalCullDisable disable = Box("Disable", new Vector3(0f, 0f, 10f), true).AddComponent<PortalCullDisable>();
        disable.gameObjectsToDisable = new[] { room };
        car.transform.position = new Vector3(0f, 0f, 10f);
        EngineHost.Step(2);
        Assert.False(renderers[0].enabled);
        Assert.False(renderers[1].enabled);
    }

    [Fact]
    public void R4_StreamedSectionsLoadAheadAndUnloadBehind()
    {
        TestGame.Reset();
        // section01 is a prefab holding a section and, at z = 30, an unloader box whose trigger
        // sends OnDestroyLevelSection. It is registered as an asset and named in the level bundle.
        GameObject section = EngineHost.CreatePrefab("section01");
        section.AddComponent<StreamedLevelSection>();
        GameObject unloader = Box("Unloader", new Vector3(0f, 0f, 30f), true);
        unloader.transform.parent = section.transform;
        ReceiverItem destroy = new ReceiverItem();
        destroy.action = "OnDestroyLevelSection";
        unloader.AddComponent<SendSignalsOnTrigger>().signals.receivers = new[] { destroy };
        EngineHost.RegisterAsset("section01", section);
        WriteSectionBundle("level", "section01\n");

        // section00 is built inactive, so its loader box at z = 10 is in place before it wakes.
        // That loader asks for section 1 and reacts to the Player layer.
        GameObject first = new GameObject("section00");
        first.SetActive(false);
        first.AddComponent<StreamedLevelSection>();
        GameObject loaderObject = Box("Loader", new Vector3(0f, 0f, 10f), true);
        loaderObject.transform.parent = first.transform;
        StreamedLevelLoader loader = loaderObject.AddComponent<StreamedLevelLoader>();
        loader.layer = "Player";
        loader.sections = new[] { 1 };
        first.SetActive(true);

        GameObject log = new GameObject("Log");
        log.AddComponent<SceneLog>().message = "level ready";
        // The init script gets the bundle name and its first loader before it wakes. Its
        // completion signal goes to an object that logs level ready.
        StreamedLevelInit init = Inactive<StreamedLevelInit>("LevelInit");
        init.sectionAssetBundle = "level";
        init.initialLoaders = new[] { loader };
        ReceiverItem ready = new ReceiverItem();
        ready.receiver = log;
        init.initCompleteSignalSender.receivers = new[] { ready };
        init.gameObject.SetActive(true);
        GameObject car = Player(Vector3.zero);
        EngineHost.Step(3);
        Assert.Contains("level ready", TestGame.Logs);

        // Driving onto the loader brings in a clone of section01.
        car.transform.position = loaderObject.transform.position;
        EngineHost.Step(2);
        Assert.NotNull(GameObject.Find("section01(Clone)"));
        // Only the player's vehicle sets off a trigger's signals, not a stud or a piece of collateral.
        Box("Stud", unloader.transform.position, false);
        EngineHost.Step(2);
        // Checked with ==, whose UnityEngine.Object overload reports a destroyed object as null,
        // where Assert.Null would look only at the reference.
        Assert.True(first != null);
        // The car on the unloader destroys section00, while the section01 clone stays.
        car.transform.position = unloader.transform.position;
        EngineHost.Step(2);
        Assert.True(first == null);
        Assert.NotNull(GameObject.Find("section01(Clone)"));
    }

    [Fact]
    public void R4_StreamedSectionsWaitWhenTheBundleFailedToDownload()
    {
        TestGame.Reset();
        StreamedLevelLoader loader = Inactive<StreamedLevelLoader>("Loader");
        loader.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        loader.transform.position = new Vector3(0f, 0f, 10f);
        loader.layer = "Player";
        loader.sections = new[] { 1 };
        loader.gameObject.SetActive(true);
        StreamedLevelInit init = Inactive<StreamedLevelInit>("LevelInit");
        // No bundle file is written for noSuchLevel, so reaching the loader is expected to log
        // that the next section cannot be loaded.
        init.sectionAssetBundle = "noSuchLevel";
        init.initialLoaders = new[] { loader };
        init.gameObject.SetActive(true);
        GameObject car = Player(Vector3.zero);
        EngineHost.Step(3);

        car.transform.position = loader.transform.position;
        EngineHost.Step(2);
        Assert.Contains("Cannot load next section because asset bundle is not available", TestGame.Logs);
    }

    [Fact]
    public void R4_AdditiveSceneLoaderLoadsThenSignalsMusicAndListener()
    {
        TestGame.Reset();
        List<string> loads = RecordLevelLoads();
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        GameObject receiver = new GameObject("Receiver");
        receiver.AddComponent<PlayMusicOnSignal>().soundName = "race_music";
        // With useInternalListener false, the signal is expected to leave the AudioListener under
        // the SoundManager disabled.
        receiver.AddComponent<SetAudioListenerOnSignal>().useInternalListener = false;
        AdditiveSceneLoader loader = new GameObject("Loader").AddComponent<AdditiveSceneLoader>();
        loader.levelName = "Extras";
        ReceiverItem item = new ReceiverItem();
        item.receiver = receiver;
        loader.onLoadComplete.receivers = new[] { item };

        // One OnSignal starts the additive load of Extras at BelowNormal background priority.
        // After three steps the onLoadComplete receiver has played race_music and switched the
        // listener.
        loader.SendMessage("OnSignal");
        EngineHost.Step(3);

        Assert.Equal(new[] { "Extras+" }, loads);
        Assert.Equal(ThreadPriority.BelowNormal, Application.backgroundLoadingPriority);
        Assert.Contains("SoundManager::PlayMusic() - race_music", TestGame.Logs);
        Assert.False(sound.GetComponentInChildren<AudioListener>().enabled);
    }

    [Fact]
    public void U1_FPSCounterPrintsTheFramesOfEachSecond()
    {
        TestGame.Reset();
        new GameObject("FPS").AddComponent<FPSCounter>();
        // The count is printed once a second has passed: nothing after 29 steps, 30 after the
        // 30th.
        EngineHost.Step(29);
        Assert.DoesNotContain("29", TestGame.Logs);
        EngineHost.Step();
        Assert.Contains("30", TestGame.Logs);
    }

    [Fact]
    public void U1_GameTimerCountsWholeSecondsWhileTheRaceRuns()
    {
        TestGame.Reset();
        GameTimer timer = new GameObject("GameManager").AddComponent<GameTimer>();
        GlobalInGameData._pRaceStarted = true;
        // 46 steps are about 1.53 s, which counts as one whole second.
        EngineHost.Step(46);
        Assert.Equal(1f, GlobalInGameData._pRaceTime);
        // With the race stopped, 30 more steps add nothing.
        GlobalInGameData._pRaceStarted = false;
        EngineHost.Step(30);
        Assert.Equal(1f, GlobalInGameData._pRaceTime);
        // StopTimer holds the time while the race runs on.
        GlobalInGameData._pRaceStarted = true;
        EngineHost.Step();
        timer.StopTimer();
        EngineHost.Step(30);
        Assert.Equal(1f, GlobalInGameData._pRaceTime);
    }

    [Fact]
    public void U1_TimedDestroyerDestroysAfterItsTimeOrShrinksFirst()
    {
        TestGame.Reset();
        TimedDestroyer onAwake = Inactive<TimedDestroyer>("OnAwake");
        onAwake.startTimerOnAwake = true;
        onAwake.time = 0.5f;
        onAwake.gameObject.SetActive(true);
        TimedDestroyer shrinking = new GameObject("Shrinking").AddComponent<TimedDestroyer>();
        shrinking.startTimer(0.5f, true);
        // Both timers run 0.5 s, or 15 steps. After 15 steps the timer started on wake still
        // exists, and after 17 it is gone. At that point the shrinking one is smaller but alive,
        // and six steps later it too is gone.
        EngineHost.Step(15);
        Assert.False(onAwake == null);

        EngineHost.Step(2);
        Assert.True(onAwake == null);
        Assert.True(shrinking.transform.localScale.x < 1f);
        EngineHost.Step(6);
        Assert.True(shrinking == null);
    }

    [Fact]
    public void U1_DebugChildrenTransformsLogsEachChild()
    {
        TestGame.Reset();
        DebugChildrenTransforms parent = new GameObject("Parent").AddComponent<DebugChildrenTransforms>();
        parent.transform.position = new Vector3(1f, 0f, 0f);
        GameObject child = new GameObject("Child");
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(0f, 2f, 0f);

        // The parent at (1, 0, 0) plus the child's local (0, 2, 0) gives the world position (1, 2,
        // 0) in the logged line.
        parent.DebugChildren();
        Assert.Contains("Child: worldpos = (1.0, 2.0, 0.0), localpos = (0.0, 2.0, 0.0)", TestGame.Logs);
    }

    [Fact]
    public void U1_BespokeDebugHelperStaysAcrossLoadsAndRemovesPickups()
    {
        TestGame.Reset();
        BespokeDebugHelper helper = new GameObject("Debug").AddComponent<BespokeDebugHelper>();
        Pickup pickup = new GameObject("Chi").AddComponent<Pickup>();
        // Loading Empty keeps the helper, still the registered instance, while the pickup does not
        // survive.
        Application.LoadLevel("Empty");
        EngineHost.Step();

        Assert.Same(helper, BespokeDebugHelper._pInstance);
        Assert.False(helper == null);
        Assert.True(pickup == null);
    }

    [Fact]
    public void U1_PerPlatformEnvironmentSettingsSetsTheFog()
    {
        TestGame.Reset();
        PerPlatformEnvironmentSettings settings = Inactive<PerPlatformEnvironmentSettings>("Environment");
        settings.fog.others = false;
        // Fog is switched on first, so the false read afterwards shows that waking the script
        // turned it off.
        RenderSettings.fog = true;
        settings.gameObject.SetActive(true);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void U1_ActivateBasedOnMemoryModeActivatesTheSetForTheMemory()
    {
        TestGame.Reset();
        GameObject low = new GameObject("Low");
        GameObject high = new GameObject("High");
        low.SetActive(false);
        high.SetActive(false);
        ActivateBasedOnMemoryMode mode = Inactive<ActivateBasedOnMemoryMode>("Memory");
        mode.lowMemObjects = new[] { low };
        mode.hiMemObjects = new[] { high };
        mode.gameObject.SetActive(true);
        // By default the high-memory set is activated and the low one left off. Forcing low memory
        // and calling ActivateObjects again activates the low set.
        Assert.True(high.activeSelf);
        Assert.False(low.activeSelf);

        mode.forceLowMemory = true;
        mode.ActivateObjects();
        Assert.True(low.activeSelf);
    }

    [Fact]
    public void U1_DontDestroyOnLoadKeepsItsObject()
    {
        TestGame.Reset();
        GameObject kept = new GameObject("Kept");
        kept.AddComponent<DontDestroyOnLoad>();
        // A level load destroys ordinary scene objects; the component keeps this one alive.
        Application.LoadLevel("Empty");
        EngineHost.Step();
        Assert.False(kept == null);
    }

    [Fact]
    public void U1_DeepThoughtRefSpawnsTheBootPrefabOnlyWithoutOne()
    {
        TestGame.Reset();
        GameObject prefab = EngineHost.CreatePrefab("DeepThoughtPrefab");
        DeepThoughtRef reference = Inactive<DeepThoughtRef>("Ref");
        reference.deepThought = prefab;
        reference.gameObject.SetActive(true);
        // With no game booted, the reference spawns its prefab and sets runInBackground.
        Assert.NotNull(GameObject.Find("DeepThoughtPrefab(Clone)"));
        Assert.True(Application.runInBackground);

        // TestGame.Boot starts from a reset engine and boots the game. A new reference is then
        // expected to spawn nothing.
        TestGame.Boot();
        reference = Inactive<DeepThoughtRef>("Ref");
        reference.deepThought = EngineHost.CreatePrefab("DeepThoughtPrefab");
        reference.gameObject.SetActive(true);
        Assert.Null(GameObject.Find("DeepThoughtPrefab(Clone)"));
    }

    [Fact]
    public void U1_WheelLightningMovesItsTextureEachFrame()
    {
        TestGame.Reset();
        GameObject wheel = new GameObject("Wheel");
        wheel.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        wheel.AddComponent<WheelLightning>();
        EngineHost.Step();
        // Two consecutive frames must give different offsets, so the texture moves every frame.
        Vector2 first = wheel.renderer.material.mainTextureOffset;
        EngineHost.Step();
        Assert.NotEqual(first, wheel.renderer.material.mainTextureOffset);
    }

    [Fact]
    public void U1_SpeedStreakFollowsTheMainCameraAndLoopsItsStreaks()
    {
        TestGame.Reset();
        GameObject streak = new GameObject("Streak");
        streak.AddComponent<MeshRenderer>();
        streak.transform.position = new Vector3(0f, 0f, 0.5f);
        SpeedStreak effect = Inactive<SpeedStreak>("SpeedStreak");
        effect.streaks = new[] { streak.transform };
        effect.travelSpeed = 30f;
        effect.gameObject.SetActive(true);
        // With no main camera the effect stays unparented, and the streak that started at z = 0.5
        // is at 10.5 after one step. Once a camera tagged MainCamera exists, the effect is
        // parented to it and the streak is at 9.5.
        EngineHost.Step();
        Assert.Null(effect.transform.parent);
        Assert.Equal(10.5f, streak.transform.position.z, 3);

        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        EngineHost.Step();
        Assert.Same(camera.transform, effect.transform.parent);
        Assert.Equal(9.5f, streak.transform.position.z, 3);
    }

    [Fact]
    public void U1_StickToFloorHidesItsShadowWithoutFloorBelow()
    {
        TestGame.Reset();
        GameObject vehicle = new GameObject("Vehicle");
        GameObject shadow = new GameObject("Shadow");
        shadow.transform.parent = vehicle.transform;
        shadow.AddComponent<MeshRenderer>();
        shadow.AddComponent<StickToFloor>();
        // At y = 5 with no collider anywhere below, there is no floor to stick to, and the
        // shadow's renderer is switched off.
        vehicle.transform.position = new Vector3(0f, 5f, 0f);
        EngineHost.Step();
        Assert.False(shadow.renderer.enabled);
    }

    [Fact]
    public void U1_BuildNumberWebHandsTheBuildNumberToThePage()
    {
        DeepThoughtRoot root = TestGame.Boot();
        // Adding a build_number node to the booted root passes its value to the page through
        // Application.ExternalCall, which shows up in the log.
        root.add("<build_number value=\"417\"/>");
        Assert.Contains("Application.ExternalCall: SetBuildNumber(417)", TestGame.Logs);
    }

    [Fact]
    public void U1_PreLoadMainShowsTheSplashThenLoadsMainUntilDestroyed()
    {
        TestGame.Reset();
        List<string> loads = RecordLevelLoads();
        Texture2D splash = new Texture2D(512, 384);
        EngineHost.RegisterAsset("Splash", splash);
        preLoadMain preLoad = new GameObject("preLoad").AddComponent<preLoadMain>();
        preLoad.bkg = new GameObject("Background").AddComponent<GUITexture>();
        preLoad._spinner = new GameObject("Spinner");
        preLoad._spinner.SetActive(false);
        preLoad.bkgResourceLocation = "Splash";

        // OnSignal registers the instance, shows the spinner and starts an additive load of Main.
        // It also gives the background a pixel inset offset by half the 512 by 384 splash, (256,
        // 192), and sized to the whole splash.
        preLoad.SendMessage("OnSignal");
        EngineHost.Step();
        Assert.Same(preLoad, preLoadMain.Instance);
        Assert.True(preLoad._spinner.activeSelf);
        Assert.Equal(new Rect(256f, 192f, 512f, 384f), preLoad.bkg.pixelInset);
        Assert.Equal(new[] { "Main+" }, loads);

        GameObject spinner = preLoad._spinner;
        // DestroySplashScreen clears the instance and, after a step, the spinner and the script's
        // object are both destroyed.
        preLoadMain.DestroySplashScreen();
        EngineHost.Step();
        Assert.Null(preLoadMain.Instance);
        Assert.True(spinner == null);
        Assert.True(preLoad == null);
    }
}
