/*
 * Boots the node tree and drives it from Unity's frame callbacks. Awake rejects untrusted web
 * hosts and duplicate copies, keeps this object across scene loads, generates the root node from
 * rootXml and can attach an inspector uplink. Start runs LoadPrefabs, which spawns prefab groups
 * one per frame while pumping the preload spinner, initialises the root, and waits for config and
 * localisation before the later groups. Afterwards Update and LateUpdate forward to the root
 * unless the tick relay handler has suspended root updates, and OnGUI draws the full-screen fade.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DeepThought;

[RequireComponent(typeof(XMLLoaderBehaviour))]
public sealed class DeepThoughtBehaviour : MonoBehaviour
{
    public delegate void ReturnFunction();
    
    static DeepThoughtBehaviour _instance = null;
    
    public TextAsset rootXml;
    
    /// <summary>
    /// When set, Awake adds an uplink node on uplinkPort to the root; failing to open it is only
    /// logged and start-up goes on.
    /// </summary>
    public bool createUplink = false;
    public int uplinkPort = 2012;    

    public GameObject[] preInitialisationPrefabs;    
    public GameObject[] delayedInitialisationPrefabs;
    public GameObject[] launchPrefabs;
    public GameObject[] launchPrefabs_Web;
    public GameObject[] launchPrefabs_Mobile;

    public bool allowAllDomains = true;
    public string[] trustedDomains;
	
  

    GameObject _preMainObj = null;
    preLoadMain _preMainScript = null;

    DeepThoughtRoot _rootNode = null;
    XMLLoaderBehaviour _xmlLoader = null;
	
	/// <summary>
	/// Read by OnGUI: 0 or below draws nothing, and values are clamped to 0..1, so 1 and above
	/// fully cover the screen.
	/// </summary>
	public float totalFadeAlpha = 0;
	private Texture2D blackTexture;

    public static DeepThoughtBehaviour Instance
    {
        get 
        { 
            if(_instance == null) {
                _instance = UnityEngine.Object.FindObjectOfType(typeof(DeepThoughtBehaviour)) as DeepThoughtBehaviour;
            }
            return _instance;
        }
    }
    
    public DeepThoughtRoot RootNeuron { get { return _rootNode; } }
    
    public XMLLoaderBehaviour XMLLoader
    {
        get
        {
            if (_xmlLoader == null)
            {
                _xmlLoader = GetComponent<XMLLoaderBehaviour>();
            }
            return _xmlLoader;
        }
    }

    /// <summary>
    /// Debug builds, the editor and allowAllDomains skip the check, and an empty or missing list
    /// accepts every host. Each entry is tested as a prefix of the full page URL, so it must be
    /// written from the scheme onwards.
    /// </summary>
    bool CheckTrustedDomains()
    {
        if (Debug.isDebugBuild || Application.isEditor || allowAllDomains)
        {
            Debug.Log("Not Checking Trusted Domains");
            return true;
        }

        if (trustedDomains == null || trustedDomains.Length == 0)
        {
            //no trusted domains specified, unity settings handling
            return true;
        }        

        foreach (string domain in trustedDomains)
        {      
            if (Application.absoluteURL.StartsWith(domain))
            {
                Debug.Log("Application is running on allowed domain: " + domain);      
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        //Destroy the scene object if it's using the wrong domain
        if (!CheckTrustedDomains())
        {                                    
            // Destroying at once means Start never runs for this object, and the return means the
            // tree is never built.
            DestroyImmediate(gameObject);
            return;
        }

        //Destroy itself if there is already another object in the scene
        if (FindSceneObjectsOfType(typeof(DeepThoughtBehaviour)).Length > 1)
        {
            if(Debug.isDebugBuild)
                Debug.Log("Deep Thought already initialised: skipping " + gameObject.name);
            // A count above one means another copy already exists; returning before the assignment
            // below leaves _instance pointing at that copy.
            Destroy(gameObject);
            return;
        }

        _instance = this;
        blackTexture = new Texture2D( 1, 1 );
		blackTexture.SetPixel( 0, 0, new Color(0.0039f,0.145f,0.2392f) );
		blackTexture.Apply();

        // Optional preload screen; without it, hackySpinner calls do nothing.
        _preMainObj = GameObject.Find("preMainScreen");
        if (_preMainObj != null)
        {
            _preMainScript = (preLoadMain)_preMainObj.GetComponent(typeof(preLoadMain));            
        }

        DontDestroyOnLoad(gameObject);

        //build all neurons on the game object
        gameObject.SendMessage("BindApplicationNeurons");
        //generate the root node
        try
        {
            // This runs only after BindApplicationNeurons has been sent. On failure _rootNode
            // stays null, which LoadPrefabs, Update, LateUpdate and OnDrawGizmos check for, and the
            // uplink step is skipped.
            _rootNode = Neuron.generate(rootXml.text, null) as DeepThoughtRoot;
        }
        catch (Exception ex)
        {            
            if (Debug.isDebugBuild)
                Debug.LogError("Problem initialising Deep Thought hierarchy: " + ex.ToString());
            _rootNode = null;            
            return;            
        }

        if (createUplink)
        {
            try
            {
                if (Debug.isDebugBuild)
                    Debug.Log("Attempting Deep Thought Inspector Uplink on port " + uplinkPort);            
                // With port 2012, for example, the child added is <UplinkFacade
                // name="uplinkFacade" port="2012"/>.
                _rootNode.add(string.Format("<UplinkFacade name=\"uplinkFacade\" port=\"{0}\"/>", uplinkPort), null);
                if (Debug.isDebugBuild)
                    Debug.Log("Deep Thought Inspector initialised on uplink port " + uplinkPort);            
            }
            catch (Exception ex)
            {
                if(Debug.isDebugBuild)
                    Debug.LogWarning("Problem Initialising Uplink, is the port being used? : \n" + ex);
            }
        }

    }

    void Start()
    {
        StartCoroutine(LoadPrefabs());
    }

    /// <summary>
    /// Each prefab is spawned in its own frame so the spinner can redraw in between.
    /// Pre-initialisation prefabs exist before the root is initialised, launch prefabs only after
    /// config and localisation are ready, and delayed prefabs after scene initialisation and the
    /// initial character lookup.
    /// </summary>
    IEnumerator LoadPrefabs()
    {
        Debug.Log("DeepThoughtBehaviour::LoadPrefabs()");

        Debug.Log("Loading Prefabs");
        foreach (GameObject prefab in preInitialisationPrefabs)
        {
            hackySpinner();
            Instantiate(prefab);
            yield return new WaitForEndOfFrame();
        }

        if (_rootNode == null)
            yield break; // may not be available due to load failure

        _rootNode.Initialise(this);

        // Polls once per frame, first for a child named config and then for LocalisationLoaded;
        // nothing in this method sets either, and neither wait has a time limit.
        while (_rootNode.tryGetChild("config") == null)
        {
            hackySpinner();
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Config Loaded");

        while (_rootNode.LocalisationLoaded == false)
        {
            hackySpinner();
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("Localisation Loaded");


        foreach (GameObject prefab in launchPrefabs)
        {
            hackySpinner();
            Instantiate(prefab);
            yield return new WaitForEndOfFrame();
        }

        // Scene Initialization for using Facades
        GetComponent<GameSceneInitialise>().Initialise();

        // Look up Initial Character here, 
        // so it doesn't wait until the next Update cycle
        if (Facades<GameDataFacade>.Instance != null)
        {
            Facades<GameDataFacade>.Instance.LookUpInitialCharacter();
        }        

        foreach (GameObject prefab in delayedInitialisationPrefabs)
        {
            hackySpinner();
            Instantiate(prefab);
            yield return new WaitForEndOfFrame();
        }



        // The web player's launch prefabs, or the mobile ones elsewhere, spawned with no spinner
        // update.
        foreach (GameObject prefab in Application.isWebPlayer ? launchPrefabs_Web : launchPrefabs_Mobile)
        {
            Instantiate(prefab);
            yield return new WaitForEndOfFrame();
        }

        // Runs once every stage is done and is followed by a forced garbage collection.
        DeepThought.Xml.Release();
        
        GC.Collect();

        Debug.Log("DeepThoughtBehaviour::~LoadPrefabs()");

        yield return null;
    }

    void Update()
    {
        if(_rootNode == null)
            return; // may not be available due to load failure, or load yet

        // A tick relay handler can suspend root updates; while its flag is set, the Escape check
        // below is skipped too.
        bool noRootUpdates = DeepThoughtTickRelayHandler._pInstance != null 
                             && DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates;

        if (noRootUpdates)
            return;

        _rootNode.Update();

        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }

    void LateUpdate()
    {
        if (_rootNode == null)
            return; // may not be available due to load failure, or load yet

        bool noRootUpdates = DeepThoughtTickRelayHandler._pInstance != null
                             && DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates;

        if (noRootUpdates == false)
        {
            _rootNode.LateUpdate();
        }
    }

    void OnDrawGizmos()
    {
        if(_rootNode == null)
            return; // may not be available due to load failure, or load yet
        _rootNode.DrawGizmos();
    }

    void OnGUI()
    {
		if(totalFadeAlpha <= 0)
			return;			// shortcut
		
		// The fade changes the shared GUI colour, so the old alpha is saved and restored, which
		// keeps later GUI drawing in this frame unfaded.
		float previouslyAlpha=GUI.color.a;
		setGUIAlpha(Mathf.Clamp01(totalFadeAlpha));
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),blackTexture);
		setGUIAlpha(previouslyAlpha);
    }
	
	private void setGUIAlpha(float newAlpha) {
		Color c=GUI.color;
		c.a=newAlpha;
		GUI.color=c;
	}
    
    /// <summary>
    /// Advances the preload spinner only when Awake found a preLoadMain.
    /// </summary>
    void hackySpinner()
    {
        if (_preMainScript != null)
        {
            _preMainScript.updateSpinner();
        }
    }
}
