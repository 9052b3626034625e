using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
//
//	ScreenControllerSpeedorNotice
//
//	Class that controls the input of speedor screen.
//	Can trigger race start or transitions to the speedor shop.
//
///////////////////////////////////////////////////////////////////////////////
public class ScreenControllerSpeedorNotice : ScreenController
{
	//--------------
	// MEMBERS
	//--------------
	
	private int 				_speedorIndex			= 0;
	
	// Rainbow Speedor
	public GUIEd_Object[]		_speedorImages_Ed		= new GUIEd_Object[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];
	private GUIObject[]			_speedorImages			= new GUIObject[(int)GlobalDefines.CHARACTERS.NUM_CHARACTERS];

	//--------------
    // INITIALISATION
    //--------------
    
	public ScreenControllerSpeedorNotice() : base()
	{
	}
	protected override void OnInitialiseInherited()
	{
	}
	protected override void OnScreenActivatedInherited()
	{
		FindGuiObjects();
	}
	protected override void OnScreenDeactivatedInherited()
	{
	}
	    
	//--------------
	// METHODS
	//--------------
		
	protected override void OnUpdateInherited()
	{
	}
	protected override void OnLateUpdateInherited()
	{
	}
	protected override void OnRefreshInherited()
	{
		SetSpeedorGuiElements();
	}

    protected override void OnLocationChangeInherited(string[] info) 
    {
		if (!GlobalInGameData._pSpeedorUnlocked)// Just in case
		{
			OnDonePressed();
		}
		
		LookUpInitialSpeedor();
		SetSpeedorGuiElements();
	}
	
	///////////////////////////////////////////////////////////////////////////
    //	GUI EVENTS (triggered by GUI input)
	///////////////////////////////////////////////////////////////////////////
	
	private void OnDonePressed()
	{
		if (Facades<FlowFacade>.Instance != null)
		{
			if (GlobalInGameData._pReplayPressed)
			{
				Facades<FlowFacade>.Instance.FollowLink("Loading");
			}
			else if (GlobalInGameData._pReturnToTournamentSelect)
			{
				Facades<FlowFacade>.Instance.FollowLink("TournamentSelect");
			}
			else 
			{
				Facades<FlowFacade>.Instance.FollowLink("LevelSelect");
			}
		}
	}
	
	private void OnUpgradePressed()
	{
		if (Facades<FlowFacade>.Instance != null)
		{
			Facades<FlowFacade>.Instance.FollowLink("SpeedorShop");
		}
	}
	
	private void LookUpInitialSpeedor()
	{		
		// Lookup speedor type from data
		string name = GlobalDefines.NameString(GlobalInGameData._pUnlockedSpeedor);
		_speedorIndex = GlobalDefines.NameId(name);
	}
	
	///////////////////////////////////////////////////////////////////////////
    //	SET GUI ELEMENTS
	///////////////////////////////////////////////////////////////////////////
	
	private void SetSpeedorGuiElements()
	{
		// Turn off all
		for (int i = 0, j = _speedorImages.Length; i < j; ++i)
		{
			if (_speedorImages[i] == null)
			{
				continue;
			}
			
			// Deactivate the informative flash object
			_speedorImages[i].active = false;
			_speedorImages[i].visible = false;
			
			// Make sure its alpha is at 0
			_speedorImages[i].alphaInShader = 0.0f;
		}
		
		// Turn on in the appropriate section
		_speedorImages[_speedorIndex].active = true;
		_speedorImages[_speedorIndex].visible = true;
		
		// Make sure its alpha is at 1
		_speedorImages[_speedorIndex].alphaInShader = 1.0f;
	}
	
	private void FindGuiObjects()
	{
        // Pickup icons
		{
			for (int i = 0, j = _speedorImages_Ed.Length; i < j; ++i)
			{
				if (_speedorImages[i] == null && _speedorImages_Ed[i] != null)
				{
					FindSingleGuiObject(ref _speedorImages_Ed[i], ref _speedorImages[i]);
				}
			}
		}
	}
}
