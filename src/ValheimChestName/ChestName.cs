/*
 * Lets players name their own containers and shows that name in the hover text. Harmony patches
 * connect the game to the plugin: the HideHandItems postfix records whether a tool was put away,
 * the hover postfix swaps in the stored name and adds a rename hint, and the Interact prefix opens
 * text input on alt-use. Each container gets one ContainerTextReceiver, cached weakly. Its SetText
 * sends a "SetName" RPC, and the owner writes the text to the container's ZDO under "ChestName",
 * which GetText reads back.
 */
using System.Runtime.CompilerServices;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using CydaTor;


namespace ValheimChestName
{
    [BepInProcess("valheim.exe")]
    [BepInPlugin("CydaTor.ChestName", "ChestName", "1.1.1")]
    public class ChestName : BaseUnityPlugin
    {
        public static ManualLogSource logger;
        public static ConfigEntry<bool> needHammer;
        /// <summary>
        /// Keys are held weakly, so a receiver lives only as long as its container, and the cache
        /// keeps each container's RPC from being registered more than once.
        /// </summary>
        public static ConditionalWeakTable<Container, ContainerTextReceiver> textRecievers = new ConditionalWeakTable<Container, ContainerTextReceiver>();
        /// <summary>
        /// Written only by the HideHandItems postfix, so it holds the result of the most recent
        /// hide.
        /// </summary>
        public static bool playerHasToolOnBelt = false;
        /// <summary>
        /// Caps the input field and the RPC handler alike, so names from other clients are held to
        /// the same limit.
        /// </summary>
        private const int MaxNameLength = 32;
        private readonly Harmony harmony = new Harmony("CydaTor.ChestName");

        private void Awake()
        {
            logger = Logger;
            harmony.PatchAll();
            needHammer = Config.Bind("General", "NeedHammer", true, "Need hammer hidden on toolbelt to be able to rename a chest");
            // GetRightItem is not public on Player, so it is called through the reflection helper.
            Player_GetRightItem = new MethodHelper<ItemDrop.ItemData>(typeof(Player), "GetRightItem");
        }

        private void OnDestroy()
        {
            harmony.UnpatchAll(harmony.Id);
        }

        [HarmonyPatch(typeof(Container), nameof(Container.GetHoverText))]
        class ContainerHoverTextPatch
        {
            [HarmonyPriority(Priority.Low)] //Low priority to replace other mods message
            public static void Postfix(ref string __result, ref Container __instance)
            {
                if (!PrivateArea.CheckAccess(__instance.transform.position, 0f, false, false)) //Check if someone can access chest
                    return;
                if (__instance.GetComponent<Piece>() == null) //Only rename pieces, not trader chests
                    return;

                bool hasToolOnBelt = GetPlayerHasToolOnBelt();
                string text = GetTextReceiver(__instance).GetText();

                // Only the localized default name is replaced, so text added by other mods'
                // postfixes is kept; an empty or whitespace name leaves the hover text as it is.
                if (!text.IsNullOrWhiteSpace())
                    __result = __result.Replace(Localization.instance.Localize(__instance.m_name), text);

                if (hasToolOnBelt)
                {
                    __result += Localization.instance.Localize("\n[<color=yellow><b>$KEY_AltPlace + $KEY_Use</b></color>] $hud_rename");
                }
            }
        }

        [HarmonyPatch(typeof(Container), nameof(Container.Interact))]
        class ContainerInteractPatch
        {
            /// <summary>
            /// Returning true lets the original Interact run; returning false skips it, and
            /// __result = true reports the interaction as handled.
            /// </summary>
            public static bool Prefix(ref bool alt, ref Container __instance, ref bool __result)
            {
                //Ignore if we didn't press alt
                if (!alt) return true;
                //If a player is not carrying a hammer, do nothing
                if (!GetPlayerHasToolOnBelt()) return true;
                //Leave chests inside a ward the player cannot access to the original's own check
                if (!PrivateArea.CheckAccess(__instance.transform.position, 0f, false, false)) return true;

                //Request input
                logger.LogMessage("Requesting rename");
                // The input is tied to this container's receiver, whose SetText handles the text
                // the player enters.
                TextInput.instance.RequestText(GetTextReceiver(__instance), "$hud_rename", MaxNameLength);

                //Dont run original Container.Interact()
                __result = true;
                return false;
            }
        }

        //Checks if hammer is on toolbelt
        [HarmonyPatch(typeof(Humanoid), nameof(Humanoid.HideHandItems))]
        class HumanoidHideHandItemsPatch
        {
            public static void Postfix(ref ItemDrop.ItemData ___m_hiddenRightItem)
            {
                // Any item of type Tool counts, not only a hammer; an empty right hand gives
                // false.
                playerHasToolOnBelt = (___m_hiddenRightItem != null && ___m_hiddenRightItem.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Tool);
            }
        }

        //Returns ContainerTextReceiver or makes a new one
        public static ContainerTextReceiver GetTextReceiver(Container container)
        {
            if (textRecievers.TryGetValue(container, out ContainerTextReceiver rec))
                return rec;
            rec = new ContainerTextReceiver(container);
            textRecievers.Add(container, rec);
            return rec;
        }

        public class ContainerTextReceiver : TextReceiver
        {
            private Container container;
            private ZNetView netView;
            private ZDO zdo;

            public ContainerTextReceiver(Container container)
            {
                this.container = container;
                netView = container.GetComponent<ZNetView>();
                zdo = netView.GetZDO();
                // Registering here ties the handler to this container's network view;
                // GetTextReceiver makes sure this runs once per container.
                netView.Register<string>("SetName", RPC_SetName);
            }

            public string GetText()
            {
                // Returns an empty string for a container that was never named.
                return zdo.GetString("ChestName", "");
            }

            public void SetText(string text)
            {
                if (!netView.IsValid()) return;
                logger.LogMessage("Invoking SetName");
                netView.InvokeRPC("SetName", text);
            }

            public void RPC_SetName(long sender, string text)
            {
                logger.LogMessage("RPC SetName");
                // Only the owning peer writes the name, so other peers that get the RPC ignore it.
                if (!netView.IsValid() || !netView.IsOwner()) return;
                // Overlong names are dropped instead of cut short; null passes this check.
                if (text != null && text.Length > MaxNameLength) return;
                logger.LogMessage("Setting name");
                netView.GetZDO().Set("ChestName", text);
            }
        }

        public static bool GetPlayerHasToolOnBelt()
        {
            if (!needHammer.Value) return true; //Return true if no need for hammer

            if (Player.m_localPlayer == null || Player_GetRightItem.Invoke(Player.m_localPlayer) != null)
            {
                return false; //If wielding - no hammer on toolbelt. If local player is null: other player's chest
            }
            // Reached only when the hammer is required, a local player exists and nothing is in
            // the right hand.
            return playerHasToolOnBelt;
        }

        private static MethodHelper<ItemDrop.ItemData> Player_GetRightItem;
    }
}
