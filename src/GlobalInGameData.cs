/*
 * Static store for race and session state shared across scenes, mostly exposed as properties.
 * Values held in game data are fetched lazily through GameDataFacade. Each such property calls
 * ManageGameData with a DATA_PARAM, which fills the shared GlobalDefines._globalDummyValue, and
 * reads it immediately. Most of these cache the result behind an Init flag that ResetGameData
 * clears, while the three time thresholds re-read on every get. Several properties are one-shot
 * latches that clear themselves when read, and config values wait until DeepThoughtRoot exists.
 */
using UnityEngine;
using DeepThought;

public class GlobalInGameData
{
	private static GameDataFacade _gameDataFacade;
	private static bool _gameDataFacadeInit = false;	
	public static GameDataFacade _pGameDataFacade
	{
		get
		{
			// While the lookup returns null, each get retries and logs an error. Only a non-null
			// instance sets the flag that stops further lookups.
			if(!_gameDataFacadeInit)
			{
				_gameDataFacade = Facades<GameDataFacade>.Instance;
				if(_gameDataFacade == null)
				{
					Debug.LogError("GlobalInGameData::_pGameDataFacade::Get - cant find facade, we will have null errors!");				
				}
				else
				{
					_gameDataFacadeInit = true;
				}
			}
			return _gameDataFacade;
		}
	}
	
	
	private static GlobalDefines.CHARACTERS _variablePlayerCharacter = GlobalDefines.CHARACTERS.LION_FIRST;
	private static bool _variablePlayerCharacterInit = false;
	public static GlobalDefines.CHARACTERS _pVariablePlayerCharacter
	{
		get
		{
			// Read once from config/playerCharacter, as soon as DeepThoughtRoot is available. The
			// number is truncated to int and mapped through LookUpPlayerStartCharacter, so an
			// unknown code yields LION_FIRST. Until the root exists, LION_FIRST is returned and
			// the read is retried. ResetGameData does not clear this cache.
			if(!_variablePlayerCharacterInit && Facades<DeepThoughtRoot>.Instance != null)
			{
				_variablePlayerCharacterInit = true;
				_variablePlayerCharacter = GlobalDefines.LookUpPlayerStartCharacter((int)Facades<DeepThoughtRoot>.Instance.getNumber("config/playerCharacter"));
			}
			return _variablePlayerCharacter;
		}
	}
	
	private static bool _showLegoAddress = true;
	private static bool _showLegoAddressInit = false;
	public static bool _pShowLegoAddress
	{
		get
		{
			// Same deferred one-time read. Any value that is not 0 after truncation to int means
			// true; 0.5 truncates to 0 and gives false.
			if(!_showLegoAddressInit && Facades<DeepThoughtRoot>.Instance != null)
			{
				_showLegoAddressInit = true;
				int val = (int)Facades<DeepThoughtRoot>.Instance.getNumber("config/showLegoAddress");
				_showLegoAddress = val == 0 ? false : true;
			}
			return _showLegoAddress;
		}
	}
	
	private static int _tournamentNum = 0;
	
	public static int _pTournamentNum
	{
		get
		{
			return _tournamentNum;
		}
		set
		{
			_tournamentNum = value;
		}
	}
	
	private static int _routeNum = 0;
	private static bool _routeNumInit = false;
	public static int _pRouteNum
	{
		get
		{
			// The first get loads the value from GENERAL_DATA_FIRST, and it stays cached until
			// ResetGameData.
			if(!_routeNumInit)
			{
				_routeNumInit = true;
				_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.GENERAL_DATA_FIRST, ref GlobalDefines._globalDummyValue);
				_routeNum = (int)GlobalDefines._globalDummyValue.getNumber();
			}
			return _routeNum;
		}
	}
	
	private static string _routeName = "Route0";
	private static bool _routeNameInit = false;
	public static string _pRouteName
	{
		get
		{
			if(!_routeNameInit)
			{
				// Built from _pRouteNum, so the first read here also loads the route number. Route
				// 3 gives the base name followed by "3".
				_routeNameInit = true;
				_routeName = GameDataFacade._cNodeName_RouteNameBase+ _pRouteNum;
			}
			return _routeName;
		}
	}
	
	private static string _routeResident = "NAME_CRAGGER";
	private static bool _routeResidentInit = false;
	public static string _pRouteResident
	{
		get
		{
			if(!_routeResidentInit)
			{
				_routeResidentInit = true;
				// Reads the resident's name as text; the initial default only lasts until the
				// first get.
				_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.RESIDENT, ref GlobalDefines._globalDummyValue);
				_routeResident = GlobalDefines._globalDummyValue.getText();
			}
			return _routeResident;
		}
	}
	
	private static float _timeGood = 0.0f;
	private static bool _timeGoodInit = false;
	public static float _pTimeGood
	{
		get
		{
			// Unlike the cached properties, the three time thresholds query game data on every
			// get.
			_timeGoodInit = true;
			_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue);
			_timeGood = GlobalDefines._globalDummyValue.getNumber();
			return _timeGood;
		}
	}
	
	private static float _timeBetter = 0.0f;
	private static bool _timeBetterInit = false;
	public static float _pTimeBetter
	{
		get
		{
			_timeBetterInit = true;
			_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.TIMEBETTER, ref GlobalDefines._globalDummyValue);
			_timeBetter = GlobalDefines._globalDummyValue.getNumber();
			return _timeBetter;
		}
	}
	
	private static float _timeBest = 0.0f;
	private static bool _timeBestInit = false;
	public static float _pTimeBest
	{
		get
		{
			_timeBestInit = true;
			_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.TIMEBEST, ref GlobalDefines._globalDummyValue);
			_timeBest = GlobalDefines._globalDummyValue.getNumber();
			return _timeBest;
		}
	}
	
	private static float _ripCordProportion = 1.0f;
	public static float _pRipCordProportion
	{
		get
		{
			return _ripCordProportion;
		}
		set
		{
			_ripCordProportion = value;
		}
	}
	
	private static Vector3 _chiPosWorld = Vector3.zero;
	/// <summary>
	/// Target position for chi pickups, returned by GetPickUpGoToPos.
	/// </summary>
	public static Vector3 _pSuckPosChiWorld
	{
		get
		{
			return _chiPosWorld;
		}
		set
		{
			_chiPosWorld = value;
		}
	}
	
	private static Vector3 _studPosWorld = Vector3.zero;
	public static Vector3 _pSuckPosStudWorld
	{
		get
		{
			return _studPosWorld;
		}
		set
		{
			_studPosWorld = value;
		}
	}
	
	private static bool _raceStarted = false;
	public static bool _pRaceStarted
	{
		get
		{
			return _raceStarted;
		}
		set
		{
			_raceStarted = value;
		}
	}
	
	private static Vector3 _finishPos = Vector3.zero;
	private static bool _finishPosInit = false;
	public static Vector3 _pFinishPos
	{
		get
		{
			// X and Z come from FINISHX and FINISHZ, and Y keeps its current value (zero unless
			// set). The setter marks the value as loaded, so stored data no longer overrides an
			// assigned position.
			if(!_finishPosInit)
			{
				_finishPosInit = true;
				_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.FINISHX, ref GlobalDefines._globalDummyValue);
				_finishPos.x = GlobalDefines._globalDummyValue.getNumber();
				_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.FINISHZ, ref GlobalDefines._globalDummyValue);
				_finishPos.z = GlobalDefines._globalDummyValue.getNumber();
			}
			return _finishPos;
		}
		set
		{
			_finishPos = value;
			_finishPosInit = true;
		}
	}
	
	private static float _autoThrottlePercent = 0.0f;
	public static float _pAutoThrottlePercent
	{
		get
		{
			// Returns 0 until the race starts; the stored percentage is kept and returned once
			// _pRaceStarted is true.
			if(_pRaceStarted)
				return _autoThrottlePercent;
			return 0.0f;
		}
		set
		{
			_autoThrottlePercent = value;
		}
	}
	
	private static int _chiCurrent = GlobalDefines._cStartChiValue;	
	public static int _pChiCurrent
	{
		get
		{
			return _chiCurrent;
		}
		set
		{
			// Negative values are ignored entirely. Only increases count as collected: going from
			// 1 to 4 adds 3 to _chiCollected and to the chiCollected statistic. Going from 4 to 2
			// changes the current value and adds nothing.
			if(value < 0)
				return;
			int diff = _chiCurrent;
			_chiCurrent = value;
			diff = _chiCurrent - diff;
			if(diff > 0)
			{
				_chiCollected += diff;
				if(Facades<StatisticsFacade>.Instance != null)
				{
					Facades<StatisticsFacade>.Instance.modifyStat("game", "chiCollected", diff);
				}
			}
		}
	}
	
	private static int _chiCollected = 0;	
	/// <summary>
	/// Running total of chi gained through _pChiCurrent; it only grows until ResetGameData zeroes
	/// it.
	/// </summary>
	public static int _pChiCollected
	{
		get
		{
			return _chiCollected;
		}
	}
	
	// Added this for Gui only
	private static int _chiGoldCollected = 0;	
	public static int _pChiGoldCollected
	{
		get
		{
			return _chiGoldCollected;
		}set
		{
			_chiGoldCollected = value;
		}
	}
	
	private static int _studsCurrent = 0;
	public static int _pStudsCurrent
	{
		get
		{
			return _studsCurrent;
		}
		set
		{
			// Clamped at zero, so -5 stores 0.
			_studsCurrent = value < 0 ? 0 : value;
		}
	}
	
	/// <summary>
	/// One flag per TUTORIALS value, 11 in all, indexed by the enum cast to int.
	/// </summary>
	public static bool[] _tutorialsDisplayed = new bool[(int)GlobalDefines.TUTORIALS.NUM_TUTORIALS];
	private static GlobalDefines.TUTORIALS _tutorialCurrent = GlobalDefines.TUTORIALS.BOOST;	
	public static GlobalDefines.TUTORIALS _pCurrentTutorial
	{
		get
		{
			return _tutorialCurrent;
		}
		set
		{
			_tutorialCurrent = value;
		}
	}
	
	private static bool _helpOn = false;
	private static bool _helpInit = false;
	public static bool _pHelpOn
	{
		get
		{
			if(!_helpInit)
			{
				_helpInit = true;
				_pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.HELP, ref GlobalDefines._globalDummyValue);
				// A stored value of 1 means on; anything else is off. The setter changes only the
				// in-memory flag.
				_helpOn = (int)GlobalDefines._globalDummyValue.getNumber() == 1;
			}
			return _helpOn;
		}
		set
		{
			_helpOn = value;
		}
	}
	
	private static bool _boostReady = false;
	public static bool _pBoostReady
	{
		get
		{
			return _boostReady;
		}
		set
		{
			_boostReady = value;
		}
	}
	
	private static bool _ripPossible = false;
	public static bool _pRipPossible
	{
		get
		{
			return _ripPossible;
		}
		set
		{
			_ripPossible = value;
		}
	}
	
	private static bool _boostPressed = false;
	public static bool _pBoostPressed
	{
		get
		{
			// One-shot read: each get clears the stored press. It returns true only if boost is
			// ready at that moment, so a press read while boost is not ready is discarded.
			bool press = _boostPressed;
			_boostPressed = false;
			return press && _pBoostReady;
		}
		set
		{
			_boostPressed = value;
		}
	}
	
	private static float _raceTime = 0.0f;
	public static float _pRaceTime
	{
		get
		{
			return _raceTime;
		}
		set
		{
			_raceTime = value;
		}
	}
	
	private static bool _challengeDataSet = false;
	public static bool _pChallengeDataSet
	{
		get
		{
			return _challengeDataSet;
		}
		set
		{
			_challengeDataSet = value;
		}
	}
	
	private static int _unlockedRoute = GlobalDefines._cInvalidInt;
	public static int _pUnlockedRoute
	{
		get
		{
			return _unlockedRoute;
		}
		set
		{
			_unlockedRoute = value;
		}
	}
	
	private static int _completedStage = GlobalDefines._cInvalidInt;
	public static int _pCompletedStage
	{
		get
		{
			return _completedStage;
		}
		set
		{
			_completedStage = value;
		}
	}
	
	private static bool _returnToTournSel = false;
	public static bool _pReturnToTournamentSelect
	{
		get
		{
			return _returnToTournSel;
		}
		set
		{
			_returnToTournSel = value;
		}
	}
	
	/// <summary>
	/// NUM_CHARACTERS means no speedor has been unlocked, which is what _pSpeedorUnlocked tests.
	/// </summary>
	private static GlobalDefines.CHARACTERS _unlockedSpeedor = GlobalDefines.CHARACTERS.NUM_CHARACTERS;
	public static GlobalDefines.CHARACTERS _pUnlockedSpeedor
	{
		get
		{
			return _unlockedSpeedor;
		}
		set
		{
			_unlockedSpeedor = value;
		}
	}
	
	public static bool _pSpeedorUnlocked
	{
		get
		{
			return _pUnlockedSpeedor != GlobalDefines.CHARACTERS.NUM_CHARACTERS;
		}
	}
	
	private static bool _replayPressed = false;
	public static bool _pReplayPressed
	{
		get
		{
			return _replayPressed;
		}
		set
		{
			_replayPressed = value;
		}
	}
	
	public static GlobalDefines.CHARACTERS _currentSpeedor;
	
	public struct ChallengeData
	{
		public int _numChiAwarded;
		public int _score;
		public int _scoreMax;
		public GlobalDefines.CHALLENGES _type;		
	}
	
	public static ChallengeData _challengeData;
	public static bool _inChallengeZone = false;
	public static bool _hasLoadedAchis = false;
	
	private static bool _hudShown = false;
	public static bool _pHudShown
	{
		get
		{
			// One-shot latch: a read returns the flag and clears it.
			bool show = _hudShown;
			_hudShown = false;
			return show;
		}
		set
		{
			_hudShown = value;
		}
	}
	
	// Review prompt bits
	public static bool _firstTimePLay = true;
	public static bool _firstTimeEntry = false;
	public static int _hintNumber = 0;
	
	private static bool _showReviewPrompt = true;
	public static bool _pShowReviewPrompt
	{
		get
		{
			// Forced false once the prompt has been accepted, which costs a game-data read on
			// every get.
			return !_pHasAcceptedReviewPrompt && _showReviewPrompt;
		}
		set
		{
			_showReviewPrompt = value;
		}
	}
	
	public static bool _pHasAcceptedReviewPrompt
	{
		get
		{
			// Uses Facades<GameDataFacade>.Instance directly rather than the cached
			// _pGameDataFacade. A null result counts as accepted, which keeps the prompt hidden;
			// otherwise any stored number above 0 counts as accepted.
			Facades<GameDataFacade>.Instance.ManageGameData(false, GameDataFacade.DATA_PARAM.EXTRA_DATA_FIRST, ref GlobalDefines._globalDummyValue);
			if(GlobalDefines._globalDummyValue != null)
				return GlobalDefines._globalDummyValue.getNumber() > 0;
			return true;
		}
		set
		{
			// Only true is persisted. It writes 1 to EXTRA_DATA_FIRST through the shared scratch
			// value, then requests the extraData save if a save facade exists. Assigning false
			// does nothing.
			if(value)
			{
				GlobalDefines._globalDummyValue.setNumber(1);
				Facades<GameDataFacade>.Instance.ManageGameData(true, GameDataFacade.DATA_PARAM.EXTRA_DATA_FIRST, ref GlobalDefines._globalDummyValue);
				SaveDataFacade save = Facades<SaveDataFacade>.Instance;
				if(save!= null)
				{
					save.Save("extraData");
				}
			}
		}
	}
	
	public static void ResetGameData()
	{
		// Clears the lazy-load flags so the facade, route, resident and finish position are
		// fetched again, and returns counters and pickup targets to their start values. It leaves
		// untouched the player character, the help and tutorial flags, the tournament number, race
		// time and race-started state. It sets the review prompt flag to false.
		_gameDataFacadeInit = false;
		_routeNumInit = false;
		_routeNameInit = false;
		_routeResidentInit = false;
		_timeGoodInit = false;
		_timeBetterInit = false;
		_timeBestInit = false;
		_finishPosInit = false;
		_replayPressed = false;
		_showReviewPrompt = false;
		_chiCurrent = GlobalDefines._cStartChiValue;
		_chiCollected = 0;
		_chiGoldCollected = 0;
		_studsCurrent = 0;
		_chiPosWorld = Vector3.zero;
		_studPosWorld = Vector3.zero;
		_unlockedSpeedor = GlobalDefines.CHARACTERS.NUM_CHARACTERS;
		_inChallengeZone = false;
	}
	
	public static Vector3 GetPickUpGoToPos(GlobalDefines.PICKUP_TYPE pickupType)
	{
		// Only CHI and STUD have targets; every other pickup type gets Vector3.zero.
		switch(pickupType)
		{
			case GlobalDefines.PICKUP_TYPE.CHI:
				return _pSuckPosChiWorld;
			case GlobalDefines.PICKUP_TYPE.STUD:
				return _pSuckPosStudWorld;
		}
		return Vector3.zero;
	}
	
	public static bool ShouldShowTutorialScreen(GlobalDefines.TUTORIALS tutorialType)
	{
		// With help on, every tutorial shows; otherwise only those not yet flagged in
		// _tutorialsDisplayed.
		return _pHelpOn || !_tutorialsDisplayed[(int)tutorialType];
	}
	
	public static void ShowTutorialScreen(GlobalDefines.TUTORIALS tutorialType)
	{
		// Repeats ShouldShowTutorialScreen's test, records the tutorial to show, then follows the
		// "Tutorial" link if the flow facade exists. It does not mark the tutorial as displayed.
		if(_pHelpOn || !_tutorialsDisplayed[(int)tutorialType])
		{
			_pCurrentTutorial = tutorialType;
			FlowFacade flow = Facades<FlowFacade>.Instance;
			if(flow != null)
				flow.FollowLink("Tutorial");
		}
	}
}
