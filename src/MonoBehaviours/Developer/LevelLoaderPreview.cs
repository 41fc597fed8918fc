/*
 * Preview tool that spawns layers and whole levels side by side through LevelLoader. Single layers
 * go into a grid, while levels, cohort levels and endless chunks each load as a column, offset on
 * x by rowWidth. Every display method first destroys all "layer"-tagged objects. LoadLevel resets
 * the loader's state and then creates each layer through it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLoaderPreview : MonoBehaviour
{
	[Header("Dev Settings")]
	public LevelLoader levelLoader;
	public LevelGenerator levelGenerator;
	public string endless;
	public CohortPreviewStruct cohortToPreview;
	
	[Space(30)]
	[Header("Preview Settings")]
	public int layerPerRow = 5;
	public float rowHeight = 30f;
	public float rowWidth = 25f;
	
	[Space(30)]
	[Header("Preview List")]
	public List<int> layersToPreview = new List<int>();
	public List<string> levelsToPreview = new List<string>();
	
	public int endlessChunk = -1; //-1 is preview the entire list. Other is preview the index chunk

	public void DisplayLayers()
	{
		Clear();
		int currentLevel = 0;
		int currentRow = 0;
		// Invalid ids are logged and take no grid cell. The grid fills left to right with
		// layerPerRow cells per row, each row going down by rowHeight; with 5 per row, the sixth
		// valid layer lands at x 0, y -rowHeight.
		foreach (int id in layersToPreview)
		{
			if (id >= 0 && levelLoader.Layers.Count > id && levelLoader.Layers[id] != null)
			{
				CreateLayer(id, new Vector3(currentLevel * rowWidth, -currentRow * rowHeight, 0));
			}
			else
			{
				Debug.LogError("[LevelLoaderPreview] There is no layer with the id " + id + " or the layer is null");
				continue;
			}

			currentLevel++;
			if(currentLevel >= layerPerRow)
			{
				currentRow++;
				currentLevel = 0;
			}
		}
	}

	public void DisplayCohortLevels()
	{
		Clear();
		int currentLevel = 0;

		CohortBase cohort = DesignData.Instance.CohortSettings.GetCohort(cohortToPreview.cohortName);
		if (cohort == null)
		{
			Debug.LogError("[LevelLoaderPreview] The cohort doesn't exist!");
			return;
		}

		// Only levels that load take a column, so a bad index or an empty name leaves no blank
		// column.
		foreach (int idLvl in cohortToPreview.levelsToLoad)
		{
			if (idLvl >= 0 && cohort.mainEndlessLevels.Count > idLvl)
			{
				if (!string.IsNullOrEmpty(cohort.mainEndlessLevels[idLvl].level))
				{
					LoadLevel(cohort.mainEndlessLevels[idLvl].level, World.GoingDown, currentLevel * rowWidth);
					currentLevel++;
				}
				else
				{
					Debug.LogError("[LevelLoaderPreview] The current layer is null: " + currentLevel);
				}
			}
			else
			{
				Debug.LogError("[LevelLoaderPreview] The index is out of range [" + idLvl + "], the lenght of the endlellss is " + cohort.mainEndlessLevels.Count);
			}
		}
	}

	public void DisplayLevels()
	{
		Clear();
		int currentLevel = 0;
		foreach (var level in levelsToPreview)
		{
			if (!string.IsNullOrEmpty(level))
			{
				LoadLevel(level, World.GoingDown, currentLevel * rowWidth);
				currentLevel++;
			}
			else
			{
				Debug.LogError("[LevelLoaderPreview] The current layer is null: " + currentLevel);
			}
		}
	}

	public void DisplayEndless()
	{
		Clear();
		// A chunk index loads just that chunk through LevelGenerator. With -1, each entry of
		// completeEndlessList gets its own column at its key times rowWidth.
		if(endlessChunk > -1)
		{
			LoadLevel(levelGenerator.GetLevelDataFromString(endless, endlessChunk), World.GoingDown);
		}
		else
		{			
			LevelData level = levelLoader.GetLevelDataFromString(endless);
			if (level != null && level.completeEndlessList != null)
			{
				foreach (var item in level.completeEndlessList)
				{
					LoadLevel(new LevelData("Idcare", item.Value), World.GoingDown, item.Key * rowWidth);
				}
			}
			else
			{
				Debug.LogError("[LevelLoaderPreview] The current endless is null " + endless);
			}
		}
	}
	
	public void Clear()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(LevelGenerator.LAYERS_TAG);
		foreach (var item in objs)
		{
			DestroyImmediate(item);
		}
	}

	public void LoadLevel (string _level, World _worldPosition = World.GoingDown, float _fromXPosition = 0f)
	{
		LoadLevel(levelLoader.GetLevelDataFromString(_level), _worldPosition, _fromXPosition);
	}
	
	public void LoadLevel (LevelData _leveldata, World _worldPosition = World.GoingDown, float _fromXPosition = 0f)
	{
		if (_leveldata == null)
		{
			Debug.LogError("[LevelLoaderPreview] The level data is null");
			return;
		}
		// Resets the loader's count, current level and last position before each level, so no
		// state carries over from a previous load.
		levelLoader.layerCount = 0;
		levelLoader.currentLevel = _leveldata;
		levelLoader.lastPosition = Vector2.zero;

		List<int> layers = _leveldata.layers;
		levelLoader.currentWorld = _worldPosition;
		levelLoader.SetDirection(_worldPosition);
		for (int i = 0; i < layers.Count; i++)
		{
			// Indices at or past the count of Layers are skipped without a log.
			if (levelLoader.Layers.Count > layers[i])
			{
				levelLoader.CreateLayer(layers[i], _fromXPosition);
				levelLoader.layerCount++;
			}
		}
	}
	
	public void CreateLayer(int _id, Vector3 _position)
	{
		LayerPrefab layer = Instantiate(levelLoader.Layers[_id]);
		// The layer is lowered by half its LayerSize: a layer of size 10 placed at y -30 ends up
		// at y -35.
		layer.transform.position = new Vector3(_position.x, _position.y - layer.LayerSize / 2f, _position.z);
	}
}
