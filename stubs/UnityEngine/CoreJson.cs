// Stand-in for UnityEngine's JsonUtility (Unity is not here): Unity's field rules over System.Text.Json's JsonNode;
// fields holding engine Objects are skipped.
using System;
using System.Collections;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Pretty = new JsonSerializerOptions { WriteIndented = true, IndentSize = 4 };

        public static string ToJson(object _obj) => ToJson(_obj, false);

        public static string ToJson(object _obj, bool _prettyPrint)
        {
            if (_obj == null)
            {
                return "";
            }
            JsonNode node = Write(_obj, _obj.GetType(), 0);
            return _prettyPrint ? node.ToJsonString(s_Pretty) : node.ToJsonString();
        }

        public static T FromJson<T>(string _json) => (T)FromJson(_json, typeof(T));

        public static object FromJson(string _json, Type _type)
        {
            if (typeof(Object).IsAssignableFrom(_type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + _type.Name + ".'");
            }
            object obj = Activator.CreateInstance(_type, true);
            return string.IsNullOrEmpty(_json) ? obj : ReadInto(JsonNode.Parse(_json).AsObject(), obj);
        }

        public static void FromJsonOverwrite(string _json, object _objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(_json))
            {
                ReadInto(JsonNode.Parse(_json).AsObject(), _objectToOverwrite);
            }
        }

        static bool Skipped(Type _t) => typeof(Object).IsAssignableFrom(Serialization.ElementType(_t) ?? _t);

        static JsonNode Write(object _value, Type _type, int _depth)
        {
            if (_type == typeof(string)) return JsonValue.Create((string)_value ?? "");
            if (_type == typeof(bool)) return JsonValue.Create((bool)_value);
            if (_type == typeof(float)) return JsonValue.Create((float)_value);
            if (_type == typeof(double)) return JsonValue.Create((double)_value);
            if (_type.IsEnum || _type.IsPrimitive) return JsonValue.Create(Convert.ToInt64(_value));
            if (_type == typeof(AnimationCurve))
            {
                JsonArray keys = new JsonArray();
                foreach (Keyframe k in ((AnimationCurve)_value ?? new AnimationCurve()).keys)
                {
                    // Unity also writes tangent and weight modes and weights for each key, plus
                    // the curve's pre- and post-infinity wrap modes. Only time, value and the two
                    // slopes are kept here, so the other settings are lost on a round trip.
                    keys.Add(new JsonObject { ["time"] = k.time, ["value"] = k.value, ["inSlope"] = k.inTangent, ["outSlope"] = k.outTangent });
                }
                return new JsonObject { ["m_Curve"] = keys };
            }
            Type element = Serialization.ElementType(_type);
            if (element != null)
            {
                JsonArray array = new JsonArray();
                if (_value != null)
                {
                    foreach (object item in (IEnumerable)_value) array.Add(Write(item, element, _depth + 1));
                }
                return array;
            }
            JsonObject obj = new JsonObject();
            if (_value == null)
            {
                if (_depth > 8) return obj;
                _value = Activator.CreateInstance(_type, true);
            }
            foreach (FieldInfo f in Serialization.SerializedFields(_type))
            {
                // Unity writes such a field as an object holding the referenced object's
                // instanceID. Here it gets no property at all, and ReadInto likewise leaves such a
                // field untouched.
                if (!Skipped(f.FieldType)) obj[f.Name] = Write(f.GetValue(_value), f.FieldType, _depth + 1);
            }
            return obj;
        }

        static object ReadInto(JsonObject _json, object _target)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(_target.GetType()))
            {
                if (!Skipped(f.FieldType) && _json.TryGetPropertyValue(f.Name, out JsonNode node) && node != null)
                {
                    f.SetValue(_target, Read(node, f.FieldType));
                }
                // the data's form of a reference to another settings asset: its Resources path
                else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && _json[f.Name]?.GetValueKind() == JsonValueKind.String)
                {
                    // Unity's JsonUtility has no such path form for a reference. This fills the
                    // field with a newly made instance read from the Resources data.
                    f.SetValue(_target, Resources.Load(_json[f.Name].GetValue<string>(), f.FieldType));
                }
            }
            return _target;
        }

        static object Read(JsonNode _node, Type _type)
        {
            if (_type == typeof(string)) return _node.GetValueKind() == JsonValueKind.String ? _node.GetValue<string>() : _node.ToJsonString();
            if (_type == typeof(bool)) return _node.GetValueKind() == JsonValueKind.True || (_node.GetValueKind() == JsonValueKind.Number && _node.GetValue<double>() != 0);
            if (_type.IsEnum) return Enum.ToObject(_type, (long)_node.GetValue<double>());
            if (_type.IsPrimitive) return Convert.ChangeType(_node.GetValue<double>(), _type);
            if (_type == typeof(AnimationCurve))
            {
                JsonArray keys = _node["m_Curve"]?.AsArray() ?? new JsonArray();
                Keyframe[] frames = new Keyframe[keys.Count];
                for (int i = 0; i < frames.Length; i++)
                {
                    JsonNode k = keys[i];
                    frames[i] = new Keyframe(Num(k, "time"), Num(k, "value"), Num(k, "inSlope"), Num(k, "outSlope"));
                }
                return new AnimationCurve(frames);
            }
            Type element = Serialization.ElementType(_type);
            if (element != null)
            {
                JsonArray array = _node.AsArray();
                IList list = _type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(_type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = array[i] == null ? null : Read(array[i], element);
                    if (_type.IsArray) list[i] = item;
                    else list.Add(item);
                }
                return list;
            }
            return ReadInto(_node.AsObject(), Activator.CreateInstance(_type, true));
        }

        static float Num(JsonNode _node, string _name) => _node[_name] == null ? 0f : (float)_node[_name].GetValue<double>();
    }
}
