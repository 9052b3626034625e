/*
 * Shows the player's current speedor and the head, torso and legs costume parts by hiding every
 * image in each per-character array and showing only the one at the index read from game data.
 * Activation resolves the editor-assigned GUIEd_Object entries into runtime GUIObjects and clears
 * GlobalInGameData._firstTimeEntry, which the speedor shop reads to decide where to go next. A
 * location change reads the stored ids and then redraws, while a refresh only redraws from the ids
 * already held. The four id fields are the only state shared between the lookup and the redraw.
 */
using UnityEngine;

public class ScreenControllerShopFront : ScreenController
{
    /// <summary>
    /// Editor-assigned sources; FindGuiObjects resolves each one into the runtime array of the same
    /// name without the _Ed suffix, slot for slot.
    /// </summary>
    public GUIEd_Object _studsLabel_Ed;
    public GUIEd_Object[] _speedorImages_Ed = new GUIEd_Object[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    public GUIEd_Object[] _charImagesHead_Ed = new GUIEd_Object[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    public GUIEd_Object[] _charImagesTorso_Ed = new GUIEd_Object[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    public GUIEd_Object[] _charImagesLegs_Ed = new GUIEd_Object[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];

    /// <summary>
    /// Runtime counterparts indexed directly by the ids from LookUpData, so each slot position must
    /// match the character id it shows.
    /// </summary>
    private GUIObject[] _speedorImages = new GUIObject[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    private GUIObject[] _charImagesHead = new GUIObject[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    private GUIObject[] _charImagesTorso = new GUIObject[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
    private GUIObject[] _charImagesLegs = new GUIObject[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];

    private GUIObject _studsLabel;

    /// <summary>
    /// Array indices of the part currently shown; LookUpData resets them to 0 before each read.
    /// </summary>
    private int _currentHead;
    private int _currentTorso;
    private int _currentLegs;
    private int _currentSpeedor;

    //----------------------------------------------------------------
    protected override void OnInitialiseInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnScreenActivatedInherited()
    {
        // not first time anymore
        GlobalInGameData._firstTimeEntry = false;

        // get all gui objects
        FindGuiObjects();
    }

    //----------------------------------------------------------------
    protected override void OnScreenDeactivatedInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnUpdateInherited()
    {
    }

    //----------------------------------------------------------------
    protected override void OnLateUpdateInherited()
    {
    }
    
    //----------------------------------------------------------------
    protected override void OnRefreshInherited()
    {
        // update any gui element affected by the vars
        SetGuiElements();
    }

    //----------------------------------------------------------------
    protected override void OnLocationChangeInherited(string[] info)
    {
        // lookup the data we need
        LookUpData();

        // init any gui element affected by the vars
        SetGuiElements();
    }

    //----------------------------------------------------------------
    private void LookUpData()
    {
        // Without game data the previous ids are kept, so the redraw that follows shows the last
        // known selection.
        if (_gameData == null)
            return;

        // Resetting first means any value the game data cannot supply falls back to index 0.
        _currentHead = 0;
        _currentTorso = 0;
        _currentLegs = 0;
        _currentSpeedor = 0;

        // id
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.SPEEDOR, ref GlobalDefines._globalDummyValue))
        {
            // The read result arrives in the shared GlobalDefines._globalDummyValue, so it must be
            // converted here before the next ManageGameData call overwrites it.
            _currentSpeedor = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            Debug.Log("SPEEDOR " + _currentSpeedor);
        }

        // The head id is read from the CHAR_DATA_FIRST parameter, not from a parameter named for
        // the head.
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.CHAR_DATA_FIRST, ref GlobalDefines._globalDummyValue))
        {
            _currentHead = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            Debug.Log("HEAD " + _currentHead);
        }

        // Torso and legs follow the same read-then-convert pattern through the shared dummy value.
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.TORSO, ref GlobalDefines._globalDummyValue))
        {
            _currentTorso = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            Debug.Log("TORSO " + _currentTorso);
        }

        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.LEGS, ref GlobalDefines._globalDummyValue))
        {
            _currentLegs = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            Debug.Log("LEGS " + _currentLegs);
        }
        
    }

    //----------------------------------------------------------------
    private void SetGuiElements()
    {
        // set character speeder visibility
        int index = 0;
        // Every speedor image is hidden and deactivated first, so only one stays on after the one
        // at _currentSpeedor is switched back on.
        foreach (GUIObject go in _speedorImages)
        {
            if (go != null)
            {
                go.visible = false;
                go.active = false;
            }
        }
        if (_speedorImages[_currentSpeedor] != null)
        {
            _speedorImages[_currentSpeedor].visible = true;
            _speedorImages[_currentSpeedor].active = true;
        }

        // set our current costumes visibility
        index = 0;
        // Head images get the same hide-then-show treatment, plus Refresh(true) on each one after
        // its flags change.
        foreach (GUIObject go in _charImagesHead)
        {
            if (go != null)
            {
                go.visible = false;
                go.active = false;
                go.Refresh(true);
            }
        }
        if (_charImagesHead[_currentHead] != null)
        {
            _charImagesHead[_currentHead].visible = true;
            _charImagesHead[_currentHead].active = true;
            _charImagesHead[_currentHead].Refresh(true);
        }

        // Torso and legs use an index comparison instead of hide-then-show; index advances even
        // for null slots so it stays equal to the array position.
        index = 0;
        foreach (GUIObject go in _charImagesTorso)
        {
            if (go != null)
            {
                // Example: with _currentTorso at 2, only the slot at position 2 ends up visible
                // and active.
                go.visible = (index == _currentTorso);
                go.active = (index == _currentTorso);
            }
            index += 1;
        }

        index = 0;
        foreach (GUIObject go in _charImagesLegs)
        {
            if (go != null)
            {
                go.visible = (index == _currentLegs);
                go.active = (index == _currentLegs);
            }
            index += 1;
        }
    }

    //----------------------------------------------------------------
    private void FindGuiObjects()
    {
        #region lookup gui objects
        // lookup all gui objects
        if (_studsLabel_Ed != null)
            FindSingleGuiObject(ref _studsLabel_Ed, ref _studsLabel);

        // Loops run over the editor array lengths, and a slot is only looked up while its runtime
        // entry is still null, so repeated activations keep objects already found.
        int len = _speedorImages_Ed.Length;
        for (int i = 0; i < len; ++i)
        {
            if (_speedorImages[i] == null)
                FindSingleGuiObject(ref _speedorImages_Ed[i], ref _speedorImages[i]);
        }
        // Head, torso and legs arrays are resolved the same way as the speedor images.
        len = _charImagesHead_Ed.Length;
        for (int i = 0; i < len; ++i)
        {
            if (_charImagesHead[i] == null)
                FindSingleGuiObject(ref _charImagesHead_Ed[i], ref _charImagesHead[i]);
        }
        len = _charImagesTorso_Ed.Length;
        for (int i = 0; i < len; ++i)
        {
            if (_charImagesTorso[i] == null)
                FindSingleGuiObject(ref _charImagesTorso_Ed[i], ref _charImagesTorso[i]);
        }
        len = _charImagesLegs_Ed.Length;
        for (int i = 0; i < len; ++i)
        {
            if (_charImagesLegs[i] == null)
                FindSingleGuiObject(ref _charImagesLegs_Ed[i], ref _charImagesLegs[i]);
        }
        #endregion lookup gui objects
    }
}
