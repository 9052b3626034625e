/*
 * Tracks sign-in state and drives save loading from account messages. A signed-in message sets the
 * flag and starts a coroutine that, after the end of the frame, asks the account facade to load
 * the online state; a not-signed-in message makes the flow go back and loads the local save the
 * same way. A successful load syncs any online save data into the save facade, and either load
 * result then leaves the Login screen if the flow is on it. The coroutines run on a hidden helper
 * object created in the constructor.
 */
using DeepThought;
using UnityEngine;
using System.Collections;

public class ChimaUserAccountFacade : Neuron
{
    private bool _signedIn = false;
    private bool _savingAfterLoad;
    private MonoBehaviour _mono;
    
    /// <summary>
    /// In the editor the local flag is returned, which only a USER_SIGNED_IN message sets; on
    /// devices the shared account facade is asked instead.
    /// </summary>
    public bool isSignedIn
    {
        get
        {
            // we need to add this override so that OpenFeint never
            // gets called when connecting through the editor
            if (Application.isEditor)
            {
                return _signedIn;
            }
            else
            {
                return Facades<UserAccountFacade>.Instance.isSignedIn;
            }
        }
    }


	public ChimaUserAccountFacade( Neuron parent, CreationParameters parameters )
		: base( parent, parameters )
    {
        Facades<ChimaUserAccountFacade>.Register(this);
        
        // StartCoroutine needs a MonoBehaviour, so this hidden GameObject and its added component
        // host the load coroutines for this non-behaviour class.
        var go = new GameObject();
        _mono = go.AddComponent<DontDestroyOnLoad>();
        go.hideFlags = HideFlags.HideInHierarchy;
    }

    // === Handling DeepThought methods ===================================

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        switch (messageItem.getName())
        {
            case "USER_NOT_SIGNED_IN":
                HandleNotSignedIn();
            	break;
                    
            case "USER_SIGNED_IN":
                HandleSignedIn();
            	break;

			case "SIGNIN_SUCCESS":
				break;
				 
			case "SIGNIN_FAIL":
				break;
                                    
            case "LOAD_STATE_SUCCESS":
                HandleLoadSuccess(messageItem.tryGetChild("savedata"));
            	break;
                                            
            case "LOAD_STATE_FAIL":
                HandleLoadFail();
				break;
			    
            case "SAVE_STATE_SUCCESS":
                HandleSaveSuccess();														
            	break;
												
			case "SAVE_STATE_FAIL":
                HandleSaveFail();
				break;
				
			default:
                Debug.Log("Chima UA unhandled message: " + messageItem.getName());
                break;
		}
	}

   

    // === Handling UA responses ===

    

    private void HandleLoadSuccess(Neuron savedata)
    {
        Debug.Log("Load successful");
        
        if (savedata != null)
        {
            Facades<SaveDataFacade>.Instance.SyncAll(savedata);
            Debug.Log("Syncing with local save...");
        }
        else
        {
            Debug.Log("User does not yet have an online save");
        }

        QuitLoginScreen();
    }


    private void HandleLoadFail()
    {
        QuitLoginScreen();
    }

    private void QuitLoginScreen()
    {
        // GoBack runs only while the current location is Login, so a load result that arrives
        // after the player has moved elsewhere does not send the flow back.
        if (Facades<FlowFacade>.Instance.CurrentLocation == "Login")
        {
            Facades<FlowFacade>.Instance.GoBack(string.Empty);
        }
    }

    private void HandleSaveSuccess()
    {
        _savingAfterLoad = false;
    }

    private void HandleSaveFail()
    {
        _savingAfterLoad = false;
    }

    private void HandleSignedIn()
    {
        _signedIn = true;
        _mono.StartCoroutine(LoadState());
    }

    private void HandleNotSignedIn()
    {
        Debug.Log("Not signed in, loading local save data");
        Facades<FlowFacade>.Instance.GoBack(string.Empty);
        _mono.StartCoroutine(LoadLocal());
    }

    // === etc... ===

    private IEnumerator LoadState()
    {
        yield return new WaitForEndOfFrame();
        
        Debug.Log("Signed in, loading online save data");
        Facades<UserAccountFacade>.Instance.LoadState();
        
        yield return null;
    }
    
    private IEnumerator LoadLocal()
    {
        yield return new WaitForEndOfFrame();
        Facades<SaveDataFacade>.Instance.LoadAll();
        
        yield return null;
    }
    
}
