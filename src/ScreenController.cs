using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DeepThought;
using UnityEngine;
[RequireComponent(typeof(GUIEd_Screen))]
public abstract class ScreenController : MonoBehaviour 
{
	#region General use data structures

	internal enum IMAGE_TYPES
	{
		CHI,
		FLAG,
		HEAD,
		PARTS,
		STUD,
		TIMER,

		// DONT PUT ANY NEW TYPES AFTER "INVALID" USE THE "ORDER BY LETTER" RULE FOR THE BLOOMING UI GROUP STRUCTURE??!
		INVALID,
		NUM_IMAGETYPES = INVALID
	}

	[Serializable]
	public class AchievementBar
	{
		public GUIEd_Object _nameText_Ed;
		public GUIEd_Object _descText_Ed;
		public GUIEd_Object _lockedIcon_Ed;
		public GUIEd_Object _tickedIcon_Ed;
		public GUIEd_Object _chi_Ed;
		public GUIEd_Object _flag_Ed;
		public GUIEd_Object _head_Ed;
		public GUIEd_Object _parts_Ed;
		public GUIEd_Object _stud_Ed;
        public GUIEd_Object _timer_Ed;

		internal bool _unlocked;
		internal string _nameId;
		internal string _descId;
		internal IMAGE_TYPES _imageType;
		
		internal GUIObject _nameText;
		internal GUIObject _descText;
		internal GUIObject _lockedIcon;
		internal GUIObject _tickedIcon;
		internal GUIObject _chi;
		internal GUIObject _flag;
		internal GUIObject _head;
		internal GUIObject _parts;
		internal GUIObject _stud;
        internal GUIObject _timer; }

	[Serializable]
	public class ElementFxData
	{
		public GUIEd_Object _element_Ed;

		internal GUIObject _element;
		internal int _dummyInt;
		internal float _dummyFloat;
		internal float _speed = 1.0f;
		private float _alpha = 1.0f;

		public bool _pPlaying { get { return GetAnimPlaying(); } }
		public float _pAlpha 
		{  
			get { return _alpha; }
			set
			{
				_alpha = value;
				if(_element != null &&
				   _element.alphaInShader != _alpha)
				{
					_element.alphaInShader = _alpha;
				}
			}
		}

		// The animation play and rewind/stop logic varies from one game object to the 
		// the next.
		// We could attempt to handle that with this class or add boolean flags to it 
		// from the ScreenController. To do this only in one spot we are going to
		// interact directly with the data.
		internal void Play()
		{
			if(_element_Ed != null)
			{
				_element_Ed.OnPlayAnimation(_speed);
			}
		}

		internal float GetAnimParametric()
		{
			if(_element_Ed != null)
			{
				return _element_Ed.OnGetAnimParametric();
			}
			else
			{
				return GlobalDefines._cInvalidFloat;
			}
		}

		internal bool GetAnimPlaying()
		{
			if(_element_Ed != null)
			{
				return _element_Ed.OnGetAnimPlaying();
			}
			else
			{
				return false;
			}
		}

		internal void Rewind()
		{
			Stop();
			if(_element_Ed != null 
			   && _element_Ed.animation != null)
			{
				_element_Ed.OnRewindAnimation();
			}
		}

		internal void Stop()
		{
			if(_element_Ed != null 
			   && _element_Ed.animation != null)
			{
				_element_Ed.OnStopAnimation();
			}
		}
	}

	internal class ImageData
	{
		internal GUIObject _guiObj;
		internal int _actualCharId;
	}
	#endregion

	#region General Screen data and functionality implementation
	[FlagsAttribute]
	protected enum SCREENFLAG
	{
		IsInitialised = 1 << 0,
		IsVisible = 1 << 1,
		FirstUpdateOnShown = 1 << 2,
		FirstUpdateEver = 1 << 3
	}

	protected int _currentStudsValue;
	protected Neuron _screenVisibilityNeuron;
	
	// All this GUi screens are displayed as 3D meshes. We interact with the screen which
	// visualises the mesh using the GUIEd_Screen class(or subclass thereof, as it makes
	// life a bit easier.
	protected GUIEd_Screen _screenInspectorScript;
	
	// The GUIs are data/logic/visuals separated.
	// There is one top level control neuron for all the data in any GUIs that we use, it's 
	// in the database under root.screens
	// There should be one top level screen in the scene which is the database visual
	// analog. The inspector script controls the screen.
	// The scripts in the screen are bereft of data. They may contain some basic logic such 
	// as a list of database query paths for the next screen, but most of the logic is 
	// in here. Put data in the database in the data folder, except for stuff that 
	// is associated only with the visuals. Place data in the database for stuff that is
	// associated directly with the game-player. That way we can interface the same game
	// to another database, or multiple of them, without to many changes. Only visuals
	// and some simple visual logic depends intimately on the database structure.
	protected GameDataFacade _gameData;
	
	// GUIObjects are the visual interface with the database visuals. These are updated
	// to display whatever we need it to be. The Ted GUIEd_Screen class will also 
	// interface with these when the user interacts with the visuals in the game.
	private GUIObject _audioBtnOn;
	private GUIObject _audioBtnOff;
	private GUIObject _fullScreenBtn;
	private GUIObject _studsTotal;
	private GUIObject _textDummy;
	
	// GUIEd_Objects are Ted specific mono objects which also talk to the database. They
	// give the GUIObjects some useful procedures which slightly abstracts them.
	private GUIEd_Object _audioBtnOn_Ed;
	private GUIEd_Object _audioBtnOff_Ed;
	private GUIEd_Object _fullScreenBtn_Ed;
	private GUIEd_Object _studsTotal_Ed;
	public GUIEd_Object _textDummy_Ed;
	
	// A set of boolean flags to trigger actions at significant stages of the update cycle
	private SCREENFLAG _screenFlags;
	

	protected ScreenController()
	{
	}
	
	#endregion
	
	#region Functionality called directly from Unity engine
	
	void Update()
	{
		if(!CheckFlag(SCREENFLAG.IsVisible))
		{
			return;
		}
		if(!CheckFlag(SCREENFLAG.IsInitialised))
		{
			Initialise();
		}
		
		OnUpdateInherited();
	}
	
	
	// Update is called once per frame. This is the point when the screen is actually visible
	// this is required for things like sending GUI Events and animation rewinding.
	void LateUpdate()
	{	
		OnLateUpdateInherited();
		
		if(CheckFlag(SCREENFLAG.FirstUpdateOnShown))
		{
			UpdateStudValue();
			ToggleFlag(SCREENFLAG.FirstUpdateOnShown);
		}
		if(CheckFlag(SCREENFLAG.FirstUpdateOnShown))
		{
			ToggleFlag(SCREENFLAG.FirstUpdateOnShown);
		}
		if(CheckFlag(SCREENFLAG.FirstUpdateEver))
		{
			ToggleFlag(SCREENFLAG.FirstUpdateEver);
		}
	}
	
	public void OnLocationChange(string[] info)
	{
		SetFlag(SCREENFLAG.FirstUpdateOnShown, true);
		
		// Not specifically tied to the gui. Just something I use to check if we are
		// on the gameplay stages in the game.
		// This is set true when the Game Manager objects on that level are loaded.
		GlobalInGameData._pHudShown = false;
		
		UpdateStudValue();
		
		OnLocationChangeInherited(info);
		
		if(_fullScreenBtn != null)
		{
			_fullScreenBtn.active = false;
		}
		if (_audioBtnOn != null)
		{
			_audioBtnOn.active = false;
		}
		if (_audioBtnOff != null)
		{
			_audioBtnOff.active = false;
		}
	}
	
	// Called by GUIScreen when this screen is set visible
	public void OnScreenActivated()
	{
		_gameData = GlobalInGameData._pGameDataFacade;

		if(!CheckFlag(SCREENFLAG.IsInitialised))
		{
			Initialise();
		}
		
		OnScreenActivatedInherited();
		
		SetFlag(SCREENFLAG.IsVisible , true);
	}
	
	// Called by GUIScreen when this screen is set to not visible.
	public void OnScreenDeactivated()
	{
		OnScreenDeactivatedInherited();
		SetFlag(SCREENFLAG.IsVisible , false);
	}

	public void Initialise()
	{
		OnInitialiseInherited();
		
		// Populates the GUIEd_Objects. This way we can set gui elements in the inspector
		// by dragging them to the mono slots in the inspector.
		_screenInspectorScript = gameObject.GetComponent<GUIEd_Screen>();
		if(_screenInspectorScript != null)
		{
			_audioBtnOn_Ed = _screenInspectorScript.GetGUIObject("navBtnsHolder/audioBtn");
			if(_audioBtnOn == null && _audioBtnOn_Ed != null)
			{
				FindSingleGuiObject(ref _audioBtnOn_Ed, ref _audioBtnOn);
			}
			
			_audioBtnOff_Ed = _screenInspectorScript.GetGUIObject("navBtnsHolder/audioBtnOff");
			if(_audioBtnOff == null && _audioBtnOff_Ed != null)
			{
				FindSingleGuiObject(ref _audioBtnOff_Ed, ref _audioBtnOff);
			}
			
			_fullScreenBtn_Ed = _screenInspectorScript.GetGUIObject("navBtnsHolder/fullScreenBtn");
			if(_fullScreenBtn == null && _fullScreenBtn_Ed != null)
			{
				FindSingleGuiObject(ref _fullScreenBtn_Ed, ref _fullScreenBtn);	
			}
			
			_studsTotal_Ed = _screenInspectorScript.GetGUIObject("navBtnsHolder/studsTotal/label");	
			if(_studsTotal == null && _studsTotal_Ed != null)
			{
				FindSingleGuiObject(ref _studsTotal_Ed, ref _studsTotal);
			}
			
			if(_textDummy == null && _textDummy_Ed != null)
			{
				FindSingleGuiObject(ref _textDummy_Ed, ref _textDummy);
			}
		}
		
		SetFlag(SCREENFLAG.IsInitialised, true);
	}
	
	protected bool CheckFlag(SCREENFLAG flag)
	{
		return ((_screenFlags & flag) != 0);
	}
	
	protected void ToggleFlag(SCREENFLAG flag)
	{
		_screenFlags ^= flag;
	}
	
	protected void SetFlag(SCREENFLAG flag, bool set)
	{
		if(CheckFlag(flag) != set)
		{
			ToggleFlag(flag);
		}
	}
	
	protected void FindSingleGuiObject(ref GUIEd_Object edObj, ref GUIObject obj)
	{
		obj = null;
		
		if(edObj != null)
		{
			obj = edObj._object;
			
			if(obj == null)
			{
				Debug.LogError("ScreenController::FindGUiObjects() - " + edObj.name + " Set Cant be found.");
			}
		}
	}
	
	internal IMAGE_TYPES GetAchiCatagoryImageType(string catagory)
	{
		switch(catagory)
		{
		case "studs":
			return ScreenController.IMAGE_TYPES.STUD;
		case "chi":
			return ScreenController.IMAGE_TYPES.CHI;
		case "speedorz":
		case "customisation":
			return ScreenController.IMAGE_TYPES.PARTS;
		case "stars":
			return ScreenController.IMAGE_TYPES.FLAG;
		case "wins":
		case "stages":
			return ScreenController.IMAGE_TYPES.TIMER;		
		case "friends":
		default :
			return ScreenController.IMAGE_TYPES.HEAD;
		}
	}

	#endregion
	
	#region Functionality implemented for general use on the GUIs
	
	// The GUI interface signals this when its visibility changes.
	public void OnRefresh()
	{
		// Allow subclasses to add additional Refreshing data for their screens audio etc
		OnRefreshInherited();
		
	    if (SoundManager.Instance != null)
	    {
	        if (SoundManager.Instance.Mute)
	        {
	            OnAudioOffPressed();
	        }
	        else
	        {
	            OnAudioOnPressed();
	        }
	    }
	}
	
	protected void OnFullScreen()
	{
	}
	
	protected virtual void OnAudioOnPressed()
	{
		if (_audioBtnOn != null)
		{
			_audioBtnOn.active = false; 
		}
		if (_audioBtnOff != null)
		{
			_audioBtnOff.active = true;
		}
		if(SoundManager.Instance != null)
		{
		    SoundManager.Instance.Mute = false;
		}
	}
	
	protected virtual void OnAudioOffPressed()
	{
		if (_audioBtnOn != null)
		{
			_audioBtnOn.active = true;
		}
		if (_audioBtnOff != null)
		{
			_audioBtnOff.active = false;
		}
		if (SoundManager.Instance != null)
		{
		    SoundManager.Instance.Mute = true;
		}
	}
	
	protected void OnButtonHover()
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShot3DSound("Menu_HoverOver", Vector3.zero);
		}
	}
	
	protected void OnButtonLeave()
	{
		if(SoundManager.Instance != null)
		{
		    SoundManager.Instance.PlayOneShot3DSound("Menu_HoverOff", Vector3.zero);
		}
	}
	
	protected void OnButtonPress()
	{
	}
	
	protected void OnButtonRelease()
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
		}
	}

	protected virtual void OnBackButtonRelease() 
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShot3DSound("Menu_Back_02", Vector3.zero);
		}
	}	

	protected void OnLockedButtonRelease()
	{
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.PlayOneShot3DSound("Menu_Locked", Vector3.zero);
		}
	}	
	
	protected void UpdateStudValue(int numChange = 0)
	{
		if(_gameData == null)
		{
			return;
		}
		
		if(numChange != 0)
		{
			_gameData.ModifyStuds(numChange);
		}
		
		_currentStudsValue = _gameData.GetStudsValue(); 
		
		if(_studsTotal == null)
		{
			FindSingleGuiObject(ref _studsTotal_Ed, ref _studsTotal);
		}
		
		if(_studsTotal != null)
		{
			Debug.Log("Setting Stud Value to be: "+_currentStudsValue.ToString());
			// Must Format using the right culture o.o!
			_studsTotal.guiText = string.Format(CultureInfo.InvariantCulture,"{0:N0}",_currentStudsValue);
			_studsTotal.Refresh(true);
		}
	}

	protected IEnumerator RenderDelay()
	{
		yield return new WaitForSeconds(2.0f); 
	}

	protected IEnumerator WindowDelay()
	{
		yield return new WaitForSeconds(2.0f); 
	}

	protected void LocalizeString(ref string stringToLocalize)
	{
		if (_textDummy == null)
		{
			return;
		}

		_textDummy.guiText = stringToLocalize;
		_textDummy.onChange("textid");
		if (_textDummy.HasTextData())
		{
			 stringToLocalize = _textDummy.textData.GetLocalisedText();
		}
	}

	#region ScreenController abstract functions
	// These methods will be implemented with any specific
	// functionality needed for the Unity update cycle for the relevant screen.
	protected abstract void OnScreenActivatedInherited();
	protected abstract void OnScreenDeactivatedInherited();
	protected abstract void OnInitialiseInherited();
	protected abstract void OnUpdateInherited();
	protected abstract void OnLateUpdateInherited();
	protected abstract void OnLocationChangeInherited(string[] info);
	protected abstract void OnRefreshInherited();
	#endregion

	#endregion
}
