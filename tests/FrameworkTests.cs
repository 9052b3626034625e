/*
 * Boot and framework jobs (B1 to B8, B10) through the booted game.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// A node that records the messages and change paths it receives.
/// </summary>
public class Recorder : NeuronEx
{
    /// <summary>
    /// Names of the messages handed to onMessage, in the order they arrive; the tests either count
    /// the "tick" entries or compare the whole list.
    /// </summary>
    public readonly List<string> Messages = new List<string>();
    /// <summary>
    /// Paths passed to onChange, in arrival order, so a test can check which value changes reached
    /// this node.
    /// </summary>
    public readonly List<string> Changes = new List<string>();

    public Recorder(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

    /// <summary>
    /// Records the name before the base class handles the message, so the list also holds messages
    /// that the base acts on, such as "initialise".
    /// </summary>
    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        Messages.Add(messageItem.getName());
        base.onMessage(messageItem, resultItem);
    }

    /// <summary>
    /// Records the path and then returns whatever the base class returns, so the node reacts to
    /// changes exactly as a plain NeuronEx would.
    /// </summary>
    public override bool onChange(string changePath)
    {
        Changes.Add(changePath);
        return base.onChange(changePath);
    }
}

public class FrameworkTests : GameTests
{
    /// <summary>
    /// Builds a Recorder from XML under the parent and initialises it, so each test starts with
    /// "initialise" as the first recorded message.
    /// </summary>
    static Recorder AddRecorder(Neuron parent, string xml)
    {
        // Registers the class under the tag "Recorder" before parent.add parses the XML, so that
        // tag builds this type and the cast that follows succeeds.
        NeuronFactoryStore.add<Recorder>("Recorder");
        Recorder recorder = (Recorder)parent.add(xml);
        // Initialisation is sent by hand right after creation; this is why B2 expects "initialise"
        // ahead of "send".
        recorder.message(Neuron.INITIALISE_STRING.CreateMessage(null));
        return recorder;
    }

    [Fact]
    public void B1_BootReachesTheStartLocation()
    {
        DeepThoughtRoot root = TestGame.Boot();

        Assert.Contains("Config Loaded", TestGame.Logs);
        Assert.Contains("Localisation Loaded", TestGame.Logs);
        // A value from the loaded config file, which shows the config was read into the tree and
        // not just logged.
        Assert.Equal(100001f, root.getNumber("config/playerCharacter"));
        Assert.Equal("copyrightInfo", Facades<FlowFacade>.Instance.CurrentLocation);
        // The test expects no FlowLoader component left on the behaviour once the boot has
        // finished.
        Assert.Null(DeepThoughtBehaviour.Instance.GetComponent<FlowLoader>());
        GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
        Assert.True(layout.GetDock("copyrightInfo").active);
        Assert.False(layout.GetDock("Intro").active);
        // The Intro dock must be off both as a dock flag and as a GameObject, so nothing on it
        // renders.
        Assert.False(layout.GetDock("Intro").gameObject.activeSelf);
        // ScreenLines gives one "path: text" entry for each text shown, so only the legal notice
        // is on screen.
        Assert.Equal(new[] { "copyrightInfo/legal/notice: All trademarks are the property of their respective owners." }, Program.ScreenLines());
    }

    [Fact]
    public void B2_RelaysTickTheirTargetsEachFrame()
    {
        DeepThoughtRoot root = TestGame.Boot();
        // The relay attribute hooks the node to the per-frame tick, so Step(3) gives exactly three
        // "tick" messages.
        Recorder ticked = AddRecorder(root, "<Recorder name=\"ticked\" relay=\"tick\"/>");
        Recorder limited = AddRecorder(root, "<Recorder name=\"limited\"/>");
        // The limit lets only the listed message names through, so "log" is dropped and "send"
        // reaches the target.
        Relay filter = (Relay)root.add("<relay name=\"filter\" limit=\"tick,send\"/>");
        filter.SetTarget(limited);

        EngineHost.Step(3);
        filter.message("log".CreateMessage());
        filter.message("send".CreateMessage());

        Assert.Equal(3, ticked.Messages.FindAll(m => m == "tick").Count);
        Assert.Equal(new[] { "initialise", "send" }, limited.Messages);

        // Disabling a ticked node stops its ticks: one more step leaves the count at three.
        ticked.setValue("enabled", "false");
        EngineHost.Step();
        Assert.Equal(3, ticked.Messages.FindAll(m => m == "tick").Count);

        // The node is enabled again before the kill, so the next check shows that killing it, and
        // not disabling it, takes it off the tick relay.
        ticked.setValue("enabled", "true");
        ticked.kill();
        EngineHost.Step();
        Assert.Null(root.tryGetChild("tick/ticked"));
    }

    [Fact]
    public void B3_SequenceFiresItsStepsAsTheirTimeComes()
    {
        DeepThoughtRoot root = TestGame.Boot();
        // Two steps: "first" has time 0 and "second" has time 0.5, both logging at the root.
        Sequence sequence = (Sequence)root.add(
            "<sequence name=\"intro\">" +
            "<node name=\"first\"><synapse name=\"log\" value=\"step one\" target=\"/\" time=\"0\"/></node>" +
            "<node name=\"second\"><synapse name=\"log\" value=\"step two\" target=\"/\" time=\"0.5\"/></node>" +
            "</sequence>");

        // Send fires the time-0 step at once and leaves a relay under tick to wait for the later
        // one.
        sequence.Send();
        Assert.Contains("[root]: step one", TestGame.Logs);
        Assert.DoesNotContain("[root]: step two", TestGame.Logs);
        Assert.NotNull(root.tryGetChild("tick/intro_relay"));

        // Ten frames are not yet enough for the 0.5 step, but twenty are; once the last step has
        // fired, its relay is removed.
        EngineHost.Step(10);
        Assert.DoesNotContain("[root]: step two", TestGame.Logs);
        EngineHost.Step(10);
        Assert.Contains("[root]: step two", TestGame.Logs);
        Assert.Null(root.tryGetChild("tick/intro_relay"));
    }

    [Fact]
    public void B4_FlowFollowsLinksGoesBackAndTellsListeners()
    {
        DeepThoughtRoot root = TestGame.Boot();
        FlowFacade flow = Facades<FlowFacade>.Instance;
        Recorder listener = AddRecorder(root, "<Recorder name=\"listener\"/>");
        // The listener is counted at the end: Intro, Shop and back make three changes, while the
        // failed link and clearHistory add none.
        flow.AddLocationChangeTarget(listener);

        Assert.True(flow.FollowLink("Intro"));
        Assert.Equal("copyrightInfo", flow.PreviousLocation);
        // An unknown link returns false and leaves the location where it was.
        Assert.False(flow.FollowLink("Nowhere"));

        // The Shop link's value is ShopFront, but its "mobile" child names CharacterShop, and the
        // message route ends up at CharacterShop.
        flow.tryGetChild("Intro").add("<node name=\"Shop\" value=\"ShopFront\"><node name=\"mobile\" value=\"CharacterShop\"/></node>");
        Neuron follow = "followLink".CreateMessage();
        follow.setValue("link", "Shop");
        flow.message(follow);
        Assert.Equal("CharacterShop", flow.CurrentLocation);

        flow.message("back".CreateMessage());
        Assert.Equal("Intro", flow.CurrentLocation);
        flow.message("clearHistory".CreateMessage());
        Assert.Null(flow.PreviousLocation);
        Assert.Equal(3, listener.Messages.FindAll(m => m == "onLocationChange").Count);
    }

    [Fact]
    public void B5_XmlLoadersLoadFilesNestedAndTagsAsNames()
    {
        DeepThoughtRoot root = TestGame.Boot();
        // A fresh temp file, so earlier runs cannot leave a file behind for the loader to find.
        string file = TestGame.NewTempPath("settings-", ".xml");
        File.WriteAllText(file, "<settings level=\"3\"><music/></settings>");
        Recorder target = AddRecorder(root, "<Recorder name=\"target\"/>");
        // The outer loader reads the file into /target, makes the root element a node
        // ("create=self") and turns element names into node names; the inner one loads the config
        // under the loader itself.
        root.add("<xml name=\"loader\" value=\"file:///" + file.TrimStart('/') + "\" parent=\"/target\" create=\"self\" nodesAsNames=\"true\">" +
                 "<xml name=\"inner\" value=\"Config/config\"/></xml>");

        // Loading finishes over later frames, so this steps until the settings node appears,
        // giving up after 100 frames.
        for (int frame = 0; frame < 100 && target.tryGetChild("settings") == null; frame++)
        {
            EngineHost.Step();
        }

        Assert.Contains("xmlLoadComplete", target.Messages);
        Assert.Equal(3f, target.getNumber("settings/level"));
        Assert.NotNull(target.tryGetChild("settings/music"));
        Assert.Equal(100001f, root.getNumber("loader/config/playerCharacter"));
    }

    [Fact]
    public void B6_NeuronExInheritsRemovesAndAnswersMessages()
    {
        DeepThoughtRoot root = TestGame.Boot();
        Neuron source = root.add("<node name=\"source\" speed=\"5\" size=\"2\" colour=\"red\"/>");
        Recorder observer = AddRecorder(root, "<Recorder name=\"observer\"/>");
        // The child copies speed and size from its parent and removes colour from that parent, as
        // the checks just below show.
        Recorder child = AddRecorder(source, "<Recorder name=\"child\" inherit=\"speed,size\" remove=\"colour\"/>");

        Assert.Equal(5f, child.getNumber("speed"));
        Assert.Equal("2", child.getText("size"));
        Assert.Null(source.tryGetChild("colour"));

        // Only speed is watched, so the later size change must not reach the observer.
        child.AddChangeRef("speed", observer);
        child.setValue("speed", 7f);
        child.setValue("size", 3f);
        Assert.Equal(new[] { "child/speed" }, observer.Changes);

        Neuron setNumber = "setNumber".CreateMessage();
        setNumber.Number = 42;
        child.message(setNumber);
        Assert.Equal(42f, child.Number);

        // A warning message is logged under the receiver's name in the form "[name]: text".
        Neuron warning = "warning".CreateMessage();
        warning.Text = "careful";
        child.message(warning);
        Assert.Contains("[child]: careful", TestGame.Logs);
    }

    [Fact]
    public void B7_UplinkSendsTheTreeAndItsChangesToAPeer()
    {
        DeepThoughtRoot root = TestGame.Boot();
        // Binding port 0 makes the system choose a free port; the listener is stopped at once so
        // the uplink can open that port itself.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        root.add("<UplinkFacade name=\"uplinkFacade\" port=\"" + port + "\"/>");
        using (var peer = new TcpClient("localhost", port))
        {
            // A five second read timeout makes a missing line fail the read instead of blocking
            // the test.
            peer.ReceiveTimeout = 5000;
            // The first step handles the new peer and sends it the tree as it stands: the facade
            // and its port child.
            EngineHost.Step();
            root.tryGetChild("config/showLegoAddress").Number = 1;
            root.addChild("extra");
            // The second step sends the two changes made since then, together on one line.
            EngineHost.Step();

            var reader = new StreamReader(peer.GetStream(), Encoding.UTF8);
            Assert.Equal("[thought_change]0;/uplinkFacade#2;UplinkFacade#0;/uplinkFacade/port#2;node#4;/uplinkFacade/port;" + port, reader.ReadLine());
            string changes = reader.ReadLine();
            Assert.Contains("4;/config/showLegoAddress;1", changes);
            Assert.Contains("0;/extra#2;node", changes);
        }
    }

    [Fact]
    public void B8_RenderFacadeMakesCamerasAndSharesMaterials()
    {
        TestGame.Boot();
        GUIRenderFacade render = Facades<GUIRenderFacade>.Instance;

        Assert.True(render.HasCamera("GUICamera"));
        // The GUI camera made at boot has depth 10; a camera added later gets a far clip plane of
        // 102.
        Assert.Equal(10f, render.GetCamera("GUICamera").depth);
        render.AddCamera("Overlay");
        Assert.Equal(102f, render.GetCamera("Overlay").farClipPlane);
        // Shared GUI materials are kept by name, so two requests for one name return the same
        // object.
        Assert.Same(render.GetSharedGuiMaterial("buttons"), render.GetSharedGuiMaterial("buttons"));

        // The back buttons' image has one material, made with its texture; each button keeps its own colour.
        Assert.NotNull(render.GetSharedGuiMaterial("Textures/GUI/Common/back").mainTexture);
        // Colouring one back button changes only its own renderer's material: the other back
        // button stays white and the shared material is not red.
        GUIObject back = TestGame.Find("Credits/backBtn");
        back.uniformColor = Color.red;
        Assert.Equal(Color.red, back.imageData._imageGameObject.renderer.material.color);
        Assert.Equal(Color.white, TestGame.Find("Achievements/backBtn").imageData._imageGameObject.renderer.material.color);
        Assert.NotEqual(Color.red, render.GetSharedGuiMaterial("Textures/GUI/Common/back").color);
    }

    [Fact]
    public void B10_EscapeQuitsAndTheRelayHandlerFreezesTheRoot()
    {
        DeepThoughtRoot root = TestGame.Boot();
        Recorder ticked = AddRecorder(root, "<Recorder name=\"ticked\" relay=\"tick\"/>");
        DeepThoughtTickRelayHandler handler = DeepThoughtTickRelayHandler._pInstance;

        // With root updates off, a frame neither ticks the recorder nor acts on Escape.
        handler._pNoRootUpdates = true;
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Empty(ticked.Messages.FindAll(m => m == "tick"));
        Assert.False(EngineHost.QuitRequested);

        handler._pNoRootUpdates = false;
        // Escape is released for one frame and then pressed again, so the press that leads to
        // quitting comes while root updates are on; those two steps give the two ticks.
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Equal(2, ticked.Messages.FindAll(m => m == "tick").Count);
        Assert.True(EngineHost.QuitRequested);
    }
}
