/*
 * Menu jobs (M6 to M12, and D3's AchievementUI rows) through the booted game, clicking through the
 * start's own click from the main menu, and the rules the menu screens rest on.
 */
using System.Collections.Generic;

using DeepThought;
using UnityEngine;
using Xunit;

public class MenuTests : GameTests
{
	/// <summary>
	/// Shortcuts to the facades, read again on every use.
	/// </summary>
	static GUILayoutFacade Layout { get { return Facades<GUILayoutFacade>.Instance; } }
	static FlowFacade Flow { get { return Facades<FlowFacade>.Instance; } }
	static GameDataFacade Data { get { return GlobalInGameData._pGameDataFacade; } }


	/// <summary>
	/// Screen lines starting with the prefix, in screen order.
	/// </summary>
	static List<string> Lines(string prefix)
	{
		return Program.ScreenLines().FindAll(line => line.StartsWith(prefix));
	}

	/// <summary>
	/// Boots the game and lets the splash run on to the main menu, as a player who has played.
	/// </summary>
	static void BootToIntro(string prefsPath = null)
	{
		// These are static fields, so they are reset before each boot: a player who has played, no
		// stage just completed, achievements not yet loaded.
		GlobalInGameData._firstTimePLay = false;
		GlobalInGameData._pCompletedStage = 0;
		GlobalInGameData._hasLoadedAchis = false;
		TestGame.BootToIntro(prefsPath);
	}

	/// <summary>
	/// Writes one parameter of a saved route (the first argument true writes) and asserts that the
	/// write succeeded.
	/// </summary>
	static void SetSavedRoute(int route, GameDataFacade.DATA_PARAM param, float value)
	{
		Value v = new Value(null, "0");
		v.setNumber(value);
		Assert.True(Data.ManageSavedRouteData(true, param, ref v, route));
	}

	/// <summary>
	/// Reads one game-data value (the first argument false reads) and returns it as a number.
	/// </summary>
	static float GameData(GameDataFacade.DATA_PARAM param)
	{
		Value v = new Value(null, "0");
		Data.ManageGameData(false, param, ref v);
		return v.getNumber();
	}

	[Fact]
	public void M6_TournamentLocksFollowTheSavedRoutesAndAnUnlockedOneIsChosen()
	{
		BootToIntro();
		// Unlocking route 7 unlocks tournament 2, whose first route it is (M7's level screen lists
		// it as route1), so only tournament 3 shows a lock.
		SetSavedRoute(7, GameDataFacade.DATA_PARAM.UNLOCKED, 1);

		Program.Click("Intro/startBtn");

		Assert.Equal(new[] { "TournamentSelect/tournament3/lockIcon: Locked" }, Lines("TournamentSelect/tournament").FindAll(l => l.Contains("lockIcon")));
		Assert.True(TestGame.Find("TournamentSelect/tournament2/route1").active);
		Assert.False(TestGame.Find("TournamentSelect/tournament2/route2").active);
		Assert.False(TestGame.Find("TournamentSelect/tournament3/route1").active);
		Program.Click("TournamentSelect/tournament3");
		Assert.Equal("TournamentSelect", Flow.CurrentLocation);
		Program.Click("TournamentSelect/tournament2");
		Assert.Equal("LevelSelect", Flow.CurrentLocation);
		// The tournament number counts from zero: the second tournament gives 1.
		Assert.Equal(1, GlobalInGameData._pTournamentNum);
	}

	[Fact]
	public void TournamentUnlockedByTheStageJustWonFadesInWithoutItsRaceButtonAndBackForgetsTheStage()
	{
		BootToIntro();
		SetSavedRoute(7, GameDataFacade.DATA_PARAM.UNLOCKED, 1);
		// Marks stage 1 as just won, which the tournament screen treats as tournament 2 having
		// just been unlocked.
		GlobalInGameData._pCompletedStage = 1;

		Program.Click("Intro/startBtn");

		GUIObject characters = TestGame.Find("TournamentSelect/tournament2/characters");
		Assert.False(TestGame.Find("TournamentSelect/tournament2/raceButton").active);
		Assert.True(TestGame.Find("TournamentSelect/tournament1/raceButton").active);
		EngineHost.Step();
		// The newly unlocked tournament's characters start dark (red about 0.1 to 0.2) and reach
		// full colour within 100 more frames.
		Assert.InRange(characters.uniformColor.r, 0.1f, 0.2f);
		EngineHost.Step(100);
		Assert.InRange(characters.uniformColor.r, 0.99f, 1.02f);
		Program.Click("TournamentSelect/backBtn");
		// Going back clears the completed stage, so the fade is not shown again.
		Assert.Equal(0, GlobalInGameData._pCompletedStage);
		Assert.Equal("Intro", Flow.CurrentLocation);
	}

	[Fact]
	public void M7_LevelSelectShowsStarsAndLocksAndRaceWritesTheRouteThenLoads()
	{
		BootToIntro();
		SetSavedRoute(7, GameDataFacade.DATA_PARAM.UNLOCKED, 1);
		SetSavedRoute(7, GameDataFacade.DATA_PARAM.STARS_EARNED, 2);
		SetSavedRoute(8, GameDataFacade.DATA_PARAM.UNLOCKED, 1);
		Program.Click("Intro/startBtn");
		Program.Click("TournamentSelect/tournament2");

		Assert.Equal(new[] { "LevelSelect/title2: Tournament 2" }, Lines("LevelSelect/title"));
		// Route 7 has two of three stars, shown as two "on" stars and one "off".
		Assert.Equal(new[] { "LevelSelect/route1/name_T1: Route 7", "LevelSelect/route1/starOn1: *", "LevelSelect/route1/starOn2: *", "LevelSelect/route1/starOff3: -" }, Lines("LevelSelect/route1/"));
		// Selection starts on route2, and route3 is still locked.
		Assert.Contains("LevelSelect/route2/highlight: Selected", Lines("LevelSelect/route2/"));
		Assert.Contains("LevelSelect/route3/lockIcon: Locked", Lines("LevelSelect/route3/"));
		Assert.True(TestGame.Find("LevelSelect/map2").active && TestGame.Find("LevelSelect/map2/path2").active);
		Assert.False(TestGame.Find("LevelSelect/map1").active || TestGame.Find("LevelSelect/map2/path1").active);
		EngineHost.Step(60);
		Assert.False(TestGame.Find("LevelSelect/route2/charLocked_T1").active);
		Assert.True(TestGame.Find("LevelSelect/route2/charUnLocked_T1").active);

		// A locked route cannot be selected; the attempt is logged.
		Program.Click("LevelSelect/route3");
		Assert.Contains("ScreenControllerLevelSelect::OnRoute - Selction of Route 3 DISALLOWED", TestGame.Logs);
		Program.Click("LevelSelect/route1");
		Assert.Contains("LevelSelect/route1/highlight: Selected", Lines("LevelSelect/route1/"));
		EngineHost.Step(30);
		// After 30 frames the map has moved to an offset between -0.01 and 0.
		Assert.InRange(TestGame.Find("LevelSelect/map2").getNumber("bounds/yoffset"), -0.01f, 0);
		Program.Click("LevelSelect/raceBtn");

		Assert.Equal("Loading", Flow.CurrentLocation);
		Assert.Equal(7, GameData(GameDataFacade.DATA_PARAM.ROUTE));
		// Race stores the selected route as both the current and the last route, here 7.
		Assert.Equal(7, GameData(GameDataFacade.DATA_PARAM.LASTROUTE));
	}

	[Fact]
	public void M8_LoadingShowsTheHintPanelsInTurn()
	{
		BootToIntro();
		// Starting from hint number 3, the loading screen shows hint2b and raises the saved number
		// to 4.
		Data.getNeuron("++tutorials/hintNumber").Number = 3;
		Program.Click("Intro/startBtn");
		Program.Click("TournamentSelect/tournament1");
		Program.Click("LevelSelect/raceBtn");

		Assert.Equal(new[] { "Loading/hint2b/text: Steer clear of hazards: a crash scatters your studs." }, Lines("Loading/hint"));
		Assert.Equal(4, Data.getNeuron("++tutorials/hintNumber").Number);
		// A refresh moves to the next panel, hint3a, and the game's hint counter becomes 5.
		Layout.GetDock("Loading").MonoScreen.SendMessage("OnRefresh");
		Assert.Equal(new[] { "Loading/hint3a/text: Beat the route times to earn up to three stars." }, Lines("Loading/hint"));
		Assert.Equal(5, GlobalInGameData._hintNumber);
	}

	[Fact]
	public void M9_CoolStuffIncentivesPayOnceOpenTheirUrlAndFollowTheirLink()
	{
		string prefs = TestGame.NewPrefsPath();
		BootToIntro(prefs);
		Program.Click("Intro/coolStuffBtn");
		Assert.Equal(new[] { "CoolStuff_Home/newsBtn/studsLabel: 5,000", "CoolStuff_Home/videosBtn/studsLabel: 10,000", "CoolStuff_Home/biosBtn/studsLabel: 5,000" }, Lines("CoolStuff_Home").FindAll(l => l.Contains("studsLabel")));

		Program.Click("CoolStuff_Home/newsBtn");
		// Each incentive pays only once: two clicks on news open the URL twice but add 5,000 studs
		// once.
		Program.Click("CoolStuff_Home/newsBtn");
		Assert.Equal(5000, Data.GetStudsValue());
		Assert.Equal(2, TestGame.Logs.FindAll(l => l == "Application.OpenURL: " + GlobalDefines._cLegoWorldOfChimaUrl).Count);
		Assert.False(TestGame.Find("CoolStuff_Home/newsBtn/studs").active || TestGame.Find("CoolStuff_Home/newsBtn/studsLabel").active);
		Program.Click("CoolStuff_Home/videosBtn");
		Assert.Contains("Application.OpenURL: " + GlobalDefines._cLegoVideosUrl, TestGame.Logs);
		// News 5,000 plus videos 10,000 gives the 15,000 shown; the bios add 5,000 more, making
		// 20,000, and open CoolBio.
		Assert.Equal("CoolStuff_Home/navBtnsHolder/studsTotal/label: 15,000", Lines("CoolStuff_Home/navBtnsHolder")[0]);
		Program.Click("CoolStuff_Home/biosBtn");
		Assert.Equal("CoolBio", Flow.CurrentLocation);
		Assert.Equal(20000, Data.GetStudsValue());

		// A second boot with the same prefs remembers the payments: no stud labels, and clicking
		// videos adds nothing.
		BootToIntro(prefs);
		Program.Click("Intro/coolStuffBtn");
		Assert.Empty(Lines("CoolStuff_Home").FindAll(l => l.Contains("studsLabel")));
		Program.Click("CoolStuff_Home/videosBtn");
		Assert.Equal(20000, Data.GetStudsValue());
	}

	[Fact]
	public void M10_CoolBioPagesRoundTheBios()
	{
		BootToIntro();
		Program.Click("Intro/coolStuffBtn");
		Program.Click("CoolStuff_Home/biosBtn");
		Assert.Equal(new[] { "CoolBio/nameText: Laval", "CoolBio/bioText: A young lion prince, brave and quick on a speedor.", "CoolBio/pageText: 1/4" }, Lines("CoolBio/").GetRange(0, 3));

		// Paging wraps around: left from 1/4 goes to 4/4, and two clicks to the right go 4 to 1 to
		// 2.
		Program.Click("CoolBio/leftBtn");
		Assert.Equal(new[] { "CoolBio/nameText: Worris", "CoolBio/bioText: The wolf pack leader, never far behind.", "CoolBio/pageText: 4/4" }, Lines("CoolBio/").GetRange(0, 3));
		Assert.True(TestGame.Find("CoolBio/images/worris").visible);
		Assert.False(TestGame.Find("CoolBio/images/laval").visible);
		Program.Click("CoolBio/rightBtn");
		Program.Click("CoolBio/rightBtn");
		Assert.Contains("CoolBio/pageText: 2/4", Lines("CoolBio/"));
		Program.Click("CoolBio/backBtn");
		Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
	}

	[Fact]
	public void M11_AchievementsListCompletedVaultOnesFirstWithTheirPin()
	{
		BootToIntro();
		// With the vault achievement complete, it is listed first with its PIN and the head image
		// shown.
		Data.getNeuron("++perfectGatesVault").Number = 1;
		Program.Click("Intro/coolStuffBtn");
		Program.Click("CoolStuff_Home/achievementsBtn");

		Assert.Equal(new[] { "Achievements/bar1/name: Perfect Gates", "Achievements/bar1/desc: Vault PIN: G8VK4N", "Achievements/bar1/ticked: Done" }, Lines("Achievements/bar1/"));
		Assert.True(TestGame.Find("Achievements/bar1/head").active);
		Assert.Equal(new[] { "Achievements/bar2/name: First Win", "Achievements/bar2/desc: Win a race.", "Achievements/bar2/locked: Locked" }, Lines("Achievements/bar2/"));
		// Up and down scroll the list by one row: up brings All Rounder to the top; two clicks
		// down bring First Win to the top.
		Program.Click("Achievements/upBtn");
		Assert.Equal("Achievements/bar1/name: All Rounder", Lines("Achievements/bar1/")[0]);
		Assert.Equal("Achievements/bar2/name: Perfect Gates", Lines("Achievements/bar2/")[0]);
		Program.Click("Achievements/downBtn");
		Program.Click("Achievements/downBtn");
		Assert.Equal("Achievements/bar1/name: First Win", Lines("Achievements/bar1/")[0]);
		Program.Click("Achievements/backBtn");
		Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
	}

	[Fact]
	public void M12_CreditsShowAndGoBack()
	{
		BootToIntro();
		Program.Click("Intro/coolStuffBtn");
		Program.Click("CoolStuff_Home/creditsBtn");

		Assert.Equal(new[] { "Credits/title: Credits", "Credits/text: Design, programming, art and sound by the studio team. Thanks for playing!" }, Lines("Credits/").GetRange(0, 2));
		Program.Click("Credits/backBtn");
		Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
	}

	[Fact]
	public void D3_AchievementUIRowsFollowProgressAndCompletion()
	{
		BootToIntro();
		StatisticsFacade statistics = Facades<StatisticsFacade>.Instance;
		Program.Click("Intro/coolStuffBtn");
		Program.Click("CoolStuff_Home/achievementsBtn");
		// Every achievement in the "default" category starts at 0%, in category order.
		Assert.Equal(AchievementsFacade.GetInstance().GetAchievementsByCategory("default").ConvertAll(a => "Achievements/" + a.Key + "/AchievementProgress: 0%"), Lines("Achievements/").FindAll(l => l.Contains("Progress")));

		statistics.modifyStat("game", "perfectRip", 1);
		Assert.Contains("Achievements/perfectRip/AchievementProgress: 100%", Lines("Achievements/perfectRip/"));
		Assert.Equal("Textures/Achievements/achiunlocked", TestGame.Find("Achievements/perfectRip/CompletedIcon").getText("image"));
		statistics.modifyStat("game", "speedorzBought", 1);
		// All Rounder lists three sub-achievements; with one ticked, progress shows 33%.
		Assert.Equal(new[] { "Achievements/allRounder/AchievementName: allRounder", "Achievements/allRounder/AchievementProgress: 33%", "Achievements/allRounder/firstWin: firstWin[ ]", "Achievements/allRounder/speedorBuyer: speedorBuyer[X]", "Achievements/allRounder/newLook: newLook[ ]" }, Lines("Achievements/allRounder/"));
		statistics.modifyStat("game", "characterChanged", 1);
		// One more stat change takes All Rounder to 100% and switches its icon to the unlocked
		// image.
		Assert.Contains("Achievements/allRounder/AchievementProgress: 100%", Lines("Achievements/allRounder/"));
		Assert.Equal("Textures/Achievements/achiunlocked", TestGame.Find("Achievements/allRounder/CompletedIcon").getText("image"));
	}
}
