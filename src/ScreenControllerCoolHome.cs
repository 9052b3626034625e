/*
 * Drives a home screen of incentive buttons, each paying a one-time stud reward whose gathered
 * state is kept in game data. On location change the gathered flags are read back from game data
 * and the widgets shown or hidden. Activation resolves the widgets and writes each active reward
 * value as text. A press marks the reward gathered, pays it, hides its widgets, saves every flag,
 * may open an external URL and then follows the button's flow link. The shared scratch value
 * GlobalDefines._globalDummyValue carries each flag between this class and game data.
 */
using UnityEngine;
using System;

public class ScreenControllerCoolHome : ScreenController
{
	
	[Serializable]
	public class ButtonData
	{
		public int _buttonId = 0;
			/// <summary>
			/// Runtime state filled from game data by LookUpInitialData; once true the reward is
			/// not paid again and the widgets stay hidden.
			/// </summary>
			internal bool _incentiveGathered = false;
		/// <summary>
		/// Reward in thousands of studs: the default 10 is shown and paid as 10 * 1000 = 10,000.
		/// </summary>
		public int _incentiveValue = 10;
		public bool _incentiveActive = true;
		/// <summary>
		/// Name of the game-data parameter that stores this button's gathered flag.
		/// </summary>
		public string _incentiveName = GlobalDefines._cEmptyString;
		/// <summary>
		/// Flow link followed after a press; when left empty nothing is followed.
		/// </summary>
		public string _linkOnPress = GlobalDefines._cEmptyString; 
		
		public GUIEd_Object	_incentiveImage_Ed	= null;
			/// <summary>
			/// Runtime object filled from _incentiveImage_Ed by FindGuiObjects; the label fields
			/// below pair up the same way.
			/// </summary>
			internal GUIObject		_incentiveImage 	= null;
		public GUIEd_Object	_incentiveLable_Ed 	= null;
			internal GUIObject		_incentiveLable 	= null;
	}
	public ButtonData[] _incentives = null;
	
	public ScreenControllerCoolHome()
	{
	}
	
	//-------------------------------------------------------------------------------  
	private void OnButtonPressed1()
	{
		// Button handlers pass 1-based ids, which OnButtonPressed maps to array indices 0 to 2.
		OnButtonPressed(1);
	}
	//-------------------------------------------------------------------------------  
	private void OnButtonPressed2()
	{
		OnButtonPressed(2);
	}
	//-------------------------------------------------------------------------------  
	private void OnButtonPressed3()
	{
		OnButtonPressed(3);
	}

	//-------------------------------------------------------------------------------  
	protected override void OnInitialiseInherited()
	{
	}
	//-------------------------------------------------------------------------------  
	protected override void OnScreenActivatedInherited()
	{
		FindGuiObjects();
		
		// Only active incentives get text, shown in thousands with invariant grouping, so a value
		// of 25 becomes "25,000".
		foreach(ButtonData button_info in _incentives)
		{
			if(button_info != null)
			{
				if(button_info._incentiveActive == true)
				{
					button_info._incentiveLable.guiText = 
							string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}",
									button_info._incentiveValue*1000);
				}
			}
		}
	
	}
	//-------------------------------------------------------------------------------  
	protected override void OnScreenDeactivatedInherited()
	{
	}
	//-------------------------------------------------------------------------------  
	protected override void OnUpdateInherited()
	{
	}
	//-------------------------------------------------------------------------------  
	protected override void OnLateUpdateInherited()
	{
	}
	//-------------------------------------------------------------------------------  
	protected override void OnRefreshInherited()
	{
		SetGuiElements();
	}
	

	// =============================================================================
	// Button Callbacks
	// =============================================================================

	//-------------------------------------------------------------------------------  
	private void OnButtonPressed(int buttonId)
	{
		Debug.Log("ScreenControllerCoolHome::OnButtonPressed()");
		
		//buttons start at 1 not 0 so fix this now)
		int buttonIndex = buttonId-1;
		
		// An id beyond the array length is logged and ignored; id 3 with two entries gives index 2
		// and stops here.
		if(buttonIndex>=_incentives.Length)
		{
			Debug.LogError("ScreenControllerCoolHome::OnButtonPressed - the button ID passes in is not valid: " + buttonId);
			return;
		}
		
		if(_incentives[buttonIndex]._incentiveActive == true)
		{
			// The gathered check keeps repeated presses from paying the same reward twice.
			if(_incentives[buttonIndex]._incentiveGathered == false)
			{
				_incentives[buttonIndex]._incentiveGathered = true;
				UpdateStudValue(_incentives[buttonIndex]._incentiveValue * 1000);
			}
		}
		
		SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02",Vector3.zero);
		// Hide the widgets at once, then persist the new flag through OnScreenLeave before opening
		// a URL or following a link.
		SetGuiElements();
		OnScreenLeave();
		
		// Only ids 1 and 2 open a URL; id 3 goes straight to its link.
		openMyUrl(buttonId);

		if(_incentives[buttonIndex]._linkOnPress != GlobalDefines._cEmptyString && Facades<FlowFacade>.Instance != null)
		{
			Facades<FlowFacade>.Instance.FollowLink(_incentives[buttonIndex]._linkOnPress);
		}
		Debug.Log("ScreenControllerCoolHome::~OnButtonPressed()");
	}
	
	// =============================================================================
	// Internal Functions
	// =============================================================================

	//------------------------------------------------------------------------------
	protected override void OnLocationChangeInherited(string[] info)
	{
		LookUpInitialData();
		SetGuiElements();
	}
	
	//------------------------------------------------------------------------------
	public void OnScreenLeave()
	{
		if(_gameData == null) return;

		foreach(ButtonData config in _incentives)
		{
			if(config != null)
			{
				// Gathered is stored as 0 and not gathered as 1, matching the read in
				// LookUpInitialData.
				GlobalDefines._globalDummyValue.setNumber((config._incentiveGathered) ? 0f : 1f);		
				_gameData.ManageGameData(true, _gameData.GetDataParamIdFromName(config._incentiveName), ref GlobalDefines._globalDummyValue);
			}
		}
		
		// Money and incentive data are both saved, so a paid reward and its gathered flag persist
		// together.
		_gameData.Save("money");
		_gameData.Save("incentives");	
	}

	//------------------------------------------------------------------------------
	void LookUpInitialData()
	{

		foreach(ButtonData config in _incentives)
		{
			if(config != null)
			{
				// The false call fills the shared scratch value from the named parameter,
				// overwriting it for each button in turn.
				_gameData.ManageGameData(false, 
			                         _gameData.GetDataParamIdFromName(config._incentiveName),
			                         ref GlobalDefines._globalDummyValue);

				config._incentiveGathered = (GlobalDefines._globalDummyValue.getNumber() == 0);
			}
		}
	}

	//------------------------------------------------------------------------------
	void SetGuiElements()
	{
		foreach(ButtonData config in _incentives)
		{
			if(config != null)
			{
				if(config._incentiveImage != null)
				{
					// Widgets show only while the incentive is active and not yet gathered; the
					// label follows the image and sits under the same image check.
					config._incentiveImage.active = config._incentiveActive && !config._incentiveGathered;
					config._incentiveLable.active = config._incentiveActive && !config._incentiveGathered;
				}		
			}
		}
	}

	//------------------------------------------------------------------------------
	void FindGuiObjects()
	{
		foreach(ButtonData config in _incentives)
		{
			if(config != null)
			{
				// Objects already resolved are kept, so repeated activations skip the lookup.
				if(config._incentiveImage == null)
				{
					FindSingleGuiObject( ref config._incentiveImage_Ed, 
					                    ref config._incentiveImage);
				}

				if(config._incentiveLable == null)
				{
					FindSingleGuiObject( ref config._incentiveLable_Ed, 
					                 	ref config._incentiveLable);
				}	
			}
		}
	}
	
	private void openMyUrl(int urlNum)
	{
		
		Debug.Log("OPEN A URL = " + urlNum);
		
		if(urlNum == 1)
		{
			Application.OpenURL(GlobalDefines._cLegoWorldOfChimaUrl);
		}
		if(urlNum == 2)
		{
			Application.OpenURL(GlobalDefines._cLegoVideosUrl);
		}
	}
}
