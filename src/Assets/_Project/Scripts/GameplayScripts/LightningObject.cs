/*
 * A pickup that grants fever through a perfect-score event unless the player is already
 * invincible, then plays a collect animation and removes itself. Awake detaches parent to the
 * scene root and subscribes to level loading. That event and the end of the collect animation both
 * destroy parent's GameObject.
 */
using UnityEngine;
using System.Collections;

public class LightningObject : MonoBehaviour,IInteractableObject
{
    [SerializeField] private Transform parent;
    [SerializeField] private Animation collectAnimation;
    [SerializeField] private Animation[] animationsToStop;


    public void OnInteract()
    {
        if (!GameManager.Instance.playerManager.isInvincible) {
            ActionsController.Instance.SendPerfectScore(DesignData.Instance.Settings.mainFeverInfo);
        }

        foreach (Animation anim in animationsToStop)
        {
            if (anim != null)
            {
                anim.Stop();
            }
        }
        StartCoroutine("PlayAndDestroy");
    }

    void Awake()
    {
        parent.parent = null;
        ActionsController.Instance.onLevelLoaded += DestroyObject;
    }

    void DestroyObject(){
		Destroy(parent.gameObject);
	}

    IEnumerator PlayAndDestroy()
    {
        if (collectAnimation != null)
        {
            collectAnimation.Play();
            // Polls once per frame, at the end of the frame. Without a collect animation, the
            // parent is destroyed at once.
            while (collectAnimation.isPlaying)
            {
                yield return  new WaitForEndOfFrame();
            }
        }

        DestroyObject();
    }

    void OnDestroy(){
		ActionsController.Instance.onLevelLoaded -= DestroyObject;
	}
}
