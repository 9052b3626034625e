/*
 * The player's account: whether the player is signed in and the account service is there, the load
 * of the online state, and the friends calls. Sign-in and state go through LEGOIDFacade with
 * ChimaUserAccountFacade as the callback; the friends calls are ConfiguredRequests whose replies go
 * to ChimaFriendshipFacade (which names the config they use).
 */
using DeepThought;

public class UserAccountFacade : Neuron
{
	public UserAccountFacade(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
		Facades<UserAccountFacade>.Register(this);
	}

	public bool isSignedIn
	{
		get { return Facades<LEGOIDFacade>.Instance.isSignedIn; }
	}

	/// <summary>
	/// The account service can be reached: its config (LEGOConfig) was loaded with a default config.
	/// </summary>
	public bool isOnline
	{
		get { return Facades<LEGOIDFacade>.Instance.DefaultConfig != null; }
	}

	public void LoadState()
	{
		Facades<LEGOIDFacade>.Instance.LoadState(Facades<ChimaUserAccountFacade>.Instance);
	}

	public void ListFriends()
	{
		new ConfiguredRequest(Facades<ChimaFriendshipFacade>.Instance, "getFriendshipList").execute();
	}

	public void AddFriend(string legoId)
	{
		new ConfiguredRequest(Facades<ChimaFriendshipFacade>.Instance, "requestFriendship", legoId).execute();
	}
}
