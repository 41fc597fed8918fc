/*
 * Holds the visual settings of one environment and resolves assets by name, index or score.
 * Sprites and materials are looked up through name dictionaries, which are rebuilt lazily whenever
 * their size differs from the serialized list. Pace arrow colors and on-fire materials are picked
 * by index or mesh name. Tint layers map a score to a LayerScoreColors band. MaterialSkin writes a
 * stored color onto a material.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnvironmentSkin
{
	public string environmentName = "default";
	public CameraType cameraType;
	public BackgroundType backgroundType;
	
	public ParticleSystem backgroundParticles;
	public ParticleSystem coinParticles;
	public ParticleSystem hitRedParticles;
	public Material transparentDieMaterial;
	public List<Sprite> sprites;
	public List<Material> materials;

	public Color onFireBackgroundColor = Color.black;
	public Color onFireFillColor = Color.white;
	public Color uiScoreColor;
	public Color uiScoreShadowColor;
	public Sprite backgroundImage;
	[HideInInspector]
	public Sprite[] ForegroundSkin;
	public bool WallsInFront = true;
	public Sprite[] WallsSkin;
	public float paceArrowColorSwitchTime;
	public List<BackgroundColorThreshold> backgroundColors;
	public List<Color> paceArrowColors = new List<Color>();
	public List<Material> arrowOnFireMaterials;
	public List<LayerScoreColors> tintLayers;

	/// <summary>
	/// A rebuild runs only when the counts differ, so replacing a list entry while its count stays
	/// the same keeps the old cached entry.
	/// </summary>
	Dictionary<string, Sprite> arrangedSprites = new Dictionary<string, Sprite>();
	Dictionary<string, Material> arrangedMaterials = new Dictionary<string, Material>();

	/// <summary>
	/// An index past the end falls back to the first color: index 5 with 3 colors returns
	/// paceArrowColors[0]. An empty list gives black.
	/// </summary>
	public Color GetColor (int currentPaceIndex)
	{
		if (currentPaceIndex < paceArrowColors.Count)
		{
			return paceArrowColors[currentPaceIndex];
		}
		else if (paceArrowColors.Count >= 1)
		{
			return paceArrowColors[0];
		}
		return Color.black;
	}

	public Material GetOnFireMaterial (string meshName)
	{
		// Only a list of exactly three materials is used. Names containing "01" or "04" get the
		// first, "02" or "05" the second, and any other name the third; any other list size
		// returns null.
		if (arrowOnFireMaterials.Count == 3)
		{
			if (meshName.Contains("01") || meshName.Contains("04"))
				return arrowOnFireMaterials[0];
			else if (meshName.Contains("02") || meshName.Contains("05"))
				return arrowOnFireMaterials[1];
			else
				return arrowOnFireMaterials[2];
		}

		return null;
	}

	public Sprite GetSprite(string _name)
	{
		if(arrangedSprites.Count != sprites.Count)
		{
			CreateDictionaryForSprites();
		}
		
		if(arrangedSprites.ContainsKey(_name))
		{
			return arrangedSprites[_name];
		}
		
		return null;
	}
	
	public Material GetMaterial(string _name)
	{
		if(arrangedMaterials.Count != materials.Count)
		{
			CreatedictioanryForMaterials();
		}
		
		if(arrangedMaterials.ContainsKey(_name))
		{
			return arrangedMaterials[_name];
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the score at which the next band starts, or int.MaxValue past the last band so a
	/// score check never passes. With fromScore 0, 100, 250, index 1 returns 250.
	/// </summary>
	public int GetNextTintScore(int _currentTintIndex)
	{
		if(tintLayers.Count > _currentTintIndex + 1)
			return tintLayers[_currentTintIndex + 1].fromScore;
		
		return int.MaxValue;
	}
	
	/// <summary>
	/// Band i matches scores in [fromScore i, fromScore i+1), which assumes the bands are sorted by
	/// fromScore. Anything unmatched falls to the last band: with 0, 100, 250, a score of 120 gives
	/// band 1, and both 300 and -5 give band 2.
	/// </summary>
	public LayerScoreColors GetScoreColors(int _score)
	{
		for (int i = 0; i < tintLayers.Count - 1; i++)
		{
			if (_score >= tintLayers[i].fromScore && tintLayers[i + 1].fromScore > _score)
			{
				return tintLayers[i];
			}
		}

		if(tintLayers.Count > 0)
			return tintLayers[tintLayers.Count -1];
		
		return null;
	}
	
	private void CreateDictionaryForSprites()
	{
		arrangedSprites.Clear();		
		foreach (var item in sprites)
		{
			// Dictionary.Add throws on a repeated sprite name; the cache is then left smaller than
			// the list, so the next lookup rebuilds it again.
			arrangedSprites.Add(item.name, item);
		}
	}
	
	private void CreatedictioanryForMaterials()
	{
		arrangedMaterials.Clear();		
		foreach (var item in materials)
		{
			arrangedMaterials.Add(item.name, item);
		}
	}
}

[System.Serializable]
public class LayerScoreColors
{
	public int fromScore;
	public List<LayerScoreTint> tagsTints;
	
	/// <summary>
	/// Returns the color of the first entry whose tag matches, or white when tagsTints is null or
	/// nothing matches.
	/// </summary>
	public Color GetTintFromTag(string _tag)
	{
		if(tagsTints != null)
		{
			foreach (var item in tagsTints)
			{
				if(item.itemTag == _tag)
				{
					return item.color;
				}
			}
		}
		
		return Color.white;
	}
}

[System.Serializable]
public struct MaterialSkin
{
	public Material material;
	public Color color;

	public void Apply()
	{
		if (material != null)
		{
			material.color = color;
		}
	}
}
