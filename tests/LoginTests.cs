/*
 * The account's screens through the booted game: the Friends screen (reached from Cool Stuff) signs
 * in through the Login location and sends the id typed into its text field (O1, O3), and a save made
 * while signed in goes online (O2).
 */
using UnityEngine;
using Xunit;

public class LoginTests : GameTests
{
	static FlowFacade Flow { get { return Facades<FlowFacade>.Instance; } }

	/// <summary>
	/// Boots the game with player1 signed in to the service and goes to the Friends screen.
	/// </summary>
	static void BootToFriends()
	{
		TestGame.Boot();
		EngineHost.RegisterAsset("StateService", new TextAsset("<StateService><user>player1</user><accounts>player1 player2</accounts></StateService>"));
		Flow.FollowLink("Intro");
		Flow.FollowLink("CoolStuff_Home");
		Flow.FollowLink("Friends");
		EngineHost.Step();
	}

	static void SignIn()
	{
		Program.Click("Friends/signInBtn");
		EngineHost.Step(10);
		Assert.Equal("Friends", Flow.CurrentLocation);
	}

	[Fact]
	public void O3_FriendsScreenSignsInThroughLoginThenSendsTheTypedId()
	{
		BootToFriends();
		Program.Type("player2");
		SignIn();

		Program.Click("Friends/legoId");
		Program.Type("player2");
		Program.Run("key Return");
		Program.Click("Friends/title");
		Program.Type("3");

		Assert.True(Facades<UserAccountFacade>.Instance.isSignedIn);
		// Listed on arrival, and again on the way back from Login.
		Assert.Equal(2, TestGame.Logs.FindAll(line => line.StartsWith("Chima Friendship facade got friendship list")).Count);
		Assert.Equal(new[] { "Friends Screen Got: player2" }, TestGame.Logs.FindAll(line => line.StartsWith("Friends Screen Got")));
		Assert.Contains("Friend successfully requested: message = 'friend request sent'", TestGame.Logs);
		Assert.Contains("Friends/legoId: player2", Program.ScreenLines());

		// The friend added is listed when the screen is shown again.
		Program.Click("Friends/backBtn");
		Program.Click("CoolStuff_Home/friendsBtn");
		Assert.Contains(TestGame.Logs, line => line.StartsWith("Chima Friendship facade got friendship list") && line.Contains("<node name=\"0\" value=\"player2\"/>"));
	}

	[Fact]
	public void O2_ASaveMadeWhileSignedInGoesOnline()
	{
		BootToFriends();
		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		// The online save and load both go to the stage that the save data names.
		Facades<SaveDataFacade>.Instance.getChild("saveData/stageId", true).Number = 2;
		gameData.Save("money");
		SignIn();
		int saved = gameData.GetStudsValue() + 700;
		gameData.ModifyStuds(700);
		gameData.Save("money");
		gameData.ModifyStuds(-300);

		SignIn();

		Assert.DoesNotContain("Cannot save state. User not logged in.", TestGame.Logs);
		Assert.Equal(saved, gameData.GetStudsValue());

		// With the server emulated locally, a save is reported saved and a load brings it back.
		Recorder inbox = OnlineTests.AddInbox(DeepThoughtBehaviour.Instance.RootNeuron);
		LEGOIDFacade.EMULATE_SERVER_LOCALLY = true;
		Facades<LEGOIDFacade>.Instance.SaveState(inbox);
		gameData.ModifyStuds(-300);
		Facades<UserAccountFacade>.Instance.LoadState();
		LEGOIDFacade.EMULATE_SERVER_LOCALLY = false;
		Assert.Equal(new[] { "SAVE_STATE_SUCCESS" }, inbox.Messages);
		Assert.Equal(saved, gameData.GetStudsValue());
	}
}
