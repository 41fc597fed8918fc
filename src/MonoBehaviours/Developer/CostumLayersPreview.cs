/*
 * Lays out layer prefabs in a grid for preview, either from a serialized list or from the chunks
 * of a level's JSON. A shared cursor, currentPos, carries the layout across calls. Each set of
 * spawned objects is kept in its own list so it can be destroyed later.
 */
using System.Collections.Generic;
using UnityEngine;

public class CostumLayersPreview : MonoBehaviour
{
	[SerializeField] Transform levelContainer; 
	[SerializeField] Transform layerContainer;
	[SerializeField] List<GameObject> layersPref;
	[SerializeField] float Zspacing = 7f;
	[SerializeField] float Xspacing = 7f;
	[SerializeField] float chunkSpacing = 20f;
	[SerializeField]public string levelTXTName;
	List<GameObject> instantiatedLayers = new List<GameObject>();
	List<GameObject> instantiatedLevel = new List<GameObject>();
	Vector3 currentPos = Vector3.zero;
	
    /// <summary>
    /// Every fourth layer starts a new row Zspacing further back at x 0, and the others step
    /// Xspacing to the right. With spacing 7 from zero, layers 0 to 3 sit at z -7 with x 0, 7, 14
    /// and 21, and layer 4 sits at x 0, z -14.
    /// </summary>
    void CreateLayers(List<GameObject> layers, Transform pRef, List<GameObject> cont)
	{
		for (int i = 0; i < layers.Count; i++)
		{
			if(i % 4 == 0)
				currentPos = new Vector3(0, 0, currentPos.z - Zspacing);
			else
				currentPos = new Vector3(currentPos.x + Xspacing, 0, currentPos.z);
			
			GameObject lay = Instantiate(layers[i], pRef);
			// Removing the "layer" tag keeps these copies out of tag-based cleanup such as
			// LevelGenerator.Clear.
			if(lay.CompareTag("layer"))
				lay.tag = "Untagged";
			lay.transform.localPosition = currentPos;
			lay.transform.rotation = Quaternion.identity;
			cont.Add(lay);
			// Searches all children of this object, so the animations on earlier spawned layers
			// are played again each time a layer is added.
			Animation[] anims = GetComponentsInChildren<Animation>();
			for (int j = 0; j < anims.Length; j++)
			{
				if(anims[j].clip != null)
					anims[j].Play();
			}				
		}
	}
	
	public void ClearInstObj()
	{
		for (int i = 0; i < instantiatedLayers.Count; i++)
		{
			Destroy(instantiatedLayers[i]);
		}
		instantiatedLayers.Clear();
	}

	public void ClearLevelObj()
	{
		for (int i = 0; i < instantiatedLevel.Count; i++)
		{
			Destroy(instantiatedLevel[i]);
		}
		instantiatedLevel.Clear();
	}
	
	public void CreateLayersFromList()
	{
		currentPos = Vector3.zero;
		ClearInstObj();
		
		CreateLayers(layersPref, layerContainer, instantiatedLayers);
	}
	
	public void CreateLayersFromString(string _level)
	{
		currentPos = Vector3.zero;
		TextAsset txt = null;
		// A missing level leaves txt null; txt.text then throws inside the second try, which logs,
		// and the null check below returns.
		try
		{
			txt = DesignData.Instance.GetLevel(_level);
		}
		catch 
		{
			Debug.LogError("The level " + _level + " couldn't be loaded");
		}
		
		SimpleJSON.JSONObject levelJsonString = null;
		try
		{
			levelJsonString = SimpleJSON.JSONNode.Parse(txt.text) as SimpleJSON.JSONObject;
		}
		catch
		{
			Debug.LogError("The level is inexistent or the json is incorrect " + _level);
		}
		
		if(levelJsonString == null)
		{
			Debug.LogError("The level input is wrong!");
			return;
		}
		
        // Each key under "Layers" is a chunk whose array holds indices into levelLoader.Layers;
        // the chunks are laid out in the order they are enumerated.
        SimpleJSON.JSONObject root = levelJsonString["Layers"].AsObject;

		foreach (var chunk in root)
		{
			SimpleJSON.JSONArray chunkArray = chunk.Value.AsArray;
			List<GameObject> chunkLayers = new List<GameObject>();
			for (int i = 0; i < chunkArray.Count; i++)
			{
				chunkLayers.Add(GameManager.Instance.levelLoader.Layers[chunkArray[i].AsInt].gameObject);
            }
			CreateChunk(chunkLayers);
        }

    }
	void CreateChunk(List<GameObject> chunk)
	{
		// Each chunk moves the cursor back by chunkSpacing, and the chunk's first layer then steps
		// back a further Zspacing.
		currentPos += Vector3.back * chunkSpacing;
		Debug.Log(currentPos);
        CreateLayers(chunk, levelContainer, instantiatedLevel);
    }
}
