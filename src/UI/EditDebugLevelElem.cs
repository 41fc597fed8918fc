/*
 * One editable row of the debug level editor: a position label plus an input field holding one
 * chunk's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditDebugLevelElem : MonoBehaviour 
{
    [SerializeField]
    private Text elemPos;

    [SerializeField]
    private InputField field;

    public string GetFieldText
    {
        get
        {
            return field.text;
        }
    }

	public void InitWithCurrent(string pos, string elems)
    {
        elemPos.text = pos;
        field.text = elems;
    }
}
