// Stand-in for Xam.Plugins.Settings (not served by any registry): a key-value store kept in a file
// in the app's data folder, one "key<TAB>value" line per setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            static string FilePath => Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "settings.txt");

            static Dictionary<string, string> Read() => File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2)
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]))
                : new Dictionary<string, string>();

            public string GetValueOrDefault(string key, string defaultValue) =>
                Read().TryGetValue(key, out var value) ? value : defaultValue;

            public DateTime GetValueOrDefault(string key, DateTime defaultValue) =>
                Read().TryGetValue(key, out var value) ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

            public bool AddOrUpdateValue(string key, string value)
            {
                var all = Read();
                all[key] = value ?? "";
                File.WriteAllLines(FilePath, all.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
                return true;
            }

            public bool AddOrUpdateValue(string key, DateTime value) =>
                AddOrUpdateValue(key, value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
