using UnityEngine;

/**
 * This is the initial level loader.
 * It should never be unloaded.
 */
public class preLoadMain : MonoBehaviour
{
   public static preLoadMain Instance = null;
    [SerializeField]	public GUITexture	bkg		    = null;
	[SerializeField]	public GameObject	_spinner	= null;
	[SerializeField]	public GameObject	_camera		= null;
	[SerializeField]	public string[] bkgResourceLocations = null;
	[SerializeField]	public string		bkgResourceLocation = null; 
	
	void Start()
	{
		
	}
	
	public static void DestroySplashScreen()
	{
		// No point in going on if the _Instance does not exist
		if(Instance == null)
		{
			return;
		}
	    // Remove the background image.
		if(Instance.bkg != null)
		{
			Texture bkgTex = Instance.bkg.texture;
			Instance.bkg.texture = null;
			if(bkgTex != null)
			{
				Resources.UnloadAsset (bkgTex);
			}
            
			if(Application.isPlaying)
			{
				GameObject.Destroy (Instance.bkg);
			}
			else
			{
				GameObject.DestroyImmediate (Instance.bkg);
			}
		}
       // Destroy our cam if we have one, but may not!.
        DeepThought.Neuron.hardDestroyGameObject(ref Instance._camera);
        // destroy the spinner
        DeepThought.Neuron.hardDestroyGameObject(ref Instance._spinner);
		// Remove this game object.
		
		GameObject go = Instance.gameObject;
		if(Application.isPlaying)
		{
			GameObject.Destroy (Instance);
		}
		else
		{
			GameObject.DestroyImmediate (Instance);
		}
		Instance = null;
		DeepThought.Neuron.hardDestroyGameObject(ref go);
	}
	
	void OnSignal()
	{
	    Debug.Log("preLoadMain::Start()");
       // Destroy any other instances if we have one!
	    if(Instance != null)
	    {
	        DestroySplashScreen();
	    }
	    Instance = this;
		
		_spinner.SetActive( true );
        bkg.texture = Resources.Load(bkgResourceLocation) as Texture2D;
        // Size the background texture
        float img_width = (float)bkg.texture.width;
	    float img_height = (float)bkg.texture.height;
        bkg.transform.position = Vector3.zero;
        bkg.transform.localScale = Vector3.zero;
        float pix_w = (Screen.width - img_width) / 2.0f;
        if (pix_w < 0)
            pix_w = 0;
        float pix_h = (Screen.height - img_height) / 2.0f;
        if (pix_h < 0)
            pix_h = 0;
        bkg.pixelInset = new Rect(pix_w, pix_h, img_width, img_height);
        bkg.enabled=true;
		
		GUILayoutFacade.IS_LOW_MEMORY_MODE = SystemInfo.systemMemorySize < 256;
#if UNITY_WEBPLAYER || UNITY_WINRT_8_1 || UNITY_WSA_8_1
		GUILayoutFacade.IS_LOW_MEMORY_MODE = false;
#endif
		if( GUILayoutFacade.IS_LOW_MEMORY_MODE )
		{
			Application.LoadLevelAdditive ("MainLowMemory");
		}
		else
		{
        	Application.LoadLevelAdditive("Main");
		}
 	    Debug.Log("preLoadMain::~Start()");
	}

	public void updateSpinner()
	{
		_spinner.transform.Rotate(0, 18f, 0);
	}
}
