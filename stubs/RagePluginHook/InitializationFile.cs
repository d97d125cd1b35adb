// Stand-in for the RAGE Plugin Hook SDK: InitializationFile, which really reads an INI file. Sections and keys are
// case-insensitive; a missing or unreadable value gives the default.
using System;
using System.Collections.Generic;
using System.IO;

namespace Rage
{
    public class InitializationFile
    {
        public InitializationFile(string fileName) { FileName = fileName; }
        public string FileName { get; }

        /// <summary>Makes an empty file (and its folder) when none exists.</summary>
        public void Create()
        {
            if (File.Exists(FileName)) return;
            string dir = Path.GetDirectoryName(Path.GetFullPath(FileName));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FileName, "");
        }

        private string Read(string section, string key)
        {
            if (!File.Exists(FileName)) return null;
            string current = null;
            foreach (string raw in File.ReadAllLines(FileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { current = line.Substring(1, line.Length - 2).Trim(); continue; }
                int eq = line.IndexOf('=');
                if (eq <= 0 || !string.Equals(current, section, StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase)) return line.Substring(eq + 1).Trim();
            }
            return null;
        }

        public string ReadString(string section, string key, string defaultValue) => Read(section, key) ?? defaultValue;
        public bool ReadBoolean(string section, string key, bool defaultValue) => bool.TryParse(Read(section, key), out bool b) ? b : defaultValue;
        public T ReadEnum<T>(string section, string key, T defaultValue) where T : struct =>
            Enum.TryParse(Read(section, key), true, out T v) && Enum.IsDefined(typeof(T), v) ? v : defaultValue;
    }
}
