// Stand-in for the game's own classes that the plug-in uses; one process plays the network.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    public static Localization instance = new Localization();

    private readonly Dictionary<string, string> words = new Dictionary<string, string>
    {
        { "$piece_chest_wood", "Chest" },
        { "$piece_container_open", "Open" },
        { "$KEY_AltPlace", "Shift" },
        { "$KEY_Use", "E" },
        { "$hud_rename", "Rename" },
    };

    public string Localize(string text)
    {
        foreach (KeyValuePair<string, string> word in words)
            text = text.Replace(word.Key, word.Value);
        return text;
    }
}

public class Piece : MonoBehaviour { }

public class PrivateArea : MonoBehaviour
{
    private static readonly List<PrivateArea> allAreas = new List<PrivateArea>();
    public float m_radius;
    public bool m_allowed;

    private void Awake()
    {
        allAreas.Add(this);
    }

    private void OnDestroy()
    {
        allAreas.Remove(this);
    }

    public static bool CheckAccess(Vector3 point, float radius, bool flash, bool wardCheck)
    {
        foreach (PrivateArea area in allAreas)
        {
            if (!area.m_allowed && Vector3.Distance(area.transform.position, point) <= area.m_radius + radius)
                return false;
        }
        return true;
    }
}

public class Container : MonoBehaviour
{
    public string m_name;

    public string GetHoverText()
    {
        return Localization.instance.Localize(m_name + "\n[<color=yellow><b>$KEY_Use</b></color>] $piece_container_open");
    }

    public bool Interact(Humanoid character, bool hold, bool alt)
    {
        Console.WriteLine("Opened " + Localization.instance.Localize(m_name));
        return true;
    }
}

public interface TextReceiver
{
    string GetText();
    void SetText(string text);
}

public class TextInput
{
    public static TextInput instance = new TextInput();

    /// <summary>
    /// Blocks on the console and cuts the line to charLimit, whereas the game shows a text dialog
    /// and calls SetText later, once the player confirms.
    /// </summary>
    public void RequestText(TextReceiver sign, string topic, int charLimit)
    {
        Console.Write(Localization.instance.Localize(topic) + ": ");
        string text = Console.ReadLine();
        if (text != null)
            sign.SetText(text.Length > charLimit ? text.Substring(0, charLimit) : text);
    }
}

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public SharedData m_shared = new SharedData();

        public class SharedData
        {
            public ItemType m_itemType;
        }

        public enum ItemType
        {
            OneHandedWeapon,
            Tool,
        }
    }
}

public class Humanoid : MonoBehaviour
{
    protected ItemDrop.ItemData m_rightItem;
    protected ItemDrop.ItemData m_hiddenRightItem;

    public void EquipItem(ItemDrop.ItemData item)
    {
        m_rightItem = item;
    }

    public void HideHandItems()
    {
        m_hiddenRightItem = m_rightItem;
        m_rightItem = null;
    }

    protected ItemDrop.ItemData GetRightItem()
    {
        return m_rightItem;
    }
}

public class Player : Humanoid
{
    public static Player m_localPlayer;
}

public class ZDO
{
    private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
    public long m_owner;

    public string GetString(string name, string defaultValue)
    {
        return strings.TryGetValue(name, out string value) ? value : defaultValue;
    }

    public void Set(string name, string value)
    {
        strings[name] = value;
    }
}

public class ZNetView : MonoBehaviour
{
    public const long LocalPeer = 1;
    private readonly Dictionary<string, Action<long, object[]>> rpcs = new Dictionary<string, Action<long, object[]>>();
    private readonly ZDO zdo = new ZDO { m_owner = LocalPeer };

    public ZDO GetZDO()
    {
        return zdo;
    }

    public bool IsValid()
    {
        return zdo != null;
    }

    public bool IsOwner()
    {
        return zdo.m_owner == LocalPeer;
    }

    public void Register<T>(string name, Action<long, T> handler)
    {
        rpcs[name] = (sender, parameters) => handler(sender, (T)parameters[0]);
    }

    /// <summary>
    /// Runs the handler here at once with LocalPeer as sender, whereas the game routes the call
    /// over the network to the object's owner.
    /// </summary>
    public void InvokeRPC(string name, params object[] parameters)
    {
        rpcs[name](LocalPeer, parameters);
    }
}
