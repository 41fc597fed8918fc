/*
 * Debug screen for editing a level as a list of chunks, each chunk being the text of an integer
 * list such as [1,2]. On first use it loads the DebugLevel JSON from Resources, keeps the parsed
 * object in savedLevel, and turns each entry of its Layers object into a chunk string.
 * currentChunks holds the chunk texts between rebuilds, and elemList holds the row widgets showing
 * them. Add and remove first read back any edits from the rows, change the list, then destroy and
 * recreate all rows. Play parses every chunk into integers and hands the result to the level
 * loader.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class EditDebugLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject elemsContainer;

    [SerializeField]
    private EditDebugLevelElem elemPrefab;

    [SerializeField]
    private InputField addInputField;

    [SerializeField]
    private InputField removeInputField;

    private List<EditDebugLevelElem> elemList = new List<EditDebugLevelElem>();
    /// <summary>
    /// The chunk texts that rows are rebuilt from; UpdateCurrentChunks must run before changing it
    /// so typed edits are not lost.
    /// </summary>
    private List<string> currentChunks = new List<string>();

    private JSONObject savedLevel;


    public void ShowEditDebugLevel()
    {
        // Clear removes only the row objects; currentChunks survives, so reopening shows the edits
        // from the last session.
        Clear();
        if (savedLevel == null)
        {
            TextAsset loadedResource;

            try
            {
                // Resources.Load returns null for a missing asset instead of throwing, so a
                // missing file is caught by the parse step below.
                loadedResource = Resources.Load<TextAsset>("Levels/DebugLevel");
            }
            catch
            {
                Debug.LogError("The debug level couldn't be loaded");
                return;
            }


            JSONObject parsedObject = null;
            try
            {
                // With a null resource, reading .text throws inside this try, so parsedObject
                // stays null and the method returns after logging.
                parsedObject = JSONNode.Parse(loadedResource.text) as JSONObject;
            }
            catch
            {
                Debug.LogError("The debug level is inexistent or the json is incorrect ");
            }

            if (parsedObject == null)
            {
                Debug.LogError("The debug level input is wrong!");
                return;
            }
            savedLevel = parsedObject;

            // The JSON is loaded and split into chunks only once; later openings rebuild from
            // currentChunks instead.
            CreateCurrentChunks();
        }
        else
        {
            CreateElems();
        }
        
       
    }

    public void CloseEditDebugLevel()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCurrentChunks()
    {
        currentChunks.Clear();
        for(int i = 0; i < elemList.Count; i++)
        {
            // Rows are read in list order, so the chunk order always matches the displayed
            // positions.
            currentChunks.Add(elemList[i].GetFieldText);
        }
    }

    public void AddChunckAtPos()
    {
        UpdateCurrentChunks();
        string pos = addInputField.text;
        int parsedInt;
        // Position may equal Count to append: with 3 chunks, 3 adds a new empty [] chunk at the
        // end.
        if(int.TryParse(pos, out parsedInt) && parsedInt >= 0 && parsedInt <= currentChunks.Count)
        {

            // The new chunk is an empty list, which PlayDebugLevel skips unless it is edited.
            currentChunks.Insert(parsedInt, "[]");
            Clear();
            CreateElems();
        }
        else
        {
            UIManager.Instance.OpenInformationPopup("Error", "Add an int bigger than 0, you entered " + pos, "Ok", null);
        }
    }

    public void RemoveChunckAtPos()
    {
        UpdateCurrentChunks();
        string pos = removeInputField.text;
        int parsedInt;
        if (int.TryParse(pos, out parsedInt) && parsedInt >= 0)
        {
            // Valid removal positions run from 0 to Count - 1; anything larger opens an error
            // popup and leaves the list unchanged.
            if(parsedInt >= currentChunks.Count)
            {
                UIManager.Instance.OpenInformationPopup("Error", "You try to remove at a position that is bigger than the level " + pos, "Ok", null);
            }
            else
            {
                currentChunks.RemoveAt(parsedInt);
                Clear();
                CreateElems();
            }
        }
        else
        {
            UIManager.Instance.OpenInformationPopup("Error", "Add an int bigger than 0, you entered " + pos, "Ok", null);
        }
    }

    public void PlayDebugLevel()
    {
        UpdateCurrentChunks();

        List<List<int>> completeInformation = new List<List<int>>();
        for (int i = 0; i < currentChunks.Count; i++)
        {
            // Brackets are stripped and the text split on commas: "[3, 7]" becomes "3" and " 7",
            // and int.TryParse accepts the surrounding whitespace, giving 3 and 7.
            string filteredValues = currentChunks[i].Replace("[", string.Empty);
            filteredValues = filteredValues.Replace("]", string.Empty);


            string[] values = filteredValues.Split(',', System.StringSplitOptions.RemoveEmptyEntries);
            List<int> optionalsPerChunk = new List<int>();
            for (int j = 0; j < values.Length; j++)
            {
                int parsedValue;
                // One bad value in any chunk aborts the whole play with a popup, and no level is
                // loaded.
                if (!int.TryParse(values[j], out parsedValue))
                {
                    UIManager.Instance.OpenInformationPopup("Error", "Add only ints in the chunks, you entered " + currentChunks[i], "Ok", null);
                    return;
                }
                optionalsPerChunk.Add(parsedValue);
            }

            // Chunks with no values, such as [], are dropped, so the loaded level can have fewer
            // chunks than the editor shows.
            if (optionalsPerChunk.Count > 0)
                completeInformation.Add(optionalsPerChunk);
        }

        GameManager.Instance.levelLoader.LoadDebugLevel(completeInformation);
        gameObject.SetActive(false);
    }

    private void CreateCurrentChunks()
    {
        // Keys of the Layers object are ignored; each value's JSON text becomes a chunk, in
        // enumeration order.
        JSONObject levelsObject = savedLevel["Layers"].AsObject;

        foreach (KeyValuePair<string, JSONNode> entry in levelsObject)
        {
            currentChunks.Add(entry.Value.ToString());
        }
        CreateElems();
    }

    private void CreateElems()
    {
        for(int i = 0; i < currentChunks.Count; i++)
        {
            EditDebugLevelElem elem = Instantiate(elemPrefab, elemsContainer.transform, false);
            // Each row is labelled with its index, which is the position the add and remove fields
            // expect.
            elem.InitWithCurrent(i.ToString(), currentChunks[i]);
            elemList.Add(elem);
        }
    }

    private void Clear()
    {
        for(int i = 0; i < elemList.Count; i++)
        {
            // Destroy is deferred to the end of the frame, but elemList is cleared at once, so new
            // rows can be created in the same call.
            Destroy(elemList[i].gameObject);
        }
        elemList.Clear();
    }
}
