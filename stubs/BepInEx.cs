// Stand-in for the BepInEx plug-in loader: only the members that SitRegen and its start call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Version is dropped in this stub, unlike BepInEx, which keeps it as a Version property.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            // BepInEx keeps this under the game's folder; here the working directory stands for it.
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string _sourceName;

        public ManualLogSource(string sourceName)
        {
            _sourceName = sourceName;
        }

        /// <summary>
        /// Log lines go straight to the console here, unlike BepInEx, which passes them to its log
        /// listeners.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine("[Info:" + _sourceName + "] " + data);
        public void LogWarning(object data) => Console.WriteLine("[Warning:" + _sourceName + "] " + data);
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), string> _fileValues = new Dictionary<(string, string), string>();
        private readonly Dictionary<(string, string), ConfigEntryBase> _entries = new Dictionary<(string, string), ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            if (!File.Exists(configPath)) return;
            string section = "";
            foreach (string rawLine in File.ReadAllLines(configPath))
            {
                string line = rawLine.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
                else if (!line.StartsWith("#") && equals > 0) _fileValues[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
            }
        }

        public ConfigEntryBase this[string section, string key] => _entries[(section, key)];

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description, null));

        /// <summary>
        /// Binding never writes the file in this stub, while BepInEx by default saves the config
        /// after binding a new entry.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            if (_entries.TryGetValue((section, key), out ConfigEntryBase bound)) return (ConfigEntry<T>)bound;
            ConfigEntry<T> entry = new ConfigEntry<T>(defaultValue, configDescription);
            if (_fileValues.TryGetValue((section, key), out string text)) entry.SetSerializedValue(text);
            _entries[(section, key)] = entry;
            return entry;
        }
    }

    public abstract class ConfigEntryBase
    {
        public abstract void SetSerializedValue(string value);
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly AcceptableValueBase _acceptableValues;
        private T _value;

        public ConfigEntry(T defaultValue, ConfigDescription description)
        {
            _acceptableValues = description.AcceptableValues;
            Value = defaultValue;
        }

        public event EventHandler SettingChanged;

        public T Value
        {
            get => _value;
            set
            {
                if (_acceptableValues != null) value = (T)_acceptableValues.Clamp(value);
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Text that cannot be converted throws here, unlike BepInEx, which logs a warning and
        /// keeps the old value.
        /// </summary>
        public override void SetSerializedValue(string value) =>
            Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues)
        {
            AcceptableValues = acceptableValues;
        }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T _minValue;
        private readonly T _maxValue;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public override object Clamp(object value)
        {
            T typed = (T)value;
            if (typed.CompareTo(_minValue) < 0) return _minValue;
            return typed.CompareTo(_maxValue) > 0 ? _maxValue : typed;
        }
    }
}
