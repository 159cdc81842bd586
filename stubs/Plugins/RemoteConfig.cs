// Stand-in for the Firebase Remote Config server: fetched values come from remote_config.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public long LongValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        private static Dictionary<string, string> s_Active = new Dictionary<string, string>();

        public static ConfigValue GetValue(string key)
        {
            string raw;
            long value;
            if (s_Active.TryGetValue(key, out raw) && long.TryParse(raw, out value))
                return new ConfigValue { LongValue = value };
            return new ConfigValue();
        }

        /// <summary>
        /// Unlike Firebase, which activates values fetched from the server, each call here replaces
        /// all active values with the file's key=value lines, and a repeated key keeps its last
        /// value.
        /// </summary>
        public static bool ActivateFetched()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "remote_config.txt");
            if (!File.Exists(path))
                return false;
            var fetched = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    fetched[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            s_Active = fetched;
            return true;
        }
    }
}
