using UnityEngine;

/// <summary>
/// Allows us to transparently change the way we change Vertex colours from ng to nng.
/// </summary>
public class GUIVertexColours
{
	private GUIEd_Object _o;

	public GUIVertexColours( GUIEd_Object o )
	{
		_o = o;
	}

	public Color		topLeft			{ get { return _o.topLeft; }	set { _o.topLeft = value; } }
	public Color		topRight		{ get { return _o.topRight; }	set { _o.topRight = value; } }
	public Color		bottomLeft		{ get { return _o.bottomLeft; }	set { _o.bottomLeft = value; } }
	public Color		bottomRight		{ get { return _o.bottomRight; } set { _o.bottomRight = value; } }

	// used by some button states to fade all textures, returns the highest corner alpha
	public float		alpha
	{
		get
		{
			return Mathf.Max( topLeft.a, topRight.a, bottomLeft.a, bottomRight.a );
		}
		set
		{
			Color col = _o.topLeft;
			col.a = value;
			_o.topLeft = col;
			
			col = _o.topRight;
			col.a = value;
			_o.topRight = col;
			
			col = _o.bottomLeft;
			col.a = value;
			_o.bottomLeft = col;
			
			col = _o.bottomRight;
			col.a = value;
			_o.bottomRight = col;
		}
	}
}
