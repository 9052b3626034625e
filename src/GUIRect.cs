/*
 * Wraps a GUIEd_Object so code can read and write its offset and size. The property setters write
 * straight through to that object, but the cached rect only picks up changes when UpdateRect is
 * called.
 */
using UnityEngine;


/// <summary>
/// Helper class to allow us to update the GUIEd properties from code.
/// </summary>
public class GUIRect
{
	private GUIEd_Object _o;
	
	private Rect _rect;

	public GUIRect( GUIEd_Object o )
	{
		_o = o;
		UpdateRect();
	}

	public Rect rect	{ get { return _rect; } }

	public void UpdateRect()
	{
		_rect.x		= _o.xoffset;
		_rect.y		= _o.yoffset;
		_rect.width = _o.width;
		_rect.height = _o.height;
	}

	public float	xoffset		{ get { return _o.xoffset; }	set { _o.xoffset = value; } }
	public float	yoffset		{ get { return _o.yoffset; }	set { _o.yoffset = value; } }
	public float	width		{ get { return _o.width; }		set { _o.width = value; } }
	public float	height		{ get { return _o.height; }		set { _o.height = value; } }
	
	public static Rect	FullScreenBounds()
	{
		// Spans from the origin to the screen size reported by the registered GUILayoutFacade.
		return new Rect( 0, 0, Facades<GUILayoutFacade>.Instance.ScreenWidth, Facades<GUILayoutFacade>.Instance.ScreenHeight );
	}
}
