/*
 * Drives a character shop screen where head, torso and legs are each picked from a carousel that
 * shows a centre item and its left and right neighbours. On initialisation the public _Ed lists
 * are turned into ImageData lists whose _actualCharId starts equal to the list position, and
 * unused player start characters are removed. On each location change the lists are reordered so
 * locked items sit at the end, and the saved selection and lock state are read from _gameData.
 * Cycle, reset and random buttons move wrapped centre indices and redraw through
 * SetItemGuiElements. Leaving the screen puts any locked part back to its entry character, records
 * whether anything changed, writes the choice back and saves.
 */
using UnityEngine;

/// <summary>
/// List positions and character ids are kept apart here: the _currentChar fields and the three
/// locked lists are indexed by position in the ImageData lists, while _charInitial fields and
/// _actualCharId hold character ids. GetListIndexOfCharacterId and GetCharacterIdOfListIndex
/// convert between the two.
/// </summary>
public class ScreenControllerShopCharacter : ScreenController {
    /// <summary>
    /// Selects which centre list a lookup searches; the lookup switches send any other value to the
    /// head branch through their default case.
    /// </summary>
    private enum PART {
        HEAD,
        TORSO,
        LEGS,
    }

    private const float _alphaUsable = 1.0f;
    private const float _alphaUnUsable = 0.4f;

    /// <summary>
    /// Lock overlays for each carousel slot plus the studs label; FindGuiObjects resolves each into
    /// the matching private GUIObject below.
    /// </summary>
    public GUIEd_Object _lockedIconHead_Ed;
    public GUIEd_Object _lockedIconHeadLeft_Ed;
    public GUIEd_Object _lockedIconHeadRight_Ed;
    public GUIEd_Object _lockedIconTorso_Ed;
    public GUIEd_Object _lockedIconTorsoLeft_Ed;
    public GUIEd_Object _lockedIconTorsoRight_Ed;
    public GUIEd_Object _lockedIconLegs_Ed;
    public GUIEd_Object _lockedIconLegsLeft_Ed;
    public GUIEd_Object _lockedIconLegsRight_Ed;
    public GUIEd_Object _studsLabel_Ed;
    /// <summary>
    /// Character ids selected when the shop was entered, set in LookUpInitialData; OnReset restores
    /// them and OnScreenLeave uses them to undo locked picks and to detect a change.
    /// </summary>
    private int _charInitialHead;
    private int _charInitialTorso;
    private int _charInitialLegs;
    /// <summary>
    /// List positions of the current centre items; they are only written through the wrapping
    /// properties below, which keep them in 0.._charIdMax.
    /// </summary>
    private int _currentCharHeadIndex;
    private int _currentCharTorsoIndex;
    private int _currentCharLegsIndex;
    /// <summary>
    /// Highest valid list position. WeedOutUnusedPlayerCharacters replaces the starting 22 with
    /// _imagesHead.Count - 1, so wrapping for all three parts follows the size of the head list.
    /// </summary>
    private int _charIdMax = 22;

    /// <summary>
    /// Resolved overlays and label; a null one is skipped when redrawing.
    /// </summary>
    private GUIObject _lockedIconHead;
    private GUIObject _lockedIconHeadLeft;
    private GUIObject _lockedIconHeadRight;
    private GUIObject _lockedIconTorso;
    private GUIObject _lockedIconTorsoLeft;
    private GUIObject _lockedIconTorsoRight;
    private GUIObject _lockedIconLegs;
    private GUIObject _lockedIconLegsLeft;
    private GUIObject _lockedIconLegsRight;
    private GUIObject _studsLabel;
    /// <summary>
    /// Lock flag per list position, true meaning locked. OnInitialiseInherited fills them with
    /// false, WeedOutUnusedPlayerCharacters trims them with the image lists, and LookUpLockedData
    /// sets the real values.
    /// </summary>
    private System.Collections.Generic.List<bool> _headLocked = new System.Collections.Generic.List<bool>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<bool> _torsoLocked = new System.Collections.Generic.List<bool>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<bool> _legsLocked = new System.Collections.Generic.List<bool>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    /// <summary>
    /// One entry per character for each slot; an entry's position in these lists becomes the
    /// starting _actualCharId of the ImageData built from it.
    /// </summary>
    public System.Collections.Generic.List<GUIEd_Object> _imagesHead_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesHeadLeft_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesHeadRight_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    public System.Collections.Generic.List<GUIEd_Object> _imagesTorso_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesTorsoLeft_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesTorsoRight_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    public System.Collections.Generic.List<GUIEd_Object> _imagesLegs_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesLegsLeft_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    public System.Collections.Generic.List<GUIEd_Object> _imagesLegsRight_Ed = new System.Collections.Generic.List<GUIEd_Object>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    /// <summary>
    /// Runtime entries built in FindGuiObjects, each pairing a GUIObject with a character id; these
    /// are the lists that get trimmed and reordered.
    /// </summary>
    private System.Collections.Generic.List<ImageData> _imagesHead = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesHeadLeft = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesHeadRight = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    private System.Collections.Generic.List<ImageData> _imagesTorso = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesTorsoLeft = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesTorsoRight = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);

    private System.Collections.Generic.List<ImageData> _imagesLegs = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesLegsLeft = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    private System.Collections.Generic.List<ImageData> _imagesLegsRight = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    /// <summary>
    /// Scratch list for ReOrderSingleList, cleared at the start of each call and used to collect
    /// the locked entries moved to the end.
    /// </summary>
    private System.Collections.Generic.List<ImageData> _tempHolderList = new System.Collections.Generic.List<ImageData>((int)GlobalDefines.CHARACTERS.NUM_CHARACTERS);
    /// <summary>
    /// Scratch pair passed by ref to FindSingleGuiObject while the ImageData lists are built; the
    /// found object is copied into the entry straight after each call.
    /// </summary>
    private GUIObject _dummyPasser;
    private GUIEd_Object _dummyPasser_Ed;

    #region Indexing

    /// <summary>
    /// The setter wraps any negative value to _charIdMax and any value above _charIdMax to 0, so ++
    /// and -- cycle round the carousel. With _charIdMax 22, 22 + 1 becomes 0 and 0 - 1 becomes 22.
    /// A value further out snaps to the same end instead of wrapping by modulo.
    /// </summary>
    private int _pHeadCentreIndex {
        get { return _currentCharHeadIndex; }
        set {
            _currentCharHeadIndex = value;
            if (_currentCharHeadIndex < 0) {
                _currentCharHeadIndex = _charIdMax;
            }
            if (_currentCharHeadIndex > _charIdMax) {
                _currentCharHeadIndex = 0;
            }
        }
    }

    /// <summary>
    /// Left neighbour of the head centre, computed without changing state: with centre 0 and
    /// _charIdMax 22 it is 22.
    /// </summary>
    private int _pHeadLeftIndex {
        get {
            int tmp = _pHeadCentreIndex - 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Right neighbour of the head centre: with centre 22 and _charIdMax 22 it wraps to 0.
    /// </summary>
    private int _pHeadRightIndex {
        get {
            int tmp = _pHeadCentreIndex + 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Same wrapping rule as the head centre index, applied to the torso.
    /// </summary>
    private int _pTorsoCentreIndex {
        get { return _currentCharTorsoIndex; }
        set {
            _currentCharTorsoIndex = value;
            if (_currentCharTorsoIndex < 0) {
                _currentCharTorsoIndex = _charIdMax;
            }
            if (_currentCharTorsoIndex > _charIdMax) {
                _currentCharTorsoIndex = 0;
            }
        }
    }

    /// <summary>
    /// Left torso neighbour, wrapped as for the head.
    /// </summary>
    private int _pTorsoLeftIndex {
        get {
            int tmp = _pTorsoCentreIndex - 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Right torso neighbour, wrapped as for the head.
    /// </summary>
    private int _pTorsoRightIndex {
        get {
            int tmp = _pTorsoCentreIndex + 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Same wrapping rule as the head centre index, applied to the legs.
    /// </summary>
    private int _pLegsCentreIndex {
        get { return _currentCharLegsIndex; }
        set {
            _currentCharLegsIndex = value;
            if (_currentCharLegsIndex < 0) {
                _currentCharLegsIndex = _charIdMax;
            }
            if (_currentCharLegsIndex > _charIdMax) {
                _currentCharLegsIndex = 0;
            }
        }
    }

    /// <summary>
    /// Left legs neighbour, wrapped as for the head.
    /// </summary>
    private int _pLegsLeftIndex {
        get {
            int tmp = _pLegsCentreIndex - 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    /// <summary>
    /// Right legs neighbour, wrapped as for the head.
    /// </summary>
    private int _pLegsRightIndex {
        get {
            int tmp = _pLegsCentreIndex + 1;
            if (tmp < 0) {
                tmp = _charIdMax;
            }
            if (tmp > _charIdMax) {
                tmp = 0;
            }
            return tmp;
        }
    }

    #endregion

    #region ScreenController "virtuals"

    /// <summary>
    /// The lock lists must be filled before FindGuiObjects runs, because
    /// WeedOutUnusedPlayerCharacters at its end removes entries from them by position.
    /// </summary>
    protected override void OnInitialiseInherited() {
        Debug.Log("ScreenControllerShopCharacter::OnInitialiseInherited()");
        // The field initialisers set Capacity to NUM_CHARACTERS, so each loop appends that many
        // false entries. Capacity stays fixed while Count stays within it, so each loop stops once
        // its list is full.
        for (int i = 0; i < _headLocked.Capacity; ++i) {
            _headLocked.Insert(i, false);
        }
        for (int i = 0; i < _torsoLocked.Capacity; ++i) {
            _torsoLocked.Insert(i, false);
        }
        for (int i = 0; i < _legsLocked.Capacity; ++i) {
            _legsLocked.Insert(i, false);
        }

        FindGuiObjects();

        // Clears the first-play flag when this screen initialises after the first entry. When both
        // flags are set they stay as they are, and the Done and Back handlers use them to pick the
        // first-time links.
        if (GlobalInGameData._firstTimePLay && !GlobalInGameData._firstTimeEntry) {
            GlobalInGameData._firstTimePLay = false;
        }
        Debug.Log("ScreenControllerShopCharacter::~OnInitialiseInherited()");
    }

    protected override void OnScreenActivatedInherited() {

    }

    protected override void OnScreenDeactivatedInherited() {

    }

    protected override void OnUpdateInherited() {

    }

    protected override void OnLateUpdateInherited() {

    }

    /// <summary>
    /// Redraws all three parts from the current indices and lock flags, without reading saved data
    /// again.
    /// </summary>
    protected override void OnRefreshInherited() {
        SetItemGuiElements();
    }

    /// <summary>
    /// Order matters. The lists are reordered first, so that LookUpInitialData and LookUpLockedData
    /// compute positions against the final order. Looking up before reordering would leave the
    /// centre indices and lock flags pointing at different characters. The info argument is not
    /// read.
    /// </summary>
    protected override void OnLocationChangeInherited(string[] info) {
        ReOrderLockedItems();
        LookUpInitialData();
        LookUpLockedData();
        SetItemGuiElements();
    }

    #endregion

    #region LocalLogic

    /// <summary>
    /// Before saving, any part whose centre item is locked snaps back to its entry character, so a
    /// locked item is never written as the selection. The change test compares character ids, not
    /// positions, because positions can shift between visits after reordering.
    /// </summary>
    private void OnScreenLeave() {
        bool characterChanged = false;

        // Example: head id 5 is selected on entry and the player cycles onto a locked head. The
        // centre returns to the position of id 5, so the head adds nothing to characterChanged.
        if (_headLocked[_pHeadCentreIndex]) {
            _pHeadCentreIndex = GetListIndexOfCharacterId(_charInitialHead, PART.HEAD);
        }
        characterChanged = (_charInitialHead != GetCharacterIdOfListIndex(_pHeadCentreIndex, PART.HEAD));

        if (_torsoLocked[_pTorsoCentreIndex]) {
            _pTorsoCentreIndex = GetListIndexOfCharacterId(_charInitialTorso, PART.TORSO);
        }
        characterChanged |= (_charInitialTorso != GetCharacterIdOfListIndex(_pTorsoCentreIndex, PART.TORSO));

        if (_legsLocked[_pLegsCentreIndex]) {
            _pLegsCentreIndex = GetListIndexOfCharacterId(_charInitialLegs, PART.LEGS);
        }
        characterChanged |= (_charInitialLegs != GetCharacterIdOfListIndex(_pLegsCentreIndex, PART.LEGS));

        // Only the statistics facade is null-checked. If any part differs from its entry value,
        // the stat is bumped once and one tracking metric is logged per part name.
        if (characterChanged && Facades<StatisticsFacade>.Instance != null) {
            Facades<StatisticsFacade>.Instance.modifyStat("game", "characterChanged", 1f);
            Facades<TrackingFacade>.Instance.LogCustomMetric("head");
            Facades<TrackingFacade>.Instance.LogCustomMetric("torso");
            Facades<TrackingFacade>.Instance.LogCustomMetric("legs");
        }

        SaveCharacterShopData();
    }

    /// <summary>
    /// Copies the current centres into _gameData and then saves three keys. With no _gameData,
    /// nothing is written or saved.
    /// </summary>
    private void SaveCharacterShopData() {
        SetDataForCurrentSelections(); // wrap all saving into one call
        if (_gameData != null) {
            _gameData.Save("money"); // save the money
            _gameData.Save("shopItems"); // save the shop items unlocked
            _gameData.Save("character"); // save the new character shop settings
        }
    }

    #endregion

    #region Buttonpresses have no return value : only submits done()

    /// <summary>
    /// Each cycle handler moves one centre index by one step, lets the property setter wrap it, and
    /// redraws only that part. Locked items can be browsed freely; the lock is enforced when the
    /// screen is left.
    /// </summary>
    private void OnCycleLeftHead() {
        --_pHeadCentreIndex;
        SetItemGuiElements(true, false, false);
    }

    private void OnCycleRightHead() {
        ++_pHeadCentreIndex;
        SetItemGuiElements(true, false, false);
    }

    private void OnCycleLeftTorso() {
        --_pTorsoCentreIndex;
        SetItemGuiElements(false, true, false);
    }

    private void OnCycleRightTorso() {
        ++_pTorsoCentreIndex;
        SetItemGuiElements(false, true, false);
    }

    private void OnCycleLeftLegs() {
        --_pLegsCentreIndex;
        SetItemGuiElements(false, false, true);
    }

    private void OnCycleRightLegs() {
        ++_pLegsCentreIndex;
        SetItemGuiElements(false, false, true);
    }

    /// <summary>
    /// Restores all three centres to the entry characters. They are looked up by id because the
    /// properties store list positions.
    /// </summary>
    private void OnReset() {
        _pHeadCentreIndex = GetListIndexOfCharacterId(_charInitialHead, PART.HEAD);
        _pTorsoCentreIndex = GetListIndexOfCharacterId(_charInitialTorso, PART.TORSO);
        _pLegsCentreIndex = GetListIndexOfCharacterId(_charInitialLegs, PART.LEGS);
        SetItemGuiElements();
    }

    /// <summary>
    /// For each part, picks a random position in 0.._charIdMax (integer Random.Range excludes its
    /// upper bound, hence + 1). It then steps right with wrapping until an unlocked item is found
    /// or NUM_CHARACTERS steps have been taken. Example with _charIdMax 22: a start at 21 with 21
    /// and 22 locked moves to 22, then wraps to 0. Only parts whose position changed are redrawn.
    /// </summary>
    private void OnRandom() {
        int tmpOldVal = _pHeadCentreIndex;
        _pHeadCentreIndex = UnityEngine.Random.Range(0, _charIdMax + 1); // semi-random initial value
        int cycle = 1;
        while (_headLocked[_pHeadCentreIndex] && cycle <= (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS) { // cycle through until unlocked is found OR exhaust all possibilities
            ++cycle;
            ++_pHeadCentreIndex;
        }
        bool newHeadSelected = (tmpOldVal != _pHeadCentreIndex);

        tmpOldVal = _pTorsoCentreIndex;
        _pTorsoCentreIndex = UnityEngine.Random.Range(0, _charIdMax + 1); // semi-random initial value
        cycle = 1;
        while (_torsoLocked[_pTorsoCentreIndex] && cycle <= (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS) { // cycle through until unlocked is found OR exhaust all possibilities
            ++cycle;
            ++_pTorsoCentreIndex;
        }
        bool newTorsoSelected = (tmpOldVal != _pTorsoCentreIndex);

        tmpOldVal = _pLegsCentreIndex;
        _pLegsCentreIndex = UnityEngine.Random.Range(0, _charIdMax + 1); // semi-random initial value
        cycle = 1;
        while (_legsLocked[_pLegsCentreIndex] && cycle <= (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS) { // cycle through until unlocked is found OR exhaust all possibilities
            ++cycle;
            ++_pLegsCentreIndex;
        }
        bool newLegsSelected = (tmpOldVal != _pLegsCentreIndex);

        SetItemGuiElements(newHeadSelected, newTorsoSelected, newLegsSelected);
    }

    #endregion

    #region Initialisation

    /// <summary>
    /// Reads the saved head, torso and legs names, turns each into a character id with NameId and
    /// then into a list position. A missing entry or an id not in the list leaves position 0. The
    /// shared GlobalDefines._globalDummyValue carries each value through the ref parameter.
    /// </summary>
    private void LookUpInitialData() {
        if (_gameData == null) {
            return;
        }
        int tmp_charId = 0;
        // determine currently and initially selected head, torso and legs indexes
        _pHeadCentreIndex = 0;
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.CHAR_DATA_FIRST, ref GlobalDefines._globalDummyValue)) {
            tmp_charId = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            _pHeadCentreIndex = GetListIndexOfCharacterId(tmp_charId, PART.HEAD);
        }
        _pTorsoCentreIndex = 0;
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.TORSO, ref GlobalDefines._globalDummyValue)) {
            tmp_charId = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            _pTorsoCentreIndex = GetListIndexOfCharacterId(tmp_charId, PART.TORSO);
        }
        _pLegsCentreIndex = 0;
        if (_gameData.ManageGameData(false, GameDataFacade.DATA_PARAM.LEGS, ref GlobalDefines._globalDummyValue)) {
            tmp_charId = GlobalDefines.NameId(GlobalDefines._globalDummyValue.String);
            _pLegsCentreIndex = GetListIndexOfCharacterId(tmp_charId, PART.LEGS);
        }
        // we have the index of the currently selected elements (in the image data lists), get the char ids ...
        _charInitialHead = 0; // initial is the one first selected when entering the shop screens
        // Takes the entry character ids from the resolved positions; a null slot leaves the id at
        // 0.
        if (_imagesHead[_pHeadCentreIndex] != null) {
            _charInitialHead = _imagesHead[_pHeadCentreIndex]._actualCharId;
        }
        _charInitialTorso = 0;
        if (_imagesTorso[_pTorsoCentreIndex] != null) {
            _charInitialTorso = _imagesTorso[_pTorsoCentreIndex]._actualCharId;
        }
        _charInitialLegs = 0;
        if (_imagesLegs[_pLegsCentreIndex] != null) {
            _charInitialLegs = _imagesLegs[_pLegsCentreIndex]._actualCharId;
        }
    }

    /// <summary>
    /// For every non-null entry, asks the shop whether that character's part is owned. A result of
    /// 1 counts as unlocked; anything else counts as locked. Each flag is stored at the entry's
    /// current position, found by id, so the flags match the reordered lists.
    /// </summary>
    private void LookUpLockedData() {
        if (_gameData == null) {
            return;
        }
        int val = 0;
        foreach (ImageData img in _imagesHead) {
            if (img == null) {
                continue;
            }
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD, (GlobalDefines.CHARACTERS)img._actualCharId, true, false, ref val);
            _headLocked[GetListIndexOfCharacterId(img._actualCharId, PART.HEAD)] = (val != 1);
        }
        foreach (ImageData img in _imagesTorso) {
            if (img == null) {
                continue;
            }
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.TORSO, (GlobalDefines.CHARACTERS)img._actualCharId, true, false, ref val);
            _torsoLocked[GetListIndexOfCharacterId(img._actualCharId, PART.TORSO)] = (val != 1);
        }
        foreach (ImageData img in _imagesLegs) {
            if (img == null) {
                continue;
            }
            _gameData.ManageShopItem(GameDataFacade.SHOP_ITEM.LEG, (GlobalDefines.CHARACTERS)img._actualCharId, true, false, ref val);
            _legsLocked[GetListIndexOfCharacterId(img._actualCharId, PART.LEGS)] = (val != 1);
        }
    }

    /// <summary>
    /// Writes the name of each selected part's centre character into the game data. The flags limit
    /// which parts are written, and a null slot is skipped. Persisting happens separately, through
    /// the Save calls in SaveCharacterShopData.
    /// </summary>
    private void SetDataForCurrentSelections(bool head = true, bool torso = true, bool legs = true) {
        if (_gameData == null) {
            return;
        }
        if (head && (_imagesHead[_pHeadCentreIndex] != null)) {
            GlobalDefines._globalDummyValue.setText(GlobalDefines.NameString(_imagesHead[_pHeadCentreIndex]._actualCharId));
            _gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.CHAR_DATA_FIRST, ref GlobalDefines._globalDummyValue);
        }
        if (torso && (_imagesTorso[_pTorsoCentreIndex] != null)) {
            GlobalDefines._globalDummyValue.setText(GlobalDefines.NameString(_imagesTorso[_pTorsoCentreIndex]._actualCharId));
            _gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.TORSO, ref GlobalDefines._globalDummyValue);
        }
        if (legs && (_imagesLegs[_pLegsCentreIndex] != null)) {
            GlobalDefines._globalDummyValue.setText(GlobalDefines.NameString(_imagesLegs[_pLegsCentreIndex]._actualCharId));
            _gameData.ManageGameData(true, GameDataFacade.DATA_PARAM.LEGS, ref GlobalDefines._globalDummyValue);
        }
    }

    /// <summary>
    /// As long as there is else level parameters in the game, there should be only one located hero ... When that changes this method is revised
    /// </summary>
    private void WeedOutUnusedPlayerCharacters() {
        // Runs once at the end of FindGuiObjects, while each list position still equals its
        // character id, so i serves as both. It walks from high to low so that RemoveAt at i does
        // not shift positions still to be visited. Each removed character is hidden and dropped
        // from all nine ImageData lists, their nine _Ed lists and the three lock lists, which
        // keeps them aligned.
        Debug.Log("ScreenControllerShopCharacter::WeedOutUnusedPlayerCharacters()");
        // the characters are tagged as indepent, and player start charatcers - check theses tags to find the player starters
        for (int i = (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS; i >= 0; --i) {
            if(!GlobalDefines.IsPlayerStartCharacter(i)) {
                continue; // this is unused now but perhaps will be in the future if we get 2-3 playable characters
            }
            // The player character currently in use is kept; only the other player start
            // characters are removed.
            if (i == (int)GlobalInGameData._pVariablePlayerCharacter) { // the index has 0 being none just like the char id enum has 0 as a value for nobody
                continue;
            }
            // else it is a player start character but its not used
            if (_imagesHead[i]._guiObj != null) {
                _imagesHead[i]._guiObj.visible = false;
                _imagesHead[i]._guiObj.active = false;
            }
            if (_imagesHeadLeft[i]._guiObj != null) {
                _imagesHeadLeft[i]._guiObj.visible = false;
                _imagesHeadLeft[i]._guiObj.active = false;
            }
            if (_imagesHeadRight[i]._guiObj != null) {
                _imagesHeadRight[i]._guiObj.visible = false;
                _imagesHeadRight[i]._guiObj.active = false;
            }

            if (_imagesTorso[i]._guiObj != null) {
                _imagesTorso[i]._guiObj.visible = false;
                _imagesTorso[i]._guiObj.active = false;
            }
            if (_imagesTorsoLeft[i]._guiObj != null) {
                _imagesTorsoLeft[i]._guiObj.visible = false;
                _imagesTorsoLeft[i]._guiObj.active = false;
            }
            if (_imagesTorsoRight[i]._guiObj != null) {
                _imagesTorsoRight[i]._guiObj.visible = false;
                _imagesTorsoRight[i]._guiObj.active = false;
            }

            if (_imagesLegs[i]._guiObj != null) {
                _imagesLegs[i]._guiObj.visible = false;
                _imagesLegs[i]._guiObj.active = false;
            }
            if (_imagesLegsLeft[i]._guiObj != null) {
                _imagesLegsLeft[i]._guiObj.visible = false;
                _imagesLegsLeft[i]._guiObj.active = false;
            }
            if (_imagesLegsRight[i]._guiObj != null) {
                _imagesLegsRight[i]._guiObj.visible = false;
                _imagesLegsRight[i]._guiObj.active = false;
            }



            _imagesHead.RemoveAt(i);
            _imagesHead_Ed.RemoveAt(i);

            _imagesHeadLeft.RemoveAt(i);
            _imagesHeadLeft_Ed.RemoveAt(i);

            _imagesHeadRight.RemoveAt(i);
            _imagesHeadRight_Ed.RemoveAt(i);

            _imagesTorso.RemoveAt(i);
            _imagesTorso_Ed.RemoveAt(i);

            _imagesTorsoLeft.RemoveAt(i);
            _imagesTorsoLeft_Ed.RemoveAt(i);

            _imagesTorsoRight.RemoveAt(i);
            _imagesTorsoRight_Ed.RemoveAt(i);

            _imagesLegs.RemoveAt(i);
            _imagesLegs_Ed.RemoveAt(i);

            _imagesLegsLeft.RemoveAt(i);
            _imagesLegsLeft_Ed.RemoveAt(i);

            _imagesLegsRight.RemoveAt(i);
            _imagesLegsRight_Ed.RemoveAt(i);

            _headLocked.RemoveAt(i);
            _torsoLocked.RemoveAt(i);
            _legsLocked.RemoveAt(i);
        }
        // All wrapping now follows the trimmed head list. Example: 23 entries with one removed
        // leave 22 entries and a _charIdMax of 21.
        _charIdMax = _imagesHead.Count - 1;
        Debug.Log("ScreenControllerShopCharacter::~WeedOutUnusedPlayerCharacters()");
    }

    /// <summary>
    /// Some items may be locked despite the fact that they are neightbouring unlocked items, the locked items are moved to the end of the list
    /// </summary>
    private void ReOrderLockedItems() {
        // Each of the nine lists is reordered on its own with the same lock query. The centre,
        // left and right lists of a part therefore end in the same order if they held the same ids
        // beforehand. SetItemGuiElements needs that, because it uses one position across all
        // three.
        ReOrderSingleList(ref _imagesHead, PART.HEAD);
        ReOrderSingleList(ref _imagesHeadLeft, PART.HEAD);
        ReOrderSingleList(ref _imagesHeadRight, PART.HEAD);
        ReOrderSingleList(ref _imagesTorso, PART.TORSO);
        ReOrderSingleList(ref _imagesTorsoLeft, PART.TORSO);
        ReOrderSingleList(ref _imagesTorsoRight, PART.TORSO);
        ReOrderSingleList(ref _imagesLegs, PART.LEGS);
        ReOrderSingleList(ref _imagesLegsLeft, PART.LEGS);
        ReOrderSingleList(ref _imagesLegsRight, PART.LEGS);

    }

    /// <summary>
    /// Moves locked entries to the end and keeps the relative order within both groups. Example:
    /// [A, B locked, C, D locked] is walked from the back. D and then B are collected, each
    /// inserted at the front of the holder, giving [B, D], and [A, C] is left. The result is [A, C,
    /// B, D]. Walking backwards stops RemoveAt from shifting unvisited items. With unchanged lock
    /// state, an already ordered list comes out the same.
    /// </summary>
    private void ReOrderSingleList(ref System.Collections.Generic.List<ImageData> list, PART part) {
        if (_gameData == null) {
            return;
        }
        if (list == null) {
            return;
        }
        if (list.Count <= 1) {
            return; // a list need at least 2 elements to be reordered
        }
        int locked = 9898989;
        _tempHolderList.Clear();

        // Maps the part to its shop item kind; any part other than torso or legs queries heads.
        GameDataFacade.SHOP_ITEM shopi = GameDataFacade.SHOP_ITEM.HEAD;
        if (part == PART.TORSO) {
            shopi = GameDataFacade.SHOP_ITEM.TORSO;
        } else if (part == PART.LEGS) {
            shopi = GameDataFacade.SHOP_ITEM.LEG;
        }

        for (int i = list.Count - 1; i >= 0; --i) {
            if (list[i] == null) {
                continue;
            }
            // The value is reset before each query and any result other than 1 is treated as
            // locked, so a query that leaves the value untouched also counts as locked.
            locked = 9898989;
            _gameData.ManageShopItem(shopi, (GlobalDefines.CHARACTERS)list[i]._actualCharId, true, false, ref locked);
            if (locked != 1) { // this means locked
                _tempHolderList.Insert(0, list[i]);
                list.RemoveAt(i);
            }
        }
        list.AddRange(_tempHolderList);
    }

    /// <summary>
    /// The characters are a special case, from profound level usage characters are identified by another int other than list index ... When we dont know the list index but want some other parameter
    /// </summary>
    /// <param name="charId"></param>
    /// <returns></returns>
    private int GetListIndexOfCharacterId(int charId, PART part) {
        // Linear search of the part's centre list, returning the first position that holds charId.
        // An id that is not present, such as one removed as an unused player character, yields 0,
        // the first item, and raises no error.
        switch (part) {
            case PART.HEAD:
            default:
                for (int i = 0; i < _imagesHead.Count; ++i) {
                    if (_imagesHead[i] == null) {
                        continue;
                    }
                    if (_imagesHead[i]._actualCharId == charId) {
                        return i;
                    }
                }
                break;
            case PART.TORSO:
                for (int i = 0; i < _imagesTorso.Count; ++i) {
                    if (_imagesTorso[i] == null) {
                        continue;
                    }
                    if (_imagesTorso[i]._actualCharId == charId) {
                        return i;
                    }
                }
                break;
            case PART.LEGS:
                for (int i = 0; i < _imagesLegs.Count; ++i) {
                    if (_imagesLegs[i] == null) {
                        continue;
                    }
                    if (_imagesLegs[i]._actualCharId == charId) {
                        return i;
                    }
                }
                break;
        }
        return 0; // if not found return 0 = the first - OR show caller error
    }

    /// <summary>
    /// Inverse of GetListIndexOfCharacterId. It returns the _actualCharId at a position, or 0 for a
    /// negative, out-of-range or null slot.
    /// </summary>
    private int GetCharacterIdOfListIndex(int listIndex, PART part) {
        if (listIndex < 0) {
            return 0; // this is the none value by default - beacuse we dont have to check from 0+ every time
        }
        switch (part) {
            case PART.HEAD:
            default: if (listIndex < _imagesHead.Count) {
                if (_imagesHead[listIndex] != null) {
                    return _imagesHead[listIndex]._actualCharId;
                }
            }
                break;
            case PART.TORSO: if (listIndex < _imagesTorso.Count) {
                    if (_imagesTorso[listIndex] != null) {
                        return _imagesTorso[listIndex]._actualCharId;
                    }
                }
                break;
            case PART.LEGS: if (listIndex < _imagesLegs.Count) {
                    if (_imagesLegs[listIndex] != null) {
                        return _imagesLegs[listIndex]._actualCharId;
                    }
                }
                break;
        }
        return 0;
    }


    /// <summary>
    /// Show or not head,left and right(after/before to head)
    /// </summary>
    /// <param name="head"></param>
    /// <param name="torso"></param>
    /// <param name="legs"></param>
    private void SetItemGuiElements(bool head = true, bool torso = true, bool legs = true) {
        // Every entry in each slot's list is visited, and only the one whose position equals that
        // slot's index stays visible. Example with _charIdMax 22 and head centre 0: the centre
        // list shows position 0, the left list position 22 and the right list position 1.
        if (head) {
            // A size mismatch is only logged. The loop still indexes the left and right lists with
            // the centre list's count.
            if ((_imagesHead.Count != _imagesHeadLeft.Count) || (_imagesHead.Count != _imagesHeadRight.Count)) {
                Debug.LogError("ScreenCOntrollerShopCharacter::SetItemGuiElements - mismatch in head images, fix this in the screen controller script for the screen... prepare for access errors");
            }
            int count = _imagesHead.Count;
            for (int i = 0; i < count; ++i) {
                if (_imagesHead[i]._guiObj != null) {
                    _imagesHead[i]._guiObj.visible = (i == _pHeadCentreIndex);
                    _imagesHead[i]._guiObj.active = (i == _pHeadCentreIndex);
                }
                if (_imagesHeadLeft[i]._guiObj != null) {
                    _imagesHeadLeft[i]._guiObj.visible = (i == _pHeadLeftIndex);
                    _imagesHeadLeft[i]._guiObj.active = (i == _pHeadLeftIndex);
                }
                if (_imagesHeadRight[i]._guiObj != null) {
                    _imagesHeadRight[i]._guiObj.visible = (i == _pHeadRightIndex);
                    _imagesHeadRight[i]._guiObj.active = (i == _pHeadRightIndex);
                }
            }
            // Each lock icon follows the lock flag of the position shown in its slot, so it
            // overlays whichever item is displayed there.
            if (_lockedIconHead != null) {
                _lockedIconHead.visible = _headLocked[_pHeadCentreIndex];
                _lockedIconHead.active = _headLocked[_pHeadCentreIndex];
            }
            if (_lockedIconHeadLeft != null) {
                _lockedIconHeadLeft.visible = _headLocked[_pHeadLeftIndex];
                _lockedIconHeadLeft.active = _headLocked[_pHeadLeftIndex];
            }
            if (_lockedIconHeadRight != null) {
                _lockedIconHeadRight.visible = _headLocked[_pHeadRightIndex];
                _lockedIconHeadRight.active = _headLocked[_pHeadRightIndex];
            }
        }
        // For torso and legs only visible is set here; active is left unchanged.
        if (torso) {
            if ((_imagesTorso.Count != _imagesTorsoLeft.Count) || (_imagesTorso.Count != _imagesTorsoRight.Count)) {
                Debug.LogError("ScreenCOntrollerShopCharacter::SetItemGuiElements - mismatch in torso images, fix this in the screen controller script for the screen... prepare for access errors");
            }
            int count = _imagesTorso.Count;
            for (int i = 0; i < count; ++i) {
                if (_imagesTorso[i]._guiObj != null) {
                    _imagesTorso[i]._guiObj.visible = (i == _pTorsoCentreIndex);
                }
                if (_imagesTorsoLeft[i]._guiObj != null) {
                    _imagesTorsoLeft[i]._guiObj.visible = (i == _pTorsoLeftIndex);
                }
                if (_imagesTorsoRight[i]._guiObj != null) {
                    _imagesTorsoRight[i]._guiObj.visible = (i == _pTorsoRightIndex);
                }
            }
            if (_lockedIconTorso != null) {
                _lockedIconTorso.visible = _torsoLocked[_pTorsoCentreIndex];
            }
            if (_lockedIconTorsoLeft != null) {
                _lockedIconTorsoLeft.visible = _torsoLocked[_pTorsoLeftIndex];
            }
            if (_lockedIconTorsoRight != null) {
                _lockedIconTorsoRight.visible = _torsoLocked[_pTorsoRightIndex];
            }
        }
        // Same slot logic as the torso, driven by the legs indices and lock flags.
        if (legs) {
            if ((_imagesLegs.Count != _imagesLegsLeft.Count) || (_imagesLegs.Count != _imagesLegsRight.Count)) {
                Debug.LogError("ScreenCOntrollerShopCharacter::SetItemGuiElements - mismatch in legs images, fix this in the screen controller script for the screen... prepare for access errors");
            }
            int count = _imagesLegs.Count;
            for (int i = 0; i < count; ++i) {
                if (_imagesLegs[i]._guiObj != null) {
                    _imagesLegs[i]._guiObj.visible = (i == _pLegsCentreIndex);
                }
                if (_imagesLegsLeft[i]._guiObj != null) {
                    _imagesLegsLeft[i]._guiObj.visible = (i == _pLegsLeftIndex);
                }
                if (_imagesLegsRight[i]._guiObj != null) {
                    _imagesLegsRight[i]._guiObj.visible = (i == _pLegsRightIndex);
                }
            }
            if (_lockedIconLegs != null) {
                _lockedIconLegs.visible = _legsLocked[_pLegsCentreIndex];
            }
            if (_lockedIconLegsLeft != null) {
                _lockedIconLegsLeft.visible = _legsLocked[_pLegsLeftIndex];
            }
            if (_lockedIconLegsRight != null) {
                _lockedIconLegsRight.visible = _legsLocked[_pLegsRightIndex];
            }
        }
    }

    /// <summary>
    /// Resolves each of the ten single GUI objects only while it is still null. It then builds the
    /// nine ImageData lists from the _Ed lists and finally removes unused player characters. The
    /// lists are appended to without being cleared first, so this expects to run once, from
    /// OnInitialiseInherited.
    /// </summary>
    private void FindGuiObjects() {
        if (_lockedIconHead == null) {
            FindSingleGuiObject(ref _lockedIconHead_Ed, ref _lockedIconHead);
        }
        if (_lockedIconHeadLeft == null) {
            FindSingleGuiObject(ref _lockedIconHeadLeft_Ed, ref _lockedIconHeadLeft);
        }
        if (_lockedIconHeadRight == null) {
            FindSingleGuiObject(ref _lockedIconHeadRight_Ed, ref _lockedIconHeadRight);
        }
        if (_lockedIconTorso == null) {
            FindSingleGuiObject(ref _lockedIconTorso_Ed, ref _lockedIconTorso);
        }
        if (_lockedIconTorsoLeft == null) {
            FindSingleGuiObject(ref _lockedIconTorsoLeft_Ed, ref _lockedIconTorsoLeft);
        }
        if (_lockedIconTorsoRight == null) {
            FindSingleGuiObject(ref _lockedIconTorsoRight_Ed, ref _lockedIconTorsoRight);
        }
        if (_lockedIconLegs == null) {
            FindSingleGuiObject(ref _lockedIconLegs_Ed, ref _lockedIconLegs);
        }
        if (_lockedIconLegsLeft == null) {
            FindSingleGuiObject(ref _lockedIconLegsLeft_Ed, ref _lockedIconLegsLeft);
        }
        if (_lockedIconLegsRight == null) {
            FindSingleGuiObject(ref _lockedIconLegsRight_Ed, ref _lockedIconLegsRight);
        }
        if (_studsLabel == null) {
            FindSingleGuiObject(ref _studsLabel_Ed, ref _studsLabel);
        }

        int count = _imagesHead_Ed.Count;
        for (int i = 0; i < count; ++i) {
            // Every _Ed slot gets an ImageData even when it is null, so positions stay aligned
            // across lists. _actualCharId is set to the position, and _guiObj is filled only for
            // non-null slots.
            _imagesHead.Insert(i, new ImageData());
            if (_imagesHead_Ed[i] != null) {
                // The shared scratch fields carry the _Ed object in and the found GUIObject out
                // through the ref parameters.
                _dummyPasser_Ed = _imagesHead_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesHead[i]._guiObj = _dummyPasser;
            }
            _imagesHead[i]._actualCharId = i;
        }
        count = _imagesHeadLeft_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesHeadLeft.Insert(i, new ImageData());
            if (_imagesHeadLeft_Ed[i] != null) {
                _dummyPasser_Ed = _imagesHeadLeft_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesHeadLeft[i]._guiObj = _dummyPasser;
            }
            _imagesHeadLeft[i]._actualCharId = i;
        }
        count = _imagesHeadRight_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesHeadRight.Insert(i, new ImageData());
            if (_imagesHeadRight_Ed[i] != null) {
                _dummyPasser_Ed = _imagesHeadRight_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesHeadRight[i]._guiObj = _dummyPasser;
            }
            _imagesHeadRight[i]._actualCharId = i;
        }

        count = _imagesTorso_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesTorso.Insert(i, new ImageData());
            if (_imagesTorso_Ed[i] != null) {
                _dummyPasser_Ed = _imagesTorso_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesTorso[i]._guiObj = _dummyPasser;
            }
            _imagesTorso[i]._actualCharId = i;
        }
        count = _imagesTorsoLeft_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesTorsoLeft.Insert(i, new ImageData());
            if (_imagesTorsoLeft_Ed[i] != null) {
                _dummyPasser_Ed = _imagesTorsoLeft_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesTorsoLeft[i]._guiObj = _dummyPasser;
            }
            _imagesTorsoLeft[i]._actualCharId = i;
        }
        count = _imagesTorsoRight_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesTorsoRight.Insert(i, new ImageData());
            if (_imagesTorsoRight_Ed[i] != null) {
                _dummyPasser_Ed = _imagesTorsoRight_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesTorsoRight[i]._guiObj = _dummyPasser;
            }
            _imagesTorsoRight[i]._actualCharId = i;
        }

        count = _imagesLegs_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesLegs.Insert(i, new ImageData());
            if (_imagesLegs_Ed[i] != null) {
                _dummyPasser_Ed = _imagesLegs_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesLegs[i]._guiObj = _dummyPasser;
            }
            _imagesLegs[i]._actualCharId = i;
        }
        count = _imagesLegsLeft_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesLegsLeft.Insert(i, new ImageData());
            if (_imagesLegsLeft_Ed[i] != null) {
                _dummyPasser_Ed = _imagesLegsLeft_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesLegsLeft[i]._guiObj = _dummyPasser;
            }
            _imagesLegsLeft[i]._actualCharId = i;
        }
        count = _imagesLegsRight_Ed.Count;
        for (int i = 0; i < count; ++i) {
            _imagesLegsRight.Insert(i, new ImageData());
            if (_imagesLegsRight_Ed[i] != null) {
                _dummyPasser_Ed = _imagesLegsRight_Ed[i];
                FindSingleGuiObject(ref _dummyPasser_Ed, ref _dummyPasser);
                _imagesLegsRight[i]._guiObj = _dummyPasser;
            }
            _imagesLegsRight[i]._actualCharId = i;
        }

        // Must run after all nine lists are built, because it removes the same position from each
        // of them.
        WeedOutUnusedPlayerCharacters();
    }

    /// <summary>
    /// Saves through OnScreenLeave, plays the select sound and follows a link. On a first play that
    /// is also the first entry it continues to "SpeedorShop"; otherwise it returns to "ShopFront".
    /// </summary>
    private void OnButtonReleaseDone() {
        OnScreenLeave();
        SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
        if (GlobalInGameData._firstTimePLay && GlobalInGameData._firstTimeEntry) {
            Facades<FlowFacade>.Instance.FollowLink("SpeedorShop");
        } else {
            Facades<FlowFacade>.Instance.FollowLink("ShopFront");
        }
    }

    /// <summary>
    /// Back also saves through OnScreenLeave, so unlocked changes are kept when backing out. On the
    /// first-time path it goes to "Intro" instead of "ShopFront".
    /// </summary>
    private void OnBackButtonRelease() {
        OnScreenLeave();
        if (GlobalInGameData._firstTimePLay && GlobalInGameData._firstTimeEntry) {
            Facades<FlowFacade>.Instance.FollowLink("Intro");
        } else {
            Facades<FlowFacade>.Instance.FollowLink("ShopFront");
        }
    }



    #endregion

}
