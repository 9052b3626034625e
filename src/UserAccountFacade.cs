// SKELETON: to be written for real by the online owner.
using DeepThought;

public class UserAccountFacade : Neuron
{
	public UserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }
	public bool isSignedIn { get { throw new System.NotImplementedException(); } }
	public bool isOnline { get { throw new System.NotImplementedException(); } }
	public void LoadState() { throw new System.NotImplementedException(); }
	public void ListFriends() { throw new System.NotImplementedException(); }
	public void AddFriend(string legoId) { throw new System.NotImplementedException(); }
}
