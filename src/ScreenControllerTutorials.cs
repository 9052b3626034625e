using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;


///////////////////////////////////////////////////////////////////////////////
//
//	ScreenControllerTutorials
//
//	Class that controls the tutorial popups.
//	Pauses the game while shown and goes back when done.
//
///////////////////////////////////////////////////////////////////////////////
public class ScreenControllerTutorials : ScreenController
{
	//--------------
	// DATA TYPES
	//--------------
	[System.Serializable]
	public class TutorialData
	{
		public GlobalDefines.TUTORIALS          _type;
		public string                           _titleTextId;
		public GUIEd_Object[]                   _flashObject_Ed;
		
		internal int                            _numFlashes             = 0;
		internal int                            _currentFlash           = 0;
		
		internal float                          _flashCountDown         = 0.0f;
		
		internal GUIObject[]                    _flashObject;

		public float                            _flashRate              = 1.0f;   // Time between updates
		
		internal void IterateCurrentFlash()
		{
			++_currentFlash;
			if (_currentFlash >= _numFlashes)
			{
				_currentFlash = 0;
			}
			_flashCountDown = _flashRate;
		}
		
		internal void ActivateCurrentFlash(bool active)
		{
			if (_flashObject == null)
			{
				return;
			}
			if (_currentFlash >= _flashObject.Length)
			{
				return;
			}
			if (_flashObject[_currentFlash] != null)
			{
				_flashObject[_currentFlash].active = active;
			}
		}
	}
	
	//--------------
	// DEFINES
	//--------------
	
	private const int _cNumExitFlashes = 3;   // How many flashes used to indicate exit
	private const float _cExitFlash = 1.0f;   // How long each flash lasts on exit

	//--------------
	// MEMBERS
	//--------------
	
	// User given tutorial data
	public TutorialData[]                   _tutorialData = new TutorialData[(int)GlobalDefines.TUTORIALS.NUM_TUTORIALS];
	
	// Values for updating each frame
	private TutorialData                    _activeData;                                              // Actual active data
	
	// Root text object (e.g. For "Visual Warning" which then turns into "Negative Countdown" and "Time")
	public GUIEd_Object                     _titleText_Ed;
	public GUIEd_Object                     _countText_Ed;
	
	private GUIObject                       _titleText;
	private GUIObject                       _countText;
	
	// Exit update
	private int                             _exitInteration = _cNumExitFlashes; 
	private bool                            _waitingForInput    = false;
	private bool                            _exitPressed        = false;
	private float                           _exitCount          = 0.0f;
		
	// Used to update flash rate when time stopped
	private float                           _lastGlobaltime     = 0.0f;
	
	// Type of the currently shown tutorial
	private GlobalDefines.TUTORIALS         _activeType;
	private float _originalTimeScale = 1f;
	float initialTime;
	
	//--------------
    // INITIALISATION
    //--------------
    
	protected override void OnScreenActivatedInherited()
	{
		initialTime = Time.realtimeSinceStartup;
		FindGuiObjects();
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
		if (_exitPressed)
		{
			UpdateExitFlash();
		}
		else if (_activeData != null)
		{
			_activeData._flashCountDown -= Time.realtimeSinceStartup - _lastGlobaltime;
			if (_activeData._flashCountDown <= 0.0f)
			{
				// Turn off active
				_activeData.ActivateCurrentFlash(false);
				
				// Next
				_activeData.IterateCurrentFlash();
				
				// Turn on active
				_activeData.ActivateCurrentFlash(true);
			}
		}
		_lastGlobaltime = Time.realtimeSinceStartup;

		//if the screen has been on for more than 3 seconds, exit.
		if((_lastGlobaltime - initialTime) > 3.0f)
		{
			OnExitPressed();
		}
    }
    
	protected override void OnLateUpdateInherited()
	{
	}
    
    protected override void OnRefreshInherited()
    {
		SetGuiElements();
    }
    
    //--------------
    // GUI EVENTS (triggered by GUI input)
    //--------------
    
	protected override void OnLocationChangeInherited(string[] info) 
	{
		_originalTimeScale = Time.timeScale;
		Time.timeScale = 0.0f;  // Freeze time when displaying tutorial
		
		_exitPressed = false;
		
		_exitInteration = _cNumExitFlashes; 
		_exitCount = _cExitFlash;
		
		_activeType = GlobalInGameData._pCurrentTutorial;
		
		SetGuiElements();
		
		_waitingForInput = !Input.anyKey;
		
		_lastGlobaltime = Time.realtimeSinceStartup;

		GlobalInGameData._tutorialsDisplayed[(int)_activeType] = true;
	}
	
	private void OnTurnOffPressed()
	{
		if (_exitPressed)
		{
			return;
		}
		
		GlobalInGameData._pHelpOn = false;
		
		// All data as displayed
		for (int i = 0; i < (int)GlobalDefines.TUTORIALS.NUM_TUTORIALS; ++i)
		{
			GlobalInGameData._tutorialsDisplayed[i] = true;
		}
		OnExitPressed();
	}
	
	private void OnExitPressed()
	{
		// Set the active flash to inactive
		if (_activeData != null)
		{
			_activeData.ActivateCurrentFlash(false);
		}
		
		// Start updating exit number flash
		_exitPressed = true;
	}
	
	private void UpdateExitFlash()
	{		
		// Update counters
		_exitCount -= (Time.realtimeSinceStartup - _lastGlobaltime);
		if (_exitCount < 0.0f)
		{
			_exitCount = _cExitFlash;
			--_exitInteration;
		}
		
		// Set font
		if (_countText != null)
		{
			_countText.guiText = _exitInteration.ToString();
			_countText.active = true;
		}
		
		if (_exitInteration <= 0)
		{
			// Done
			
			// Clear data
			_activeData = null;
			
			// En-pause
			Time.timeScale = _originalTimeScale;
			
			if (_countText != null)
			{
				_countText.guiText = string.Empty;
				_countText.active = false;
			}
			
			// Save data
			_gameData.SaveTutorialsDisplayed();
			_gameData.Save("tutorials");
			
			// Go back
			if (Facades<FlowFacade>.Instance != null)
			{
				Facades<FlowFacade>.Instance.GoBack(string.Empty);
			}
		}
	}
    
    //--------------
    // HELPERS
    //--------------
	
	private void SetGuiElements()
	{
		// Find correct number to activate		
		foreach (TutorialData tutorial in _tutorialData)
		{
			if (tutorial == null)
			{
				continue;
			}
			
			// Not the active flash?
			if (tutorial._type != _activeType)
			{
				continue;
			}
                
            // Save active data
			_activeData = tutorial;
			
            // Reset flashes
            tutorial._currentFlash = 0;
            
			// Activate the current flash
			tutorial.ActivateCurrentFlash(true);
			
			// Time to wait before swapping the active flash
			tutorial._flashCountDown = tutorial._flashRate;
          
			// Change text
			if (_titleText != null)
			{
				_titleText.guiText = tutorial._titleTextId;
			}
			
			// Turn countdown off till needed
			if (_countText != null)
			{
				_countText.guiText = string.Empty;
				_countText.active = false;
			}
		}
	}
	
	private void FindGuiObjects()
	{
		if (_titleText == null)
		{
			// Root text object
			FindSingleGuiObject(ref _titleText_Ed, ref _titleText);
		}
		
		if (_countText == null)
		{
			// Countdown text object
			FindSingleGuiObject(ref _countText_Ed, ref _countText);
		}
		
		// Tutorials
		foreach (TutorialData tutorial in _tutorialData)
		{
			// Ignore if not given data
			if (tutorial == null)
			{
				continue;
			}
			
			// Flashes
			tutorial._numFlashes = tutorial._flashObject_Ed.Length;
			if (tutorial._numFlashes == 0)
			{
				continue;
			}
			
			// Find the gui object's associate with each flash
			tutorial._flashObject = new GUIObject[tutorial._numFlashes];
			for (int j = 0; j < tutorial._numFlashes; ++j)
			{
				FindSingleGuiObject(ref tutorial._flashObject_Ed[j], ref tutorial._flashObject[j]);
				
				if (tutorial._flashObject[j] != null)
				{
					// Make the flash visible but switched off
					tutorial._flashObject[j].visible = true;
					
					// Flashes have to be visible so that there children can be visible
					// so we need to jump through hoops to get the toggling flashing bits off and on
					List<DeepThought.Neuron> childList = new List<DeepThought.Neuron>();
					tutorial._flashObject[j].getChildren(childList);
					
					GUIObject child = null;
					foreach (DeepThought.Neuron node in childList)
					{
						if (node.getType() != "uiobj")
						{
							// Ignore touch feeback elements
							continue;
						}
						
						// Get child and make visible
						child = tutorial._flashObject[j].tryGetChild(node.getName()) as GUIObject;
						child.visible = true;
					}
					
					// Turn off active
					tutorial._flashObject[j].active = false;
				}
			}
		}
	}
}
