using UnityEngine;

public class FriendsScreen : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	void OnScreenActivated()
	{
		// Just refresh the friends list off the bat
		Facades<UserAccountFacade>.Instance.ListFriends();
	}

	void OnScreenDeactivated()
	{
		
	}
	
	void OnEnterLEGOID(GUIEd_Textfield LEGOIDField)
	{
		if(LEGOIDField == null)
		{
			Debug.LogWarning("LEGO ID text field not set");
			return;
		}
		
		Debug.Log ("Friends Screen Got: " + LEGOIDField.Text);
		Facades<UserAccountFacade>.Instance.AddFriend(LEGOIDField.Text);
	}
}
