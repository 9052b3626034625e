/*
 * Shop jobs (M3 character shop, M4 speedor shop, M5 shop front, D1 through the shops) through the
 * booted game, clicking through the start's own click from the main menu's Start on first play.
 */
using System.Collections.Generic;

using DeepThought;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the booted game's shop screens by clicking named GUI objects, then checks three things:
/// what is shown, which screen the flow is on, and what was written to the game data and the local
/// save. Each test boots to the main menu first. It then unlocks shop items and adds studs straight
/// through the game-data facade before pressing Start, so the clicks meet a known stock. The
/// asserted flow runs from Start to the character shop and from its Done to the speedor shop. Once
/// first play is over, it goes on to tournament select and the shop front. Disposal through
/// GameTests removes each test's temporary files.
/// </summary>
public class ShopTests : GameTests
{
    /// <summary>
    /// Properties rather than fields, so each use reads the current instance instead of one held
    /// over from an earlier boot.
    /// </summary>
    static FlowFacade Flow { get { return Facades<FlowFacade>.Instance; } }
    static GameDataFacade GameData { get { return GlobalInGameData._pGameDataFacade; } }


    /// <summary>
    /// Boots as a new process would (first play, no cached facade) and lets the splash run on to
    /// the main menu, where the save is loaded.
    /// </summary>
    static void BootToIntro(string prefsPath = null)
    {
        // Static fields outlive a test in one process, and M4 asserts that this flag ends false.
        // Setting it here makes each test start from first play, whatever an earlier test left.
        GlobalInGameData._firstTimePLay = true;
        TestGame.BootToIntro(prefsPath);
    }

    /// <summary>
    /// Marks an item for one character through the game-data facade before the shop opens. With
    /// purchased set, a second call with the first flag false is made too, which M5 needs for the
    /// speedor to offer Equip instead of Buy. The count goes by reference, so it sits in a local.
    /// </summary>
    static void Unlock(GameDataFacade.SHOP_ITEM item, GlobalDefines.CHARACTERS who, bool purchased = false)
    {
        int one = 1;
        GameData.ManageShopItem(item, who, true, true, ref one);
        if (purchased)
        {
            GameData.ManageShopItem(item, who, false, true, ref one);
        }
    }

    /// <summary>
    /// Reads one data parameter back as text. The read must report success, so a failed read stops
    /// the test here rather than in a misleading comparison.
    /// </summary>
    static string Saved(GameDataFacade.DATA_PARAM param)
    {
        Value value = new Value(null, string.Empty);
        Assert.True(GameData.ManageGameData(false, param, ref value));
        return value.getText();
    }

    // The pictures of a part or speedor that are shown, by character id.
    static List<string> Shown(string holderPath)
    {
        List<string> shown = new List<string>();
        // Probes one child per character id, from 0 below NUM_CHARACTERS, named by the id.
        // Comparing the result with a one-name array also catches two pictures shown at once.
        for (int id = 0; id < (int)GlobalDefines.CHARACTERS.NUM_CHARACTERS; id++)
        {
            if (TestGame.Find(holderPath + "/" + id).IsShown)
            {
                shown.Add(GlobalDefines.NameString(id));
            }
        }
        return shown;
    }

    static string ActiveButton()
    {
        List<string> active = new List<string>();
        foreach (string name in new[] { "buyBtn", "equipBtn", "lockedBtn", "equippedBtn", "needStudsBtn" })
        {
            if (TestGame.Find("SpeedorShop/purchase/" + name).active)
            {
                active.Add(name);
            }
        }
        // Assert.Single fails on none or on more than one, so each call also checks that the
        // purchase buttons exclude one another.
        return Assert.Single(active);
    }

    [Fact]
    public void M3_CharacterShopCyclesRandomisesResetsAndSavesTheUnlockedParts()
    {
        BootToIntro();
        // Only the LION_LAVAL head is unlocked. Its torso stays locked, which the lock-icon checks
        // below rely on.
        Unlock(GameDataFacade.SHOP_ITEM.HEAD, GlobalDefines.CHARACTERS.LION_LAVAL);
        Program.Click("Intro/startBtn");
        Assert.Equal("CharacterShop", Flow.CurrentLocation);
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("CharacterShop/head/centre"));
        Assert.Equal(new[] { "NAME_SKUNK" }, Shown("CharacterShop/head/left"));

        // Unlocked parts come first, then the locked ones; the lock icon follows the centred part.
        Program.Click("CharacterShop/head/rightBtn");
        Program.Click("CharacterShop/torso/rightBtn");
        Assert.Equal(new[] { "NAME_LAVAL" }, Shown("CharacterShop/head/centre"));
        Assert.False(TestGame.Find("CharacterShop/head/centre/lockedIcon").visible);
        Assert.Equal(new[] { "NAME_LAVAL" }, Shown("CharacterShop/torso/centre"));
        Assert.True(TestGame.Find("CharacterShop/torso/centre/lockedIcon").visible);

        // Randomising must leave no locked part centred: the torso moves off the locked NAME_LAVAL
        // to NAME_LIONFS, and the head shows no lock icon.
        Program.Click("CharacterShop/randomBtn");
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("CharacterShop/torso/centre"));
        Assert.False(TestGame.Find("CharacterShop/head/centre/lockedIcon").visible);
        Program.Click("CharacterShop/torso/leftBtn");
        // Reset brings both parts back to NAME_LIONFS, the outfit worn on arrival, even after the
        // torso was turned left.
        Program.Click("CharacterShop/resetBtn");
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("CharacterShop/head/centre"));
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("CharacterShop/torso/centre"));

        // Done keeps the unlocked head; the locked torso reverts to the one worn on arrival.
        Program.Click("CharacterShop/head/rightBtn");
        Program.Click("CharacterShop/torso/rightBtn");
        Program.Click("CharacterShop/doneBtn");
        Assert.Equal("SpeedorShop", Flow.CurrentLocation);
        Assert.Equal("NAME_LAVAL", Saved(GameDataFacade.DATA_PARAM.HEAD));
        Assert.Equal("NAME_LIONFS", Saved(GameDataFacade.DATA_PARAM.TORSO));
        // Done writes the outfit to the local save as well as to the in-game data.
        Assert.Contains("NAME_LAVAL", SaveDataFacade.GetLocalSaveData("saveData", "character"));

        // Back from the speedors on first play; Back here saves too and returns to the main menu.
        Program.Click("SpeedorShop/backBtn");
        Assert.Equal("CharacterShop", Flow.CurrentLocation);
        // Turning the head left from NAME_LAVAL gives NAME_LIONFS. Back must save that in place of
        // the NAME_LAVAL stored earlier by Done.
        Program.Click("CharacterShop/head/leftBtn");
        Program.Click("CharacterShop/backBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);
        Assert.Equal("NAME_LIONFS", Saved(GameDataFacade.DATA_PARAM.HEAD));
    }

    [Fact]
    public void M4_SpeedorShopBuysOnlyAnUnlockedUnownedAffordableSpeedorAndEquipsIt()
    {
        BootToIntro();
        Unlock(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.LION_LAVAL);
        Unlock(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.LION_LEONIDAS);
        // The 12000 studs cover the 10,000 asked below and leave 2000, while the speedor after it
        // still shows needStudsBtn.
        GameData.ModifyStuds(12000);
        Program.Click("Intro/startBtn");
        Program.Click("CharacterShop/doneBtn");
        // On arrival the equipped speedor is centred, so only the equipped button is up.
        Assert.Equal("equippedBtn", ActiveButton());
        Assert.Contains("SpeedorShop/speedorName: Lion Soldier", Program.ScreenLines());

        Program.Click("SpeedorShop/rightBtn");
        Assert.Equal("buyBtn", ActiveButton());
        Assert.Contains("SpeedorShop/speedorPrice: 10,000", Program.ScreenLines());
        Program.Click("SpeedorShop/rightBtn");
        Assert.Equal("needStudsBtn", ActiveButton());
        // Done with an unaffordable speedor centred keeps the flow in the speedor shop.
        Program.Click("SpeedorShop/doneBtn");
        Assert.Equal("SpeedorShop", Flow.CurrentLocation);
        Program.Click("SpeedorShop/rightBtn");
        Assert.Equal("lockedBtn", ActiveButton());
        Assert.True(TestGame.Find("SpeedorShop/spaceCentre/lockedIcon").visible);
        // Clicking Buy on the locked speedor and then Done changes nothing: the flow stays here
        // and the studs stay at 12000.
        Program.Click("SpeedorShop/purchase/buyBtn");
        Program.Click("SpeedorShop/doneBtn");
        Assert.Equal("SpeedorShop", Flow.CurrentLocation);
        Assert.Equal(12000, GameData.GetStudsValue());

        // Two steps left return to the 10,000 speedor. Buying it takes 12000 down to 2000, then
        // equips and saves NAME_LAVAL, shows the new total and counts one purchase in the
        // statistics.
        Program.Click("SpeedorShop/leftBtn");
        Program.Click("SpeedorShop/leftBtn");
        Program.Click("SpeedorShop/purchase/buyBtn");
        Assert.Equal(2000, GameData.GetStudsValue());
        Assert.Equal("NAME_LAVAL", Saved(GameDataFacade.DATA_PARAM.SPEEDOR));
        Assert.Equal("equippedBtn", ActiveButton());
        Assert.Contains("SpeedorShop/navBtnsHolder/studsTotal/label: 2,000", Program.ScreenLines());
        Assert.Equal(1, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("game", "speedorzBought").StatValue);

        // Done with the bought speedor equipped goes on to tournament select and ends first play.
        Program.Click("SpeedorShop/doneBtn");
        Assert.Equal("TournamentSelect", Flow.CurrentLocation);
        Assert.False(GlobalInGameData._firstTimePLay);
    }

    [Fact]
    public void M5_ShopFrontShowsTheEquippedSpeedorAndOutfit()
    {
        BootToIntro();
        Unlock(GameDataFacade.SHOP_ITEM.HEAD, GlobalDefines.CHARACTERS.LION_LAVAL);
        // The speedor is marked purchased as well as unlocked, so its shop offers Equip, not Buy,
        // and no studs are needed.
        Unlock(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.LION_LAVAL, true);
        Program.Click("Intro/startBtn");
        Program.Click("CharacterShop/head/rightBtn");
        Program.Click("CharacterShop/doneBtn");
        Program.Click("SpeedorShop/rightBtn");
        Assert.Equal("equipBtn", ActiveButton());
        Program.Click("SpeedorShop/purchase/equipBtn");
        Program.Click("SpeedorShop/doneBtn");
        Program.Click("TournamentSelect/shopBtn");

        // The shop front shows the chosen speedor and head. Torso and legs are still the
        // NAME_LIONFS ones worn from the start.
        Assert.Equal(new[] { "NAME_LAVAL" }, Shown("ShopFront/speedor"));
        Assert.Equal(new[] { "NAME_LAVAL" }, Shown("ShopFront/head"));
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("ShopFront/torso"));
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("ShopFront/legs"));
        Assert.Contains("ShopFront/speedor/1: Laval", Program.ScreenLines());

        // Out of first play the character shop returns here, which shows the new outfit.
        Program.Click("ShopFront/characterBtn");
        Program.Click("CharacterShop/head/leftBtn");
        Program.Click("CharacterShop/doneBtn");
        Assert.Equal("ShopFront", Flow.CurrentLocation);
        Assert.Equal(new[] { "NAME_LIONFS" }, Shown("ShopFront/head"));
        // Out of first play, Back from the speedor shop also returns to the shop front, and Back
        // there goes to the main menu.
        Program.Click("ShopFront/speedorBtn");
        Program.Click("SpeedorShop/backBtn");
        Assert.Equal("ShopFront", Flow.CurrentLocation);
        Program.Click("ShopFront/backBtn");
        Assert.Equal("Intro", Flow.CurrentLocation);
    }

    [Fact]
    public void D1_StudsAndAPurchaseMadeInTheShopAreThereOnTheNextStart()
    {
        // Both boots share this PlayerPrefs file, so the second boot reads what the first one
        // saved.
        string prefs = TestGame.NewPrefsPath();
        BootToIntro(prefs);
        Unlock(GameDataFacade.SHOP_ITEM.SPEEDOR, GlobalDefines.CHARACTERS.LION_LAVAL);
        // 25000 less the 10,000 price leaves 15,000, the total the main menu must show after the
        // reboot. No Done or Back is clicked, so the purchase alone has to reach the save.
        GameData.ModifyStuds(25000);
        Program.Click("Intro/startBtn");
        Program.Click("CharacterShop/doneBtn");
        Program.Click("SpeedorShop/rightBtn");
        Program.Click("SpeedorShop/purchase/buyBtn");

        BootToIntro(prefs);
        Assert.Contains("Intro/navBtnsHolder/studsTotal/label: 15,000", Program.ScreenLines());
        Program.Click("Intro/startBtn");
        Program.Click("CharacterShop/doneBtn");
        // On the second start the bought speedor is centred and equipped, and its price reads 0.
        Assert.Equal("equippedBtn", ActiveButton());
        Assert.Contains("SpeedorShop/speedorName: Laval", Program.ScreenLines());
        Assert.Contains("SpeedorShop/speedorPrice: 0", Program.ScreenLines());
    }
}
