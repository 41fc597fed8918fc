/*
 * Builds a level piece description from text. The constructor splits each comma-separated string
 * into a number list and keeps the shape name and inner cap object as given. Float lists are
 * parsed with the invariant culture, so "1.5" reads the same on every device locale.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LevelSetting
{
    public string shapeName;
    public List<float> scale;
    public List<float> position;
    public List<float> rotation;
    public List<int> color;
    public GameObject innerCap;

    public LevelSetting(string _shapeName, string _scale, string _position, string _color, string _rotation, GameObject _innerCap)
    {
        shapeName = _shapeName;
        scale = ParseFloatList(_scale);
        position = ParseFloatList(_position);
        color = ParseIntList(_color);
        rotation = ParseFloatList(_rotation);
        innerCap = _innerCap;
    }

    //Methods
    List<int> ParseIntList(string _string)
    {
        List<int> ints = new List<int>();
        // A null string throws NullReferenceException at Split, and an empty string gives one
        // empty token, which yields an empty list.
        string[] splitString = _string.Split(',');
        foreach (string s in splitString)
        {
            int i = 0;
            // Tokens that fail to parse are skipped without error, so "1,x,3" gives [1, 3], and
            // the list can be shorter than the number of commas suggests.
            if (int.TryParse(s, out i))
            {
                ints.Add(i);
            }
        }
        return ints;

    }

    List<float> ParseFloatList(string _string)
    {
        List<float> floats = new List<float>();
        string[] splitString = _string.Split(',');
        foreach (string s in splitString)
        {
            float f = 0;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            {
                floats.Add(f);
            }
        }
        return floats;
    }


}
