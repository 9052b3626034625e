/*
 * Holds game-wide constants, lookup tables and conversions between character names, ids, species
 * and language codes. The CHARACTERS enum also serves as the index into _characterNames, so both
 * must keep the same order and length (23 entries). Every name and id conversion, and the species
 * ranges, depend on that match. Shared scratch objects let callers pass a reusable Value or Neuron
 * by ref instead of allocating a new one. Unknown inputs do not throw: they log and then return a
 * default value.
 */
using UnityEngine;
using DeepThought;

public class GlobalDefines
{
	public const int _cInvalidInt = 9898989;
	public const int _cRouteNumFreeRace = 0;
	public const int _cNumberOfTournaments = 3;
	public const int _cNumberOfRoutes = 6;
	/// <summary>
	/// 3 tournaments times 6 routes gives 18 routes in total.
	/// </summary>
	public const int _cMaxNumberOfRoutes = _cNumberOfTournaments * _cNumberOfRoutes;
	public const int _cStartChiValue = 1;
	public const int _cPartnerVersionNumRoutes = 2; // Only number of routes we want for partner version
	public const int _cRacesToCompleteBeforeReviewPrompt = 2;
	public const int _cSpeedorzToBuyBeforeReviewPrompt = 1;
	
	public static readonly string _cEmptyString = string.Empty;
	public static readonly string _cInvalidString = "INVALID";
	public static readonly string _cPlayerName = "controllableSpeedor";
	public static readonly string _cCollisionCollider = "COLLISIONCOLLIDER";
	public static readonly string _cRoutePrefabNameBase = "RaceRoute_";
	public static readonly string _cTagRouteBloacker = "RouteBlocker";
	/// <summary>
	/// Placeholder name that IsPlayerStartCharacter and DoesCharacterShareSpeedor accept as true
	/// before they search the name table.
	/// </summary>
	public static readonly string _cVariableStartCharName = "NAME_START_CHAR";
	public static readonly string _cItunesUrl = "https://itunes.apple.com/us/app/legends-chima-speedorz/idAPP_ID?mt=8";
	public static readonly string _cTextId_ReviewTitle = "Legends of CHIMA Speedorz";
	public static readonly string _cTextId_ReviewDesc = "REVIEW_DESC";
	public static readonly string _cTextId_Yes = "YES";
	public static readonly string _cTextId_No = "NO";
	public static readonly string _cLegoVideosUrl = "http://www.toys.example/Chima/videos/";
	public static readonly string _cLegoWorldOfChimaUrl = "http://www.toys.example/Chima/world-of-chima/";
	
	// Gui
	public const bool _cPartnerVersion = false;
	public static readonly string _cGuiScreenNameHud = "Game_Mobile";
	
	public const float _cInvalidFloat = 98989898;
	/// <summary>
	/// Shared scratch objects, so each caller sees whatever the previous caller left in them. Read
	/// them straight after filling them.
	/// </summary>
	public static Vector3 _globalDummyVec3 = Vector3.zero;
	/// <summary>
	/// GlobalInGameData passes this by ref to ManageGameData and reads the result at once. Its
	/// contents stay valid only until the next such call.
	/// </summary>
	public static Value _globalDummyValue = new Value(null, string.Empty);
	public static Neuron _globalDummyNeuron = new Neuron(null, new CreationParameters());
	
	/// <summary>
	/// Indexed by CHARACTERS: entry i is the name of the character whose enum value is i. A new
	/// name here needs a matching enum entry at the same position.
	/// </summary>
	public static readonly string[] _characterNames = {"NAME_LIONFS", "NAME_LAVAL", "NAME_LEONIDAS", "NAME_LONGTOOTH", "NAME_LENNOX", "NAME_LAGRAVIS", "NAME_SUPER_LAVAL",
													   "NAME_CRAWLEY", "NAME_CRAGGER", "NAME_CROOLER", "NAME_CRUG", "NAME_CROMINUS", "NAME_SUPER_CRAGGER",
													   "NAME_EAGLESF", "NAME_ERIS",
													   "NAME_WOLFFS", "NAME_WORRIS", "NAME_WINZAR",
													   "NAME_RAWZOM",
													   "NAME_GORZAN", "NAME_GRIZZAM",
													   "NAME_FOX", "NAME_SKUNK" };
	/// <summary>
	/// Each species takes a contiguous block: *_FIRST aliases its first member, *_LAST its last,
	/// and the next *_FIRST follows at *_LAST + 1. For example, LION_SUPER_LAVAL is 6, so
	/// CROC_FIRST is 7, and NUM_CHARACTERS ends at 23.
	/// </summary>
	public enum CHARACTERS
	{
		LION_FIRST = 0,
		LION_FOOTSOLDIOR = LION_FIRST,
		LION_LAVAL,
		LION_LEONIDAS,
		LION_LONGTOOTH,
		LION_LENNOX,
		LION_LAGRAVIS,
		LION_SUPER_LAVAL,
		LION_LAST = LION_SUPER_LAVAL,
		CROC_FIRST,
		CROC_CRAWLEY = CROC_FIRST,
		CROC_CRAGGER,
		CROC_CROOLER,
		CROC_CRUG,
		CROC_CROMINUS,
		CROC_SUPER_CRAGGER,
		CROC_LAST = CROC_SUPER_CRAGGER,
		EAGLE_FIRST,
		EAGLE_SPECIALFORCE = EAGLE_FIRST,
		EAGLE_ERIS,
		EAGLE_LAST = EAGLE_ERIS,
		WOLF_FIRST,
		WOLF_FOOTSOLDIER = WOLF_FIRST,
		WOLF_WORRIS,
		WOLF_WINZAR,
		WOLF_LAST = WOLF_WINZAR,
		RAVEN_FIRST,
		RAVEN_RAWZOM = RAVEN_FIRST,
		RAVEN_LAST = RAVEN_RAWZOM,
		GORILLA_FIRST,
		GORILLA_GORZAN = GORILLA_FIRST,
		GORILLA_GRIZZAM,
		GORILLA_LAST = GORILLA_GRIZZAM,
		FOX_FIRST,
		FOX_FOX = FOX_FIRST,
		FOX_LAST = FOX_FOX,
		SKUNK_FIRST,
		SKUNK_SKUNK = SKUNK_FIRST,
		SKUNK_LAST = SKUNK_SKUNK,
		NUM_CHARACTERS,
	}
	
	// For easy retrieval of string character names by enum type
	public static string NameString(int id)
	{
		// The range check keeps the array index valid, so -1 or 23 return _cInvalidString.
		if(id < 0 || id >= (int)CHARACTERS.NUM_CHARACTERS)
		{
			return _cInvalidString;
		}
		else
		{
			return _characterNames[id];
		}
	}	
	public static string NameString(CHARACTERS eId)
	{
		// Applies the same bound as the int overload to the enum, so arbitrary ints cast to
		// CHARACTERS are rejected too.
		if(eId < CHARACTERS.LION_FIRST || eId >= CHARACTERS.NUM_CHARACTERS)
		{
			return _cInvalidString;
		}
		else
		{
			return _characterNames[(int)eId];
		}
	}
	
	// For easy retrieval of enum id's by string names
	public static int NameId(string name)
	{
		// Linear, case-sensitive search whose matching position equals the enum value. An unknown
		// name logs an error and returns 0, the id of the first entry.
		int index = 0;
		foreach(string p in _characterNames)
		{
			if(p == name)
				return index;
			index++;
		}
		Debug.LogError("GlobalDefines::NameId - name string argument can not be found, Name: " + name);
		return 0;
	}
	
	public static CHARACTERS NameEnum(string name)
	{
		// Same search as NameId, returning the enum instead. Unknown names log an error and give
		// LION_FIRST.
		int index = 0;
		foreach(string p in _characterNames)
		{
			if(p == name)
				return (CHARACTERS)index;
			index++;
		}
		Debug.LogError("GlobalDefines::NameEnum - name string argument can not be found, Name: " + name);
		return CHARACTERS.LION_FIRST;
	}
	
	public enum SPECIES
	{
		LION = 0,
		CROC,
		EAGLE,
		WOLF,
		RAVEN,
		GORILLA,
		FOX,
		SKUNK,
		NUM_SPECIES
	}
	
	public static SPECIES Species(string name)
	{
		// Goes through NameEnum, so an unknown name resolves to LION_FIRST and therefore to LION.
		CHARACTERS eChar = NameEnum(name);
		return Species(eChar);		
	}
	
	public static SPECIES Species(CHARACTERS eChar)
	{
		// Tests each non-lion block against its FIRST/LAST bounds. Anything matching none falls
		// through to LION, including the lion block itself and out-of-range values such as
		// NUM_CHARACTERS. Example: CROC_CRUG is 10, inside CROC's 7..12, so the result is CROC.
		if(eChar >= CHARACTERS.CROC_FIRST && eChar <= CHARACTERS.CROC_LAST)
			return SPECIES.CROC;
		else if(eChar >= CHARACTERS.EAGLE_FIRST && eChar <= CHARACTERS.EAGLE_LAST)
			return SPECIES.EAGLE;
		else if(eChar >= CHARACTERS.WOLF_FIRST && eChar <= CHARACTERS.WOLF_LAST)
			return SPECIES.WOLF;
		else if(eChar >= CHARACTERS.RAVEN_FIRST && eChar <= CHARACTERS.RAVEN_LAST)
			return SPECIES.RAVEN;
		else if(eChar >= CHARACTERS.GORILLA_FIRST && eChar <= CHARACTERS.GORILLA_LAST)
			return SPECIES.GORILLA;
		else if(eChar >= CHARACTERS.FOX_FIRST && eChar <= CHARACTERS.FOX_LAST)
			return SPECIES.FOX;
		else if(eChar >= CHARACTERS.SKUNK_FIRST && eChar <= CHARACTERS.SKUNK_LAST)
			return SPECIES.SKUNK;		
		return SPECIES.LION;
	}
	
	public static bool IsPlayerStartCharacter(int id)
	{
		// Rejects ids outside 0..22 before casting to the enum.
		if(id < 0 || id >= (int)CHARACTERS.NUM_CHARACTERS)
			return false;
		return IsPlayerStartCharacter((CHARACTERS)id);
	}
	
	public static bool IsPlayerStartCharacter(string name)
	{
		// The placeholder start name counts as a start character without any table lookup.
		if(name == _cVariableStartCharName)
			return true;
		// Resolves the name to its index and defers to the int overload. Unknown names log a
		// warning and give false.
		for(int id = 0; id < (int)CHARACTERS.NUM_CHARACTERS; id++)
		{
			if(name == _characterNames[id])
				return IsPlayerStartCharacter(id);
		}
		Debug.LogWarning("GlobalDefines::IsPlayerCharacter - character name passed is was not recognised: " + name);
		return false;
	}
	
	public static bool IsPlayerStartCharacter(CHARACTERS eChar)
	{
		// Exactly four characters qualify: LION_FIRST, LION_LONGTOOTH, LION_LENNOX and
		// CROC_CROOLER.
		switch(eChar)
		{
			case CHARACTERS.LION_FIRST:
			case CHARACTERS.LION_LONGTOOTH:
			case CHARACTERS.LION_LENNOX:
			case CHARACTERS.CROC_CROOLER:
				return true;
		}
		return false;
	}
	
	public static bool DoesCharacterShareSpeedor(int id)
	{
		if(id < 0 || id >= (int)CHARACTERS.NUM_CHARACTERS)
			return false;
		return DoesCharacterShareSpeedor((CHARACTERS)id);
	}
	
	public static bool DoesCharacterShareSpeedor(string name)
	{
		if(name == _cVariableStartCharName)
			return true;
		// Same name-to-index resolution as IsPlayerStartCharacter(string). Unknown names warn and
		// give false.
		for(int id = 0; id < (int)CHARACTERS.NUM_CHARACTERS; id++)
		{
			if(name == _characterNames[id])
				return DoesCharacterShareSpeedor(id);
		}
		Debug.LogWarning("GlobalDefines::DoesCharacterShareSpeedor - character name passed is was not recognised: " + name);
		return false;
	}
	
	public static bool DoesCharacterShareSpeedor(CHARACTERS eChar)
	{
		// Differs from the start-character set: LION_FIRST is excluded and WOLF_WINZAR is
		// included.
		switch(eChar)
		{
			case CHARACTERS.LION_LONGTOOTH:
			case CHARACTERS.LION_LENNOX:
			case CHARACTERS.CROC_CROOLER:
			case CHARACTERS.WOLF_WINZAR:
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Pairs a numeric code with a character for LookUpPlayerStartCharacter.
	/// </summary>
	internal struct PlayerStartLookUpCode
	{
		internal PlayerStartLookUpCode(int code, CHARACTERS charEnum)
		{
			_charCode = code;
			_charEnum = charEnum;
		}
		
		internal int _charCode;
		internal CHARACTERS _charEnum;
	}
	
	/// <summary>
	/// Searched in order and the first match wins, so codes must be unique.
	/// </summary>
	private static readonly PlayerStartLookUpCode[] _cStartCharCodeLookups = {
										new PlayerStartLookUpCode(100001, CHARACTERS.LION_FIRST),
										new PlayerStartLookUpCode(100010, CHARACTERS.LION_LONGTOOTH),
										new PlayerStartLookUpCode(100100, CHARACTERS.LION_LENNOX),
										new PlayerStartLookUpCode(101000, CHARACTERS.LION_LAGRAVIS),
										new PlayerStartLookUpCode(200001, CHARACTERS.CROC_CROOLER),
										new PlayerStartLookUpCode(200010, CHARACTERS.CROC_CRUG),
										new PlayerStartLookUpCode(200100, CHARACTERS.CROC_CROMINUS),
										new PlayerStartLookUpCode(300001, CHARACTERS.EAGLE_ERIS),
										new PlayerStartLookUpCode(400001, CHARACTERS.WOLF_WORRIS)
											};
	
	public static CHARACTERS LookUpPlayerStartCharacter(int code)
	{
		// Linear search for an exact code. GlobalInGameData passes a config number truncated to
		// int. Example: 200001 gives CROC_CROOLER. With no match, it logs an error and returns
		// LION_FIRST.
		foreach(PlayerStartLookUpCode look in _cStartCharCodeLookups)
		{
			if(look._charCode == code)
				return look._charEnum;
		}
		Debug.LogError("GlobalDefines::LookUpPlayerStartCharacter - player start character code passed in is not recognised, defaulting to Lion Foot soldier.");
		return CHARACTERS.LION_FIRST;
	}
	
	public enum CHALLENGES
	{
		ENDURANCE_BOULDERS = 0,
		ENDURANCE_TOWERS,
		SLALOM_GATES,
		SLALOM_HOOPS,
		TARGET_CROWS,
		TARGET_HAMMERS,
		NUM_CHALLENGES
	}
	;
	
	public enum PICKUP_TYPE
	{
		INVALID = 0,
		STUD,
		CHI,
		DROPPED,
	}
	;
	
	public enum TUTORIALS
	{
		BOOST = 0,
		CHI,
		HAZARD,
		STEERING,
		CHALLENGE_CROW,
		CHALLENGE_HAMMER,
		CHALLENGE_HOOP,
		CHALLENGE_GATE,
		CHALLENGE_BOULDER,
		CHALLENGE_TOWER,
		RACE_POSITION,
		NUM_TUTORIALS
	}
	;
	
	public static string LookUp_OUR_LocalisationLanguageCode(string languageString)
	{
		string result;
		// Matching is exact and case-sensitive, so "FR" or "fr-FR" falls to the EN_UK default, and
		// so does a null string. Dutch and Danish map to EN_NL and EN_DK. Both Chinese script tags
		// map to ZHSI. Every result is logged.
		switch(languageString)
		{
			case "fre":	// French
			case "fra":
			case "fr":
				result = "FR";
				break;
			case "gsw":	// German
			case "ger":
			case "deu":
			case "de":
			case "nds":
			case "gmh":
			case "goh":
			case "gem":
				result = "DE";
				break;
			case "dut":	// Dutch
			case "nld":
			case "nl":
			case "dum":
				result = "EN_NL";
				break;
			case "ita":	// Italian
			case "it":
				result = "IT";
				break;
			case "spa":	// Spanish
			case "es":
			case "lad":
				result = "ES";
				break;
			case "dan":	// Danish
			case "da":
				result = "EN_DK";
				break;
			case "cs":	// Czech
			case "ces":
			case "cze":
				result = "CS";
				break;
			case "hu":	// Hungary
			case "hun":
				result = "HU";
				break;
			case "no":	// Norwegian
			case "nor":
			case "nn":
			case "nno":
			case "nb":
			case "nob":
				result = "NO";
				break;
			case "pl":	// Polish
			case "pol":
			case "pols":
				result = "PL";
				break;
			case "fi":	// Finnish
			case "fin":
				result = "FI";
				break;
			case "sv":	// Swedish
			case "swe":
				result = "SV";
				break;
			case "ru":	// Russian
			case "rus":
				result = "RU";
				break;
			case "ko":	// Korean
			case "kor":
				result = "KO";
				break;
			case "ja":	// Japanese
			case "jpn":
				result = "JP";
				break;
			case "zh":	// Chinese
			case "zho":
			case "chi":
			case "zhsi":
			case "zh-Hans":
			case "zh-Hant":
				result = "ZHSI";
				break;
			default:	// English (fallback)
				result = "EN_UK";
				break;
		}

		Debug.Log("Localisation Lookup - Device String Passed: " + languageString + " Our String Returned: " + result);
		return result;
	}	
	
	public static string LookUp_OUR_LocalisationLanguageCode(SystemLanguage language)
	{
		string result = string.Empty;
		// Gives the same target codes as the string overload, but for SystemLanguage and without
		// logging. Any unlisted language, English included, gives EN_UK.
		switch(language)
		{
			case SystemLanguage.French:
				result = "FR";
				break;
			case SystemLanguage.German:
				result = "DE";
				break;
			case SystemLanguage.Dutch:
				result = "EN_NL";
				break;
			case SystemLanguage.Italian:
				result = "IT";
				break;
			case SystemLanguage.Spanish:
				result = "ES";
				break;
			case SystemLanguage.Danish:
				result = "EN_DK";
				break;
			case SystemLanguage.Czech:
				result = "CS";
				break;
			case SystemLanguage.Hungarian:
				result = "HU";
				break;
			case SystemLanguage.Norwegian:
				result = "NO";
				break;
			case SystemLanguage.Polish:
				result = "PL";
				break;
			case SystemLanguage.Finnish:
				result = "FI";
				break;
			case SystemLanguage.Swedish:
				result = "SV";
				break;
			case SystemLanguage.Russian:
				result = "RU";
				break;
			case SystemLanguage.Korean:
				result = "KO";
				break;
			case SystemLanguage.Japanese:
				result = "JP";
				break;
			case SystemLanguage.Chinese:
				result = "ZHSI";
				break;
			default:
				result = "EN_UK";
				break;
		}
		return result;
	}
	
	
}
