/*
 * GUI jobs (B9, B10's frozen-root buttons, M1, M2, M13, M14, D5) through the booted game,
 * clicking through the start's own click, and the rules the screens rest on.
 */
using System.Collections.Generic;

using DeepThought;
using UnityEngine;
using Xunit;

public class GuiTests : GameTests
{
    /// <summary>
    /// Shortcut to the layout facade's single instance, read again on every use.
    /// </summary>
    static GUILayoutFacade Layout { get { return Facades<GUILayoutFacade>.Instance; } }
    static FlowFacade Flow { get { return Facades<FlowFacade>.Instance; } }


    /// <summary>
    /// Steps frames until the condition holds, checking before each step, then asserts it, so a
    /// condition still false after the frame limit (400 by default) fails the test.
    /// </summary>
    static void StepUntil(System.Func<bool> done, int frames = 400)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            EngineHost.Step();
        }
        Assert.True(done());
    }

    [Fact]
    public void B9_GuiHelpersWorkOnTheirObjects()
    {
        TestGame.Boot();

        TexturePack pack = new GameObject("pack").AddComponent<TexturePack>();
        // Each map line is "name = x y w h" in original-size pixels; the override texture is half
        // of the 64 x 32 original, so b (32, 0, 32, 16) becomes (16, 0, 16, 8).
        pack.map = new TextAsset("a = 0 0 32 16\r\nb = 32 0 32 16\r\n");
        pack.originalSize = new Vector2(64, 32);
        pack.textureOverride = new Texture2D(32, 16);
        Assert.True(pack.Init());
        Assert.Equal(new Rect(16, 0, 16, 8), pack.GetRect("b"));
        Assert.Equal(new[] { "a", "b" }, pack.GetNames());
        TexturePack blank = new GameObject("blank").AddComponent<TexturePack>();
        // A map with only line breaks names no region, and Init returns false.
        blank.map = new TextAsset("\r\n\r\n");
        blank.originalSize = new Vector2(64, 32);
        blank.textureOverride = pack.texture;
        Assert.False(blank.Init());

        // The vector is read from its x and y children; changing a child updates the vector, and
        // setting the vector writes both children back.
        GUIVector2 pivot = (GUIVector2)Layout.add("<vector2 name=\"pivot\" x=\"0.25\" y=\"0.5\"/>");
        Assert.Equal(new Vector2(0.25f, 0.5f), pivot.vector);
        pivot.getChild("x").Number = 1;
        Assert.Equal(new Vector2(1, 0.5f), pivot.vector);
        pivot.vector = new Vector2(2, 3);
        Assert.Equal(3, pivot.getNumber("y"));

        GUIEd_Object logo = Layout.GetDock("copyrightInfo").MonoScreen.GetGUIObject("legal/logo");
        GUIRect rect = logo._object.bounds;
        rect.xoffset = 0.5f;
        // UpdateRect rebuilds the rect from the bounds values, and the new offset is also stored
        // in the "bounds/xoffset" node.
        rect.UpdateRect();
        Assert.Equal(new Rect(0.5f, 0.2f, 0.4f, 0.4f), rect.rect);
        Assert.Equal(0.5f, logo._object.getNumber("bounds/xoffset"));
        // Screen bounds scale the rect by a 1024 x 768 screen: an x offset of 0.5 gives 512.
        Assert.Equal(new Rect(512, 0.2f * 768, 0.4f * 1024, 0.4f * 768), logo._object.screenBounds);

        GUIVertexColours colours = new GUIVertexColours(logo);
        // Changing topLeft's alpha leaves the alpha getter at 1; setting alpha then reaches
        // bottomRight.
        colours.topLeft = new Color(1, 1, 1, 0.25f);
        Assert.Equal(1f, colours.alpha);
        colours.alpha = 0.5f;
        Assert.Equal(0.5f, logo.bottomRight.a);
        Assert.Equal(0.5f, colours.alpha);

        GUIEd_TextStyle styleData = new GameObject("style").AddComponent<GUIEd_TextStyle>();
        styleData.edge = 0.5f;
        styleData.aascale = 0.25f;
        styleData.glowx = 2;
        styleData.glowy = 4;
        GUITextStyle style = new GUITextStyle(styleData);
        Material material = new Material(Shader.Find("Text"));
        material.name = "text";
        // The same material is added twice before ConfigureShaders; the checks only read its
        // vectors.
        style.AddMaterial(material);
        style.AddMaterial(material);
        style.ConfigureShaders();
        Assert.Equal(new Vector4(0.5f, 0.25f, 0, 0), material.GetVector("_Edge"));
        // Edge and aascale go into _Edge as given, while glowy is negated in _Glow: 4 becomes -4.
        Assert.Equal(new Vector4(2, -4, 0, 0), material.GetVector("_Glow"));
    }

    [Fact]
    public void B10_ButtonsStillTickWhileTheRootIsFrozen()
    {
        TestGame.BootToIntro();
        // Root updates are frozen before the click, so the button is expected to work without
        // them.
        DeepThoughtTickRelayHandler._pInstance._pNoRootUpdates = true;

        Program.Click("Intro/coolStuffBtn");

        Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
        // Exactly one FollowLink log line shows the click fired once, not once per update path.
        Assert.Single(TestGame.Logs.FindAll(line => line == "FlowFacade::FollowLink() - CoolStuff_Home"));
    }

    [Fact]
    public void M1_SplashShowsItsLogoGroupsInTurnThenGoesToIntro()
    {
        TestGame.Boot();
        GUIObject legal = TestGame.Find("copyrightInfo/legal");
        GUIObject studio = TestGame.Find("copyrightInfo/studio");
        // Only the first logo group starts visible; the second waits at alpha 0.
        Assert.Equal(1, legal.alphaInShader);
        Assert.Equal(0, studio.alphaInShader);

        StepUntil(() => legal.alphaInShader == 0);
        // The first group is gone by about three seconds of game time.
        Assert.InRange(Time.time, 2.9f, 3.3f);
        StepUntil(() => studio.alphaInShader == 1);
        Assert.Equal(new[] { "copyrightInfo/studio/notice: Developed by the studio" }, Program.ScreenLines());

        StepUntil(() => Flow.CurrentLocation == "Intro");
        // The whole splash takes roughly eight and a half to nine seconds before moving to Intro.
        Assert.InRange(Time.time, 8.4f, 9.2f);
        Assert.False(Layout.GetDock("copyrightInfo").active);
        Assert.True(Layout.GetDock("Intro").active);

        // A group with no objects (a blank pause between the logos) takes its turn too.
        ScreenControllerSplash splash = Layout.GetDock("copyrightInfo").MonoScreen.GetComponent<ScreenControllerSplash>();
        splash._screens = new[] { splash._screens[0], new ScreenControllerSplash.SplashElements { _objects_Ed = new GUIEd_Object[0] }, splash._screens[1] };
        Flow.CurrentLocation = "copyrightInfo";
        StepUntil(() => legal.alphaInShader == 0);
        // The empty group still takes its turn, so a longer frame limit is allowed.
        StepUntil(() => Flow.CurrentLocation == "Intro", 600);
    }

    [Fact]
    public void M2_IntroLoadsTheSaveAndStartsInTheShopTheFirstTimeElseTheTournaments()
    {
        // One prefs file is shared by both boots, so the studs saved by the first boot are read
        // back by the second.
        string prefs = TestGame.NewPrefsPath();
        TestGame.BootToIntro(prefs);
        GlobalInGameData._pGameDataFacade.ModifyStuds(1500);
        GlobalInGameData._pGameDataFacade.Save("money");
        TestGame.BootToIntro(prefs);
        // The 1500 saved studs show on the main menu as "1,500".
        Assert.Contains("Intro/navBtnsHolder/studsTotal/label: 1,500", Program.ScreenLines());
        Assert.DoesNotContain("Intro/loginBtn/label: Sign in", Program.ScreenLines());

        // The first-play flag chooses the start's target: true goes to the character shop and sets
        // the first-entry flag; false goes to tournament selection.
        GlobalInGameData._firstTimePLay = true;
        Program.Click("Intro/startBtn");
        Assert.Equal("CharacterShop", Flow.CurrentLocation);
        Assert.True(GlobalInGameData._firstTimeEntry);
        Flow.FollowLink("Intro");
        GlobalInGameData._firstTimePLay = false;
        Program.Click("Intro/startBtn");
        Assert.Equal("TournamentSelect", Flow.CurrentLocation);
        Flow.FollowLink("Intro");
        Program.Click("Intro/coolStuffBtn");
        Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
        // The save is loaded only once, even after several screen changes.
        Assert.Single(TestGame.Logs.FindAll(line => line == "SaveDataFacade::LoadAll()"));

        Flow.FollowLink("Intro");
        int unlocked = 0;
        Program.Click("Intro/unlockAllBtn");
        // After "unlock all", this call raises the counter passed by reference to 1.
        GlobalInGameData._pGameDataFacade.ManageShopItem(GameDataFacade.SHOP_ITEM.HEAD, (GlobalDefines.CHARACTERS)5, true, false, ref unlocked);
        Assert.Equal(1, unlocked);
    }

    [Fact]
    public void M13_DialogShowsThePopupItsLinkNamesAndConfirmGoesBack()
    {
        TestGame.BootToIntro();

        // Following CONNECTION_ERROR opens the Dialog over Intro with the error's title and
        // message.
        Flow.FollowLink("CONNECTION_ERROR");

        Assert.False(Layout.GetDock("Intro").active);
        Assert.Contains("Dialog/panel/title: Error", Program.ScreenLines());
        Assert.Contains("Dialog/panel/message: Something went wrong. Please try again later.", Program.ScreenLines());
        Program.Click("Dialog/panel/confirmBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);
        Assert.True(Layout.GetDock("Intro").active);
        Assert.False(Layout.GetDock("Dialog").active);
    }

    [Fact]
    public void UnknownPopupGoesBackFromInsideItsOwnLocationChange()
    {
        TestGame.BootToIntro();
        // A link that points to the Dialog screen under a name the dialog does not know.
        Flow.getChild("Intro").addChild("NO_SUCH_POPUP", "Dialog");

        // The dialog goes back to Intro from inside its own location change and logs the unknown
        // name.
        Flow.FollowLink("NO_SUCH_POPUP");

        Assert.Equal("Intro", Flow.CurrentLocation);
        Assert.True(Layout.GetDock("Intro").active);
        Assert.False(Layout.GetDock("Dialog").active);
        Assert.Contains("Unknown dialog 'NO_SUCH_POPUP'", TestGame.Logs);
    }

    [Fact]
    public void ButtonsFireOnlyWhenShownInteractiveAndReleasedOverThem()
    {
        TestGame.BootToIntro();
        GUIObject start = TestGame.Find("Intro/coolStuffBtn");
        Rect rect = start.screenBounds;

        // Mouse y counts up from the bottom of a 768-pixel screen while screen bounds count down
        // from the top, hence 768 minus the centre's y.
        EngineHost.SetMousePosition(rect.center.x, 768 - rect.center.y);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        // Pressed over the button but released elsewhere, so the click must not fire.
        EngineHost.SetMousePosition(1, 1);
        EngineHost.Step();
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
        Assert.Equal("Intro", Flow.CurrentLocation);

        // A dock that is not interactive ignores the click, and so does an invisible button on an
        // interactive dock.
        Layout.GetDock("Intro").interactive = false;
        Program.Click("Intro/coolStuffBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);

        Layout.GetDock("Intro").interactive = true;
        start.visible = false;
        Program.Click("Intro/coolStuffBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);

        start.visible = true;
        Program.Click("Intro/coolStuffBtn");
        Assert.Equal("CoolStuff_Home", Flow.CurrentLocation);
        // Leaving Intro switches its dock's GameObject off.
        Assert.False(Layout.GetDock("Intro").gameObject.activeSelf);
    }

    [Fact]
    public void ScreenFieldsAndComponentsBindFromDataAndBadOnesAreReported()
    {
        TestGame.Boot();
        // The "inspector" nodes set controller fields by path: writing _screens[1] grows the array
        // to two, leaving entry 0 empty; object lists are comma-separated paths; a path naming no
        // object is logged. The "component" node adds a BoostController to b and binds its button
        // field.
        GUIScreenDock dock = GUIScreenBuilder.Build(Layout, DeepThought.Xml.Parse(
            "<screen name=\"Test\" controller=\"ScreenControllerSplash\"><node name=\"inspector\">" +
            "<node name=\"_screens[1]._reverseAlpha\" value=\"true\"/><node name=\"_screens[1]._objects_Ed\" value=\"a,b/c\"/>" +
            "<node name=\"_notSupportedMessage._objects_Ed[0]\" value=\"missing\"/></node>" +
            "<node name=\"component\" type=\"BoostController\" object=\"b\"><node name=\"button\" value=\"b\"/></node>" +
            "<uiobj name=\"a\"/><uiobj name=\"b\"><uiobj name=\"c\"/></uiobj><button name=\"boost\" target=\"b\" press=\"OnButtonPress\"/></screen>"),
            Layout.GetDock("Intro").gameObject.transform.parent);
        ScreenControllerSplash splash = dock.gameObject.GetComponent<ScreenControllerSplash>();

        Assert.Equal(2, splash._screens.Length);
        Assert.Empty(splash._screens[0]._objects_Ed);
        Assert.True(splash._screens[1]._reverseAlpha);
        Assert.Equal(new[] { dock.MonoScreen.GetGUIObject("a"), dock.MonoScreen.GetGUIObject("b/c") }, splash._screens[1]._objects_Ed);
        Assert.Contains("GUI screen Test: cannot set ScreenControllerSplash._notSupportedMessage._objects_Ed[0]: no object missing", TestGame.Logs);
        BoostController boost = dock.MonoScreen.GetGUIObject("b").GetComponent<BoostController>();
        Assert.Same(dock.MonoScreen.GetGUIObject("b"), boost.button);

        // Both groups now hold a and b/c, and the rip flag is cleared, so a true value after the
        // press comes from this frame.
        splash._screens[0]._objects_Ed = splash._screens[1]._objects_Ed;
        GlobalInGameData._pRipPossible = false;
        dock.active = true;
        EngineHost.SetMousePosition(10, 10);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        Assert.True(GlobalInGameData._pRipPossible);
    }

    [Fact]
    public void M14_AudioButtonsFollowTheMuteAfterARefreshAndToggleIt()
    {
        TestGame.BootToIntro();
        GUIObject on = TestGame.Find("Intro/navBtnsHolder/audioBtn");
        GUIObject off = TestGame.Find("Intro/navBtnsHolder/audioBtnOff");
        // Neither audio button shows until the screen is refreshed.
        Assert.False(on.active || off.active);

        // A resize refreshes the screen: with sound on, the "off" button is the one shown.
        Program.Run("resize 800 600");
        Assert.True(off.active);
        Assert.False(on.active);

        // Each button toggles the mute and swaps which of the two is shown.
        Program.Click("Intro/navBtnsHolder/audioBtnOff");
        Assert.True(SoundManager.Instance.Mute);
        Assert.True(on.active);
        Assert.False(off.active);
        Program.Click("Intro/navBtnsHolder/audioBtn");
        Assert.False(SoundManager.Instance.Mute);
        Assert.True(off.active);
    }

    [Fact]
    public void D5_SoundManagerPoolsEffectsPlaysMusicAndMutes()
    {
        TestGame.BootToIntro();
        SoundManager sound = SoundManager.Instance;
        // Counts playing sources that do not loop, which leaves the music out.
        System.Func<int> playing = () => System.Array.FindAll(sound.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && !s.loop).Length;
        Assert.Equal("lavalthelion_01_Main menu", sound.CurrentMusic);
        // Music fades out before the next track starts; after 40 more frames the new track is
        // current.
        sound.FadeMusicOut(1f);
        EngineHost.Step(10);
        sound.PlayMusic("playfultribes_02_Race win");
        EngineHost.Step(40);
        Assert.Equal("playfultribes_02_Race win", sound.CurrentMusic);

        for (int i = 0; i < 6; i++)
        {
            sound.PlayOneShot3DSound("Menu_Select_02", Vector3.zero);
        }
        sound.PlayOneShot3DSound("NotAClip", Vector3.zero);
        // Six requests for one clip and one for an unknown name leave five effects playing.
        Assert.Equal(5, playing());

        sound.Mute = true;
        Assert.All(sound.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.mute));
        // The saved sound setting starts as "1" and reads 0 once muted.
        Value saved = new Value(null, "1");
        GlobalInGameData._pGameDataFacade.ManageGameData(false, GameDataFacade.DATA_PARAM.SOUND, ref saved);
        Assert.Equal(0, saved.getNumber());
    }
}
