/*
 * Online account jobs (O1's sign-in check, O4's replies) through the booted game, against the
 * servers' stand-in. The service config (Resources "StateService") is switched by registering
 * another one after boot, before the flow reaches the Login location.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTests
{
	static void UseServiceConfig(string user)
	{
		EngineHost.RegisterAsset("StateService", new TextAsset("<StateService><user>" + user + "</user><accounts>player1 player2</accounts></StateService>"));
	}

	/// <summary>
	/// Goes from the start to the Login location and steps until the player has been sent back.
	/// </summary>
	static void ReachLogin()
	{
		FlowFacade flow = Facades<FlowFacade>.Instance;
		if (flow.CurrentLocation == Program.START_LOCATION)
			flow.FollowLink("Intro");
		flow.FollowLink("Login");
		EngineHost.Step(10);
	}

	internal static Recorder AddInbox(DeepThoughtRoot root)
	{
		NeuronFactoryStore.add<Recorder>("Recorder");
		return (Recorder)root.add("<Recorder name=\"inbox\"/>");
	}

	[Fact]
	public void O1_LoginSignsInAndLoadsTheOnlineSave()
	{
		TestGame.Boot();
		UseServiceConfig("player1");

		ReachLogin();

		Assert.True(Facades<UserAccountFacade>.Instance.isSignedIn);
		Assert.Equal("player1", Facades<LEGOIDFacade>.Instance.username);
		Assert.Contains("Signed in, loading online save data", TestGame.Logs);
		Assert.Contains("Syncing with local save...", TestGame.Logs);
		Assert.Equal("Intro", Facades<FlowFacade>.Instance.CurrentLocation);

		// A check started without a callback runs too.
		Facades<LEGOIDFacade>.Instance.CheckSignedIn(null);
		Assert.True(Facades<UserAccountFacade>.Instance.isSignedIn);
	}

	[Fact]
	public void O1_NotSignedInFallsBackToTheLocalSave()
	{
		TestGame.Boot();
		UseServiceConfig("");
		GameDataFacade gameData = Facades<GameDataFacade>.Instance;
		int saved = gameData.GetStudsValue() + 300;
		gameData.ModifyStuds(300);
		Facades<SaveDataFacade>.Instance.Save("money");
		gameData.ModifyStuds(100);

		ReachLogin();

		Assert.False(Facades<UserAccountFacade>.Instance.isSignedIn);
		Assert.Contains("Not signed in, loading local save data", TestGame.Logs);
		Assert.Equal(saved, gameData.GetStudsValue());
		Assert.Equal("Intro", Facades<FlowFacade>.Instance.CurrentLocation);
	}

	[Fact]
	public void O4_ErrorRepliesAreParsedAndReported()
	{
		DeepThoughtRoot root = TestGame.Boot();
		UseServiceConfig("player1");
		ReachLogin();
		Recorder inbox = AddInbox(root);

		Facades<UserAccountFacade>.Instance.AddFriend("nobody");
		Facades<SaveDataFacade>.Instance.getChild("saveData/stageId", true).Number = -1;
		Facades<LEGOIDFacade>.Instance.SaveState(inbox);

		Assert.Contains("Friend request failed: message = 'Unknown ID: nobody'", TestGame.Logs);
		// An error reply is retried until the third attempt, then reported.
		Assert.Equal(3, TestGame.Logs.FindAll(line => line == "LEGO ID Facade - ERROR SAVING DATA").Count);
		Assert.Equal(new[] { "SAVE_STATE_FAIL" }, inbox.Messages);
	}
}
