/*
 * Registers itself as the friendship facade when constructed, then reacts to DeepThought messages
 * by name: the friend list is only logged, a friend-request reply is read from its JSON child and
 * its Status number selects a success, failure or unknown log line, ticks are ignored, and any
 * other name is logged as unhandled.
 */
using DeepThought;
using UnityEngine;

public class ChimaFriendshipFacade : Neuron
{

	public const int REQUEST_FRIEND_RESPONSE_SUCCESS = 0;
	public const int REQUEST_FRIEND_RESPONSE_FAILURE = -1;
		
	public ChimaFriendshipFacade( Neuron parent, CreationParameters parameters )
		: base( parent, parameters )
    {
        Facades<ChimaFriendshipFacade>.Register(this);
    }

    // === Handling DeepThought methods ===================================

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        switch (messageItem.getName())
        {
            case "getFriendshipList":
            	Debug.Log("Chima Friendship facade got friendship list. Data: " + messageItem.serialize());
                break;

            case "requestFriendship":
                processFriendRequestResponse(messageItem.tryGetChild("JSON"));
            	break;

			case TICK_STRING:
				break;
				
			default:
                Debug.Log("Chima Friendship unhandled message: " + messageItem.getName());
                break;
		}
	}

    //{"Status":0,"message":"friend request sent"}
    private void processFriendRequestResponse(Neuron response)
    {
        // A reply without a JSON child only logs a warning; no status is read.
        if(response == null)
        {
            Debug.LogWarning("Cannot process friend request response");
        }
        else
        {
            // Status is read as a number and cast to int, so 0 logs success, -1 logs failure, and
            // any other value, such as 2, falls to the default branch.
            switch ((int)response.getNumber("Status"))
            {
                case REQUEST_FRIEND_RESPONSE_SUCCESS:
                    Debug.Log("Friend successfully requested: message = '" + response.getText("message") + "'");
                    break;
                case REQUEST_FRIEND_RESPONSE_FAILURE:
                    Debug.LogWarning("Friend request failed: message = '" + response.getText("message") + "'");
                    break;
                default:
                    Debug.Log("Unknown request friend response status: " + response.getText("Status"));
                    break;
            }
        }
    }

    
}
