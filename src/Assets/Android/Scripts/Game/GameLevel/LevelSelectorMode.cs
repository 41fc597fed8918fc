/*
 * Level button for a mod, identified by player mechanic and world and configured at runtime. Its
 * Init overload takes the level name, mechanic, world, extreme flag and lava instead of using
 * serialized values, and SetLockLevel wires the chain to the next button. Playing stores results
 * under the mod's own save name. Finishing, unlocking and the popup check all use that mechanic
 * and world's saved progress. Continue returns to the mod level selector, or to the worlds page
 * after the last level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorMode : LevelSelectorBase
{
    [SerializeField]
    private Text uiLevel;
    [SerializeField]
    private Text uiUnlockedLevel;
    [SerializeField]
    private GameObject uiDone;
    [SerializeField]
    private bool isExtreme;

    /// <summary>
    /// This overload doesn't call the base Init, so it sets the same state itself; a null lava
    /// argument becomes lava switched off.
    /// </summary>
    public void Init(bool _locked, bool _done, int _id, string _level, PlayerType _playerType, World _world, bool _isExtreme, LavaSettings _useLava = null)
    {
        anim = GetComponent<Animation>();
        id = _id;
        locked = _locked;
        uiDone.SetActive(_done);
        done = _done;
        uiLevel.text = _id.ToString();
        uiUnlockedLevel.text = _id.ToString();
        SetLevel();
        level = _level;
        playerMechanic = _playerType;
        world = _world;
        lava = _useLava == null ? new LavaSettings(false) : _useLava;
        isExtreme = _isExtreme;

        // The button is unlockable only when the unlocked level for this mechanic and world is
        // exactly id - 1; id 3 qualifies when level 2 is unlocked.
        SetUnlockableTexture(GameManager.Instance.userData.savedData.GetModUnlockedLevel(playerMechanic, world) == id-1);

        if (!locked)
        {
            anim = GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }            
        }
    }

    public override void OnPlay()
    {
        ActionsController.Instance.SendPlayButtonSound();
        
        ModInformation info = GameManager.Instance.userData.savedData.GetOrCreateModInfo(playerMechanic, world);
        LevelInfo levelInfo = new LevelInfo(info.modName,world,playerMechanic,GetLevel(),false,isExtreme,true,id,null, lava,0,-1,-1,OnLevelFinish,OnLevelLose,OnContinue,OnUnlockAction);      
        
        ActionsController.Instance.SendOnStartGame(levelInfo, false);
        GameManager.Instance.levelLoader.LoadLevel(levelInfo.level, levelInfo.world);
        levelInfo.finishTarget = GameManager.Instance.levelLoader.layersCount;
                    UIManager.Instance.ChangePage((int)PageId.GAME);
    }

	public override void OnLevelFinish()
	{
		base.OnLevelFinish ();
        // Finished goes to the normal or the extreme record depending on the running level's flag,
        // not on this button's isExtreme.
        GameManager.Instance.userData.savedData.GetOrCreateModInfo(playerMechanic, world).GetLevel(id, GameManager.Instance.levelController.currentLevel.isExtreme).Finished = true;
		uiDone.SetActive (true);
	}

    public override void OnContinue()
    {
        if(unlockLevel == null)
        {
            UIManager.Instance.ChangePage((int)PageId.WORLDS);
        }
        else
        {
            UIManager.Instance.ChangePage((int)MenuPages.ModLevelSelectorPage);
        }
    }

    public override void Unlock()
    {
        base.Unlock();
        // The save is written only when id exceeds what GetModUnlockedLevel returns, and isExtreme
        // picks which of the two counters receives it.
        if(id>GameManager.Instance.userData.savedData.GetModUnlockedLevel(playerMechanic, world))
        {
            if(isExtreme)
            {
                GameManager.Instance.userData.savedData.GetOrCreateModInfo(playerMechanic, world).CurrentExtremeUnlockedLevel = id;
            }
            else
            {
                GameManager.Instance.userData.savedData.GetOrCreateModInfo(playerMechanic, world).CurrentUnlockedLevel = id;
            }
        }
    }

    public void SetLockLevel(LevelSelectorBase _level)
    {
        unlockLevel = _level;
    }

    public override void OnLockButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        if(GameManager.Instance.userData.savedData.GetModUnlockedLevel(playerMechanic, world) == id - 1)
        {
            UIManager.Instance.OpenUnlockLevelPopup(ConfirmUnlockLevel);
        }
    }

    private void ConfirmUnlockLevel()
    {
        Unlock();
    }

    public override void OnUnlockAction()
    {
        base.OnUnlockAction();
        UIManager.Instance.ChangePage((int)MenuPages.ModLevelSelectorPage);
    }
}
