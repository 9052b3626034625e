/*
 * Shows a loading screen with a spinning image and one hint picture and text while the selected
 * route's scene loads in the background, then follows the link to the game.
 * GlobalInGameData._hintNumber walks through the hints in order, two per element, and once all
 * have been shown a random element is picked instead. Tutorial display state is saved on each
 * arrival.
 */
using UnityEngine;

public class ScreenControllerLoading : ScreenController
{
    /// <summary>
    /// One hint slot with two picture-and-text pairs, chosen by the parity of the hint number;
    /// FindGuiObjects fills the runtime objects.
    /// </summary>
    [System.Serializable]
    public class screensElements
    {
        public GUIEd_Object _screen1_Ed;
        public GUIEd_Object _screen2_Ed;
        public GUIEd_Object _text1_Ed;
        public GUIEd_Object _text2_Ed;
        
        internal GUIObject _screen1;
        internal GUIObject _screen2;
        internal GUIObject _text1;
        internal GUIObject _text2;
    }
    public GUIEd_Object _spinner_Ed;
    internal GUIObject _spinner;
    // editor values
    public screensElements[] _screensElements;

    int _currentScreenElement;
    #region Core Methods
    protected override void OnInitialiseInherited()
    {
        FindGuiObjects();
    }
    protected override void OnScreenActivatedInherited()
    {
    }
    protected override void OnScreenDeactivatedInherited()
    {
    }
    protected override void OnUpdateInherited()
    {
        // Turns the spinner by a fixed 24 each frame, so its speed follows the frame rate.
        _spinner_Ed.imagerot -= 24f;
        _spinner_Ed.PollImageProperties();
    }
    protected override void OnLateUpdateInherited()
    {
    }
    protected override void OnRefreshInherited()
    {
        SetGuiElements();
    }
    protected override void OnLocationChangeInherited(string[] info)
    {
        // The load coroutine keeps running over later frames while the hint chosen just below is
        // on screen.
        StartCoroutine(LoadRouteLevel());
        SetGuiElements();
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopMusic();
        }
        _gameData.SaveTutorialsDisplayed();
        _gameData.Save("tutorials");
    }
    #endregion
    #region Other Methods
    // The route's level replaces the last one (its name is the route's), then the race begins.
    private System.Collections.IEnumerator LoadRouteLevel()
    {
        // Game data is reset before loading, and the Game link is followed only after the async
        // load has completed.
        GlobalInGameData.ResetGameData();
        yield return Application.LoadLevelAsync(GlobalInGameData._pRouteName);
        Facades<FlowFacade>.Instance.FollowLink("Game");
    }
    /// <summary>
    /// Hides every hint, then picks one. While _hintNumber is below twice the element count,
    /// element hintNumber / 2 is used and the counter advances. After that, a random element with
    /// at least one screen is drawn. Even numbers show the first pair and odd numbers the second.
    /// With 3 elements, hint 3 shows element 1's second pair. From 6 on, the number stays fixed, so
    /// the same pair of each random element is used.
    /// </summary>
    private void SetGuiElements()
    {
        int length = _screensElements.Length;

        _gameData.LoadTutorialsDisplayed();
        int hintNumber = GlobalInGameData._hintNumber;

        for (int i = 0; i < length; ++i)
        {
            if (_screensElements[i]._screen1 == null && _screensElements[i]._screen2 == null)
            {
                continue;
            }
            _screensElements[i]._screen1.active = false;
            _screensElements[i]._screen2.active = false;
            _screensElements[i]._text1.active = false;
            _screensElements[i]._text2.active = false;
        }

        if (hintNumber >= (length*2))
        {
            _currentScreenElement = Random.Range(0, length);
            // Redraws until an element with a screen is found, so at least one element needs a
            // screen.
            while (_screensElements[_currentScreenElement]._screen1 == null && _screensElements[_currentScreenElement]._screen2 == null)
            {
                _currentScreenElement = Random.Range(0, length);
            }
        }
        else
        {
            _currentScreenElement = hintNumber / 2;
            GlobalInGameData._hintNumber++;
        }

        if ((hintNumber & 1) == 0) // Odd or even ? - that is the question
        {
            _screensElements[_currentScreenElement]._screen1.active = true;
            _screensElements[_currentScreenElement]._text1.active = true;
        }
        else
        {
            _screensElements[_currentScreenElement]._screen2.active = true;
            _screensElements[_currentScreenElement]._text2.active = true;
        }
    }
    /// <summary>
    /// Resolves the spinner once and turns it on, then resolves any hint objects not yet found;
    /// called during initialisation.
    /// </summary>
    private void FindGuiObjects()
    {
        if (_spinner == null)
        {
           FindSingleGuiObject(ref _spinner_Ed, ref _spinner);
           _spinner.active = false;
        }
        _spinner.active = true;
        int length = _screensElements.Length;
        for (int i = 0; i < length; ++i)
        {
            if (_screensElements[i]._screen1 == null)
            {
                FindSingleGuiObject(ref _screensElements[i]._screen1_Ed, ref _screensElements[i]._screen1);
            }
            if (_screensElements[i]._screen2 == null)
            {
                FindSingleGuiObject(ref _screensElements[i]._screen2_Ed, ref _screensElements[i]._screen2);
            }
            if (_screensElements[i]._text1 == null)
            {
                FindSingleGuiObject(ref _screensElements[i]._text1_Ed, ref _screensElements[i]._text1);
            }
            if (_screensElements[i]._text2 == null)
            {
                FindSingleGuiObject(ref _screensElements[i]._text2_Ed, ref _screensElements[i]._text2);
            }
        }
    }
    #endregion
}
