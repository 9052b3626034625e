/*
 * Data jobs (D1 to D4) and GameDataFacade's own calls, through the booted game: saves, statistics,
 * achievements, tracking, the game data tree and the race results recording.
 */
using System.Collections.Generic;
using System.IO;

using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// An achievement listener of both kinds, hearing into one list: an interface target, and a
/// GameObject's component that takes the Achievement itself.
/// </summary>
public class AchievementListener : MonoBehaviour, IAchievementNotificationTarget
{
	/// <summary>
	/// Each callback adds a tagged line to this list, so a test can check the order of
	/// notifications from both registration kinds with a single equality check.
	/// </summary>
	public readonly List<string> Heard = new List<string>();

	void IAchievementNotificationTarget.OnAchievementComplete(string name) { Heard.Add("complete " + name); }
	void IAchievementNotificationTarget.OnAchievementCompleteFromSave(string name) { Heard.Add("completeFromSave " + name); }
	void IAchievementNotificationTarget.OnAchievementUpdate(string name) { Heard.Add("update " + name); }
	void IAchievementNotificationTarget.OnAchievementUpdateFromSave(string name) { Heard.Add("updateFromSave " + name); }
	/// <summary>
	/// This method is outside the interface and is heard here through the GameObject registration;
	/// its line carries the bare Key with no category, which is how D3 tells the two paths apart.
	/// </summary>
	void OnAchievementComplete(Achievement achievement) { Heard.Add("object complete " + achievement.Key); }
}

public class DataTests : GameTests
{
	// The warnings and errors logged since the last boot.
	static readonly List<string> Problems = new List<string>();

	/// <summary>
	/// Attaching the handler in the static constructor means it is added once per process, however
	/// many tests run; messages of type Log are ignored, so Problems collects only warnings and
	/// errors.
	/// </summary>
	static DataTests()
	{
		EngineHost.LogReceived += (type, message) => { if (type != "Log") Problems.Add(message); };
	}

	static GameDataFacade Boot(string prefsPath)
	{
		TestGame.Boot(prefsPath);
		// Clearing after TestGame.Boot keeps anything logged during booting out of Problems.
		Problems.Clear();
		// GlobalInGameData keeps the facade and the route in statics; a new process starts without them.
		GlobalInGameData.ResetGameData();
		return Facades<GameDataFacade>.Instance;
	}

	static Value Get(GameDataFacade gameData, GameDataFacade.DATA_PARAM param)
	{
		Value value = new Value(null, string.Empty);
		// The false argument selects reading, and the result comes back through value; a false
		// return fails the test and reports the parameter's name.
		Assert.True(gameData.ManageGameData(false, param, ref value), param.ToString());
		return value;
	}

	static float SavedRoute(GameDataFacade gameData, GameDataFacade.DATA_PARAM param, int route)
	{
		Value value = new Value(null, string.Empty);
		Assert.True(gameData.ManageSavedRouteData(false, param, ref value, route));
		return value.getNumber();
	}

	static int ShopItem(GameDataFacade gameData, GameDataFacade.SHOP_ITEM item, GlobalDefines.CHARACTERS who, bool unlock)
	{
		// The fourth argument of ManageShopItem selects writing. D1 passes true with 1 to buy an
		// item, while this helper passes false and reads the stored count into value.
		int value = -1;
		Assert.True(gameData.ManageShopItem(item, who, unlock, false, ref value));
		return value;
	}

	static Achievement Achievement(string key)
	{
		return AchievementsFacade.GetInstance().GetAchievementByKey(key);
	}

	[Fact]
	public void D1_SecondStartRestoresStudsPurchasesOutfitAndRoutes()
	{
		string prefs = TestGame.NewPrefsPath();
		GameDataFacade gameData = Boot(prefs);
		Facades<SaveDataFacade>.Instance.LoadAll();

		gameData.ModifyStuds(1500);
		int one = 1;
		gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.CROC_CRAGGER, false, true, ref one);
		Value head = new Value(null, "NAME_CRAGGER");
		gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.HEAD, ref head);
		Value unlocked = new Value(null, "1");
		gameData.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.UNLOCKED, ref unlocked, 2);
		// Only these four targets are saved; SOUND is changed after this loop and never saved,
		// which the last assertion depends on.
		foreach (string target in new[] { "money", "shopItems", "character", "routes" })
		{
			gameData.Save(target);
		}
		Value sound = new Value(null, "0");
		gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.SOUND, ref sound);

		// Booting again with the same prefs path is what lets the saved values carry over to the
		// second start.
		gameData = Boot(prefs);
		Assert.Equal(0, gameData.GetStudsValue());
		Facades<SaveDataFacade>.Instance.LoadAll();

		Assert.Equal(1500, gameData.GetStudsValue());
		Assert.Equal(1, ShopItem(gameData, GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.CROC_CRAGGER, false));
		Assert.Equal("NAME_CRAGGER", Get(gameData, GameDataFacade.DATA_PARAM.HEAD).getText());
		Assert.Equal(1, SavedRoute(gameData, GameDataFacade.DATA_PARAM.UNLOCKED, 2));
		// Route 2 was unlocked but never raced, so its best time reads 9999.
		Assert.Equal(9999, SavedRoute(gameData, GameDataFacade.DATA_PARAM.BESTTIME, 2));
		// A value changed but never saved starts from the data file again.
		Assert.Equal(1, Get(gameData, GameDataFacade.DATA_PARAM.SOUND).getNumber());
	}

	[Fact]
	public void D2_StatisticsDriveAchievementsAndAreKeptAcrossStarts()
	{
		string prefs = TestGame.NewPrefsPath();
		GameDataFacade gameData = Boot(prefs);
		Facades<SaveDataFacade>.Instance.LoadAll();
		// This moves the loaded statistics into StatisticsFacade; after the second boot, firstWin
		// stays incomplete until it runs, as asserted at 488.
		gameData.TransferLoadedStatData();
		StatisticsFacade statistics = Facades<StatisticsFacade>.Instance;

		statistics.modifyStat("game", "racesWon", 1);
		// An unknown statistic only logs an error; the racesWon change before it still stands and
		// completes firstWin.
		statistics.modifyStat("game", "noSuchStat", 1);
		Assert.True(Achievement("default.firstWin").HasCompleted);
		Assert.False(Achievement("default.raceVeteran").HasCompleted);
		// Each entry is formatted as Category.Key, giving "default.firstWin".
		Assert.Equal(new[] { "default.firstWin" }, gameData.GetAchievementsCompletedThisRace().ConvertAll(a => a.Category + "." + a.Key));
		Assert.Contains("StatisticsFacade::modifyStat - unknown statistic: game/noSuchStat", TestGame.Logs);
		statistics.Save();
		// The game data holds the saved statistic, as EndRace's vault checks and the stage count read it.
		Assert.Equal(1, Get(gameData, GameDataFacade.DATA_PARAM.RACES_WON).getNumber());

		gameData = Boot(prefs);
		Facades<SaveDataFacade>.Instance.LoadAll();
		Assert.False(Achievement("default.firstWin").HasCompleted);
		gameData.TransferLoadedStatData();

		Assert.Equal(1, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("game", "racesWon").StatValue);
		Assert.True(Achievement("default.firstWin").HasCompleted);
		// An achievement restored from saved statistics is complete but does not count as
		// completed this race.
		Assert.Empty(gameData.GetAchievementsCompletedThisRace());
	}

	[Fact]
	public void D3_AchievementsFromResourcesAreEvaluatedAndNotified()
	{
		GameDataFacade gameData = Boot(TestGame.NewPrefsPath());
		AchievementsFacade achievements = AchievementsFacade.GetInstance();
		// Only named rules parse: both an unknown word and a numeric string give INVALID.
		Assert.Equal(AchievementRequirement.ERequirementRule.INVALID, AchievementRequirement.StringToRule("MOST"));
		Assert.Equal(AchievementRequirement.ERequirementRule.INVALID, AchievementRequirement.StringToRule("4"));

		GameObject listenerObject = new GameObject("listener");
		AchievementListener listener = listenerObject.AddComponent<AchievementListener>();
		// The same listener is registered both ways, once as a GameObject and once as an interface
		// target, so both callback kinds land in Heard.
		achievements.RegisterNotificationObject(listenerObject);
		achievements.RegisterNotificationObject((IAchievementNotificationTarget)listener);
		StatisticsFacade statistics = Facades<StatisticsFacade>.Instance;

		statistics.modifyStat("game", "characterChanged", 1);
		Achievement allRounder = Achievement("default.allRounder");
		Assert.False(allRounder.HasCompleted);
		// One requirement of allRounder's three is met, so progress is 1/3, compared to 3 decimal
		// places.
		Assert.Equal(1f / 3, allRounder.Progress, 3);
		statistics.modifyStat("game", "characterChanged", 1);
		// Even 99999 studs does not complete studCollector, as asserted at 520.
		statistics.modifyStat("game", "studsCollected", 99999);
		statistics.modifyStat("game", "speedorzBought", 1);

		// Two of its three achievements meet allRounder's master rule.
		Assert.True(allRounder.HasCompleted);
		Assert.False(Achievement("default.studCollector").HasCompleted);
		// For each completion, the GameObject callback comes before the interface one, and
		// allRounder's partial progress gives one update line before its completion. The second
		// characterChanged and the studs add no lines.
		Assert.Equal(new[] {
			"object complete newLook", "complete default.newLook", "update default.allRounder",
			"object complete speedorBuyer", "complete default.speedorBuyer",
			"object complete allRounder", "complete default.allRounder" },
			listener.Heard);
		// Requirement flags are read by the path currentPlayer/category/achievement/requirement.
		// The look requirement is set, but no race has been won, so win is not.
		Assert.True(achievements.tryGetNeuron("currentPlayer/default/allRounder/look").Boolean);
		Assert.False(achievements.tryGetNeuron("currentPlayer/default/allRounder/win").Boolean);
	}

	[Fact]
	public void D4_TrackingLogsMetricsWithTheirData()
	{
		GameDataFacade gameData = Boot(TestGame.NewPrefsPath());
		Facades<StatisticsFacade>.Instance.modifyStat("game", "racesWon", 1);
		gameData.TrackAchievements();
		Facades<TrackingFacade>.Instance.LogCustomMetric("EndRoute");

		// Following a link logs a LogMetric line named after the target location.
		Facades<FlowFacade>.Instance.FollowLink("Intro");

		Assert.Contains("TrackingFacade::LogCustomMetric - AchievementComplete {achievement=firstWin}", TestGame.Logs);
		Assert.Contains("TrackingFacade::LogCustomMetric - EndRoute", TestGame.Logs);
		Assert.Contains("TrackingFacade::LogMetric - Intro", TestGame.Logs);
	}

	[Fact]
	public void GameData_AVaultCodeIsMarkedDisplayedOnceAndTheTutorialsSeenAreSaved()
	{
		GameDataFacade gameData = Boot(TestGame.NewPrefsPath());

		Value value = new Value(null, "1");
		// The first write returns false and the second returns true for the same code, so the
		// return value tells whether the code was already marked displayed.
		Assert.False(gameData.ManageSavedVaultCodes(true, GameDataFacade.DATA_PARAM.DISPLAYED, ref value, 1));
		Assert.True(gameData.ManageSavedVaultCodes(true, GameDataFacade.DATA_PARAM.DISPLAYED, ref value, 1));

		// The flag is set, saved, cleared and then loaded back, so the final assertion passes only
		// if the save and load round trip restores it.
		GlobalInGameData._tutorialsDisplayed[(int)GlobalDefines.TUTORIALS.CHI] = true;
		gameData.SaveTutorialsDisplayed();
		GlobalInGameData._tutorialsDisplayed[(int)GlobalDefines.TUTORIALS.CHI] = false;
		gameData.LoadTutorialsDisplayed();
		Assert.True(GlobalInGameData._tutorialsDisplayed[(int)GlobalDefines.TUTORIALS.CHI]);
		// Neither call logged a warning or an error since the boot.
		Assert.Empty(Problems);
	}

	[Fact]
	public void GameData_ALostRaceBanksItsStudsOnItsOwnRouteAndUnlocksNothing()
	{
		GameDataFacade gameData = Boot(TestGame.NewPrefsPath());

		// A lost race on route 2 (good time 16): its studs only, its own route, no unlock.
		RunRace(gameData, 2, 100, 30f);
		Assert.Equal("EndOfRace", Facades<FlowFacade>.Instance.CurrentLocation);
		Assert.Equal(100, gameData.GetStudsValue());
		Assert.Empty(gameData.GetAchievementsCompletedThisRace());
		Assert.Equal(0, Get(gameData, GameDataFacade.DATA_PARAM.WONLASTRACE).getNumber());
		// The best time is recorded even for a lost race: 30 replaces the unraced 9999.
		Assert.Equal(30, SavedRoute(gameData, GameDataFacade.DATA_PARAM.BESTTIME, 2));
		Assert.Equal(9999, SavedRoute(gameData, GameDataFacade.DATA_PARAM.BESTTIME, 1));
		Assert.Equal(0, SavedRoute(gameData, GameDataFacade.DATA_PARAM.STARS_EARNED, 2));
		Assert.Equal(0, SavedRoute(gameData, GameDataFacade.DATA_PARAM.UNLOCKED, 3));
		// No route unlock was recorded, so the field keeps its invalid marker.
		Assert.Equal(GlobalDefines._cInvalidInt, GlobalInGameData._pUnlockedRoute);
	}

	[Fact]
	public void GameData_AStageIsWonOnceThoughItsLastRouteIsRacedAgain()
	{
		GameDataFacade gameData = Boot(TestGame.NewPrefsPath());
		Value stars = new Value(null, "1");
		// Giving routes 1 to 5 a star leaves route 6, the last of tournament 0, to complete the
		// stage.
		for (int route = 1; route <= 5; route++)
		{
			gameData.ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.STARS_EARNED, ref stars, route);
		}

		RunRace(gameData, 6, 0, 10f);
		Assert.Equal("cupWin", Facades<FlowFacade>.Instance.CurrentLocation);
		Assert.Equal(1, GlobalInGameData._pCompletedStage);
		// EndRace saves the statistics after every race.
		Facades<StatisticsFacade>.Instance.Save();

		// Racing route 6 again goes to EndOfRace rather than cupWin. stagesComplete stays 1, read
		// from the statistics saved above.
		RunRace(gameData, 6, 0, 10f);
		Assert.Equal("EndOfRace", Facades<FlowFacade>.Instance.CurrentLocation);
		Assert.Equal(0, GlobalInGameData._pCompletedStage);
		Assert.Equal(1, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("game", "stagesComplete").StatValue);
	}

	// One race as the game runs it: TournamentSelect sets the tournament, LevelSelect writes the route, Loading resets the race state, the
	// vehicle's start initialises the run, the race collects studs and time, and the finish counts a
	// win and calls EndLevel from the Game location.
	static void RunRace(GameDataFacade gameData, int route, int studs, float time)
	{
		// This is reset before each race so a stage completion from an earlier race does not carry
		// over.
		GlobalInGameData._pCompletedStage = 0;
		// Six routes make up each tournament: route 6 gives 5/6 = 0, and route 7 gives 6/6 = 1.
		GlobalInGameData._pTournamentNum = (route - 1) / 6;
		Value routeValue = new Value(null, route.ToString());
		gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.ROUTE, ref routeValue);
		// The reset follows the ROUTE write, as Loading does, and _pTimeGood is read after it. In
		// the lost-race test, route 2's good time is 16, so 30 counts as a loss.
		GlobalInGameData.ResetGameData();
		VehicleChiHandler._pInstance.Initialise();
		Facades<FlowFacade>.Instance.CurrentLocation = "Game";
		GlobalInGameData._pStudsCurrent = studs;
		GlobalInGameData._pRaceTime = time;
		// A time equal to the good time still counts as a win, and only then is racesWon raised
		// before EndLevel reads it.
		if (time <= GlobalInGameData._pTimeGood)
		{
			Facades<StatisticsFacade>.Instance.modifyStat("game", "racesWon", 1);
		}
		gameData.EndLevel();
	}
}
