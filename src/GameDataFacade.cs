using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DeepThought;

public class GameDataFacade : DeepThought.Neuron, IAchievementNotificationTarget
{
	#region Enumerations

	// The general order that these should go in is: Things that don't get saved, Character options, Speedor options, stats, routedata
	public enum DATA_PARAM
	{
		GENERAL_DATA_FIRST = 0,
				ROUTE = 0,										//int (really)					(Number of the current route)
				LASTRACETIME,									//float							(Time of the latest race)
				WONLASTRACE,									//int (really)					(Did player win)
				LASTROUTE,										//int (really)					(Number of the previous Route)
				HELP,											//int (really)					(help on off 0=off 1=on)
				BIOS,											//int (really)					(have player bio's been seen?)
				NEWS,											//int (really)					(Boolean Did the player see the news feed)
				VIDEOS,											//int (really)					(Have player videos been seen)
				SOUND,											//float							(Expected to be 1 or 0)
		GENERAL_DATA_LAST = 8,
		CURRENCY_DATA_FIRST = 9,
				EARNED = 9,										//int							(Currency claimed by player)
				SPENT,											//int							(Currency spent by player)
		CURRENCY_DATA_LAST = 10,
		CHAR_DATA_FIRST = 11,
				HEAD = 11,										//string						(The head of the character player chose)
				TORSO,											//string						(The torso of the character player chose)
				LEGS,											//string						(The legs of the character player chose)
				SPEEDOR,										//string						(The speedor the character is riding)
		CHAR_DATA_LAST = 14,										//If you add anything here, add it at the end of this group, not any new enums.
		SPEEDOR_DATA_FIRST = 15,
				SPEED = 15,										//int (really)					(Speed of the current Speedor)
				SPEED_BARS,										//int (really)					(The number of bars being shown on the Speedor Info GUI)
				HANDLING,										//int (really)					(Handling of the current speedor)
				HANDLING_BARS,									//int (really)					(The number of bars being shown on the Speedor Info GUI)
				RETRACT,										//int (really) or bool
				PRICE_SPDR,										//int							(Cost of the Current Speedor)
				NAME_ID_SPDR,									//String
		SPEEDOR_DATA_LAST = 21,										//If you add anything here, add it at the end of this group, not any new enums.
				
		STATISTICS_DATA_FIRST = 22,
				RACES_WON = 22,									//								(How many races have been won in total)
				STARS_GAINED,									// int							(How many stars have been earned in total)
				SPEEDORS_BOUGHT,								//int (really)					(Number of speedors purchased)		
				STAGES_COMPLETE,								//int (really)					(Number of 6 race tournaments won)
				STUDS_COMPLETE,									//int (really)
				CHI_COLLECTED,									//int (really)
				
				SIGNED_IN,										//int (really)					(1 if achievements registered, 0 if not)
				FRIENDS_ADDED,									//int (really)					(Number of times friends have been set in achievements)
				FRIEND_CHALLENGES_WON,							//int (really)					(Number of times player has beaten a friend)
				
				CHARACTER_CHANGED,
		
				PERFECT_BOULDER,								//int (really)
				PERFECT_TOWER,									//int (really)
				PERFECT_GATES,									//int (really)
				PERFECT_HOOPS,									//int (really)
				PERFECT_CROWS,									//int (really)
				PERFECT_HAMMERS,								//int (really)
				PERFECT_RIP,									//int (really)
				PERFECT_GATES_VAULT,							//int (really)
				PERFECT_HOOPS_VAULT,							//int (really)
		STATISTICS_DATA_LAST = 40,	

		ROUTE_DATA_FIRST = 41,
				TIMEGOOD = 41,									//int (really)					(The time for us to award the player a star)
				TIMEBETTER,										//int (really)					(The time for us to award the player a second star)
				TIMEBEST,										//int (really)					(The time for us to award the player a third star)
				RESIDENT,										//int (really)					(The speedor to complete the race after this route is done)
				FINISHX,										//float							(Position of finish line (for recover drop))
				FINISHZ,										//float							(Position of finish line (for recover drop))
						
				SAVED_ROUTE_DATA_FIRST = 47,
						UNLOCKED = 47,							//int (really)					(Expected to be 0 (locked) or 1 (unlocked))
						BESTTIME,								//float							(Best time ever completed for this stage)
						STARS_EARNED,							//int (really)					(Number of stars earned)
				SAVED_ROUTE_DATA_LAST = 49,	
		ROUTE_DATA_LAST = 49,	
		
		EXTRA_DATA_FIRST = 50,
				EXTRA_DATA_01 = 50,								//-				No longer used.
				EXTRA_DATA_02 = 51,								//-				No longer used.
				EXTRA_DATA_03 = 52,								//-				No longer used.
				EXTRA_DATA_04 = 53,								//-				No longer used.
				EXTRA_DATA_05 = 54,								//-				No longer used.
				EXTRA_DATA_06 = 55,								//-				No longer used.
		EXTRA_DATA_LAST = 55,

		VAULT_DATA_FIRST = 56,
				VAULTCODES = 56,								//	These are saved specifically in the Save data.
				VCODE = 57,										//	This is the prefix of the name for each node.
				CODE = 58,										//	the full numbered code.
				POINTS = 59,									//	the raw amount of points.
				DISPLAYED = 60,									//	Has the player seen the claim code yet.
		VAULT_DATA_LAST = 60,
		
		INVALID_DATA_PARAM,
		
		NUM_DATA_PARAMS = 61,
	}

	public enum SHOP_ITEM
	{
		SPEEDOR = 0,
		HEAD,
		TORSO,
		LEG,
		NUM_SHOP_ITEMS
	}

	#endregion // Enumerations


	#region Constants

	public static readonly string _cNodeName_Price = "price";
	public static readonly string _cNodeName_RouteBlocker = "routeBlockers";
	public static readonly string _cNodeName_RouteData = "routeData";
	public static readonly string _cNodeName_RouteNameBase = "route";
	public static readonly string _cNodeName_Saved = "gameDataSaved";				// Saved data node
	public static readonly string _cNodeName_NotSaved = "GameDataNotSaved";
	public static readonly string _cNodeName_VaultCodeNameBase = "vaultCodes";      // Vaultcode data node

	private static readonly string _cChangeRouteMessageRouteNumKey = "routeNum";
	private static readonly string _cNodeName_Progression = "progression";
	private static readonly string _cNodeName_Routes = "routes";
	private static readonly string _cNodeName_ShopItems = "shopItems";
	private static readonly string _cNodeName_ShopItem_Purchased = "purchased";
	private static readonly string _cNodeName_ShopItem_Unlocked = "unlocked";
	private static readonly string _cNodeName_SpeedorData = "speedorData";
	private static readonly string _cNodeName_Tutorials = "tutorials";
	private static readonly string _cNodeName_HintNumber = "hintNumber";
	private static readonly string _cNodeName_Studs = _cNodeName_Saved + "/" + "STUD_POINTS";
	private static readonly string _cNodeName_VaultCodes = "vCode";

	private const int _cCurrencyMax = 2000000000; // 2 billion ie 2000 thousand million
	
	private DeepThought.Value _dummyValue; // A dummy value for use throughout the checks below, not thread safe!
	private DeepThought.Neuron _dummyNeuron; // A dummy neuron for use throughout the checks below, not thread safe!
	private DeepThought.Neuron _mergeNodeDummyThiers; // A dummy neuron for use throughout the checks below, not thread safe!
	
	// All these node names have to remain static to preserve legacy save formats, so ideally don't change them!
	private readonly string[] _cDataParamNodeNames = 
		new string[(int)DATA_PARAM.NUM_DATA_PARAMS]
		{
					"route",
					"lastRaceTime", 
					"wonLastRace", 
					"lastRoute",
					"help",
					"bios",
					"news",
					"videos",
					"sound",
					"earned",							// Currency
					"spent",							// Currency
					"head",								// Character Stuff goes here <<
					"torso",
					"legs",
					"speedor",
					"speed",							// Speedor Data goes here <<
					"speedBars",
					"handling",
					"handlingBars",
					"retract",
					"priceSpdr",
					"nameIdSpdr",						
					"racesWon",							// Stats goes here <<
					"starsGained",
					"speedorzBought",
					"stagesComplete",
					"studsCollected",
					"chiCollected",
					"signedIn",
					"friendsAdded",
					"friendChallengesWon",
					"characterChanged",
					"perfectBoulder",
					"perfectTower",
					"perfectGates",
					"perfectHoops",
					"perfectCrows",
					"perfectHammers",
					"perfectRip",
					"perfectGatesVault",
					"perfectHoopsVault",
					"goodTime",							// Route Data goes here <<
					"betterTime",
					"bestTime",
		 			"resident",
					"finishX",
					"finishZ",
					"unlocked",							// Saved Route Data goes here <<
					"bestTime",
					"starsEarned",
					"extraData1",						// Extra data
					"extraData2",
					"extraData3",
					"extraData4",
					"extraData5",
					"extraData6",
					"vaultCodes",						// Vaultcode stuffs
					"vCode",
					"code",
					"points",
					"displayed",	
		};
	
	// All these node names have to remain static to preserve legacy save formats, so ideally don't change them!
	private readonly string[] _cShopItemNodeNames = new string[]{ "speedorTypes", "headTypes", "torsoTypes", "legTypes" };

	#endregion // Constants

	// Constructor - note that we should only register the Facade once - this guarantees it
	public GameDataFacade( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{
		Facades<GameDataFacade>.Register( this );
		_dummyValue = new DeepThought.Value( null, string.Empty );
	}


	#region Neuron Overides

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
	
		#region Strings and stuffs
		string messageName = messageItem.getName();
		switch (messageName)
		{
		// Strings used in xml module calls
		case DeepThought.Neuron.INITIALISE_STRING:
			Intialise();
			break;
		case "setRoute":
			Debug.Log("GameDataFacade::onMessage - set route: " + messageItem.getNumber(_cChangeRouteMessageRouteNumKey));
			_dummyValue.setNumber(messageItem.getNumber(_cChangeRouteMessageRouteNumKey));
			ManageGameData(true, GameDataFacade.DATA_PARAM.GENERAL_DATA_FIRST, ref _dummyValue);
			break;

		default:
			break;
		}
		#endregion // Strings and stuffs

	}
		
	#endregion // Neuron Overides

	#region Overrides from IAchievementNotificationTarget

	public void OnAchievementCompleteFromSave(string achievementName)
	{
	}
	public void OnAchievementUpdateFromSave(string achievementName)
	{
	}
	public void OnAchievementUpdate(string achievementName)
	{
	}
	public void OnAchievementComplete(string achievementName)
	{
		string[] splitName = achievementName.Split('.');
		AchievementComplete(splitName[1], splitName[0]);
	}

	#endregion // Overrides from IAchievementNotificationTarget
	
	#region Public Functions

	#region Setup Functions
	
	// Caches the nodes this facade works with and registers for achievement notifications.
	private void Intialise()
	{
		Debug.Log("GameDataFacade::Intialise()");

		// Plugin to the Achievements Facade to receive notifications when Achievements are updated
		if (AchievementsFacade.GetInstance() != null)
		{
			AchievementsFacade.GetInstance().RegisterNotificationObject(this);
		}
		
		// Get a pointer to the Save Data Node
		_saveDataFacade = Facades<SaveDataFacade>.Instance;
		
		// Ini our achievements completed this race list
		_achievementsCompletedThisRace = new List<Achievement>();
		
		// Check for the saved progression data and cache the node
		_saveDataNode = tryGetChild(_cNodeName_Saved);
		if (_saveDataNode == null)
		{
			Debug.LogError("GameDataFacade::Initialise - cant find the saved data node in GameDataFacade.xml, no data will be saved, Node Name: " + _cNodeName_Saved);
		}
		else 
		{
			_progressionNode = _saveDataNode.tryGetChild(_cNodeName_Progression);
			if (_progressionNode == null) 
			{
				Debug.LogError("GameDataFacade::Initialise - cant find the progression data node, no progression will be saved, Node Name:" + _cNodeName_Progression);		
			}
		}
		
		// Get a pointer to the Route Data Node
		_routeDataNode = tryGetNeuron("++" + _cNodeName_RouteData);
		if (_routeDataNode == null)
		{
			Debug.LogError("GameDataFacade::Initialise - cant find the route data node in GameDataFacade.xml, routes will be inaccurate, Node Name: " + _cNodeName_RouteData);
		}

		// Get a pointer to the speedor stats data node
		_speedorDataNode = tryGetNeuron("++" + _cNodeName_SpeedorData);
		if (_speedorDataNode == null)
		{
			Debug.LogError("GameDataFacade::Initialise - cant find the speedor data node, speedor will be default, Node Name: " + _cNodeName_SpeedorData);
		}

		_vaultDataNode = (_saveDataNode != null) ? _saveDataNode.tryGetChild(_cNodeName_VaultCodeNameBase) : null;
		if(_vaultDataNode == null)
		{
			Debug.LogError("GameDataFacade::Initialise - cant find the vaultData data node, ");
		}

		Debug.Log("GameDataFacade::~Intialise()");	
	}

	public void LookUpInitialCharacter()
	{

	}

	// Gets the node name for the data param requested
	public string GetDataParamNameFromId(GameDataFacade.DATA_PARAM paramId)
	{
		return _cDataParamNodeNames[(int)paramId];
	}
	
	// Gets the param number from the node name
	public GameDataFacade.DATA_PARAM GetDataParamIdFromName(string name)
	{
		int index = 0;
		foreach(string paramName in _cDataParamNodeNames)
		{
			if (paramName == name)
			{
				return (GameDataFacade.DATA_PARAM)index;
			}
			++index;
		}
		return GameDataFacade.DATA_PARAM.INVALID_DATA_PARAM;
	}

	#endregion
	
	#region achievements tracking

	private void AchievementComplete(string achievementName, string category)
	{
		if (AchievementsFacade.GetInstance() != null)
		{
			_achievementsCompletedThisRace.Add(AchievementsFacade.GetInstance().GetAchievementByKey(category + "." + achievementName));
		}
	}

	public List<Achievement> GetAchievementsCompletedThisRace()
	{
		return new List<Achievement>(_achievementsCompletedThisRace);
	}

	public void TrackAchievements()
	{
		// Achievements
		int arraySize = _achievementsCompletedThisRace.Count;
		for (int i = 0; i < arraySize; ++i)
		{
			Achievement achievement = _achievementsCompletedThisRace[i];
			Facades<TrackingFacade>.Instance.setMetricData("achievement", achievement.Name);
			Facades<TrackingFacade>.Instance.LogCustomMetric("AchievementComplete");
		}
	}

	public void ResetRaceAchievments()
	{
		if (_achievementsCompletedThisRace == null)
		{
			_achievementsCompletedThisRace = new List<Achievement>();
		}
		else
		{
			_achievementsCompletedThisRace.Clear();
		}
	}
	
	#endregion // achievements tracking

	#region Level Handling

	public void EndLevel()
	{
		// Update the studs score now they've been collected.
		if (VehicleChiHandler._pInstance != null)
		{
			// Add studs to the game data
			ModifyStuds(GlobalInGameData._pStudsCurrent);
			
			// Totals
			if (Facades<StatisticsFacade>.Instance != null)
			{
				Facades<StatisticsFacade>.Instance.modifyStat("game", "studsCollected", GlobalInGameData._pStudsCurrent);
			}
		}
		
		// Push in things like stars, times, speedors unlocked, speeds etc
		RecordRaceResults();

		// Bring up the next event UI
		if (GlobalInGameData._pCompletedStage != 0)
		{
			Facades<FlowFacade>.Instance.FollowLink("cupWin");
		}
		else
		{
			Facades<FlowFacade>.Instance.FollowLink("EndOfRace");
		}
	}
	
	#endregion // Level Handling

	#region Save/Load Stuff

	public bool Save(string saveTarget)
	{
		if (_saveDataFacade != null)
		{
			_saveDataFacade.Save(saveTarget);
		}
		
		return true;
	}
		
	public bool GetSaveNodeToMerge(out DeepThought.Neuron neuronFromSaveData)
	{
		neuronFromSaveData = null;
		if (_saveDataFacade == null)
		{
			Debug.Log("GameDataFacade::GetMergeNodes - ERROR, We dont have a valid Save Data Facade node.");
			return false;
		}
		
		if(_saveDataNode == null)
		{
			Debug.Log("GameDataFacade::GetMergeNodes - ERROR, cant find our save data node: " + _cNodeName_Saved);
			return false;
		}
		
		neuronFromSaveData = _saveDataFacade.tryGetChild(_cNodeName_Saved);
		if (neuronFromSaveData == null)
		{
			Debug.Log("GameDataFacade::GetMergeNodes - ERROR, cant find our save data node in the SaveData xml: " + _cNodeName_Saved);
			return false;
		}
		
		return true;
	}
	
	#endregion // Save/Load Stuff

	#region Getters/Setters

	#region All Data
	
	// This function will try to match up the param with our range of params. There is a lot of autonomous stuff in here, be careful when editing!
	public bool ManageGameData(bool set, GameDataFacade.DATA_PARAM param, ref Value value)
	{
		if (first)
		{
			first = false;
		}

		if (param >= DATA_PARAM.NUM_DATA_PARAMS)
		{
			return false;
		}

		// Check for Character data
		if (param >= DATA_PARAM.CHAR_DATA_FIRST && param <= DATA_PARAM.CHAR_DATA_LAST)
		{
			return ManageCharacterData(set, param, ref value);
		}
		
		// Check for Speedor data
		if (param >= DATA_PARAM.SPEEDOR_DATA_FIRST && param <= DATA_PARAM.SPEEDOR_DATA_LAST)
		{
			// Get the name of the Current Speedor
			if (ManageGameData(false, GameDataFacade.DATA_PARAM.SPEEDOR, ref _dummyValue) == false)
			{
				return false;
			}
			
			// Manage the speedor data node using the name
			return ManageSpeedorData(set, param, ref value, _dummyValue.String);
		}
		
		// Check for Route data
		if (param >= DATA_PARAM.ROUTE_DATA_FIRST && param <= DATA_PARAM.ROUTE_DATA_LAST)
		{
			return ManageRouteData(set, param, ref value, GlobalInGameData._pRouteNum);
		}
		
		// DONT USE THE EARNED/SPENT PARAM ANYMORE!
		if ((param >= DATA_PARAM.EARNED) && (param <= DATA_PARAM.SPENT))
		{
			Debug.LogWarning("Obsolete stud point code called, ignoring");
			return true;
		}
				
		// Otherwise, we manage module level parameters
		GlobalDefines._globalDummyNeuron = tryGetNeuron("++" + _cDataParamNodeNames[(int)param]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			return false;
		}
		
		if (GlobalDefines._globalDummyNeuron.Value == null)
		{
			return false;
		}

		// Ok, now we pass on the value to whatever node we found matches the param requested.
		if (set)
		{
			// Convert whatever type the value thats being passed in is, into whatever type the Facade expects it be, might be str, might be int
			GlobalDefines._globalDummyNeuron.Value.copyWithType(value);
		}
		else
		{
			// Convert whatever type the value passed in really is, into whatever the Facade can expect to find from the value it is returning
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}

	#endregion // All Data

	#region Character Data

	// This function will try to retrieve the character data, named by the passed in param.
	public bool ManageCharacterData(bool set, GameDataFacade.DATA_PARAM param, ref Value value)
	{
		// Check the range
		if (param < DATA_PARAM.CHAR_DATA_FIRST || param > DATA_PARAM.CHAR_DATA_LAST)
		{
			return false;
		}
		
		GlobalDefines._globalDummyNeuron = tryGetNeuron("++" + _cDataParamNodeNames[(int)param]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			return false;
		}
		
		if (GlobalDefines._globalDummyNeuron.Value == null)
		{
			return false;
		}
		
		if (set)
		{
			// Always make sure the playercharacter is set to currently used character
			if (GlobalDefines.IsPlayerStartCharacter(value.getText()))
			{
				if (value.getText() == GlobalDefines._cVariableStartCharName || GlobalInGameData._pVariablePlayerCharacter != GlobalDefines.NameEnum(value.getText()))
				{
					value.setText(GlobalDefines.NameString(GlobalInGameData._pVariablePlayerCharacter));
				}
			}
			
			// Convert whatever type the value thats being passed in is, into whatever type the Facade expects it be, might be str, might be int
			GlobalDefines._globalDummyNeuron.Value.copyWithType(value);
		}
		else
		{
			// Always make sure the playercharacter is set to currently used character
			if (GlobalDefines.IsPlayerStartCharacter(GlobalDefines._globalDummyNeuron.Value.getText()))
			{
				if (GlobalDefines._globalDummyNeuron.Value.getText() == GlobalDefines._cVariableStartCharName || GlobalInGameData._pVariablePlayerCharacter != GlobalDefines.NameEnum(GlobalDefines._globalDummyNeuron.Value.getText()))
				{
					GlobalDefines._globalDummyNeuron.Value.setText(GlobalDefines.NameString(GlobalInGameData._pVariablePlayerCharacter));
				}
			}

			// Convert whatever type the value passed in really is, into whatever the Facade can expect to find from the value it is returning
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
		}
		return true;
	}

	#endregion // Character Data

	#region Speedor Data
	
	// This function will try to find the speedor stat data, named by the param
	public bool ManageSpeedorData(bool set, GameDataFacade.DATA_PARAM param, ref Value value, string speedorName)
	{
		// Check the range
		if (param < DATA_PARAM.SPEEDOR_DATA_FIRST || param > DATA_PARAM.SPEEDOR_DATA_LAST)
		{
			return false;
		}

		if (_speedorDataNode == null)
		{
			return false;
		}
		
		// This lets us bring in the values by name
		GlobalDefines._globalDummyNeuron = _speedorDataNode.tryGetChild(speedorName);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetSpeedorData - Cant find SpeedorData node for current speedor, Speedor name: " + speedorName);
			return false;
		}
		
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cDataParamNodeNames[(int)param]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetSpeedorData - Cant find the speedor Data property, Speedor name: " + _dummyValue.String + " Param: " + _cDataParamNodeNames[(int)param]);
			return false;
		}
		
		if (GlobalDefines._globalDummyNeuron.Value == null)
		{
			return false;
		}

		if (set)
		{
			// Convert whatever type the value thats being passed in is, into whatever type the Facade expects it be, might be str, might be int
			GlobalDefines._globalDummyNeuron.Value.copyWithType(value);
		}
		else
		{
			// Convert whatever type the value passed in really is, into whatever the Facade can expect to find from the value it is returning
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}
	
	#endregion // Speedor Data

	#region Currency Data

	// Increments the stud total with the passed in value
	public bool ModifyStuds(int amount)
	{
		Debug.Log("GameDataFacade::ModifyStuds()");
		
		// Find the node for the studs
		Neuron studNode = tryGetNeuron(GameDataFacade._cNodeName_Studs);
		if (studNode == null)
		{
			Debug.LogWarning("Can't find the game data node for the studs, so can't modify score.");
			Debug.Log("GameDataFacade::~ModifyStuds()");
			return false;
		}
		
		studNode.Value.Int += amount;
		
		Debug.Log("GameDataFacade::~ModifyStuds()");	
		return true;
	}
	
	#endregion // Currency Data

	#region Saved Route Data

	// This function will try to find the route data, named by the route param
	public bool ManageRouteData(bool set, GameDataFacade.DATA_PARAM param, ref Value value, int routeNum)
	{
		// Check the range
		if (param < DATA_PARAM.ROUTE_DATA_FIRST || param > DATA_PARAM.ROUTE_DATA_LAST)
		{
			return false;
		}
			
		if (_routeDataNode == null)
		{
			return false;
		}
		
		// Check if this is saved data
		if ((param >= DATA_PARAM.SAVED_ROUTE_DATA_FIRST && param <= DATA_PARAM.SAVED_ROUTE_DATA_LAST))
		{
			return ManageSavedRouteData(set, param, ref value, routeNum);
		}

		GlobalDefines._globalDummyNeuron = _routeDataNode.tryGetChild(_cNodeName_RouteNameBase + routeNum);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetRouteData - Cant find GetRouteData node for current speedor, Route Node name: " + GlobalInGameData._pRouteName);
			return false;
		}
		
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cDataParamNodeNames[(int)param]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetRouteData - Cant find the route Data property, Route name: " + GlobalInGameData._pRouteName + " Param: " + _cDataParamNodeNames[(int)param]);
			return false;
		}
		
		if (GlobalDefines._globalDummyNeuron.Value == null)
		{
			return false;
		}
		
		if (set)
		{
			// Convert whatever type the value thats being passed in is, into whatever type the Facade expects it be, might be str, might be int
			GlobalDefines._globalDummyNeuron.Value.copyWithType(value);
		}
		else
		{
			// Convert whatever type the value passed in really is, into whatever the Facade can expect to find from the value it is returning
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}
	
	// This function will try to find the saved route progress data, named by the route param
	public bool ManageSavedRouteData(bool set, GameDataFacade.DATA_PARAM param, ref Value value, int routeNum)
	{
		if (_progressionNode == null)
		{
			return false;
		}
		
		// Check the range
		if (param < DATA_PARAM.SAVED_ROUTE_DATA_FIRST || param > DATA_PARAM.SAVED_ROUTE_DATA_LAST)
		{
			return false;
		}

		GlobalDefines._globalDummyNeuron = _progressionNode.tryGetNeuron(_cNodeName_Routes + "/" + _cNodeName_RouteNameBase + routeNum);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetSavedRouteData - Cant find route name node in saved progression data, node name: " + GlobalInGameData._pRouteName);
			return false;
		}
		
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cDataParamNodeNames[(int)param]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::GetSavedRouteData - Cant find the saved route Data property, Route name: " + GlobalInGameData._pRouteName + " Param: " + _cDataParamNodeNames[(int)param]);
			return false;
		}
		
		if (GlobalDefines._globalDummyNeuron.Value == null)
		{
			return false;
		}
		
		if (set)
		{
			// Convert whatever type the value thats being passed in is, into whatever type the Facade expects it be, might be str, might be int
			GlobalDefines._globalDummyNeuron.Value.copyWithType(value);
		}
		else
		{
			// Convert whatever type the value passed in really is, into whatever the Facade can expect to find from the value it is returning
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
		}
		
		return true;
	}
	
	private void RecordRaceResults()
	{
		// Record whether tutorials have been played.
		SaveTutorialsDisplayed();

		float time = GlobalInGameData._pRaceTime;
		
		// Record the final race time for this attempt
		GlobalDefines._globalDummyValue.setNumber(Mathf.Floor(time));
		ManageGameData(true, GameDataFacade.DATA_PARAM.LASTRACETIME, ref GlobalDefines._globalDummyValue);
		
		// Determin if the player won
		int playerWon = (time <= GlobalInGameData._pTimeGood) ? 1 : 0;

		GlobalDefines._globalDummyValue.setNumber(playerWon);
		ManageGameData(true, GameDataFacade.DATA_PARAM.WONLASTRACE, ref GlobalDefines._globalDummyValue);


		// Record best time for this at whatever stage we're at.
		if (ManageGameData(false, GameDataFacade.DATA_PARAM.BESTTIME, ref GlobalDefines._globalDummyValue)) 
		{
			float bestTime = GlobalDefines._globalDummyValue.getNumber();
			if (bestTime > time) 
			{
				GlobalDefines._globalDummyValue.setNumber(time);
				ManageGameData(true, GameDataFacade.DATA_PARAM.BESTTIME, ref GlobalDefines._globalDummyValue);
			}
		}
		
		// See if NEW route may be played (ie should be unlocked soon?)
		GlobalInGameData._pUnlockedRoute = GlobalDefines._cInvalidInt;
		int nextRaceNumber = GlobalInGameData._pRouteNum;
		if (playerWon == 1) 
		{
			nextRaceNumber++;

			// Wrap back to the 1st route after the 18th
			if (nextRaceNumber > GlobalDefines._cMaxNumberOfRoutes) 
			{
				nextRaceNumber = 1;
			}

			bool isCheating = false;
#if JR_DEBUG_DEVELOPMENT
			isCheating = true;
#endif
			if (isCheating == false) 
			{
				// See if this route has already been beaten
				ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, nextRaceNumber);
				bool unlocked = (GlobalDefines._globalDummyValue.getNumber() > 0);
				
				// Set it as unlocked for future races
				GlobalDefines._globalDummyValue.setNumber(1f);
				ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.SAVED_ROUTE_DATA_FIRST, ref GlobalDefines._globalDummyValue, nextRaceNumber);

				// Take note of route just unlocked (which is used for prompting user of unlock in the result screen it can only be done once per race)
				if (!unlocked && nextRaceNumber != 1) 
				{
					GlobalInGameData._pUnlockedRoute = nextRaceNumber;
				}
			}
		}
		
		// Record Character gains and any unlocks gained from this race
		int unlockSpeedor = 1;
		int numEarned = 0;
		
		if (time <= GlobalInGameData._pTimeGood)
		{
			ManageShopItem(GameDataFacade.SHOP_ITEM.LEG, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, true, ref unlockSpeedor);
			++numEarned;
		}
		if (time <= GlobalInGameData._pTimeBetter) 
		{
			ManageShopItem(GameDataFacade.SHOP_ITEM.TORSO, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, true, ref unlockSpeedor);
			++numEarned;
		}
		if (time <= GlobalInGameData._pTimeBest) 
		{
			ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, true, ref unlockSpeedor);
			++numEarned;
		}
		
		// Record speedor gains (one time per speedor)
		nextRaceNumber = 9898989;
		ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, false, ref nextRaceNumber);
		if (nextRaceNumber == 0) 
		{
			ManageShopItem(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.NameEnum(GlobalInGameData._pRouteResident), true, true, ref unlockSpeedor);
			GlobalInGameData._pUnlockedSpeedor = GlobalDefines.NameEnum(GlobalInGameData._pRouteResident);
		}
		
		// Record total stars gained for this race
		ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, GlobalInGameData._pRouteNum);
		int numEarnedInRaceWon = (int)GlobalDefines._globalDummyValue.getNumber();

		// If we've earnt more than we did before, we have to record the total gained for overall stars gained
		if (numEarnedInRaceWon < numEarned) // Note that we compare against the overall HISTORIC number of stars earnt for this race (n.b. when replaying it doesn't increment the overall gained count)
		{
			// Ask for a review when more stars are earned on route 3
			if (numEarnedInRaceWon >= 0)
			{
				if (GlobalInGameData._pRouteNum == 3)
				{
					GlobalInGameData._pShowReviewPrompt = true;
				}
			}
			// Totals
			if (Facades<StatisticsFacade>.Instance != null)
			{
				Facades<StatisticsFacade>.Instance.modifyStat("game", "starsGained", numEarned - numEarnedInRaceWon);
			}
		}
		
		// Push back the highest number of stars earnt
		GlobalDefines._globalDummyValue.setNumber((numEarnedInRaceWon < numEarned) ? numEarned : numEarnedInRaceWon);
		ManageSavedRouteData(true, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, GlobalInGameData._pRouteNum);
		
		// Determine if we've just completed a Stage/Tournament
		int routeAChampCheck = 0;
		if (GlobalInGameData._pTournamentNum == 0)
		{
			if (GlobalInGameData._pRouteNum >= 6 && HasCompletedCurrentStage()) 
			{
				routeAChampCheck = 1;
			}
		} 
		else if (GlobalInGameData._pTournamentNum == 1)
		{
			if (GlobalInGameData._pRouteNum >= 12 && HasCompletedCurrentStage())
			{
				routeAChampCheck = 2;
			}
		} 
		else 
		{
			if (GlobalInGameData._pRouteNum >= 18 && HasCompletedCurrentStage()) 
			{
				routeAChampCheck = 3;
			}
		}
		
		// Totals for tournament data
		if (Facades<StatisticsFacade>.Instance != null) 
		{
			// Record more RouteA wins if we've just completed that Stage
			ManageGameData(false, GameDataFacade.DATA_PARAM.STAGES_COMPLETE, ref GlobalDefines._globalDummyValue);
			if (routeAChampCheck > (int)GlobalDefines._globalDummyValue.getNumber()) 
			{
				Facades<StatisticsFacade>.Instance.modifyStat("game", "stagesComplete", 1);
				GlobalInGameData._pCompletedStage = routeAChampCheck;
			}
		}
		

		// This will kick off the return to the stage select screen once we've finished putting up the unlocks ui
		if (routeAChampCheck != 0)
		{
			GlobalInGameData._pReturnToTournamentSelect = true;
		}
		
		// Disable help goto
		GlobalDefines._globalDummyValue.setNumber(0);
		ManageGameData(true, GameDataFacade.DATA_PARAM.HELP, ref GlobalDefines._globalDummyValue);
		GlobalInGameData._pHelpOn = false;
	}
	
	#endregion // Saved Route Data

	#region Progression Data (Shop)
	
	// This changes a character's saved data on the shop's unlock or purchase node. Returns false if it can't find the node or if an invalid item or char is passed in
	public bool ManageShopItem(GameDataFacade.SHOP_ITEM item, GlobalDefines.CHARACTERS who, bool unlock, bool set, ref int value)
	{
		if (_progressionNode == null)
		{
			return false;
		}
		
		// Check the shopItem value
		if (item >= GameDataFacade.SHOP_ITEM.NUM_SHOP_ITEMS)
		{
			return false;
		}

		// Check the characters array
		if (who >= GlobalDefines.CHARACTERS.NUM_CHARACTERS)
		{
			return false;
		}
	
		// Check for shop items node
		GlobalDefines._globalDummyNeuron = _progressionNode.tryGetChild(_cNodeName_ShopItems);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the shop items node, no shop progression will be saved. Node name: " + _cNodeName_ShopItems);		
			return false;
		}
		
		// Get the shop item node
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cShopItemNodeNames[(int)item]);
		if (GlobalDefines._globalDummyNeuron == null) 
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the shop item node, no shop progression will be saved. Node name: " + _cShopItemNodeNames[(int)item]);
			return false;
		}
		
		// Get the Character Item node
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(GlobalDefines._characterNames[(int)who]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the character item in the shop item node, no shop progression will be saved. Character name: " + GlobalDefines._characterNames[(int)who]);
			return false;
		}
		
		// Now, grab the unlocked or purchased node as required.
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(unlock ? _cNodeName_ShopItem_Unlocked : _cNodeName_ShopItem_Purchased);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the param node in the character shop node, no shop progression will be saved. Param name: " + (unlock ? _cNodeName_ShopItem_Unlocked : _cNodeName_ShopItem_Purchased));		
			return false;
		}
		
		// And set or get as required...
		if (set) 
		{
			GlobalDefines._globalDummyValue.setNumber(value);
			GlobalDefines._globalDummyNeuron.Value.copyWithType(GlobalDefines._globalDummyValue);
		} 
		else // get 
		{
			value = (int)GlobalDefines._globalDummyNeuron.Value.getNumber();
		}
		
		return true;
	}

	// Check the saved progress for the price of a shop item for a particular character
	public int GetItemPrice(GameDataFacade.SHOP_ITEM item, GlobalDefines.CHARACTERS who)
	{
		int value = 9898989;
		
		if (_progressionNode == null)
		{
			return value;
		}
		
		// Check the shopItem value
		if (item >= GameDataFacade.SHOP_ITEM.NUM_SHOP_ITEMS)
		{
			return value;
		}
		
		// Check the characters array
		if (who >= GlobalDefines.CHARACTERS.NUM_CHARACTERS)
		{
			return value;
		}
		
		// Check for shop items node
		GlobalDefines._globalDummyNeuron = _progressionNode.tryGetChild(_cNodeName_ShopItems);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the shop items node, no shop progression will be saved. Node name: " + _cNodeName_ShopItems);		
			return value;
		}
		
		// Get the shop item node
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cShopItemNodeNames[(int)item]);
		if (GlobalDefines._globalDummyNeuron == null) 
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the shop item node, no shop progression will be saved. Node name: " + _cShopItemNodeNames[(int)item]);
			return value;
		}
		
		// Get the Character Item node
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(GlobalDefines._characterNames[(int)who]);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the character item in the shop item node, no shop progression will be saved. Character name: " + GlobalDefines._characterNames[(int)who]);
			return value;
		}
		
		// Now, grab the price node.
		GlobalDefines._globalDummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cNodeName_Price);
		if (GlobalDefines._globalDummyNeuron == null)
		{
			Debug.LogError("GameDataFacade::EditShopItems - cant find the price node in the character shop node, " + GlobalDefines._characterNames[(int)who]);			
			return value;
		}

		return (int)GlobalDefines._globalDummyNeuron.Value.getNumber();
	}
	
	#endregion // Progression Data (Shop)

	#region General Data

	public void LoadTutorialsDisplayed()
	{
		GlobalDefines._globalDummyNeuron = tryGetNeuron("++" + GameDataFacade._cNodeName_Tutorials);
		if(GlobalDefines._globalDummyNeuron == null)
		{
			return;
		}
		
		for(int i = 0; i < (int)GlobalDefines.TUTORIALS.NUM_TUTORIALS; i++)
		{
			_dummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild((i).ToString());
			if(_dummyNeuron != null && _dummyNeuron.Value != null)
			{
				GlobalInGameData._tutorialsDisplayed[i] = _dummyNeuron.Value.getNumber() > 0;
			}
		}
		
		_dummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cNodeName_HintNumber);
		if(_dummyNeuron != null && _dummyNeuron.Value != null)
		{
			GlobalInGameData._hintNumber = (int)_dummyNeuron.Value.getNumber();
		}
	}
	// Saves which character tutorials have been looked at
	public void SaveTutorialsDisplayed()
	{
		GlobalDefines._globalDummyNeuron = tryGetNeuron("++" + GameDataFacade._cNodeName_Tutorials);
		if(GlobalDefines._globalDummyNeuron == null)
		{
			return;
		}
		
		for(int i = 0; i < (int)GlobalDefines.TUTORIALS.NUM_TUTORIALS; i++)
		{
			_dummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild((i).ToString());
			if(_dummyNeuron != null && _dummyNeuron.Value != null)
			{
				_dummyNeuron.Value.setNumber(GlobalInGameData._tutorialsDisplayed[i] ? 1 : 0);
			}
		}
		
		_dummyNeuron = GlobalDefines._globalDummyNeuron.tryGetChild(_cNodeName_HintNumber);
		if(_dummyNeuron != null && _dummyNeuron.Value != null)
		{
			_dummyNeuron.Value.setNumber(GlobalInGameData._hintNumber);
		}
	}

	#endregion // General Data

	#region Stage Completion

	private bool HasCompletedCurrentStage()
	{
		int offset = GlobalInGameData._pTournamentNum * GlobalDefines._cNumberOfRoutes;
		for (int n = 1; n <= GlobalDefines._cNumberOfRoutes; ++n) 
		{
			ManageSavedRouteData(false, GameDataFacade.DATA_PARAM.STARS_EARNED, ref GlobalDefines._globalDummyValue, n + offset);
			int value = (int)GlobalDefines._globalDummyValue.getNumber();
			if (value <= 0) 
			{
				return false;
			}
		}
		return true;
	}

	#endregion // Stage Completion
	
	#region Statistics Transfer

	// Pushes the loaded statistics game data into the statistics facade
	public void TransferLoadedStatData()
	{
		Debug.Log("HE444444444444444444444444444444444444444");
		StatisticsFacade statisticsFacade = Facades<StatisticsFacade>.Instance;
		if (statisticsFacade == null)
		{
			return;
		}
		
		Statistic statistic = null;
		for (int paramIndex = (int)DATA_PARAM.STATISTICS_DATA_FIRST; paramIndex <= (int)DATA_PARAM.STATISTICS_DATA_LAST; ++paramIndex)
		{
			statistic = statisticsFacade.getStatisticForCurrentPlayer("game", _cDataParamNodeNames[paramIndex]);
			if (statistic != null)
			{
				ManageGameData(false, (GameDataFacade.DATA_PARAM)paramIndex, ref GlobalDefines._globalDummyValue);
				statistic.setStat(GlobalDefines._globalDummyValue.getNumber());
			}
		}
	}
	
	// Pulls the statistics from the statistics facade back into the game data for saving
	public void TransferSavedStatData()
	{
		StatisticsFacade statisticsFacade = Facades<StatisticsFacade>.Instance;
		if (statisticsFacade == null)
		{
			return;
		}
		
		Statistic statistic = null;
		for (int paramIndex = (int)DATA_PARAM.STATISTICS_DATA_FIRST; paramIndex <= (int)DATA_PARAM.STATISTICS_DATA_LAST; ++paramIndex)
		{
			statistic = statisticsFacade.getStatisticForCurrentPlayer("game", _cDataParamNodeNames[paramIndex]);
			if (statistic != null)
			{
				Debug.Log("SavingStatData  - changing stat '" + statistic.name + "' as " + statistic.StatValue);
				GlobalDefines._globalDummyValue.setNumber(statistic.StatValue);
				ManageGameData(true, (GameDataFacade.DATA_PARAM)paramIndex, ref GlobalDefines._globalDummyValue);
				Debug.Log("SavingStatData  - confirm stat '" + _cDataParamNodeNames[paramIndex] + "' is now " + GlobalDefines._globalDummyValue.getNumber());
			}
		}
	}
	
	#endregion // Statistics Transfer
	
	public int GetStudsValue()
	{
		Neuron studNode = tryGetNeuron(GameDataFacade._cNodeName_Studs);
		if (studNode == null)
		{
			Debug.LogError("The stud points data node couldn't be found, returning 0");
			return 0;
		}
		
		return studNode.Value.Int;
	}
	
	#region Vault And Claim code Functions
	
	// This function will try to find the vault code data, named by the vaultcode param
	public bool ManageSavedVaultCodes(bool set, GameDataFacade.DATA_PARAM param, ref Value value, int vaultNum)
	{
		if (_vaultDataNode == null)
		{
			return false;
		}
		
		Neuron vaultCodeNode = _vaultDataNode.tryGetChild(_cDataParamNodeNames[(int)DATA_PARAM.VCODE] + vaultNum);
		
		if (vaultCodeNode == null)
		{
			Debug.LogError("GameDataFacade::GetVaultCodeData - Cant find the vaultCode vCode property " + vaultNum);
			return false;
		}
		
		switch (param)
		{
		case DATA_PARAM.CODE:
			GlobalDefines._globalDummyNeuron = vaultCodeNode.tryGetChild(_cDataParamNodeNames[(int)param]);
			if (GlobalDefines._globalDummyNeuron == null)
			{
				Debug.LogError("GameDataFacade::GetVaultCodeData - Cant find the code property");
				return false;
			}
			
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
			return true;
		case DATA_PARAM.POINTS:
			GlobalDefines._globalDummyNeuron = vaultCodeNode.tryGetChild(_cDataParamNodeNames[(int)param]);
			if (GlobalDefines._globalDummyNeuron == null)
			{
				Debug.LogError("GameDataFacade::GetVaultCodeData - Cant find the points property");
				return false;
			}
			
			value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
			
			return true;
		case DATA_PARAM.DISPLAYED:
			// Check for 0 = not displayed
			GlobalDefines._globalDummyNeuron = vaultCodeNode.tryGetChild(_cDataParamNodeNames[(int)param]);
			if (GlobalDefines._globalDummyNeuron == null)
			{
				Debug.LogError("GameDataFacade::GetVaultCodeData - Cant find the displayed property");
				return false;
			}
			
			if (set)
			{
				// Returns whether the code had already been displayed before this update
				int valState = (int)GlobalDefines._globalDummyNeuron.Value.getNumber();
				bool isClaimed = (valState != 0);
				
				GlobalDefines._globalDummyNeuron.Value.copyWithType(value);				// Actually update value in savedata
				
				return isClaimed;
			}
			else
			{
				// Returns whether the code has been displayed
				int valState = (int)GlobalDefines._globalDummyNeuron.Value.getNumber();
				bool isUnClaimedState = !(valState == 0);
				
				value.copyWithType(GlobalDefines._globalDummyNeuron.Value);
				return isUnClaimedState;
			}
			
		default:
			return true;
		}
	}
	
	#endregion // Vault and Claim code functions

	#endregion // Getters/Setters

	#endregion // Public Functions
	
	// Member Data
	private Neuron _saveDataNode;						// Stores a neuron to the main 'save' node, including all user progression data
	private Neuron _routeDataNode;						// Stores a neuron to the master route data node
	private Neuron _speedorDataNode;					// Stores a neuron to the master speedor data node
	private Neuron _progressionNode;					// Stores a neuron to the player's saved progression data, including character unlocks, speedor unlocks, and shop items purchased
	private Neuron _vaultDataNode;						// Stores a neuron to the vault protocol data node

	private SaveDataFacade _saveDataFacade;				// Stores a pointer to the save data facade

	// In game achievements completed during the current race
	private List<Achievement> _achievementsCompletedThisRace;

	private bool first = true;
	
}
