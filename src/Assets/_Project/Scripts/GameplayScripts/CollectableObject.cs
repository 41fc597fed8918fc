/*
 * A pickup that awards soft currency on interaction, shows feedback and removes itself once its
 * collect animations finish. Awake subscribes to level loading so that pickups still present are
 * destroyed when a level loads, and OnInteract hands off to a coroutine that waits on the anims
 * array before destroying.
 */
using UnityEngine;
using System.Collections;

public class CollectableObject : MonoBehaviour,IInteractableObject
{
    public Collider coll;
    public GameObject visual;
    public MeshRenderer skinMesh;
    public Animation[] animsToStop;
    public Animation[] anims;
    public int numberOfPoints = 1;
    private ParticleSystem particles;

    private void Awake()
    {
        if (skinMesh != null)
        {
            // Looks the skin material up by the current material's name; with no match the mesh
            // keeps its material.
            Material skin = DesignData.Instance.Settings.environmentSkin.GetMaterial(skinMesh.sharedMaterial.name);
            if (skin != null)
                skinMesh.sharedMaterial = skin;
        }
        ActionsController.Instance.onLevelLoaded += DestroyObject;
    }

    public void OnInteract()
    {
        ActionsController.Instance.SendOnPlayerCollectSoftCurrency(numberOfPoints);
        Debug.Log("OnInteract");
        if (DesignData.Instance.ReferencesSettings.textAnimation != null && DesignData.Instance.Settings.displayCoins) {
            TextAnimation instTextAnim = Instantiate(DesignData.Instance.ReferencesSettings.textAnimation, transform.position, Quaternion.identity);
            instTextAnim.Init("+" + numberOfPoints, false);
        }

        // Disabling the collider stops further contacts from triggering the pickup again while it
        // animates.
        if (coll != null)
        {
            coll.enabled = false;
        }

        if (DesignData.Instance.Settings.environmentSkin.coinParticles != null)
        {
            // Parented to this object, so the particles are destroyed along with it.
            particles = Instantiate(DesignData.Instance.Settings.environmentSkin.coinParticles, transform.position, Quaternion.identity, this.transform);
            particles.Play();
        }

        foreach (Animation anim in animsToStop)
        {
            if (anim != null)
            {
                anim.Stop();
            }
        }

        foreach (Animation anim in anims)
        {
            if (anim != null)
            {
                anim.Play();
            }
        }
        StartCoroutine("DestroyAfterAnimations");
    }

    IEnumerator DestroyAfterAnimations()
    {
        bool inAnimation = true;
        while (inAnimation)
        {
            inAnimation = false;
            foreach (Animation anim in anims)
            {
                if (anim != null && anim.isPlaying)
                {
                    inAnimation = true;
                    break;
                }
            }
            // When nothing in anims is playing, including when it is empty or all null, the loop
            // exits without yielding, so the object is destroyed inside the OnInteract call
            // itself.
            if (inAnimation)
                yield return new WaitForEndOfFrame();
        }

        DestroyObject();
    }

    void DestroyObject()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Unsubscribes so the level-loaded event no longer points at this destroyed object.
    /// </summary>
    void OnDestroy(){
		ActionsController.Instance.onLevelLoaded -= DestroyObject;
	}
}
