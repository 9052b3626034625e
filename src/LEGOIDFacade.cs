/*
 * Wraps an online account service behind three asynchronous operations: checking sign-in, saving
 * state and loading state. Each public call stores its callback neuron and arguments, sets
 * _lastRequest, and builds a request whose listeners route back to the private handlers. Those
 * handlers send a message such as USER_SIGNED_IN, SAVE_STATE_SUCCESS or LOAD_STATE_FAIL to the
 * stored callback. Fail replays the request named in _lastRequest until MAX_ATTEMPTS is reached,
 * then reports failure. Only one callback per operation is held, so a new call replaces the
 * previous one.
 */
using UnityEngine;
using DeepThought;
using DeepThought.Extensions;

using System.Collections.Generic;

public class LEGOIDFacade : Neuron
{
    #region Configurable Statics
    /// <summary>
    /// Static and public, so it is shared with StateServiceEventData. A doDebug node in the loaded
    /// config XML overwrites it.
    /// </summary>
    public static bool DO_DEBUG = false;
    //Enable this flag to completely ignore the Normal LUF job and resort to some local actions
    //Specifically split over cookies and Deep Thought based file save
    public static bool EMULATE_SERVER_LOCALLY = false;
    public const string DEFAULT_CONFIG_NAME = "default";
    /// <summary>
    /// Fail compares _lastRequest with these strings to pick what to replay or report.
    /// LAST_REQUEST_NOTHING means nothing is pending, and Fail then ignores any failure that
    /// arrives.
    /// </summary>
    public const string LAST_REQUEST_CHECK_SIGN_IN = "LAST_REQUEST_CHECK_SIGN_IN";
    public const string LAST_REQUEST_SAVE_STATE = "LAST_REQUEST_SAVE_STATE";
    public const string LAST_REQUEST_LOAD_STATE = "LAST_REQUEST_LOAD_STATE";
    public const string LAST_REQUEST_NOTHING = "LAST_REQUEST_NOTHING";


    #endregion

    /// <summary>
    /// Registers itself first, then registers the config node type under the name "config" before
    /// merging the resource XML, so that config elements in that XML are built as LUFConfig
    /// objects.
    /// </summary>
    public LEGOIDFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
	{
        Facades<LEGOIDFacade>.Register(this);

        NeuronFactoryStore.add<LUFConfig>("config");

        LoadXMLFromResources();
    }

    #region Private Members

    //The maximum number of times the facade will retry a failed attempt to load or save or check signed in for the user
    private int _attempts = 1;
    /// <summary>
    /// _attempts starts at 1, so an operation is sent at most three times. The first failure raises
    /// it to 2 and retries, the second raises it to 3 and retries, and the third finds 3 &lt; 3
    /// false and reports failure.
    /// </summary>
    private const int MAX_ATTEMPTS = 3;

    /// <summary>
    /// Stays PENDING, so isSignedIn is false, until a sign-in check succeeds. Live saves and loads
    /// are refused until then.
    /// </summary>
    private ESignedIn _isSignedIn = ESignedIn.PENDING;

    private Neuron _checkSignedInCallback;
    private Neuron _saveStateCallback;
    private Neuron _loadStateCallback;

    /// <summary>
    /// Kept so that Fail can replay a save or load with the same save data and callback.
    /// </summary>
    SaveDataFacade _saveStateParams;
    SaveDataFacade _loadStateParams;

    string _lastRequest = LAST_REQUEST_NOTHING;

    private string _username = string.Empty;
    public string username { get { return _username; } }

    #region XML Data
    /// <summary>
    /// Keyed by each config node's name. It remains null when the LEGOConfig resource is not found,
    /// because the method returns before creating it.
    /// </summary>
    private Dictionary<string, LUFConfig> LUFConfigs;
    private LUFConfig _defaultConfig;
    #endregion
    #region LUF Calls
    private IsUserSignedIn _isUserSignedInRequest;
    private SaveState _saveState;
    private GetState _getState;
    #endregion
    #endregion

    /// <summary>
    /// Loads the configuration from XML located in Data/Resources/LEGOConfig.xml
    /// </summary>
    private void LoadXMLFromResources()
    {
        if (DO_DEBUG)
            Debug.LogWarning("LEGOID Facade Loading XML");

        // Resources.Load searches every Resources folder for an asset named LEGOConfig and returns
        // null if none exists.
        TextAsset config = Resources.Load("LEGOConfig", typeof(TextAsset)) as TextAsset;

        if (config == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("LEGOIDFacade: Could not find LEGOConfig XML asset.");
            }
            return;
        }

        // Merging places the config nodes under this neuron, which is what lets getChildren and
        // tryGetChild below find them.
        this.merge(config.text);

        //Setup up registered sub-facades (which are located in some XML)
        List<Neuron> configs = new List<Neuron>();
        getChildren("config", configs);

        LUFConfigs = new Dictionary<string, LUFConfig>();

		//Setup the defauls
		Neuron doDebug = tryGetChild("doDebug");
		// A missing doDebug node leaves DO_DEBUG at its current value.
		if(doDebug != null)
		{
			DO_DEBUG = doDebug.Boolean;
		}
		
		
        foreach (Neuron configNode in configs)
        {
            // Dictionary.Add throws on a repeated key, so every config node must have a distinct
            // name.
            LUFConfigs.Add(configNode.getName(), configNode as LUFConfig);
        }

        //Setup default configuration
        DefaultConfig = null;
        // Without a config named default, DefaultConfig stays null, and GetConfigFromNeuron then
        // returns null for any name it cannot find.
        if (LUFConfigs.ContainsKey(DEFAULT_CONFIG_NAME))
        {
            DefaultConfig = LUFConfigs[DEFAULT_CONFIG_NAME];
        }
    }

    /// <summary>
    /// Stores the callback and marks a sign-in check as pending before the request is built, so
    /// Fail can replay it. The request's signed-in and not-signed-in listeners decide which message
    /// the callback receives.
    /// </summary>
    public void CheckSignedIn(Neuron checkSignedInCallback)
    {
        _checkSignedInCallback = checkSignedInCallback;
        _lastRequest = LAST_REQUEST_CHECK_SIGN_IN;

        if (DO_DEBUG)
            Debug.LogWarning("Check sign in - LEGO ID Facade");

        //Create Request
        _isUserSignedInRequest = new IsUserSignedIn(GetConfigFromNeuron(checkSignedInCallback));

        //Setup callbacks
        _isUserSignedInRequest.setListeners(
            null,
            Fail,
            UserSignedIn,
            UserNotSignedIn
        );

        //Fire! 
        _isUserSignedInRequest.execute();
    }

    /// <summary>
    /// Serves as the signed-in listener for all three request types. An empty error text, or the
    /// exact text "Response was empty" that StateServiceEventData sets for an empty body, counts as
    /// success. Any other error text, a null argument, or a non-StateServiceEventData argument goes
    /// to Fail. On success it reads the username child of the response.
    /// </summary>
    private void UserSignedIn(Neuron eData)
    {
        if (eData == null)
        {
            Debug.LogError("LEGO ID Facade - ERROR LOGGING IN - Neuron passes if null. ");
            Fail(eData);
            return;
        }
        StateServiceEventData e = eData as StateServiceEventData;
        if (e == null)
        {
            Debug.LogError("LEGO ID Facade - ERROR LOGGING IN");
            Fail(eData);
            return;
        }
        //Check if the IsLoggedIn request succeeded 
         try
         {
             bool test = e.ErrorText == string.Empty;
         }
        catch
        {
            Debug.LogError("LEGO ID Facade - ERROR LOGGING IN - node passed in is not of correct type. ");
            Fail(eData);
            return;
        }

        string errorText = e.ErrorText;

        if (errorText.Length > 0 && errorText != "Response was empty")
        {
            Debug.LogError("LEGO ID Facade - ERROR LOGGING IN");
            Fail(eData);
            return;
        }

		_username = eData.getChild("username", true).Text;
		
        if (DO_DEBUG)
            Debug.LogError("LEGO ID Facade = UserSignedIn. UserName [" + _username + "]");

        _isSignedIn = ESignedIn.SIGNED_IN;
        _attempts = 1;
        // Clearing the pending request makes Fail ignore any stray failure that arrives later.
        _lastRequest = LAST_REQUEST_NOTHING;

        Neuron msgUserResponseResults = Extensions.CreateMessage("USER_SIGNED_IN");
        msgUserResponseResults.addChild("username", _username);

        SendMessage(_checkSignedInCallback, msgUserResponseResults);
    }

    /// <summary>
    /// Fail also calls this as the final result of a sign-in check that ran out of attempts. eData
    /// is not read here.
    /// </summary>
    private void UserNotSignedIn(Neuron eData)
    {
        if (DO_DEBUG)
            Debug.LogError("LEGO ID Facade = UserNotSignedIn");

        _username = string.Empty;
        _isSignedIn = ESignedIn.NOT_SIGNED_IN;
        _lastRequest = LAST_REQUEST_NOTHING;

        SendMessage(_checkSignedInCallback, "USER_NOT_SIGNED_IN");

    }

	/// <summary>
	/// Saves the globally registered SaveDataFacade instance.
	/// </summary>
	public void SaveState(Neuron saveStateCallback)
	{
		SaveState(Facades<SaveDataFacade>.Instance, saveStateCallback);
	}

    public void SaveState(SaveDataFacade saveData, Neuron saveStateCallback)
    {
        //Keep track of parameters for retry if neccessary.
        _saveStateParams = saveData;

        //Poke our parameters into the callback supplied by the game level
        _saveStateCallback = saveStateCallback;

        // Serialization happens on every call, including a retry from Fail, so a replay sends the
        // save data as it is at that moment.
        string xmlPhrase = saveData.SerializeForServer();

        //Grab Stage and Difficulty IDs from the save data XML
		int stageId = (int) saveData.getChild("saveData/stageId", true).Number;
		int diffId = (int) saveData.getChild("saveData/difficultyId", true).Number;
		
        // The emulated path stores the text in local save data under "server_emul" and the save's
        // name. It skips the sign-in check and never sets _lastRequest, so Fail has nothing to
        // replay for it.
        if (EMULATE_SERVER_LOCALLY)
        {
            //Override all LUF Logic to save locally

            if (DO_DEBUG)
            {
                Debug.Log("Save State Locally To Emulated Server...");
                Debug.Log(xmlPhrase);
            }

            SaveDataFacade.SetLocalSaveData("server_emul", saveData.getName(), xmlPhrase);

            SendMessage(_saveStateCallback, "SAVE_STATE_SUCCESS");

        }
        else
        {
			

            // This check happens before _lastRequest is set, so a refusal sends SAVE_STATE_FAIL at
            // once and is never retried.
            if (!isSignedIn)
            {
                Debug.LogWarning("Cannot save state. User not logged in.");
                SendMessage(_saveStateCallback, "SAVE_STATE_FAIL");
                return;
            }         

            //Record this request for auto-retry 
            _lastRequest = LAST_REQUEST_SAVE_STATE;

            //Create Request
            _saveState = new SaveState(GetConfigFromNeuron(_saveStateCallback), xmlPhrase, stageId, diffId);

            //Setup callbacks
            _saveState.setListeners(
                OnSuccessfulSave,
                Fail,
                UserSignedIn,
                UserNotSignedIn
            );

            //Fire! 
            _saveState.execute();
            //end LIVE save
        }


    }

    /// <summary>
    /// Resets the retry counter here, in UserSignedIn and in LoadSuccess, so the next operation
    /// starts again from attempt 1. Error text other than "Response was empty" is passed to Fail.
    /// </summary>
    private void OnSuccessfulSave(Neuron eData)
    {
        if(eData == null)
        {
            Debug.LogError("OnSuccessfulSave: eData NULL!");
            return;
        }
        StateServiceEventData e = eData as StateServiceEventData;
        string errorText = e.ErrorText;
        if (errorText.Length > 0 && errorText != "Response was empty")
        {
            Debug.LogError("LEGO ID Facade - ERROR SAVING DATA");
            Fail(eData);
            return;
        }


        _attempts = 1;
        _lastRequest = LAST_REQUEST_NOTHING;

        SendMessage(_saveStateCallback, "SAVE_STATE_SUCCESS");
    }

    public void LoadState(Neuron loadStateCallback)
    {
		LoadState(Facades<SaveDataFacade>.Instance, loadStateCallback);
    }

    /// <summary>
    /// Follows the same pattern as SaveState: it stores the parameters for a replay, refuses to run
    /// without a prior successful sign-in check, and marks the load as pending only after that
    /// check.
    /// </summary>
    public void LoadState(SaveDataFacade saveData, Neuron loadStateCallback)
    {
        //Keep track of parameters for retry if neccessary.
        _loadStateParams = saveData;

        //Poke our parameters into the callback supplied by the game level
        _loadStateCallback = loadStateCallback;

        int stageId = (int) saveData.getChild("saveData/stageId", true).Number;
        int diffId = (int) saveData.getChild("saveData/difficultyId", true).Number;

        // The emulated load reads back whatever an emulated save stored under the same
        // "server_emul" key and save name, and passes it to LoadSuccess wrapped in a savedata node
        // as a live load does.
        if (EMULATE_SERVER_LOCALLY)
        {
            //Override all LUF Logic to load locally

            string savedData = SaveDataFacade.GetLocalSaveData("server_emul", saveData.getName());
            LoadSuccess("<node name=\"savedata\">" + savedData + "</node>");

        }
        else
        {
            if (!isSignedIn)
            {
                Debug.LogWarning("Cannot load state. User not logged in.");
                SendMessage(_loadStateCallback, "LOAD_STATE_FAIL");
                return;
            }

            //Record this request for auto-retry 
            _lastRequest = LAST_REQUEST_LOAD_STATE;

            //Clear all caches
            AStateServiceRequest.clearCache();
            //Create Request
            _getState = new GetState(GetConfigFromNeuron(_loadStateCallback), stageId, diffId);

            //Setup callbacks
            _getState.setListeners(
                OnSuccessfulLoad,
                Fail,
                UserSignedIn,
                UserNotSignedIn
            );

            //Fire! 
            _getState.execute();
            //end LIVE load
        }
    }

    /// <summary>
    /// The response's node child holds the saved state as inner XML. It is wrapped in a node named
    /// savedata so the callback always gets one root element; for example, &lt;a/&gt; becomes
    /// &lt;node name="savedata"&gt;&lt;a/&gt;&lt;/node&gt;. A missing or empty node child gives an
    /// empty savedata node.
    /// </summary>
    private void OnSuccessfulLoad(Neuron eData)
    {
        if (eData == null)
        {
            Debug.LogWarning("eData is null in Load Response! Sending empty string to success function");
            LoadSuccess(string.Empty);
            return;
        }
        StateServiceEventData e = eData as StateServiceEventData;
        string errorText = e.ErrorText;
        if (errorText.Length > 0 && errorText != "Response was empty")
        {
            if (DO_DEBUG)
                Debug.LogError("LUF ERROR LOADING DATA");
            Fail(eData);
            return;
        }

        Neuron node = eData.tryGetChild("node");
        string wellformedXML = string.Empty;
        if (node == null)
        {
            Debug.LogError("No data found on load");
        }
        else
        {
            wellformedXML = node.Text;
            if (wellformedXML == string.Empty)
            {
                Debug.LogWarning("Load was successful but getstate returned no data");
            }
        }
        LoadSuccess("<node name=\"savedata\">" + wellformedXML + "</node>");
    }

    /// <summary>
    /// Shared by live and emulated loads. The saved text is added as the child of a
    /// LOAD_STATE_SUCCESS message, so it must be text that the message's add call can parse.
    /// </summary>
    private void LoadSuccess(string savedData)
    {
        Debug.Log("Load Success: " + savedData);

        _attempts = 1;
        _lastRequest = LAST_REQUEST_NOTHING;

        Neuron msgReturnLoadData = Extensions.CreateMessage("LOAD_STATE_SUCCESS");
        msgReturnLoadData.add(savedData);
        SendMessage(_loadStateCallback, msgReturnLoadData);
    }

    /// <summary>
    /// Receives failures from every request, plus error responses forwarded by the success
    /// handlers. It retries or reports based on _lastRequest alone, so a failure after the pending
    /// marker has been cleared, or one with null data, is dropped without any message to the
    /// callback.
    /// </summary>
    private void Fail(Neuron eData)
    {
        if (_lastRequest == LAST_REQUEST_NOTHING)
            return;

        if (eData == null)
        {
            Debug.Log("fail: eData NULL");
            return;
        }

        StateServiceEventData e = eData as StateServiceEventData;

        if (DO_DEBUG)
        {
            Debug.LogWarning("LUF RETURNED FAIL RESPONSE.");
            Debug.LogWarning("LUF ERROR: " + e.ErrorText);
        }

        if (_attempts < MAX_ATTEMPTS)
        {
            //Retry
            _attempts++;

            if (DO_DEBUG)
                Debug.LogWarning("LUF making attempt " + _attempts + "...");

            // A replay goes back through the public methods, which store the same parameters again
            // and set _lastRequest again. This keeps the counter running across the chain of
            // retries.
            switch (_lastRequest)
            {
                case LAST_REQUEST_CHECK_SIGN_IN:
                    //Repeat the last request
                    CheckSignedIn(_checkSignedInCallback);
                    break;
                case LAST_REQUEST_LOAD_STATE:
                    //Repeat the last request
                    LoadState(_loadStateParams, _loadStateCallback);
                    break;
                case LAST_REQUEST_SAVE_STATE:
                    //Repeat the last request
                    SaveState(_saveStateParams, _saveStateCallback);
                    break;
            }
        }
        else
        {
            //We've failed too many times, maybe all the nodes are down
            if (DO_DEBUG)
                Debug.LogError("LUF RETURNED FAIL RESPONSE " + _attempts + " TIMES FOR COMMAND [" + _lastRequest + "]. EXECUTING ON FAIL FUNCTION.");

            //Reset attempt counter
            _attempts = 1;

            //Report failure based on last request
            switch (_lastRequest)
            {
                // A sign-in check that fails three times is reported as not signed in, which also
                // clears the stored username.
                case LAST_REQUEST_CHECK_SIGN_IN:
                    UserNotSignedIn(eData);
                    break;
                case LAST_REQUEST_LOAD_STATE:
                    SendMessage(_loadStateCallback, "LOAD_STATE_FAIL");
                    break;
                case LAST_REQUEST_SAVE_STATE:
                    SendMessage(_saveStateCallback, "SAVE_STATE_FAIL");
                    break;
            }
        }
    }




    #region Deep Thought Message Overrides

    /// <summary>
    /// Wraps the plain text in a message neuron through CreateMessage before delivering it.
    /// </summary>
    private void SendMessage(Neuron neuron, string message)
    {
        if (DO_DEBUG)
            Debug.LogWarning("Sending message... " + message);

        SendMessage(neuron, Extensions.CreateMessage(message));
    }

    private void SendMessage(Neuron neuron, Neuron message)
    {
        // A null callback drops the message, so an operation may be started without a callback.
        if (neuron == null || message == null)
            return;

        if (DO_DEBUG)
            Debug.LogWarning("Sending Message - " + message.getFullName() + " to " + neuron.getFullName());

        neuron.message(message);
    }

    /// <summary>
    /// Reads a config child on the given neuron to choose a configuration. For example, a callback
    /// with a config child whose text is "alt" gets LUFConfigs["alt"], and one with no config child
    /// gets "default", as does a null neuron (an operation started without a callback). An unknown
    /// name logs an error and returns DefaultConfig, which may be null.
    /// </summary>
    public LUFConfig GetConfigFromNeuron(Neuron neuron)
    {
        if (neuron == null)
            return DefaultConfig;

        Debug.Log("Attempting to get configuration from: " + neuron.getPath());

        //See if the callbackItem has an attached 'config' sub-node to automatically create a new configuration for this request 
        //Fall back to "default" configuration if it cant find the node or the configuration is not found in the Facade.
        Neuron configNode = neuron.tryGetChild("config");
        string configName = DEFAULT_CONFIG_NAME;
        if (configNode != null)
        {
            configName = configNode.Text;
        }
        if (LUFConfigs.ContainsKey(configName) == true)
        {
            return LUFConfigs[configName];
        }

        Debug.LogError("LEGO ID Config not found - " + configName);

        //Attempt default
        return DefaultConfig;
    }
    #endregion

    #region Interface

    /// <summary>
    /// True only after UserSignedIn has run and before any later UserNotSignedIn.
    /// </summary>
    public bool isSignedIn
    {
        get { return _isSignedIn == ESignedIn.SIGNED_IN; }
    }
    public LUFConfig DefaultConfig
    {
        get { return _defaultConfig; }
        set { _defaultConfig = value; }
    }

    #endregion
}
