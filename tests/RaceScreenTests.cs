/*
 * Race screen jobs (R1's rip countdown and start, R2 HUD, R5 end to end, R6 Pause, R7 Tutorial,
 * R8 cup win, R9 end of race, R10 speedor notice) through the booted game: from the main menu
 * through the menus to the race, with the start's own input commands and clicks through the GUI's
 * hit test.
 */
using System.Collections.Generic;
using System.Linq;

using DeepThought;
using UnityEngine;
using Xunit;

public class RaceScreenTests : GameTests
{
    static FlowFacade Flow { get { return Facades<FlowFacade>.Instance; } }
    static GameDataFacade Data { get { return Facades<GameDataFacade>.Instance; } }
    static VehicleEngine Engine { get { return VehicleEngine.Instance; } }


    static string Text(string screenPath)
    {
        return TestGame.Find(screenPath).textData.GetLocalisedText();
    }

    static void StepUntil(System.Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            EngineHost.Step();
        }
        Assert.True(done());
    }

    // Boots to the main menu as a player who has played, with the game's static race state
    // fresh (no boost button held).
    static void BootToIntro()
    {
        GlobalInGameData._firstTimePLay = false;
        GlobalInGameData._pRipPossible = false;
        TestGame.BootToIntro();
    }

    /// <summary>
    /// From the main menu through the menus: Start, the first tournament, the route and Race;
    /// steps until the countdown shows GO! and returns the countdown texts shown.
    /// </summary>
    static List<string> StartRace(int route)
    {
        Program.Click("Intro/startBtn");
        Program.Click("TournamentSelect/tournament1");
        Program.Click("LevelSelect/route" + route);
        Program.Click("LevelSelect/raceBtn");
        Assert.Equal("Loading", Flow.CurrentLocation);
        return Countdown();
    }

    static List<string> Countdown()
    {
        List<string> shown = new List<string>();
        StepUntil(() =>
        {
            GUIObject rip = TestGame.Find("Game_Mobile/RipText_3");
            if (rip.IsShown && shown.LastOrDefault() != rip.guiText)
            {
                shown.Add(rip.guiText);
            }
            return rip.guiText == "GO!";
        });
        return shown;
    }

    // Rips at GO!, boosts once with the chi picked up and runs the race to the finish and
    // through the cutscene.
    static void RaceToTheEnd()
    {
        Program.Run("button Boost");
        DriveTo(55f);
        Program.Run("button Boost");
        StepUntil(() => !Engine.gameObject.activeSelf);
        StepUntil(() => Flow.CurrentLocation != "Game", 200);
    }

    static void DriveTo(float z)
    {
        StepUntil(() => Engine.transform.position.z >= z);
    }

    [Fact]
    public void R1_CountdownThenTheBoostKeyRipsTheRaceAway()
    {
        BootToIntro();
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, StartRace(1));
        Assert.False(GlobalInGameData._pRaceStarted);
        Assert.Equal(Vector3.zero, Engine.transform.position);

        Program.Run("button Boost");
        string result = Text("Game_Mobile/RipText_3");
        Assert.EndsWith("%", result);
        Assert.InRange(int.Parse(result.TrimEnd('%')), 90, 100);
        Assert.True(GlobalInGameData._pRaceStarted);
        Assert.True(Engine._pIsBoosting);
    }

    [Fact]
    public void R2_HudShowsTimerStudsChiSpeedPositionsAndRipCord()
    {
        BootToIntro();
        Transform gauge = TestGame.Find("Game_Mobile/SpeedGauge_").editor.transform;
        gauge.position = new Vector3(-300f, -200f, 0f);
        StartRace(1);
        Program.Run("button Boost");
        SteerController steer = Facades<GUILayoutFacade>.Instance.GetDock("Game_Mobile").gameObject.GetComponent<SteerController>();
        Assert.Same(steer, Engine.steerController);

        DriveTo(55f);
        Assert.Equal("3", Text("Game_Mobile/SpeedGauge_/chiNumber"));
        Assert.Equal("20", Text("Game_Mobile/studs/count"));
        Assert.Equal("00:0" + GlobalInGameData._pRaceTime, Text("Game_Mobile/timer"));
        Material fill = TestGame.Find("Game_Mobile/SpeedGauge_/SpeedGauge_DynamicFill").imageData._imageGameObject.renderer.material;
        Assert.Equal(Engine._pSpeedFraction, fill.GetFloat("_Cutoff"));
        Assert.True(TestGame.Find("Game_Mobile/position2").active);
        Assert.False(TestGame.Find("Game_Mobile/position1").active);
        Assert.True(TestGame.Find("Game_Mobile/posIndicator/ThierPos").GetBound("xoffset") > 0f);
        float cord = GlobalInGameData._pRipCordProportion;
        Assert.InRange(cord, 0.01f, 0.99f);
        Assert.InRange(TestGame.Find("Game_Mobile/RipArea/RipCordBase").GetBound("yoffset"), 0.8f * cord - 0.01f, 0.8f * cord + 0.01f);

        // A held steer button turns the vehicle, over the keyboard's axis, until let go.
        Program.Run("axis Horizontal 1");
        Rect left = TestGame.Find("Game_Mobile/steerLeft").screenBounds;
        EngineHost.SetMousePosition(left.center.x, Screen.height - left.center.y);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step(2);
        Assert.Equal(-1f, steer._pInput);
        Assert.Equal(0.5f, TestGame.Find("Game_Mobile/steerRight").alphaInShader);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(2);
        Assert.Equal(1f, steer._pInput);
        Program.Run("axis Horizontal 0");

        // The boost button spends a chi on a boost; without chi it is not ready and a press is dropped.
        Program.Click("Game_Mobile/boostBtn");
        EngineHost.Step();
        Assert.True(Engine._pIsBoosting);
        Assert.Equal("2", Text("Game_Mobile/SpeedGauge_/chiNumber"));
        Program.Click("Game_Mobile/boostBtn");
        Program.Click("Game_Mobile/boostBtn");
        Assert.Equal(0, GlobalInGameData._pChiCurrent);
        Program.Click("Game_Mobile/boostBtn");
        StepUntil(() => !Engine._pIsBoosting, 90);
        Assert.DoesNotContain("VehicleChiHandler::OnBoost - we have been allowed to boost but have no CHI!", TestGame.Logs);

        // A challenge's chi moves from the challenge box to the chi gauge over the three seconds after the zone.
        Transform mover = TestGame.Find("Game_Mobile/challenge/chiMover").editor.transform;
        GlobalInGameData._challengeData._numChiAwarded = 1;
        GlobalInGameData._pChallengeDataSet = true;
        EngineHost.Step(60);
        Assert.InRange(mover.position.x, -200f, -100f);
        EngineHost.Step(50);
        Assert.Equal(gauge.position, mover.position);
    }

    [Fact]
    public void R5_ARaceFromTheMenusToTheResultsAndOn()
    {
        BootToIntro();
        StartRace(1);
        Program.Run("button Boost");
        DriveTo(55f);
        Program.Run("axis Horizontal -1");
        EngineHost.Step(8);
        Program.Run("axis Horizontal 0");
        Assert.True(Engine.transform.position.x < -0.2f);
        Program.Run("button Boost");
        Assert.True(Engine._pIsBoosting);
        Assert.Equal(2, GlobalInGameData._pChiCurrent);
        StepUntil(() => !Engine.gameObject.activeSelf);
        Assert.Equal(20, GlobalInGameData._pStudsCurrent);

        // The cutscene is skipped by a key after 2.5 s.
        EngineHost.Step(80);
        Program.Run("key Space");
        Assert.Equal("EndOfRace", Flow.CurrentLocation);
        EngineHost.Step(90);
        Assert.Equal("You win!", Text("EndOfRace/results/result"));
        Assert.Equal("00:" + GlobalInGameData._pRaceTime.ToString("00"), Text("EndOfRace/results/time"));
        Assert.Equal("20", Text("EndOfRace/results/studs"));
        Assert.Equal(20, Data.GetStudsValue());
        Assert.Equal("20", Text("EndOfRace/navBtnsHolder/studsTotal/label"));

        Program.Click("EndOfRace/continueBtn");
        Assert.Equal("SpeedorSaleScreen", Flow.CurrentLocation);
        Program.Click("SpeedorSaleScreen/doneBtn");
        Assert.Equal("LevelSelect", Flow.CurrentLocation);
    }

    [Fact]
    public void R6_PauseTogglesHelpReturnsRestartsAndLeavesForTheMainMenu()
    {
        BootToIntro();
        StartRace(1);
        Program.Run("button Boost");
        EngineHost.Step(10);
        Program.Click("Game_Mobile/pauseBtn");
        Assert.Equal("Pause", Flow.CurrentLocation);
        Assert.Equal(0f, Time.timeScale);
        float z = Engine.transform.position.z;
        EngineHost.Step(10);
        Assert.Equal(z, Engine.transform.position.z);

        bool help = GlobalInGameData._pHelpOn;
        Program.Click("Pause/helpBtn");
        Assert.Equal(!help, GlobalInGameData._pHelpOn);
        Assert.Equal(!help, TestGame.Find("Pause/helpBtn/on").IsShown);
        Assert.Equal(help, TestGame.Find("Pause/helpBtn/off").IsShown);

        // Return: the race goes on.
        Program.Click("Pause/returnBtn");
        Assert.Equal("Game", Flow.CurrentLocation);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Step(10);
        Assert.True(Engine.transform.position.z > z);

        // Restart: the level again from its start, a countdown missed is too late but starts the race.
        Program.Click("Game_Mobile/pauseBtn");
        Program.Click("Pause/restartBtn");
        Assert.Equal("Loading", Flow.CurrentLocation);
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, Countdown());
        Assert.Equal(Vector3.zero, Engine.transform.position);
        StepUntil(() => GlobalInGameData._pRaceStarted);
        Assert.Equal("TOO LATE", Text("Game_Mobile/RipText_3"));

        Program.Click("Game_Mobile/pauseBtn");
        Program.Click("Pause/mainMenuBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Step();
        Assert.Null(VehicleEngine.Instance);
    }

    [Fact]
    public void R7_TutorialFreezesTimeThenGoesBackOrTurnsTipsOff()
    {
        BootToIntro();
        StartRace(1);
        Program.Run("button Boost");
        GlobalInGameData.ShowTutorialScreen(GlobalDefines.TUTORIALS.CHI);
        Assert.Equal("Tutorial", Flow.CurrentLocation);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Chi", Text("Tutorial/title"));
        Assert.True(TestGame.Find("Tutorial/tips/chi").IsShown);
        Assert.False(TestGame.Find("Tutorial/tips/boost").IsShown);

        // Exit counts down 3, 2, 1 in real time, then back to the race with the tip saved as seen.
        Program.Click("Tutorial/exitBtn");
        EngineHost.Step(30);
        Assert.Equal("2", Text("Tutorial/tips/count"));
        StepUntil(() => Flow.CurrentLocation == "Game", 100);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, Data.getNumber("++tutorials/" + (int)GlobalDefines.TUTORIALS.CHI));
        Assert.Equal(0f, Data.getNumber("++tutorials/" + (int)GlobalDefines.TUTORIALS.HAZARD));

        // Turn off: every tip counts as seen, so none shows again.
        GlobalInGameData.ShowTutorialScreen(GlobalDefines.TUTORIALS.HAZARD);
        Program.Click("Tutorial/turnOffBtn");
        StepUntil(() => Flow.CurrentLocation == "Game", 150);
        Assert.Equal(1f, Data.getNumber("++tutorials/" + (int)GlobalDefines.TUTORIALS.STEERING));
        GlobalInGameData.ShowTutorialScreen(GlobalDefines.TUTORIALS.STEERING);
        Assert.Equal("Game", Flow.CurrentLocation);
    }

    [Fact]
    public void R8_TheStagesLastRouteWinsTheCupAndItsStudsOnce()
    {
        BootToIntro();
        for (int route = 1; route <= 6; route++)
        {
            GlobalDefines._globalDummyValue.setNumber(1);
            Data.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.UNLOCKED, ref GlobalDefines._globalDummyValue, route);
            GlobalDefines._globalDummyValue.setNumber(route < 6 ? 1 : 0);
            Data.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, route);
        }
        StartRace(6);
        RaceToTheEnd();
        Assert.Equal("cupWin", Flow.CurrentLocation);
        Assert.True(TestGame.Find("cupWin/tribalCup").active);
        Assert.True(TestGame.Find("cupWin/royalUnlock").active);
        Assert.False(TestGame.Find("cupWin/royalCup").active);
        Assert.False(TestGame.Find("cupWin/studReward").active);
        int studs = 250000 + GlobalInGameData._pStudsCurrent;
        Assert.Equal(studs, Data.GetStudsValue());

        // A refresh (the screen size changed) shows the cup again without paying again.
        EngineHost.SetScreenSize(800, 600);
        EngineHost.Step(2);
        Assert.Equal(studs, Data.GetStudsValue());

        // After three seconds the stud reward takes the unlocked cup's place, and back in turn.
        EngineHost.Step(90);
        Assert.False(TestGame.Find("cupWin/royalUnlock").active);
        Assert.Equal("250,000", TestGame.Find("cupWin/studReward").guiText);
        Assert.True(TestGame.Find("cupWin/studReward").active);
        EngineHost.Step(91);
        Assert.True(TestGame.Find("cupWin/royalUnlock").active);

        Program.Click("cupWin/doneBtn");
        Assert.Equal("EndOfRace", Flow.CurrentLocation);
    }

    [Fact]
    public void R9_EndOfRaceShowsStarsUnlocksAchievementsAndVaultCodes()
    {
        BootToIntro();
        Facades<StatisticsFacade>.Instance.modifyStat("game", "starsGained", 18);
        Facades<StatisticsFacade>.Instance.Save();
        StartRace(1);
        RaceToTheEnd();
        Assert.Equal("EndOfRace", Flow.CurrentLocation);
        EngineHost.Step(90);

        // Three stars (the best time beaten): every part of the route's resident unlocked.
        Assert.True(GlobalInGameData._pRaceTime <= GlobalInGameData._pTimeBest);
        Assert.True(TestGame.Find("EndOfRace/parts/head/star3").visible);
        Assert.False(TestGame.Find("EndOfRace/parts/head/locked").visible);
        Assert.True(TestGame.Find("EndOfRace/parts/legs/part/legs1").active);
        Assert.False(TestGame.Find("EndOfRace/parts/legs/part/legs2").active);
        Assert.Equal("00:11", Text("EndOfRace/parts/head/time"));
        int holder = 0;
        Data.ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, false, ref holder);
        Assert.Equal(1, holder);

        // 21 stars in all: the first vault code shows first, then the parts and the achievement.
        Assert.True(TestGame.Find("EndOfRace/vault").IsShown);
        Assert.Equal("K7QM2X", Text("EndOfRace/vault/code"));
        EngineHost.SetScreenSize(800, 600);
        EngineHost.Step(2);
        Assert.True(TestGame.Find("EndOfRace/vault").IsShown);
        Assert.Equal("K7QM2X", Text("EndOfRace/vault/code"));
        StepUntil(() => TestGame.Find("EndOfRace/parts").IsShown, 200);
        StepUntil(() => TestGame.Find("EndOfRace/achievements").IsShown, 150);
        Assert.Equal(Data.GetAchievementsCompletedThisRace()[0].NameId, TestGame.Find("EndOfRace/achievements/bar0/name").guiText);
        Assert.True(TestGame.Find("EndOfRace/achievements/bar0/ticked").active);
        Assert.False(TestGame.Find("EndOfRace/achievements/bar1/name").active);

        // Replay: the speedor this race unlocked, then the race again.
        Program.Click("EndOfRace/replayBtn");
        Assert.Equal("SpeedorSaleScreen", Flow.CurrentLocation);
        Program.Click("SpeedorSaleScreen/doneBtn");
        Assert.Equal("Loading", Flow.CurrentLocation);
        Countdown();
    }

    [Fact]
    public void R10_SpeedorNoticeShowsTheUnlockedSpeedorAndLeadsToTheShop()
    {
        BootToIntro();
        StartRace(1);
        RaceToTheEnd();
        Program.Click("EndOfRace/continueBtn");
        Assert.Equal("SpeedorSaleScreen", Flow.CurrentLocation);
        string resident = GlobalInGameData._pRouteResident;
        Assert.Equal(GlobalDefines.NameEnum(resident), GlobalInGameData._pUnlockedSpeedor);
        List<GUIObject> shown = new List<GUIObject>();
        GUIObject.Collect(TestGame.Find("SpeedorSaleScreen/speedors"), shown);
        Assert.Equal(new[] { resident }, shown.Where(o => o.IsShown && o.alphaInShader == 1f).Select(o => o.getName()));

        Program.Click("SpeedorSaleScreen/upgradeBtn");
        Assert.Equal("SpeedorShop", Flow.CurrentLocation);
    }
}
