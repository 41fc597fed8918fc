// Stand-in for UnityEngine's Resources and TextAsset (Unity is not here): assets are files under
// <build dir>/Resources: text files (.txt, .json, .bytes) and ScriptableObjects as <path>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset(string _text)
        {
            text = _text;
            m_Bytes = Encoding.UTF8.GetBytes(_text);
        }

        internal TextAsset(byte[] _bytes)
        {
            m_Bytes = _bytes;
            text = new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF');
        }

        public string text { get; }
        public byte[] bytes => (byte[])m_Bytes.Clone();

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes" };

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string _path) where T : Object => Load(_path, typeof(T)) as T;

        internal static Object Load(string _path, Type _type)
        {
            string file = Path.Combine(Root, _path);
            if (typeof(ScriptableObject).IsAssignableFrom(_type))
            {
                if (!File.Exists(file + ".json"))
                {
                    return null;
                }
                // Unity returns the same loaded asset on each Load of a path. This makes and fills
                // a new ScriptableObject on every call, so changes to one are not seen through
                // another.
                ScriptableObject so = ScriptableObject.CreateInstance(_type);
                so.name = Path.GetFileName(_path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                SceneFill.FillAsset(so);
                return so;
            }
            if (_type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in s_TextExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(_path) };
                    }
                }
            }
            // Any other asset type, such as a texture or a prefab, gives null here, where Unity
            // would load it.
            return null;
        }

        // Every asset of that type in the folder; empty when there is none.
        public static T[] LoadAll<T>(string _path) where T : Object
        {
            List<T> found = new List<T>();
            string dir = Path.Combine(Root, _path);
            if (Directory.Exists(dir))
            {
                SortedSet<string> names = new SortedSet<string>();
                foreach (string f in Directory.GetFiles(dir))
                {
                    names.Add(Path.GetFileNameWithoutExtension(f));
                }
                foreach (string n in names)
                {
                    if (Load(Path.Combine(_path, n), typeof(T)) is T asset) found.Add(asset);
                }
            }
            return found.ToArray();
        }
    }
}
