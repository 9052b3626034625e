using System;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

/// <summary>
/// Render system, cameras and material management.
/// </summary>
public class GUIRenderFacade : Neuron
{
	private byte _guiCamStartDepth;
	
	// all them cameras, the first is the root, with additional up to max nr
	private List<Neuron> _cameraNodes = new List<Neuron>();

	private Dictionary< string, GameObject > _cameras = new Dictionary< string, GameObject >();
		
	// a strongly typed dictionary of material names, this is just a cache for getting the right material
	// during gui object render preparation. this way they can all share the same material
	private Dictionary<String, Material> _materialDictionary;

	public GUIRenderFacade( Neuron parent, CreationParameters parameters ) : base(parent, parameters)
	{
		Neuron gameCameras = tryGetChild( "guiCameras" );
		if ( gameCameras != null )
		{
			Neuron startDepth = gameCameras.tryGetChild( "guiCamStartDepth" );
			if ( startDepth != null )
			{
				_guiCamStartDepth = (byte)startDepth.getValue().getNumber();
			}

			gameCameras.getChildren( "camera", _cameraNodes );
		}

		_materialDictionary = new Dictionary<string, Material>();
		
		Initialise();
	}
	
	
	// register any neuron system extensions required by this class
	public static void StaticInitialise()
	{
		NeuronFactoryStore.add<Neuron>( "camera" );
	}

	/*
	 * Cameras
	 *
	 **************************************************************************************/
	// create our cameras, first check if we have a basic root gui cam, then check for subsequent ones up to max.
	private void Initialise()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Initialising GUI Rendering");
		}

		byte _camnr = 0;
		foreach( Neuron cameranode in _cameraNodes )
		{
			_camnr += (byte)( CreateCamera( cameranode ) ? 1 : 0 );
		}

		Facades<GUIRenderFacade>.Register( this );
	}

	// remove all material references.
	public void ClearMaterials()
	{
		_materialDictionary = null;
	}

	
	// get or create a gui material that can then be shared.
	public Material GetSharedGuiMaterial( String materialName, Texture texture = null, String shaderName = "Custom/VertexColorUnlit", String gradientTexture = null, Boolean distanceFont = false )
	{
		if( materialName == null )
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("Material name is null!");
			}
			return null;
		}

		if ( _materialDictionary == null )
		{
			_materialDictionary = new Dictionary<String, Material>();
		}

		// if it exists, return that
		if( _materialDictionary.ContainsKey( materialName ) == true )
			return _materialDictionary[materialName];
		
		// else create and store a new one
		Shader shader = Shader.Find( shaderName );
		if( shader == null )
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("Could not find shader " + shaderName);
			}
			return null;
		}

		Material material = new Material( shader );
		material.name = materialName;
		// assign texture if specified
		if( texture != null )
		{
			material.mainTexture = texture;
		}
		// assign gradient map, if material supports it
		if ( gradientTexture != null && material.HasProperty("_GradientMap") )
		{
			Texture gradTexture = null; 
			if ( gradTexture == null )
			{
				Debug.LogError("QZX - GUIObject::GetSharedGuiMaterial Could not Load Gradient: " + gradientTexture);
			}
			else
			{
				material.SetTexture("_GradientMap", gradTexture);
			}
		}
		_materialDictionary[materialName] = material;
		
		// done
		return material;
	}

	// gets a camera by name.
	public Camera GetCamera( string name )
	{	
		return _cameras[ name ].camera;
	}

	public bool HasCamera( string name )
	{
		return _cameras.ContainsKey( name );
	}
	
	public void RefreshCamera( string name )
	{
		if ( HasCamera( name ) == false )
			return;

		GetCamera( name ).orthographicSize = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
	}

	public void Refresh()
	{
		foreach( GameObject obj in _cameras.Values )
			obj.camera.orthographicSize = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
	}

	public Neuron AddCamera( string name )
	{
		Neuron guiCameras = getChild( "guiCameras" );
		Neuron camera = guiCameras.addChild( "camera", name, "0" );
		camera.setValue( "depth", 0f );
		camera.setValue( "farClipPlane", 102f );

		CreateCamera( camera );

		return camera;
	}

	// returns true if it was able to create a camera.
	protected bool CreateCamera( Neuron camRootNode )
	{
		if ( camRootNode == null )
		{
			Debug.LogWarning("QZX - GUIRenderFacade::CreateCamera - the cam root node passed in is not valid, no camera will be created.");
			return false;
		}
			
		// make a new empty object
		GameObject newGmObject = new GameObject( camRootNode.getName() );

		// can't add behavior if we didn't get an object
		if ( newGmObject == null )
		{
			Debug.LogWarning("QZX - GUIRenderFacade::CreateCamera - a new Game object for camera was not created investigate in code. Camera:" + camRootNode.getName() );
			return false;
		}
		
		// add camera behavior
		Camera newCamera = newGmObject.AddComponent<Camera>();
		if ( newCamera == null )
		{
			Debug.LogWarning("QZX - GUIRenderFacade::CreateCamera - a new camera was not created investigate in code. Camera:" + camRootNode.getName() );
			GameObject.Destroy( newGmObject );
			return false;
		}
		
		// configure camera settings
		newCamera.orthographic = true;
		newCamera.orthographicSize = Facades<GUILayoutFacade>.Instance.ScreenHeight * 0.5f;
		newCamera.depth = _guiCamStartDepth;
		newCamera.clearFlags = CameraClearFlags.Depth;
		newCamera.nearClipPlane = 0.0f;
		newCamera.farClipPlane = 1.0f;
		// just render the gui layer
		newCamera.cullingMask = 1 << LayerMask.NameToLayer( "GUI" );
		// use the whole screen
		newCamera.rect = new Rect(0, 0, 1, 1);
		// set background to clear so that main camera render comes through behind the GUI
		newCamera.backgroundColor = Color.clear;
		
		// set planes
		newCamera.transform.position = new Vector3( 0.0f, 0.0f, 0.0f );
		newGmObject.transform.position = new Vector3( 0.0f, 0.0f, -1.0f );
		
		newGmObject.layer = LayerMask.NameToLayer( "GUI" );
		
		// keep the camera gui across frames
		newGmObject.AddComponent( "DontDestroyOnLoad" );		
		
		// add gui layer
		newGmObject.AddComponent<GUILayer>();
		
		// attempt to fetch the camera current depth from config
		Neuron camAttribDepth = camRootNode.tryGetChild( "depth" );
		if ( camAttribDepth != null )
			newCamera.depth += (byte) camAttribDepth.getValue().getNumber();
		
		// attempt to fetch the camera far clip plane from config
		Neuron camAttribFarClipPlane = camRootNode.tryGetChild( "farClipPlane" );
		if ( camAttribFarClipPlane != null )
			newCamera.farClipPlane = camAttribFarClipPlane.getValue().getNumber();
		
		// fetch the enabled setting
		Neuron camAttribEnabled = camRootNode.tryGetChild( ENABLED_STRING );
		newCamera.enabled = camAttribEnabled == null || camAttribEnabled.Boolean;

		Debug.Log("Created camera '" + newGmObject.name + "', enabled = " + newCamera.enabled);

		// store reference to gameobject
		_cameras.Add( camRootNode.getName(), newGmObject );

		// done
		return true;
	}
}
