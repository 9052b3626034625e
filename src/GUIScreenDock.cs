using UnityEngine;
using DeepThought;

/// <summary>
/// A dummy GUI parent that allows us to work with screen coordinates, used internally by GUIM.
/// </summary>
public class GUIScreenDock : Neuron, IGUIObject
{
	private static GUIScreenAnchor s_anchor;	// used to represent the standard Screen anchoring.

	private Rect _rect;
	private Rect _screenBoundsNormalised; //Storage var to not keep realloc-ing this rect
	private GUIEd_Screen _monoScreen;
	private GameObject _gameObject;

	/// <summary>
	/// Initializes a new instance of the <see cref="GUIScreenDock"/> class.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="parameters">Parameters.</param>
	public GUIScreenDock( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{
		if ( s_anchor == null )
			s_anchor = new GUIScreenAnchor();
		_monoScreen = parameters.param as GUIEd_Screen;
		_gameObject = _monoScreen.gameObject;
	}

	/// <summary>
	/// Gets the MonoBehavaviour GUIScreen we're using as a dock.
	/// </summary>
	public GUIEd_Screen	MonoScreen			{ get { return _monoScreen; } }

	/// <summary>
	/// Our IGUIParent interface
	/// </summary>
	public IGUIObject	uiGroup				{ get { return this; } }
	public GameObject		gameObject			{ get { return _gameObject; } }
	public IGUIAnchor	anchor				{ get { return s_anchor; } }
	public GUIRect		bounds				{ get { Debug.LogWarning("Screen Dock has no local bounds, use screenBounds instead."); return null; } }
	public Rect			screenBounds		{ get { return GetScreenRect(); } }
	public float		depth				{ get { return 0; } }

	/// <summary>
	/// Our IGUIObject interface.
	/// </summary>
	public string localisationRoot			{ get { return _monoScreen.localisationRoot; } }
	public bool overlay						{ get { return _monoScreen.overlay; } }
	public bool modal						{ get { return _monoScreen.modal; } }
	public bool solo						{ get { return _monoScreen.solo; } }

	/// <summary>
	/// Active state of the screen - when false, calls OnScreenDeactived on whole hierarchy
	/// </summary>
	/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
	public bool active
	{ 
		get
		{ 
			return _monoScreen.isActive; 
		} 
		set 
		{ 
			// activating - push new state onto game object so we don't miss state notifications
			if (value == true)
			{
				_monoScreen.gameObject.SetActive(true);
			}
			// actually set the screen active - this sets the script activity and nested screen active states
			_monoScreen.isActive = value;
			// then recusively go through all children updating them
			foreach (Transform t in _monoScreen.transform)
			{
				GUIEd_Object  child = t.GetComponent<GUIEd_Object>();
				if (child != null)
				{
					child._object.active = value;
				}
			}
			// fire off messages
			if (Application.isPlaying)
			{
				if (value == true)
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Activate );
					
					if( _monoScreen != null )
					{
						_monoScreen.enabled = true;
						_monoScreen.SendMessage("OnScreenActivated", SendMessageOptions.DontRequireReceiver );
					}
				}
				else
				{
					Facades<GUILayoutFacade>.Instance.SendMessage(this, GUILayoutFacade.Message.Deactivate );
					
					if( _monoScreen != null )
					{
						_monoScreen.enabled = true;
						_monoScreen.SendMessage("OnScreenDeactivated", SendMessageOptions.DontRequireReceiver );
					}
				}
			}
			// actually de-activate the game object - this prevents the game object messages from firing off
			if (value == false)
			{
				_monoScreen.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Interactive state of the screen - when false, calls OnObjectNonInteractive to all child objects.
	/// </summary>
	/// <value><c>true</c> if interactive; otherwise, <c>false</c>.</value>
	public bool interactive
	{
		get
		{
			return _monoScreen.interactive;
		}
		set
		{
			_monoScreen.interactive = value;
			
			if( Application.isPlaying )
			{
				if( value == true )
					Facades<GUILayoutFacade>.Instance.SendMessage( this, GUILayoutFacade.Message.Interactive );
				else
					Facades<GUILayoutFacade>.Instance.SendMessage( this, GUILayoutFacade.Message.NonInteractive );
			}
		}
	}

	private Rect GetScreenRect()
	{
		_rect.xMin = 0;
		_rect.yMin = 0;
		_rect.xMax = Facades<GUILayoutFacade>.Instance.ScreenWidth;
		_rect.yMax = Facades<GUILayoutFacade>.Instance.ScreenHeight;
		return _rect;
	}

	//Returns a screen with normalised dimensions
	public Rect GetNormalizedScreenRect( ScreenSpace screenSpace )
	{
		_screenBoundsNormalised.xMin = 0;
		_screenBoundsNormalised.yMin = 0;
		_screenBoundsNormalised.xMax = 1;
		_screenBoundsNormalised.yMax = 1;
		//Need to change the space
		if( screenSpace == ScreenSpace.BLOrigin )
		{
			_screenBoundsNormalised.yMin = 1;
			_screenBoundsNormalised.yMax = 0;
		}
		return _screenBoundsNormalised;
	}
		
	/*
	 * Screen representation of an anchor
	 *
	 **************************************************************************************/
	internal class GUIScreenAnchor : IGUIAnchor
	{
		#region IGUIAnchor implementation

		public bool left
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool top
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool bottom
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool right
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool horizontal
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public bool vertical
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public float lockratio
		{
			get
			{
				return 1;
			}
			set
			{
			}
		}

		public GUIAnchor.LockAspect lockaspect
		{
			get
			{
				return GUIAnchor.LockAspect.None;
			}
			set
			{
			}
		}

		public AnchorMode anchorModeH
		{
			get
			{
				return AnchorMode.Center;
			}
			set
			{
			}
		}

		public AnchorMode anchorModeV
		{
			get
			{
				return AnchorMode.Center;
			}
			set
			{
			}
		}
		#endregion
		
	}
}
