/*
 * Race jobs (R1 driving, R3 pickups, R4 collateral, R5 finish, M8's level load) through the
 * level the start builds when the game loads a route's level.
 */
using System.Collections.Generic;
using System.Linq;

using DeepThought;
using UnityEngine;
using Xunit;

public class RaceTests
{
    // The booted game with route 1's level loaded and started.
    static VehicleEngine LoadRoute()
    {
        TestGame.Boot();
        Application.LoadLevel("route1");
        EngineHost.Step(2);
        return VehicleEngine.Instance;
    }

    static void DriveTo(VehicleEngine engine, float z)
    {
        for (int frame = 0; frame < 600 && engine.transform.position.z < z; frame++)
        {
            EngineHost.Step();
        }
    }

    [Fact]
    public void R1_EngineDrivesOnceTheRaceStarts()
    {
        VehicleEngine engine = LoadRoute();
        EngineHost.Step(30);
        Assert.Equal(Vector3.zero, engine.transform.position);

        // The rip's result starts the race (-1: missed, no boost).
        engine.AddBoost_Rip(-1f);
        EngineHost.Step(70);

        Assert.Equal(1f, engine._pSpeedFraction);
        Assert.False(engine._pIsBoosting);
        Assert.True(engine.transform.position.z > 20f);
        Assert.Equal(1f, GlobalInGameData._pAutoThrottlePercent);
        Assert.True(engine.GetComponentInChildren<ParticleSystem>().enableEmission);
        Assert.Equal(5f, engine.GetComponentInChildren<AudioSource>().pitch);
    }

    [Fact]
    public void R1_TendingFollowsTheRacingLineRoundTheBend()
    {
        VehicleEngine engine = LoadRoute();
        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 220f);

        // The line runs from (0, 0, 100) to (20, 0, 250): x = 16 at z = 220; no steering input.
        Assert.InRange(engine.transform.position.x, 12f, 22f);
        Assert.True(engine.GetComponent<VehicleTendingHandler>()._pIsAccurate);
    }

    [Fact]
    public void R1_SteerControllerTurnsByAxisOrHeldButton()
    {
        VehicleEngine engine = LoadRoute();
        GameObject hud = new GameObject("Game_Mobile");
        GUIEd_Object right = new GameObject("RightButton").AddComponent<GUIEd_Object>();
        SteerController steer = hud.AddComponent<SteerController>();
        steer._buttonRightEd = right;
        engine.AddBoost_Rip(-1f);
        EngineHost.SetAxis("Horizontal", -1f);
        EngineHost.Step(30);

        Assert.Same(steer, engine.steerController);
        Assert.Equal(-1f, steer._pInput);
        float x = engine.transform.position.x;
        Assert.True(x < -1f);

        // A held button overrides the keyboard until released.
        hud.SendMessage("OnPressed", right);
        EngineHost.Step(30);
        Assert.Equal(1f, steer._pInput);
        Assert.True(engine.transform.forward.x > 0f);
        hud.SendMessage("OnReleased", right);
        EngineHost.Step();
        Assert.Equal(-1f, steer._pInput);
    }

    [Fact]
    public void R1_BoostButtonSpendsChiOnABoost()
    {
        VehicleEngine engine = LoadRoute();
        GameObject hud = new GameObject("Game_Mobile");
        GUIEd_Object button = new GameObject("BoostButton").AddComponent<GUIEd_Object>();
        button._object = new GUIObject(null, new CreationParameters());
        button._object.active = true;
        BoostController boost = hud.AddComponent<BoostController>();
        boost.button = button;
        engine.AddBoost_Rip(-1f);
        EngineHost.Step(10);
        Assert.Same(boost, engine.boostController);
        float topSpeed = engine._pCurrentSpeed / engine._pSpeedFraction;

        hud.SendMessage("OnButtonPress");
        EngineHost.Step(15);
        Assert.Equal(0, GlobalInGameData._pChiCurrent);
        Assert.True(engine._pIsBoosting);

        // Without chi the button is not ready: the press is dropped, the boost not renewed.
        hud.SendMessage("OnButtonPress");
        EngineHost.Step(50);
        Assert.True(engine._pCurrentSpeed > topSpeed);
        EngineHost.Step(15);
        Assert.False(engine._pIsBoosting);
        Assert.DoesNotContain("VehicleChiHandler::OnBoost - we have been allowed to boost but have no CHI!", TestGame.Logs);
    }

    [Fact]
    public void R1_AnimationHandlerBlendsIdlesAndPlaysTheHit()
    {
        VehicleEngine engine = LoadRoute();
        Animation animation = engine.GetComponentInChildren<Animation>();
        Assert.Equal(1f, animation["idle"].weight);
        Assert.Equal(0.5f, animation["left_to_right"].normalizedTime);

        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 80f);
        Assert.Equal(2f / 3f, animation["idle_fast"].weight, 3);
        Assert.False(animation["hit_from_front"].enabled);

        DriveTo(engine, 90f);
        Assert.True(animation["hit_from_front"].enabled);
        Assert.False(animation["hit_from_left"].enabled);
    }

    [Fact]
    public void R1_CharacterHandlerDressesTheRider()
    {
        VehicleEngine engine = LoadRoute();
        CharacterHandler character = engine.GetComponentInChildren<CharacterHandler>();

        Material head = character._headParts[0].renderer.material;
        Assert.StartsWith("Characters/NAME_", head.name);
        Assert.Same(head, character._helmets.Single(h => h.activeSelf).renderer.material);
        Assert.StartsWith("Speedors/NAME_", character._speedors.Single(s => s.activeSelf).renderer.material.name);
    }

    [Fact]
    public void R3_PickupsAreCollectedAndACrashDropsStuds()
    {
        VehicleEngine engine = LoadRoute();
        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 60f);
        Assert.Equal(3, GlobalInGameData._pChiCurrent);
        Assert.Equal(20, GlobalInGameData._pStudsCurrent);
        EngineHost.Step(15);
        Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Pickup)).Cast<Pickup>(), p => !p.isDroppedPickup && p.transform.position.z < 60f && p.renderer.enabled);

        // At full speed the crate costs the studs, and the pool of five is thrown out.
        DriveTo(engine, 90f);
        Assert.Equal(0, GlobalInGameData._pStudsCurrent);
        Assert.Equal(5, Object.FindObjectsOfType(typeof(Pickup)).Cast<Pickup>().Count(p => p.isDroppedPickup && p.renderer.enabled));
        Assert.True(engine._pCurrentSpeed < 30f);
    }

    [Fact]
    public void R4_CollateralShowsNearTheVehicleAndFliesApartWhenHit()
    {
        VehicleEngine engine = LoadRoute();
        GameObject crate = GameObject.Find("Crate");
        GameObject bits = crate.GetComponent<Collateral>().explodableBits[0];
        Assert.False(bits.renderer.enabled);

        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 20f);
        Assert.True(bits.renderer.enabled);
        DriveTo(engine, 90f);
        EngineHost.Step(5);
        Assert.True(bits.transform.position.z > 85.5f);
        Assert.Contains(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name.StartsWith("Obj_Crate_0"));
        EngineHost.Step(30);
        Assert.True(crate == null);
    }

    [Fact]
    public void R4_TheSweeperDestroysCollateralWithoutAnImpact()
    {
        VehicleEngine engine = LoadRoute();
        GameObject crate = GameObject.Find("Crate");
        GameObject sweeper = new GameObject(GlobalDefines._cCollisionCollider + "_Sweeper");
        sweeper.layer = LayerMask.NameToLayer("Player");
        sweeper.tag = "Sweeper";
        sweeper.AddComponent<BoxCollider>();
        sweeper.transform.position = crate.transform.position;
        EngineHost.Step(2);

        Assert.True(crate == null);
        Assert.False(engine.GetComponentInChildren<Animation>()["hit_from_front"].enabled);
    }

    [Fact]
    public void R5_FinishPlaysTheCutsceneThenEndLevelRecordsTheRace()
    {
        VehicleEngine engine = LoadRoute();
        FlowFacade flow = Facades<FlowFacade>.Instance;
        flow.CurrentLocation = "Game";
        GlobalInGameData._pCompletedStage = 0;
        engine.AddBoost_Rip(-1f);
        for (int frame = 0; frame < 600 && engine.gameObject.activeSelf; frame++)
        {
            EngineHost.Step();
        }
        Assert.False(engine.gameObject.activeSelf);
        Assert.False(GlobalInGameData._pRaceStarted);
        float raceTime = GlobalInGameData._pRaceTime;
        Assert.InRange(raceTime, 9f, GlobalInGameData._pTimeGood);
        GameObject cutscene = GameObject.Find("Cutscene_Win(Clone)");
        Assert.NotNull(cutscene);

        EngineHost.Step((int)(Program.CUTSCENE_LENGTH * 30f) + 1);
        Assert.True(cutscene == null);
        Assert.Equal("EndOfRace", flow.CurrentLocation);
        GlobalDefines._globalDummyValue.setNumber(0f);
        Facades<GameDataFacade>.Instance.ManageGameData(false, GameDataFacade.DATA_PARAM.LASTRACETIME, ref GlobalDefines._globalDummyValue);
        Assert.Equal(raceTime, GlobalDefines._globalDummyValue.getNumber());
    }

    [Fact]
    public void R5_AKeyPressedAfterTheSkipDelayEndsTheCutscene()
    {
        VehicleEngine engine = LoadRoute();
        Facades<FlowFacade>.Instance.CurrentLocation = "Game";
        GameObject duel = GameObject.Find("DuelController(Clone)");
        duel.SendMessage("OnPlayerEnter");
        GameObject cutscene = ((CutsceneHandler)Object.FindObjectOfType(typeof(CutsceneHandler))).gameObject;

        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(30);
        Assert.False(cutscene == null);
        EngineHost.Step(60);
        Assert.False(cutscene == null);
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(2);
        Assert.True(cutscene == null);
        Assert.NotEqual("Game", Facades<FlowFacade>.Instance.CurrentLocation);
    }

    [Fact]
    public void M8_LoadingLoadsTheRoutesLevelThenGoesToGame()
    {
        TestGame.Boot();
        List<string> loads = new List<string>();
        System.Action<string, bool> build = EngineHost.OnLevelLoad;
        EngineHost.OnLevelLoad = (name, additive) => { loads.Add(name); build(name, additive); };
        int lastRoute = GlobalInGameData._pRouteNum;
        GlobalDefines._globalDummyValue.setNumber(lastRoute + 1);
        Facades<GameDataFacade>.Instance.ManageGameData(true, GameDataFacade.DATA_PARAM.ROUTE, ref GlobalDefines._globalDummyValue);
        FlowFacade flow = Facades<FlowFacade>.Instance;
        flow.CurrentLocation = "Loading";

        // The flow's Loading screen (kept across loads like every GUI screen) got the location change.
        EngineHost.Step(2);

        Assert.Equal(new[] { "route" + (lastRoute + 1) }, loads);
        Assert.NotNull(VehicleEngine.Instance);
        Assert.Equal("Game", flow.CurrentLocation);
    }
}
