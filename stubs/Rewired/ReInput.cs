// Stand-in for Rewired (Rewired): ReInput, the entry point. Players are made on demand (0 and the
// System player); their readings are recomputed at the start of every frame. The editor's data
// (action names, which actions each map category binds) and the devices are the host's part:
// it declares them here and sets buttons and axes on the players. Written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public const int SystemPlayerId = 9999999;

        static readonly Dictionary<int, Player> s_Players = new Dictionary<int, Player>();
        static readonly Dictionary<string, int> s_ActionIds = new Dictionary<string, int>();
        static readonly Dictionary<int, HashSet<int>> s_MapActions = new Dictionary<int, HashSet<int>>();
        static readonly PlayerHelper s_PlayerHelper = new PlayerHelper();
        static Controller s_Joystick;

        static ReInput()
        {
            Engine.BeforeFrame += () =>
            {
                foreach (Player p in s_Players.Values) p.BeginFrame();
            };
            Engine.OnReset += () =>
            {
                s_Players.Clear();
                s_ActionIds.Clear();
                s_MapActions.Clear();
                s_Joystick = null;
                ControllerConnectedEvent = null;
                ControllerDisconnectedEvent = null;
            };
        }

        public static PlayerHelper players => s_PlayerHelper;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        /// <summary>Declares the actions of a consts class such as RewiredConsts.Action: each public const int field is an action (name = field name, id = value).</summary>
        public static void DeclareActions(Type constsType)
        {
            foreach (FieldInfo f in constsType.GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.IsLiteral && f.FieldType == typeof(int)) s_ActionIds[f.Name] = (int)f.GetRawConstantValue();
        }

        /// <summary>Declares actions that the map of a category binds (added to those already declared). Once any map is declared, an action reads only while an enabled map binds it; before, every action reads.</summary>
        public static void DeclareMap(int categoryId, params int[] actionIds)
        {
            if (!s_MapActions.TryGetValue(categoryId, out HashSet<int> set)) s_MapActions[categoryId] = set = new HashSet<int>();
            set.UnionWith(actionIds);
        }

        /// <summary>Plugs in joystick 0 (on every player) and raises ControllerConnectedEvent. A joystick already there is unplugged first.</summary>
        public static void ConnectJoystick(Guid hardwareTypeGuid)
        {
            if (s_Joystick != null) DisconnectJoystick();
            s_Joystick = new Controller(0, "Joystick", ControllerType.Joystick, hardwareTypeGuid);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        /// <summary>Unplugs joystick 0 and raises ControllerDisconnectedEvent (nothing happens if none is there).</summary>
        public static void DisconnectJoystick()
        {
            if (s_Joystick == null) return;
            s_Joystick = null;
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        internal static Controller Joystick => s_Joystick;

        internal static bool TryGetActionId(string name, out int id) => s_ActionIds.TryGetValue(name ?? "", out id);

        /// <summary>With no map declared every action reads; otherwise only those bound by a map the player has enabled.</summary>
        internal static bool IsBound(int actionId, Player.ControllerHelper.MapHelper maps)
        {
            if (s_MapActions.Count == 0) return true;
            foreach (KeyValuePair<int, HashSet<int>> map in s_MapActions)
                if (map.Value.Contains(actionId) && maps.IsEnabled(map.Key)) return true;
            return false;
        }

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }

            /// <summary>The same Player for the same id; null for an id the project does not define (0 and System).</summary>
            public Player GetPlayer(int playerId)
            {
                if (s_Players.TryGetValue(playerId, out Player p)) return p;
                if (playerId != 0 && playerId != SystemPlayerId) return null;
                p = new Player(playerId);
                s_Players[playerId] = p;
                return p;
            }
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs { }
}
