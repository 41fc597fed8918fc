/*
 * Base class for a level button on the level map. Init records the locked state, id and done flag,
 * and SetLevel switches the locked and unlocked UI to match. Finishing marks the level done, holds
 * its unlock animation and unlocks the chained unlockLevel. Unlocking also swaps the next button
 * from its lock image to its unlockable image. Subclasses add saving, navigation and game start.
 * GetLevel picks the level name for the saved cohort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElephantSDK;

[System.Serializable]
public class LavaSettings
{
	public bool useLava;
	public Vector3 startPosition;
	public float speed;

	public LavaSettings(bool _useLava, Vector3 _startPosition, float _speed)
	{
		this.useLava = _useLava;
		this.startPosition = _startPosition;
		this.speed = _speed;
	}

	public LavaSettings(bool _useLava)
	{
		this.useLava = _useLava;
	}
}

public class LevelSelectorBase : MonoBehaviour 
{
    [Header("Design Parameters")]
    [Header("Default Level")]
    [SerializeField]
	protected string level;

	[Header("Cohort levels")]
	[SerializeField]
	protected List<CohortLevels> levels;
	
    [Space]
    [SerializeField]
    protected World world;
	[SerializeField]
    protected PlayerType playerMechanic;
    [SerializeField]
    protected LavaSettings lava;
	[HideInInspector]
	public bool done;
	[SerializeField]
	protected LevelSelectorBase unlockLevel;


	[Space]
	[Header ("Dev Parameters")]
	[SerializeField]
	protected Animation anim;
	[SerializeField]
	protected GameObject uiLockedGO;
	[SerializeField]
	protected GameObject uiUnlockedGO;
	[SerializeField]
	protected GameObject uiLevelDoneGO;
    [SerializeField]
    protected GameObject uiLockImage;
    [SerializeField]
    protected GameObject uiUnlockableImage;
    protected int id =1;
	[HideInInspector]
	public bool locked = true;

	public virtual void Init(bool _locked, int _id, bool _done)
    {
        anim = GetComponent<Animation>();
        id = _id;
	    locked = _locked;
	    uiLevelDoneGO.SetActive(_done);
		SetLevel();
        done = _done;
	}

    public virtual void OnPlay()
    {

    }

	public virtual void Unlock()
	{
		// Only a locked button changes state and plays its animation, but the next button's
		// texture is updated even when this one was already unlocked.
		if(locked)
		{
			locked = false;
			done = false;
			SetLevel();
			anim.Play ();
        }
        if(unlockLevel!=null)
        {
            unlockLevel.SetUnlockableTexture(true);
        } 
    }

	protected void SetLevel()
	{
		uiLockedGO.SetActive(locked);
		uiUnlockedGO.SetActive(!locked);
	}

    public virtual void OnLevelFinish()
    {
        UIManager.Instance.ChangePage((int)MenuPages.WinPage);
        done = true;
		// Setting time and speed to 0 holds the unlocked animation at its first frame.
		anim["UnlockedLevelAnimation"].time = 0;
		anim["UnlockedLevelAnimation"].speed = 0;	
        if(unlockLevel!=null)
        {
            unlockLevel.Unlock();
        }
    }

    public virtual void OnLevelLose(int _score)
    {
        UIManager.Instance.ChangePage((int)PageId.GAME_OVER);
    }

    public virtual void OnLockButton()
    {

    }

    public virtual void OnContinue()
    {
        
    }

    public virtual void OnUnlockAction()
    {
        if(unlockLevel!=null)
        {
            unlockLevel.Unlock();
        }
    }

    public void SetUnlockableTexture(bool _status)
    {
        uiUnlockableImage.SetActive(_status);
        uiLockImage.SetActive(!_status);
    }

    private void OnEnable()
    {
        // Only unlocked, unfinished levels restart their animation when the button becomes active.
        if(!done && !locked && anim != null)
		{
            StartCoroutine("StartAnimation");            
		}
    }

    private IEnumerator StartAnimation()
    {
        anim.enabled = false;
        yield return new WaitForEndOfFrame();
        anim.enabled = true;
        yield return new WaitForEndOfFrame();
        anim.Play("UnlockedLevelAnimation");
    }

	protected string GetLevel()
	{
		// The first cohort entry whose name matches the saved cohort wins. With no match or an
		// empty list, the serialized default is returned. When that is null or empty, subclasses
		// switch to the main endless world and player type.
		if (this.levels.Count > 0) 
		{
			for(int i=0;i<levels.Count;i++)
			{
				if (GameManager.Instance.userData.savedData.CohortName == levels[i].cohortName)
				{
					return levels[i].levelName;
				}	
			}		
		}
		return level;
	}
}
