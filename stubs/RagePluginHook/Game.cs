// Stand-in for the RAGE Plugin Hook SDK: Game, World, Player and relationship groups. What the game would show
// goes to standard output, one tagged line each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Rage
{
    public sealed class Player
    {
        internal Player(Ped character) { Character = character; }
        public Ped Character { get; internal set; }
    }

    public static class Game
    {
        private static Player localPlayer;
        private static readonly HashSet<Keys> keysDown = new HashSet<Keys>();

        /// <summary>Virtual game time in milliseconds; each host tick advances it.</summary>
        public static uint GameTime { get; internal set; }

        public static Player LocalPlayer => localPlayer ?? (localPlayer = new Player(new Ped("mp_m_freemode_01", Vector3.Zero, 0f) { IsPersistent = true }));

        /// <summary>True only on the tick on which the host presses the key.</summary>
        public static bool IsKeyDown(Keys key) => keysDown.Contains(key);
        internal static void SetKeysDown(IEnumerable<Keys> keys) { keysDown.Clear(); foreach (Keys k in keys) keysDown.Add(k); }


        public static void DisplaySubtitle(string text) => Simulation.Show("subtitle", text);
        public static void DisplaySubtitle(string text, int duration) => Simulation.Show("subtitle", text);
        public static void DisplayHelp(string text) => Simulation.Show("help", text);
        public static void DisplayHelp(string text, bool keep) => Simulation.Show("help", text);
        public static void DisplayHelp(string text, int duration) => Simulation.Show("help", text);
        public static uint DisplayNotification(string text) { Simulation.Show("notification", text); return 0; }
        public static uint DisplayNotification(string textureDictionary, string textureName, string title, string subtitle, string text)
        {
            Simulation.Show("notification", $"{title} | {subtitle} | {text}");
            return 0;
        }
        public static void LogTrivial(string text) => Simulation.Show("log", text);

        public static void SetRelationshipBetweenRelationshipGroups(RelationshipGroup a, RelationshipGroup b, Relationship relationship) => a.SetRelationshipWith(b, relationship);

        public static class Console
        {
            public static void Print(string text) => Simulation.Show("console", text);
        }
    }

    public enum Relationship { Companion = 0, Respect = 1, Like = 2, Neutral = 3, Dislike = 4, Hate = 5 }

    /// <summary>A relationship group, named; nothing here reads relationships back, so setting one does nothing.</summary>
    public sealed class RelationshipGroup
    {
        public RelationshipGroup(string name) { Name = name; }
        public string Name { get; }
        public static implicit operator RelationshipGroup(string name) => new RelationshipGroup(name);
        public static RelationshipGroup Player => new RelationshipGroup("PLAYER");

        public void SetRelationshipWith(RelationshipGroup other, Relationship relationship) { }
        public override string ToString() => Name;
    }

    public static class World
    {
        private static readonly List<Entity> entities = new List<Entity>();
        private static readonly List<Blip> blips = new List<Blip>();

        internal static void Add(Entity e) { lock (entities) entities.Add(e); }
        internal static void Remove(Entity e) { lock (entities) entities.Remove(e); }
        internal static void Add(Blip b) { lock (blips) blips.Add(b); }
        internal static void Remove(Blip b) { lock (blips) blips.Remove(b); }

        /// <summary>Every entity that exists, in the order made.</summary>
        public static Entity[] Entities { get { lock (entities) return entities.ToArray(); } }
        public static Blip[] Blips { get { lock (blips) return blips.ToArray(); } }
        public static IEnumerable<Ped> Peds => Entities.OfType<Ped>();

        /// <summary>No street map here: the position itself.</summary>
        public static Vector3 GetNextPositionOnStreet(Vector3 position) => position;
        public static Vehicle[] GetAllVehicles() => Entities.OfType<Vehicle>().ToArray();
    }
}
