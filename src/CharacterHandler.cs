/*
 * Dresses a rider model. SetUpCharacter first picks head, torso, legs and speedor characters, from
 * saved game data for the player or from the current route for a rival. SetChosenCharacter then
 * loads the matching materials from Resources and applies them. Character and species enum values
 * are used as indexes into the inspector arrays of material paths, helmets and speedors, so those
 * arrays must follow the enum order. Part groups are dressed in a fixed order, and an empty head,
 * torso, leg, helmet or speedor array stops the setup there, leaving later parts untouched.
 */
using UnityEngine;


public class CharacterHandler : MonoBehaviour
{
    
    private GameDataFacade _gameData;
  
    /// <summary>
    /// Species choose which helmet and speedor model is shown; the chosen characters choose
    /// materials and extra parts.
    /// </summary>
    private GlobalDefines.SPECIES _speciesHead;
    private GlobalDefines.SPECIES _speciesSpeedor;
    private GlobalDefines.CHARACTERS _chosenHead;
    private GlobalDefines.CHARACTERS _chosenTorso;
    private GlobalDefines.CHARACTERS _chosenLegs;
    private GlobalDefines.CHARACTERS _chosenSpeedor;

    /// <summary>
    /// Indexed by species value, so entries must follow the SPECIES order.
    /// </summary>
    public GameObject[] _helmets = new GameObject[8];
    public GameObject[] _speedors = new GameObject[8]; 
    
    public bool _enemy = false;


    /// <summary>
    /// Indexed by character value; the default length of 23 matches the 0 to 22 range that rivals
    /// are drawn from.
    /// </summary>
    public string[] _materialCharachterLocations = new string[23];
    public string[] _materialSpeedorLocations = new string[23];
    public string[] _materialWingLocations = new string[2];

    public GameObject[] _headParts;
    public GameObject[] _torsoParts;
    public GameObject[] _legParts;
    public GameObject[] _wingParts;
    public GameObject _superArmor;
    public GameObject _tail;

    public GameObject _weaponCragger;
    public GameObject _weaponLaval;


	void Start ()
    {
        SetUpCharacter();
	}

    /// <summary>
    /// Needs the inspector arrays to be set first, and can be called again to redress the model.
    /// </summary>
    public void SetUpCharacter()
    {
        if (_enemy)
        {
            LoopUpEnemyGameData();
        }
        else
        {
            LookUpPlayerGameData();
        }

        SetChosenCharacter();
    }

    /// <summary>
    /// Starts from LION_FIRST defaults, then overwrites each piece whose saved name reads back, so
    /// a failed lookup leaves that piece at its default. The speedor has no default here and keeps
    /// the field's existing value.
    /// </summary>
    private void LookUpPlayerGameData()
    {
        // default inputs in case the data fails to load. 
        _speciesHead = GlobalDefines.SPECIES.LION;
        _speciesSpeedor = GlobalDefines.SPECIES.LION;
        _chosenHead = GlobalDefines.CHARACTERS.LION_FIRST;
        _chosenTorso = GlobalDefines.CHARACTERS.LION_FIRST;
        _chosenLegs = GlobalDefines.CHARACTERS.LION_FIRST;

        _gameData = Facades<GameDataFacade>.Instance;
        if (_gameData == null)
        {
            Debug.LogError("CharacterHandler::LookUpCharacterGameData - the game data facade can not be found, default character will be used.");
            return;
        }

        // The shared dummy value is reused for every read, so its String must be used before the
        // next call.
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.CHAR_DATA_FIRST, ref GlobalDefines._globalDummyValue))
        {
            _chosenHead = GlobalDefines.NameEnum(GlobalDefines._globalDummyValue.String);
        }
        else
        {
            Debug.LogError("CharacterHandler::LookUpCharacterGameData - Error looking up chosen HEAD type. ");
        }

        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.TORSO, ref GlobalDefines._globalDummyValue))
        {
            _chosenTorso = GlobalDefines.NameEnum(GlobalDefines._globalDummyValue.String);
        }
        else
        {
            Debug.LogError("CharacterHandler::LookUpCharacterGameData - Error looking up chosen TORSO type. ");
        }

        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.LEGS, ref GlobalDefines._globalDummyValue))
        {
            _chosenLegs = GlobalDefines.NameEnum(GlobalDefines._globalDummyValue.String);
        }
        else
        {
            Debug.LogError("CharacterHandler::LookUpCharacterGameData - Error looking up chosen LEGS type. ");
        }
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.SPEEDOR, ref GlobalDefines._globalDummyValue))
        {
            _chosenSpeedor = GlobalDefines.NameEnum(GlobalDefines._globalDummyValue.String);
            // If GlobalDefines.IsPlayerStartCharacter accepts the speedor, LION_FIRST is used
            // instead.
            if (GlobalDefines.IsPlayerStartCharacter(_chosenSpeedor))
                _chosenSpeedor = GlobalDefines.CHARACTERS.LION_FIRST;
        }
        else
        {
            Debug.LogError("CharacterHandler::LookUpCharacterGameData - Error looking up chosen LEGS type. ");
        }

        // Work out the species from the character names
        _speciesHead = GlobalDefines.Species(GlobalDefines.NameString( _chosenHead));
        _speciesSpeedor = GlobalDefines.Species( GlobalDefines.NameString(_chosenSpeedor));

        // Update singleton with current speedor - used in end of game etc...
        GlobalInGameData._currentSpeedor = _chosenSpeedor;
    }

    /// <summary>
    /// Route 0 gives a random mixed rider; any other route dresses the whole rider as the route's
    /// resident character.
    /// </summary>
    private void LoopUpEnemyGameData()
    {
        int routeNum = GlobalInGameData._pRouteNum;

        if ( routeNum == GlobalDefines._cRouteNumFreeRace ){
            // Random.Range with ints excludes its upper bound, so each piece is drawn
            // independently from values 0 to 22.
            _chosenHead = (GlobalDefines.CHARACTERS)Random.Range(0, 23); // This takes an int and for some reaosn goes to 23; 
            _chosenLegs = (GlobalDefines.CHARACTERS)Random.Range(0, 23); // This takes an int and for some reaosn goes to 23; 
            _chosenTorso = (GlobalDefines.CHARACTERS)Random.Range(0, 23); // This takes an int and for some reaosn goes to 23; 
            _chosenSpeedor = (GlobalDefines.CHARACTERS)Random.Range(0, 23); // This takes an int and for some reaosn goes to 23; 

            _speciesHead = GlobalDefines.Species( _chosenHead);
            _speciesSpeedor = GlobalDefines.Species( _chosenSpeedor);

            Debug.Log("CharacterHandler::LoopUpEnemyGameData - set up enemy speedor to be random");
        }else{
            // The resident name supplies all four pieces and a single species.
            _chosenHead = GlobalDefines.NameEnum(GlobalInGameData._pRouteResident);// HACK - The routes have the names lower case and CHarachers are upper case.
            _chosenLegs = _chosenHead;
            _chosenTorso = _chosenHead;
            _chosenSpeedor = _chosenHead;

            _speciesHead = GlobalDefines.Species( _chosenHead);
            _speciesSpeedor = _speciesHead;

            Debug.Log("CharacterHandler::LoopUpEnemyGameData - set up enemy speedor to be: " + GlobalInGameData._pRouteResident);
        }
    }

    /// <summary>
    /// Loads materials once per distinct character, then applies them one part group at a time. The
    /// order matters, because an empty group array returns early and skips every later group.
    /// </summary>
    private void SetChosenCharacter()
    {

        // Load up all the materials
        Material headMaterial = Resources.Load( _materialCharachterLocations[(int)_chosenHead]) as Material;
        Material torsoMaterial = _chosenTorso == _chosenHead ? headMaterial : Resources.Load( _materialCharachterLocations[(int)_chosenTorso]) as Material;
        // Example: with head LION_FIRST and torso and legs FOX_FIRST, the legs reuse the torso
        // material; only legs that differ from both head and torso cause a third load.
        Material legMaterial = _chosenLegs == _chosenHead ? headMaterial : (_chosenLegs == _chosenTorso ? torsoMaterial: Resources.Load( _materialCharachterLocations[(int)_chosenLegs])) as Material;
        Material speedorMaterial = Resources.Load( _materialSpeedorLocations[(int)_chosenSpeedor]) as Material;
        
        if (_headParts.Length == 0)
            return;

        foreach (GameObject part in _headParts)
        {
            // Null entries and parts without a renderer are skipped and keep their current active
            // state.
            if (part == null) continue;
            if (part.renderer == null) continue;
            
            part.renderer.material = headMaterial;
            part.SetActive(true);
        }
        
        if (_torsoParts.Length == 0)
            return;

        foreach (GameObject part in _torsoParts)
        {
            if (part == null) continue;
            if (part.renderer == null) continue;
            
            part.renderer.material = torsoMaterial;
            part.SetActive(true);
        }
        
        Material wingMaterial = null;
        // Only eagle and raven torsos get a wing material; any other species leaves it null, which
        // hides every wing part below.
        switch (GlobalDefines.Species(_chosenTorso))
        {
            case GlobalDefines.SPECIES.EAGLE : wingMaterial = Resources.Load( _materialWingLocations[0]) as Material; break;
            case GlobalDefines.SPECIES.RAVEN : wingMaterial = Resources.Load( _materialWingLocations[1]) as Material; break;
        }
        if (_wingParts != null && _wingParts.Length > 0)
        {
            foreach (GameObject part in _wingParts)
            {
                if (part == null) continue;
                
                part.SetActive(wingMaterial != null);
                if (wingMaterial != null)
                    part.renderer.material = wingMaterial;
            }
        }
        
        if (_legParts.Length == 0)
            return;

        foreach (GameObject part in _legParts)
        {
            if (part == null) continue;
            if (part.renderer == null) continue;

            part.renderer.material = legMaterial;
            part.SetActive(true);
        }
        
        if (_helmets.Length == 0)
            return;

        // All helmets are hidden first, so that only the one matching the head species is shown,
        // provided it has a renderer.
        foreach (GameObject helmet in _helmets)
        {
            if (helmet == null) continue;
            
            helmet.SetActive(false);
        }
        
        // Example: a head species with value 2 shows _helmets[2] in the head material.
        if (_helmets[(int)_speciesHead].renderer != null)
        {
            _helmets[(int)_speciesHead].renderer.material = headMaterial;
            _helmets[(int)_speciesHead].SetActive(true);
        }

        if( _speedors.Length == 0 )
            return;

        // Same pattern as the helmets, keyed by the speedor species and using the speedor
        // material.
        foreach( GameObject speedor in _speedors )
        {
            if( speedor == null) continue;

            speedor.SetActive(false);
        }

        if( _speedors[(int)_speciesSpeedor].renderer != null )
        {
            _speedors[(int)_speciesSpeedor].renderer.material = speedorMaterial;
            _speedors[(int)_speciesSpeedor].SetActive(true);
        }

        // Super armor and tail follow the torso choice and wear the torso material; they are
        // hidden for other torsos or when they have no renderer.
        if (_superArmor != null)
        {
            if (CharacterUsesSuperArmor(_chosenTorso) && _superArmor.renderer != null)
            {
                _superArmor.renderer.material = torsoMaterial;
                _superArmor.SetActive(true);
            }
            else{
                _superArmor.SetActive(false);
            }
        }
        
        if (_tail != null)
        {
            if (CharacterHasTail(_chosenTorso) && _tail.renderer != null)
            {
                _tail.renderer.material = torsoMaterial;
                _tail.SetActive(true);
            }
            else{
                _tail.SetActive(false);
            }
        }

        if (_weaponLaval != null)
        {
            // Each weapon is shown only for its matching super speedor and hidden otherwise.
            _weaponLaval.SetActive(_chosenSpeedor == GlobalDefines.CHARACTERS.LION_SUPER_LAVAL);
        }
        
        if (_weaponCragger != null)
        {
            _weaponCragger.SetActive(_chosenSpeedor == GlobalDefines.CHARACTERS.CROC_SUPER_CRAGGER);
        }
    }

    /// <summary>
    /// True only for LION_SUPER_LAVAL and CROC_SUPER_CRAGGER.
    /// </summary>
    private bool CharacterUsesSuperArmor(GlobalDefines.CHARACTERS character)
    {
        switch (character)
        {
            case GlobalDefines.CHARACTERS.LION_SUPER_LAVAL:
            case GlobalDefines.CHARACTERS.CROC_SUPER_CRAGGER:
                return true;
        }
        return false;
    }
    
    
    /// <summary>
    /// True only for FOX_FIRST and SKUNK_FIRST.
    /// </summary>
    private bool CharacterHasTail(GlobalDefines.CHARACTERS character)
    {
        switch (character)
        {
            case GlobalDefines.CHARACTERS.FOX_FIRST:
            case GlobalDefines.CHARACTERS.SKUNK_FIRST:
                return true;
        }
        return false;
    }
}
