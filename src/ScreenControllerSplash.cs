using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////
//
//	ScreenControllerSplash
//
//	Class that controls the screens for the intro.
//	Can trigger transitions to the rest of the game.
//
///////////////////////////////////////////////////////////////////////////////
public class ScreenControllerSplash : ScreenController
{
	//--------------
	// DATA TYPES
	//--------------
	
	// Enumerate list of intro sections to allow transition between
	private enum STATE
	{
		FADE_IN,
		TIME,
		FADE_OUT,
		DONE
	};

    //--------------
    // MEMBERS
    //--------------

    [System.Serializable]
    public class SplashElements
    {
        public bool _reverseAlpha;

        public GUIEd_Object[] _objects_Ed;

        internal GUIObject[] _objects;
    };
    
    // The different sections of the intro
    public SplashElements _notSupportedMessage;
    public SplashElements[] _screens;
    
	private int _numScreens;
	
	
	//---------------
	// SPLASH TIMING
	//---------------
	// How long each screen is displayed
	private float _screenDisplayTime = 1.50f;
	// How long each screen takes to fade
	private float _screenFadeTime = 0.75f;
	
	
	// Keep track of which screen is currently active
	private int _currentScreen = 0;
	// We don't want to accidently send multiple done messages
	private bool _hasSentDoneMessage = false;
	// State of page transitions
	private STATE _state;
	// Count for the current state
	private float _time = 0.0f;
	private float _alpha = 1.0f;
    private bool _allowAccessToGame = true;
	
	
	private List<DeepThought.Neuron> _childList = new List<DeepThought.Neuron>();
	
	
    //--------------
    // INITIALISATION
    //--------------
    
	protected override void OnScreenActivatedInherited()
	{
		Debug.Log("ScreenControllerSplash::OnScreenActivatedInherited()");
		
		preLoadMain.DestroySplashScreen();

		// Find the number of screens in total
		_numScreens = _screens.Length;
		
		// Find the gui objects of each screen
		FindGuiObjects();

		// Reset flag
		_hasSentDoneMessage = false;
		// Make sure screen doesn't go to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        _allowAccessToGame = true;

		Debug.Log("ScreenControllerSplash::~OnScreenActivatedInherited()");
	}
	protected override void OnScreenDeactivatedInherited()
	{
	}
    
    protected override void OnInitialiseInherited()
	{
	}
    
    //--------------
	// METHODS	
	// Every frame
    //--------------
    
    protected override void OnUpdateInherited()
    {
        if(_allowAccessToGame){
            switch (_state)
            {
                case STATE.FADE_IN:
                    if ( _time < _screenFadeTime )
                    {
                        _time += Time.deltaTime;
                        
                        // Fade in screen
                        if (_screens[_currentScreen] != null)
                        {                           
                            _alpha = 1.0f;
                            
                            _alpha = (_screens[_currentScreen]._reverseAlpha) ? 1.0f - _alpha : _alpha;
                            
                            foreach (GUIObject guiObject in _screens[_currentScreen]._objects)
                            {
                                if (guiObject != null)
                                {
                                    if (guiObject.alphaInShader != _alpha)
                                    {
                                        guiObject.alphaInShader = _alpha;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Prepare for next state
                        _time = 0.0f;
                        _state = STATE.TIME;
                    }
                    break;
                case STATE.TIME:
                    if ( _time < _screenDisplayTime )
                    {
                        _time += Time.deltaTime;
                    }
                    else
                    {
                        // Prepare for next state
                        _time = 0.0f;
                        _state = STATE.FADE_OUT;
                    }
                    break;
                case STATE.FADE_OUT:
                    if ( _time < _screenFadeTime )
                    {
                        _time += Time.deltaTime;
                    }
                    else
                    {
                        // Hide screen
                        if (_screens[_currentScreen] != null)
                        {
                            _alpha = 0.0f;
                            
                            _alpha = (_screens[_currentScreen]._reverseAlpha) ? 1.0f - _alpha : _alpha;

                                foreach (GUIObject guiObject in _screens[_currentScreen]._objects)
                                {
                                    if (guiObject != null)
                                    {
                                        if (guiObject.alphaInShader != _alpha)
                                        {
                                            guiObject.alphaInShader = _alpha;
                                        }
                                    }
                                }
                        }
                        
                        Debug.Log("TIME_MAX = " + _time);
                        // Prepare for next state
                        _time = 0.0f;
                        if(_currentScreen == 0)
                        {
                            _screenFadeTime += 1.25f;
                        }
                        _currentScreen++;
                        _state = ((_currentScreen == _numScreens) ? STATE.DONE : STATE.FADE_IN);
                    }
                    break;
                case STATE.DONE:
                    OnDone();
                    break;
            }
        }
    }
    
	protected override void OnLateUpdateInherited()
	{
	}
    
    protected override void OnRefreshInherited()
    {
    }
    
    //--------------
    // GUI EVENTS (triggered by GUI input)
    //--------------
    
	protected override void OnLocationChangeInherited(string[] info) 
	{
		// Setup state machine
		_time = 0.0f;
		_alpha = 1.0f;
		_currentScreen = 0;
		_state = STATE.FADE_IN;

		// Ignore if no screens
		if (_numScreens <= 0)
		{
			OnDone();
			return;
		}

		// Only the first screen starts fully visible
		bool zeroAlpha = true;
        
        if(_notSupportedMessage != null)
        {
            foreach (GUIObject guiObject in _notSupportedMessage._objects)
            {
                if (guiObject != null)
                {
                    if(!_allowAccessToGame)
                    {
                        guiObject.alphaInShader = _notSupportedMessage._reverseAlpha ? 0.0f : 1.0f;
                    }
                    else
                    {
                        guiObject.alphaInShader = _notSupportedMessage._reverseAlpha ? 1.0f : 0.0f;
                        guiObject.active = false;
                    }
                    
                }
            }
        }
		foreach (SplashElements screen in _screens)
		{
			if (screen != null)
			{
				foreach (GUIObject guiObject in screen._objects)
				{
					if (guiObject != null)
					{
						if (zeroAlpha && _allowAccessToGame)	// First screen to be active is all on otherwise all off
						{
							guiObject.alphaInShader = screen._reverseAlpha ? 0.0f : 1.0f;
						}
						else
						{
							guiObject.alphaInShader = screen._reverseAlpha ? 1.0f : 0.0f;
						}
					}
				}
				
				// No longer the first screen
				zeroAlpha = false;
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
    //	HELPERS
	///////////////////////////////////////////////////////////////////////////	
	
	void OnDone()
	{		
		// Check if already sent message
		if (_hasSentDoneMessage == true)
		{
			// Done, exit early
			return;
		}
		_hasSentDoneMessage = true;

		// Go to the intro
		Facades<FlowFacade>.Instance.FollowLink("Intro");
	}
	
	private void FindGuiObjects()
	{
        // Find notsupportedmessage
        if (_notSupportedMessage != null)
		{                
            if (_notSupportedMessage._objects == null){
                _notSupportedMessage._objects = new GUIObject[_notSupportedMessage._objects_Ed.Length];
            }
            for (int i = 0; i < _notSupportedMessage._objects_Ed.Length; ++i)
            {
                if (_notSupportedMessage._objects[i] == null)
                {
                    FindSingleGuiObject(ref _notSupportedMessage._objects_Ed[i], ref _notSupportedMessage._objects[i]);
                }
            }
		}
        
		// Ignore if no screens
		if (_numScreens <= 0)
		{
			return;
		}        
       
		// Find each screen groups gui objects
		foreach (SplashElements screen in _screens)
		{
			if (screen == null)
			{
				continue;
			}
			
			// Empty?
			if (screen._objects_Ed == null)
			{
				screen._objects = new GUIObject[0];
				continue;
			}

			if (screen._objects_Ed.Length == 0)
			{
				screen._objects = new GUIObject[0];
				continue;
			}

			// Find the screen's gui object
			if (screen._objects == null)
			{
				screen._objects = new GUIObject[screen._objects_Ed.Length];
			}
			for (int j = 0; j < screen._objects_Ed.Length; ++j)
			{
				if (screen._objects[j] == null)
				{
					FindSingleGuiObject(ref screen._objects_Ed[j], ref screen._objects[j]);
				}
			}
		}
	}
}
