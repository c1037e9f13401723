// Stand-in for Plugin.Settings: CrossSettings.Current keeps each value in a file under
// <HANGOVER_DEVICE>/settings, so the settings survive a restart of the app.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>
        /// Only string values are handled here; the library also has overloads for other value
        /// types and an optional file name.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);

        void Remove(string key);

        void Clear();

        bool Contains(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new Impostazioni();

        class Impostazioni : ISettings
        {
            static string Cartella
            {
                get
                {
                    string cartella = Environment.GetEnvironmentVariable("HANGOVER_DEVICE");
                    if (string.IsNullOrEmpty(cartella))
                        cartella = Path.Combine(Path.GetTempPath(), "hangover-device");
                    cartella = Path.Combine(cartella, "settings");
                    Directory.CreateDirectory(cartella);
                    return cartella;
                }
            }

            static string Percorso(string key) => Path.Combine(Cartella, key);

            public string GetValueOrDefault(string key, string defaultValue)
            {
                return Contains(key) ? File.ReadAllText(Percorso(key)) : defaultValue;
            }

            // A null value removes the key.
            public bool AddOrUpdateValue(string key, string value)
            {
                if (value == null)
                    Remove(key);
                else
                    File.WriteAllText(Percorso(key), value);
                return true;
            }

            public void Remove(string key)
            {
                File.Delete(Percorso(key));
            }

            public void Clear()
            {
                foreach (string file in Directory.GetFiles(Cartella))
                    File.Delete(file);
            }

            public bool Contains(string key)
            {
                return File.Exists(Percorso(key));
            }
        }
    }
}
