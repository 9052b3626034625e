/*
 * Race jobs (R1 driving, R3 pickups, R4 collateral, R5's cutscene skip) through the level the
 * start builds when the game loads a route's level.
 */
using System.Collections.Generic;
using System.Linq;

using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives route 1's level in the booted game frame by frame through EngineHost and checks what the
/// vehicle and the objects around it do. Most tests load the level with LoadRoute, start the race
/// with AddBoost_Rip(-1f) and drive with DriveTo to a z position. They then assert on
/// GlobalInGameData's static race state, on components found in the scene, and on TestGame.Logs.
/// Each test boots the game itself, through LoadRoute or TestGame.Boot.
/// </summary>
public class RaceTests : GameTests
{
    // The booted game with route 1's level loaded and started.
    static VehicleEngine LoadRoute()
    {
        TestGame.Boot();
        Application.LoadLevel("route1");
        // VehicleEngine.Instance is read only after two frames have run following the load.
        EngineHost.Step(2);
        return VehicleEngine.Instance;
    }

    static void DriveTo(VehicleEngine engine, float z)
    {
        // Ends at the target z or after 600 frames, whichever comes first. It asserts nothing, so
        // a vehicle that stalls just uses up the budget, and callers check positions themselves.
        for (int frame = 0; frame < 600 && engine.transform.position.z < z; frame++)
        {
            EngineHost.Step();
        }
    }

    [Fact]
    public void R1_DustAndEngineSoundFollowTheEngine()
    {
        VehicleEngine engine = LoadRoute();
        // A spewer with no particle prefab stands by while the vehicle is stopped.
        engine.gameObject.AddComponent<DustParticleSpewer>();
        EngineHost.Step();
        // After one frame with the vehicle stopped, the log must hold no null reference error from
        // the spewer that has no prefab.
        Assert.DoesNotContain(TestGame.Logs, l => l.Contains("NullReferenceException"));
        // The rip's result starts the race (-1: missed, no boost).
        engine.AddBoost_Rip(-1f);
        // Seventy frames of driving come before emission and pitch are read.
        EngineHost.Step(70);

        Assert.True(engine.GetComponentInChildren<ParticleSystem>().enableEmission);
        Assert.Equal(5f, engine.GetComponentInChildren<AudioSource>().pitch);
    }

    [Fact]
    public void R1_TheRipControllerShowsEachCountdownMessage()
    {
        // The controller's countdown, then the missed rip (no boost held), on its one text object.
        GlobalInGameData._pRipPossible = false;
        VehicleEngine engine = LoadRoute();
        engine.gameObject.AddComponent<VehicleRipController>().InitiateRip();
        GUIObject text = TestGame.Find("Game_Mobile/RipText_3");
        List<string> shown = new List<string>();
        for (int frame = 0; frame < 100; frame++)
        {
            EngineHost.Step();
            // Only changes are recorded, so each message appears once however many frames it stays
            // up. The 100 frames must reach TOO LATE.
            if (shown.LastOrDefault() != text.guiText)
            {
                shown.Add(text.guiText);
            }
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!", "TOO LATE" }, shown);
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
    public void R1_AnimationHandlerBlendsIdlesAndPlaysTheHit()
    {
        VehicleEngine engine = LoadRoute();
        Animation animation = engine.GetComponentInChildren<Animation>();
        // Before the race starts, only the idle animation carries weight and the left-to-right
        // blend sits at its middle, 0.5.
        Assert.Equal(1f, animation["idle"].weight);
        Assert.Equal(0.5f, animation["left_to_right"].normalizedTime);

        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 80f);
        // The blended weight is compared to three decimal places: 2/3 is about 0.667.
        Assert.Equal(2f / 3f, animation["idle_fast"].weight, 3);
        Assert.False(animation["hit_from_front"].enabled);

        // Between z 80 and 90 the vehicle reaches the crate, so the frontal hit starts and the
        // side hit does not.
        DriveTo(engine, 90f);
        Assert.True(animation["hit_from_front"].enabled);
        Assert.False(animation["hit_from_left"].enabled);
    }

    [Fact]
    public void R1_CharacterHandlerDressesTheRiderInTheEquippedOutfit()
    {
        TestGame.Boot();
        // Outfit names go into game data before route1 loads, because the rider is dressed from
        // them when the level is built.
        Equip(GameDataFacade.DATA_PARAM.HEAD, "NAME_LAVAL");
        Equip(GameDataFacade.DATA_PARAM.TORSO, "NAME_ERIS");
        Equip(GameDataFacade.DATA_PARAM.LEGS, "NAME_CRAGGER");
        Equip(GameDataFacade.DATA_PARAM.SPEEDOR, "NAME_WORRIS");
        Application.LoadLevel("route1");
        EngineHost.Step(2);
        CharacterHandler character = VehicleEngine.Instance.GetComponentInChildren<CharacterHandler>();

        Material head = character._headParts[0].renderer.material;
        Assert.StartsWith("Characters/NAME_LAVAL", head.name);
        Assert.StartsWith("Characters/NAME_ERIS", character._torsoParts[0].renderer.material.name);
        Assert.StartsWith("Characters/NAME_CRAGGER", character._legParts[0].renderer.material.name);
        // Assert.Same checks that the one active helmet uses the very material instance read from
        // the head part.
        Assert.Same(head, character._helmets.Single(h => h.activeSelf).renderer.material);
        Assert.StartsWith("Speedors/NAME_WORRIS", character._speedors.Single(s => s.activeSelf).renderer.material.name);
    }

    static void Equip(GameDataFacade.DATA_PARAM part, string name)
    {
        Value value = new Value(null, name);
        Facades<GameDataFacade>.Instance.ManageGameData(true, part, ref value);
    }

    [Fact]
    public void R3_PickupsAreCollectedAndACrashDropsStuds()
    {
        VehicleEngine engine = LoadRoute();
        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 60f);
        Assert.Equal(3, GlobalInGameData._pChiCurrent);
        Assert.Equal(20, GlobalInGameData._pStudsCurrent);
        // Fifteen more frames pass before the check that no pickup behind z 60 is still rendered.
        EngineHost.Step(15);
        Assert.DoesNotContain(Object.FindObjectsOfType(typeof(Pickup)).Cast<Pickup>(), p => !p.isDroppedPickup && p.transform.position.z < 60f && p.renderer.enabled);

        // At full speed the crate costs the studs, and the pool of five is thrown out.
        DriveTo(engine, 90f);
        // The crash takes the 20 studs collected down to 0, and exactly five dropped pickups show.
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
        // The crate's bits stay unrendered until the vehicle comes near. By z 20 they show.
        Assert.False(bits.renderer.enabled);

        engine.AddBoost_Rip(-1f);
        DriveTo(engine, 20f);
        Assert.True(bits.renderer.enabled);
        DriveTo(engine, 90f);
        EngineHost.Step(5);
        // After the hit at about z 90, five frames carry the bits past z 85.5, and a crate sound
        // plays on the SoundManager.
        Assert.True(bits.transform.position.z > 85.5f);
        Assert.Contains(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name.StartsWith("Obj_Crate_0"));
        EngineHost.Step(30);
        // Unity's overloaded == reports a destroyed object as null, so this holds once the crate
        // has been removed, within 30 frames.
        Assert.True(crate == null);
    }

    [Fact]
    public void R4_TheSweeperDestroysCollateralWithoutAnImpact()
    {
        VehicleEngine engine = LoadRoute();
        GameObject crate = GameObject.Find("Crate");
        // The sweeper takes the collision collider prefix, the Player layer and the Sweeper tag,
        // and sits on the crate. Two frames then destroy the crate with no hit animation.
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
    public void R5_AKeyPressedAfterTheSkipDelayEndsTheCutscene()
    {
        VehicleEngine engine = LoadRoute();
        // The location is set to Game by hand, so that the end of the cutscene can be seen to move
        // the flow elsewhere.
        Facades<FlowFacade>.Instance.CurrentLocation = "Game";
        GameObject duel = GameObject.Find("DuelController(Clone)");
        duel.SendMessage("OnPlayerEnter");
        GameObject cutscene = ((CutsceneHandler)Object.FindObjectOfType(typeof(CutsceneHandler))).gameObject;

        // Space is held from before the skip delay runs out. After 90 frames the cutscene still
        // exists, so a held key does not count.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(30);
        Assert.False(cutscene == null);
        EngineHost.Step(60);
        Assert.False(cutscene == null);
        EngineHost.SetKey(KeyCode.Space, false);
        EngineHost.Step();
        // A fresh press, after the key was let go for one frame, ends the cutscene within two
        // frames.
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Step(2);
        Assert.True(cutscene == null);
        Assert.NotEqual("Game", Facades<FlowFacade>.Instance.CurrentLocation);
    }
}
