/*
 * Applies an environment skin to a layer by swapping each listed sprite and material for the
 * skin's asset with the same name, and tints sprites by tag from a score colour set. UpdateColors
 * re-tints without swapping.
 */
using UnityEngine;

public class LayerPrefab : MonoBehaviour
{
    //Used for editor
    public float LayerSize;

	[Space]
	[Header("Skin Settings")]
    public SpriteRenderer[] elementsInLayer;

    public MeshRenderer[] meshRenderers;

    [HideInInspector]
    public int layerIndex;

	[Tooltip ("The number of chunks/layers this layer will replace when using the RR Level Generator")]
	public int rrNumberOfChunks = 1;

    public void Init(EnvironmentSkin _skin, int _layerIndex = -1, LayerScoreColors _layerScore = null)
    {
        // layerIndex is stored before the null-skin check, so it is set even when no skin is
        // applied; -1 is its default.
        layerIndex = _layerIndex;
        if (_skin == null)
            return;

        foreach (SpriteRenderer sr in elementsInLayer)
        {
            if (sr == null)
                continue;
            // The replacement sprite is looked up by the current sprite's name, and the tint is
            // applied only when a colour set is given.
            sr.sprite = _skin.GetSprite(sr.sprite.name);
			if(_layerScore != null)
				sr.color = _layerScore.GetTintFromTag (sr.tag);
        }
        foreach (MeshRenderer me in meshRenderers)
        {
            if (me == null)
                continue;
            // A material with no match in the skin is kept.
            Material skin = _skin.GetMaterial(me.sharedMaterial.name);
            if (skin != null)
                me.sharedMaterial = skin;
        }
    }

	public void UpdateColors(LayerScoreColors _layerScore)
	{
		if (_layerScore == null)
			return;

		foreach (SpriteRenderer sr in elementsInLayer)
		{
			if (sr == null)
				continue;
			sr.color = _layerScore.GetTintFromTag (sr.tag);
		}
	}
}
