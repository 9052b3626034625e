using System;
using UnityEngine;
using System.Collections.Generic;

public class TexturePack : MonoBehaviour
{
	public Texture	textureOverride;	// an in - editor texture override

	[NonSerialized]
	private Texture _texture;		// an actual texture that is pushed onto the material, resource loaded OR inspector assigned.
	
	[NonSerialized]
	private Boolean isInitialised;
	
	public TextAsset map;	// the pasted map text		
	public Vector2 originalSize;	// the size of the texture for this map
	public String resourceLocation;
	public String resourceLocationLowMemory;
		
	Dictionary<String, Rect>	_rects;
	private String[] _names;
	
	
	// getters

	public Texture		texture			{ get { return _texture; } }


	// Initialisation
	public Boolean Init()
	{
		if ( isInitialised == true )
		{
			return true;
		}
		else if ( _texture == null && textureOverride != null )
		{
			_texture = textureOverride;
		}
		
		// if the texture is not assigned, then attempt to resource load it
		if ( _texture == null )
		{
			if ( GUILayoutFacade.IS_LOW_MEMORY_MODE && resourceLocationLowMemory != null && resourceLocationLowMemory.Length > 0 )
			{
				_texture = Resources.Load( resourceLocationLowMemory ) as Texture2D;
			}
			if ( _texture == null && resourceLocation != null && resourceLocation.Length > 0 )
			{
				_texture = Resources.Load( resourceLocation ) as Texture2D;
			}
		}
		
		// if the texture is still not assigned, or no map, return
		if ( _texture == null || map == null )
		{
			return false;
		}
		
		// calculate the rects using the map based on the original size
		if ( originalSize.x == 0 || originalSize.y == 0 )
		{
			Debug.LogWarning(name + " doesn't have original size set");
			return false;
		}
		isInitialised = ( CalculateRects() > 0 );

		return isInitialised;
	}

	
	// calculated rects from the map - with chek for non parseable lines - all the rects are tallied in error check
	// return value tells us how many successful entries were parsed.
	private int CalculateRects()
	{
		String[] entries = map.text.Split( new char[] { '\n', '\r' } );
		
		int count = entries.Length;
		
		if ( count == 0 )
		{
			return 0;
		}
		
		// create the dictionary
		_rects = new Dictionary<string, Rect>( count );
				
		// value still not over 1.0f so we're relative size for us.
		float scaleX = _texture.width / originalSize.x;
		float scaleY = _texture.height / originalSize.y;
		
		// read rect format : name = x y w h
		foreach( String entry in entries )
		{
			if ( entry.Length == 0 )
			{
				count--;
				continue;
			}
			
			String[] comp = entry.Split( new char[] { '=' } );
			
			if ( comp.Length != 2 )
			{
				Debug.LogError("Texture Pack Parse Error: " + _texture.name);
				count--;
				continue;
			}
			
			String name = comp[ 0 ].Trim();			
			String param = comp[ 1 ].Trim();
			 
			String[] properties = param.Split( new char[] { ' ' } );
			
			float x, y, w, h;
			
			// check for unparseable stuff
			if (			properties.Length >= 4
					&&		Single.TryParse( properties[ 0 ], out x )
					&&		Single.TryParse( properties[ 1 ], out y )
					&&		Single.TryParse( properties[ 2 ], out w )
					&&		Single.TryParse( properties[ 3 ], out h )
				)
			{
				Rect rect = new Rect(		scaleX * x,
											scaleY * y,
											scaleX * w,
											scaleY * h	);
											
				// store rect
				_rects.Add( name, rect );
			}
			else
			{
				count--;
			}

		}

		_names = new String[ _rects.Count ];
		int idx = 0;
		foreach( KeyValuePair<String, Rect> kvp in _rects )
			_names[ idx++ ] = kvp.Key;

		return count;
	}

	public String[] GetNames()
	{
		return _names;
	}

	// helper functions
	public Boolean HasRect( String name )
	{
		return _rects.ContainsKey( name );
	}
	
	public Rect GetRect( String name )
	{
		return _rects[ name ];
	}
}
