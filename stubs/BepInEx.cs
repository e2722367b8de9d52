// Stand-in for the BepInEx mod loader: the members the plug-in calls, no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;

        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }
    }

    public class BepInProcess : Attribute
    {
        /// <summary>
        /// The process name is ignored here, whereas BepInEx skips loading a plug-in whose process
        /// does not match.
        /// </summary>
        public BepInProcess(string processName) { }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected Logging.ManualLogSource Logger { get; }
        public Configuration.ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new Logging.ManualLogSource(info.Name);
            Config = new Configuration.ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }
    }

    public static class Utility
    {
        public static bool IsNullOrWhiteSpace(this string self)
        {
            return string.IsNullOrWhiteSpace(self);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    public class ConfigFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ConfigFile(string path)
        {
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                int equals = text.IndexOf('=');
                if (text.StartsWith("["))
                    section = text.Trim('[', ']');
                else if (equals > 0)
                    values[section + "." + text.Substring(0, equals).Trim()] = text.Substring(equals + 1).Trim();
            }
        }

        /// <summary>
        /// Bind only reads: the description is dropped and nothing is written back, whereas BepInEx
        /// saves the file with the default added.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            if (!values.TryGetValue(section + "." + key, out string text))
                return new ConfigEntry<T> { Value = defaultValue };
            return new ConfigEntry<T> { Value = (T)Convert.ChangeType(text, typeof(T)) };
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogMessage(object data)
        {
            Console.WriteLine($"[{sourceName}] {data}");
        }
    }
}
