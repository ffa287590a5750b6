// Stand-in for Plugin.Settings (+ .Abstractions): written from the app's calls; not the real package.
// Values persist as strings in one JSON file under LocalApplicationData/JalreVo/settings.json. Every
// change is written at once and every read goes to the file, so a new App in this process or a new
// process sees what was stored (the path is resolved each time, so tests can move XDG_DATA_HOME).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    internal class SettingsImplementation : ISettings
    {
        private static readonly object Gate = new object();

        // DoNotVerify: a folder that does not exist yet gives its path, not "" (the current directory).
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "JalreVo", "settings.json");

        public string GetValueOrDefault(string key, string defaultValue) => Read(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) => Read(key) is string v ? bool.Parse(v) : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) => Read(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public DateTime GetValueOrDefault(string key, DateTime defaultValue) =>
            Read(key) is string v ? DateTime.Parse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Write(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Write(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, DateTime value) => Write(key, value.ToString("o", CultureInfo.InvariantCulture));

        private static string Read(string key)
        {
            lock (Gate)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        // Like the real plug-in, storing null removes the key, so the default is read again.
        private static bool Write(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }
    }
}
