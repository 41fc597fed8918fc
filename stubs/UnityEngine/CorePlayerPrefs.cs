// Stand-in for UnityEngine's PlayerPrefs (Unity is not here): typed values in memory, or in the JSON file
// Engine.PlayerPrefsFile (loaded when first used, written on every change).
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_LoadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                // Pointing Engine.PlayerPrefsFile at another path drops the values held in memory
                // and reads that file instead, whereas Unity keeps one store per project.
                if (s_LoadedFrom != Engine.PlayerPrefsFile)
                {
                    s_LoadedFrom = Engine.PlayerPrefsFile;
                    s_Values.Clear();
                    if (s_LoadedFrom != null && File.Exists(s_LoadedFrom))
                    {
                        JsonObject root = JsonNode.Parse(File.ReadAllText(s_LoadedFrom)).AsObject();
                        foreach (KeyValuePair<string, JsonNode> p in root["ints"].AsObject()) s_Values[p.Key] = p.Value.GetValue<int>();
                        foreach (KeyValuePair<string, JsonNode> p in root["floats"].AsObject()) s_Values[p.Key] = p.Value.GetValue<float>();
                        foreach (KeyValuePair<string, JsonNode> p in root["strings"].AsObject()) s_Values[p.Key] = p.Value.GetValue<string>();
                    }
                }
                return s_Values;
            }
        }

        static void Write()
        {
            if (s_LoadedFrom == null)
            {
                return;
            }
            JsonObject ints = new JsonObject(), floats = new JsonObject(), strings = new JsonObject();
            foreach (KeyValuePair<string, object> p in s_Values)
            {
                switch (p.Value)
                {
                    case int i: ints[p.Key] = i; break;
                    case float f: floats[p.Key] = f; break;
                    case string s: strings[p.Key] = s; break;
                }
            }
            JsonObject root = new JsonObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
            File.WriteAllText(s_LoadedFrom, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set(string _key, object _value)
        {
            Values[_key] = _value;
            Write();
        }

        static T Get<T>(string _key, T _default) => Values.TryGetValue(_key, out object v) && v is T t ? t : _default;

        public static void SetInt(string _key, int _value) => Set(_key, _value);
        public static void SetFloat(string _key, float _value) => Set(_key, _value);
        public static void SetString(string _key, string _value) => Set(_key, _value);
        public static int GetInt(string _key, int _defaultValue = 0) => Get(_key, _defaultValue);
        public static float GetFloat(string _key, float _defaultValue = 0f) => Get(_key, _defaultValue);
        public static string GetString(string _key, string _defaultValue = "") => Get(_key, _defaultValue);
        public static bool HasKey(string _key) => Values.ContainsKey(_key);

        public static void DeleteKey(string _key)
        {
            Values.Remove(_key);
            Write();
        }

        // Forget the in-memory values; a file is read again when next used.
        internal static void Reset()
        {
            s_Values.Clear();
            s_LoadedFrom = null;
        }
    }
}
