// Stands in for the game: loads the plug-in as the loader does and plays one player at one chest.
using System;
using UnityEngine;
using ValheimChestName;

// Builds a plug-in, a local player and one wooden chest, then reads commands from standard input
// until it ends. Each known word becomes a hover, use, rename, equip, hide, ward or unload action,
// and any other line is ignored.
ChestName plugin = new GameObject().AddComponent<ChestName>();
Player player = new GameObject().AddComponent<Player>();
Player.m_localPlayer = player;
GameObject chestObject = new GameObject();
chestObject.AddComponent<ZNetView>();
chestObject.AddComponent<Piece>();
Container chest = chestObject.AddComponent<Container>();
chest.m_name = "$piece_chest_wood";

string line;
while ((line = Console.ReadLine()) != null)
{
    switch (line.Trim())
    {
        case "hover":
            Console.WriteLine(chest.GetHoverText());
            break;
        case "use":
            chest.Interact(player, false, false);
            break;
        case "rename":
            // With a tool stowed, alt interaction asks for a name on the console instead of
            // opening the chest.
            chest.Interact(player, false, true);
            break;
        case "equip hammer":
            player.EquipItem(new ItemDrop.ItemData { m_shared = { m_itemType = ItemDrop.ItemData.ItemType.Tool } });
            break;
        case "equip axe":
            player.EquipItem(new ItemDrop.ItemData { m_shared = { m_itemType = ItemDrop.ItemData.ItemType.OneHandedWeapon } });
            break;
        case "hide":
            player.HideHandItems();
            break;
        case "ward":
            // The ward sits at the origin, as the chest does, so it covers the chest and later
            // hovers fall back to the stock text.
            new GameObject().AddComponent<PrivateArea>().m_radius = 32;
            break;
        case "unload":
            UnityEngine.Object.Destroy(plugin);
            break;
    }
}
