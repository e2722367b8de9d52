/*
 * Tests the ChestName plug-in against the stubs, with console output captured and console input
 * feeding the rename dialog. xUnit builds a new instance per test, so each test gets a fresh
 * plug-in and player, and Dispose destroys the plug-in so its unload runs after every test. Wards
 * stay in a static list across tests, so each one is placed far from the origin, where the other
 * chests sit.
 */
using System;
using System.IO;
using UnityEngine;
using ValheimChestName;
using Xunit;

public class ChestNameTests : IDisposable
{
    /// <summary>
    /// These are the stub Localization's forms of $KEY_Use and $piece_container_open, and Hint is
    /// the line the plug-in adds when renaming is on offer.
    /// </summary>
    private const string Open = "\n[<color=yellow><b>E</b></color>] Open";
    private const string Stock = "Chest" + Open;
    private const string Hint = "\n[<color=yellow><b>Shift + E</b></color>] Rename";
    private readonly ChestName plugin = new GameObject().AddComponent<ChestName>();
    private readonly Player player = new GameObject().AddComponent<Player>();
    private readonly StringWriter output = new StringWriter();

    public ChestNameTests()
    {
        Player.m_localPlayer = player;
        // Hiding with nothing equipped leaves both hand slots null, so every test starts
        // bare-handed.
        player.HideHandItems();
        Console.SetOut(output);
        Console.SetIn(new StringReader(""));
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(plugin);
    }

    /// <summary>
    /// A null name leaves the ZDO without a ChestName key, piece false omits the Piece component,
    /// and x moves the chest off the origin for the ward tests.
    /// </summary>
    private static Container Chest(string name = null, bool piece = true, float x = 0)
    {
        GameObject chestObject = new GameObject();
        chestObject.transform.position = new Vector3(x, 0, 0);
        ZDO zdo = chestObject.AddComponent<ZNetView>().GetZDO();
        if (name != null)
            zdo.Set("ChestName", name);
        if (piece)
            chestObject.AddComponent<Piece>();
        Container chest = chestObject.AddComponent<Container>();
        chest.m_name = "$piece_chest_wood";
        return chest;
    }

    private static void Ward(float x)
    {
        GameObject ward = new GameObject();
        ward.transform.position = new Vector3(x, 0, 0);
        ward.AddComponent<PrivateArea>().m_radius = 32;
    }

    private void Equip(ItemDrop.ItemData.ItemType type)
    {
        player.EquipItem(new ItemDrop.ItemData { m_shared = { m_itemType = type } });
    }

    /// <summary>
    /// This leaves the tool in the hidden slot and the hand empty, the state in which the hint
    /// shows and alt renames.
    /// </summary>
    private void StowTool()
    {
        Equip(ItemDrop.ItemData.ItemType.Tool);
        player.HideHandItems();
    }

    private bool Rename(Container chest, string typed)
    {
        // The typed line waits on standard input until the stub TextInput reads it when the
        // plug-in asks for a name.
        Console.SetIn(new StringReader(typed + "\n"));
        return chest.Interact(player, false, true);
    }

    [Fact]
    public void LoadAndUnload()
    {
        Container chest = Chest("Ore");
        Assert.Equal("Ore" + Open, chest.GetHoverText());
        UnityEngine.Object.Destroy(plugin);
        Assert.Equal(Stock, chest.GetHoverText());
    }

    [Fact]
    public void HoverShowsNameAndHint()
    {
        StowTool();
        Assert.Equal("Ore" + Open + Hint, Chest("Ore").GetHoverText());
    }

    [Fact]
    public void RenameThroughTextDialog()
    {
        Container chest = Chest();
        StowTool();
        Assert.True(Rename(chest, "My tools"));
        Assert.DoesNotContain("Opened", output.ToString());
        Assert.Equal("My tools" + Open + Hint, chest.GetHoverText());
        Container warded = Chest(x: 2000);
        Ward(2000);
        Rename(warded, "Mine");
        // The ward at the same x blocks the rename, so the receiver still reports an empty name.
        Assert.Equal("", ChestName.GetTextReceiver(warded).GetText());
    }

    [Fact]
    public void NeedHammerOffRenamesWithItemInHand()
    {
        ChestName.needHammer.Value = false;
        Container chest = Chest();
        Equip(ItemDrop.ItemData.ItemType.OneHandedWeapon);
        Assert.True(Rename(chest, "Axes"));
        Assert.Equal("Axes" + Open + Hint, chest.GetHoverText());
    }

    [Fact]
    public void HoverKeepsStockText()
    {
        StowTool();
        // A whitespace name counts as none, and a chest without Piece or inside a ward gets
        // neither name nor hint.
        Assert.Equal(Stock + Hint, Chest(" ").GetHoverText());
        Assert.Equal(Stock, Chest("Ore", piece: false).GetHoverText());
        Ward(1000);
        Assert.Equal(Stock, Chest("Ore", x: 1000).GetHoverText());
    }

    [Fact]
    public void InteractOpensChestWithoutRename()
    {
        Container chest = Chest();
        void AssertOpens(bool alt)
        {
            output.GetStringBuilder().Clear();
            Assert.True(chest.Interact(player, false, alt));
            Assert.Equal("Opened Chest" + Environment.NewLine, output.ToString());
        }
        AssertOpens(false);
        AssertOpens(true);
        StowTool();
        // With a weapon in hand, the stowed tool no longer counts, and hiding the weapon leaves
        // it, not a tool, in the hidden slot.
        Equip(ItemDrop.ItemData.ItemType.OneHandedWeapon);
        AssertOpens(true);
        player.HideHandItems();
        AssertOpens(true);
    }

    [Fact]
    public void SetNameRefusesLongNamesAndOtherOwners()
    {
        Container chest = Chest();
        ChestName.ContainerTextReceiver receiver = ChestName.GetTextReceiver(chest);
        // Thirty-three characters are refused and leave the name empty, while 32 is accepted.
        receiver.SetText(new string('a', 33));
        Assert.Equal("", receiver.GetText());
        receiver.SetText(new string('a', 32));
        Assert.Equal(new string('a', 32), receiver.GetText());
        // Owner 2 differs from the stub's LocalPeer of 1, so IsOwner is false and the new name is
        // not stored.
        chest.GetComponent<ZNetView>().GetZDO().m_owner = 2;
        receiver.SetText("Ore");
        Assert.Equal(new string('a', 32), receiver.GetText());
    }
}
