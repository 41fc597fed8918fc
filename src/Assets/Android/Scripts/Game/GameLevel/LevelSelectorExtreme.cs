/*
 * Level button for the main mode's extreme track. OnPlay builds a LevelInfo under the main mode
 * save name with the extreme flag set and lava off. It announces the start, loads the level, then
 * sets the finish target from the loaded layer count. Progress lives in
 * CurrentExtremeUnlockedLevel. A button is unlockable when that value is exactly one below its id,
 * and unlocking raises the value to the id but never lowers it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectorExtreme : LevelSelectorBase 
{
	public override void OnPlay()
	{
        ActionsController.Instance.SendPlayButtonSound();
        
		string playedLevelName = GetLevel ();		

		if (string.IsNullOrEmpty (playedLevelName)) 
	        {
	            this.world = DesignData.Instance.Settings.mainEndlessWorld;
	            this.playerMechanic = DesignData.Instance.Settings.mainEndlessPlayerType;          
	        }                   

	        LevelInfo info = new LevelInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME,this.world,this.playerMechanic,playedLevelName,false,true,false,id,null,new LavaSettings(false),0,-1,-1,OnLevelFinish,OnLevelLose, OnContinue,OnUnlockAction);

	        ActionsController.Instance.SendOnStartGame(info, false);						
	        GameManager.Instance.levelLoader.LoadLevel(info.level, info.world);
	        // The finish target can only be read after LoadLevel has filled in the layer count.
	        info.finishTarget = GameManager.Instance.levelLoader.layersCount;
	        UIManager.Instance.ChangePage((int)PageId.GAME);
	}    

    public override void Init(bool _locked, int _id, bool _done)
    {
        base.Init(_locked,_id,_done);
        SetUnlockableTexture(GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentExtremeUnlockedLevel == id-1);
    }

    public override void OnLevelFinish()
    {
        base.OnLevelFinish();
		uiLevelDoneGO.SetActive(true);
		GameManager.Instance.userData.savedData.GetMainModeInfo().GetExtremeLevelInformation(this.id).Finished = true;
    }

    public override void Unlock()
    {
        base.Unlock();
        if(id>GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentExtremeUnlockedLevel)
        {
            GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentExtremeUnlockedLevel = id;
        }
    }

    public override void OnContinue()
    {
        // With no chained next level the player goes to the credits; otherwise the player goes
        // back to the level list.
        if(unlockLevel == null)
        {
            UIManager.Instance.ChangePage((int)MenuPages.CreditPage);
        }
        else
        {
            UIManager.Instance.ChangePage((int)PageId.LEVELS);
        }
    }

    public override void OnLockButton()
    {
        ActionsController.Instance.SendPlayButtonSound();
        // Only the button right after the highest unlocked one opens the unlock popup; with level
        // 4 unlocked, only id 5 responds.
        if(GameManager.Instance.userData.savedData.GetMainModeInfo().CurrentExtremeUnlockedLevel == id-1)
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
        UIManager.Instance.ChangePage((int)PageId.LEVELS);
    }
}
