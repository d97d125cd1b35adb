// Stand-in for the RAGE Plugin Hook SDK: Model, named by a string or a hash.
using System.Linq;

namespace Rage
{
    public struct Model
    {
        private readonly string name;
        private readonly uint hash;

        private static readonly System.Collections.Generic.Dictionary<uint, string> names = new System.Collections.Generic.Dictionary<uint, string>();

        public Model(string name)
        {
            this.name = name ?? "";
            hash = HashOf(this.name);
            lock (names) names[hash] = this.name;
        }
        public Model(uint hash) { name = null; this.hash = hash; }

        public static implicit operator Model(string name) => new Model(name);
        public static implicit operator Model(uint hash) => new Model(hash);
        public static explicit operator uint(Model model) => model.hash;

        /// <summary>The name, also for a model made from the hash of a name seen before.</summary>
        public string Name
        {
            get
            {
                if (name != null) return name;
                lock (names) return names.TryGetValue(hash, out string n) ? n : "0x" + hash.ToString("X8");
            }
        }

        /// <summary>A name of letters, digits and underscores, or a non-zero hash.</summary>
        public bool IsValid => name == null ? hash != 0 : name.Length > 0 && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        public void LoadAndWait() { }

        /// <summary>Width, length and height of a plain car; no model data here.</summary>
        public Vector3 Dimensions => new Vector3(2f, 4.5f, 1.5f);

        /// <summary>A stable hash of the lower-case name (one-at-a-time).</summary>
        internal static uint HashOf(string s)
        {
            uint h = 0;
            foreach (char c in s.ToLowerInvariant())
            {
                h += c; h += h << 10; h ^= h >> 6;
            }
            h += h << 3; h ^= h >> 11; h += h << 15;
            return h;
        }

        public override string ToString() => Name;
    }
}
