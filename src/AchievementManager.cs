/*
 * Awards one-time achievements by reacting to game events. When trophies are enabled, DoAwake
 * subscribes handlers to the player, object, task, boost and enemy managers, and DoDestroy removes
 * them. Each handler checks a counter or condition and calls EarnAchievement. EarnAchievement
 * marks the slot in Player.I.achievements, queues the type for display, re-checks the all-trophies
 * award and saves. Update drains the display queue one entry at a time through the panel, waiting
 * while the panel animates.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public class AchievementManager : wqLocalSingletonBehaviour<AchievementManager>
    {
        [HideInInspector]
        public List<AchievementType> earnedList = new List<AchievementType>();
        public GameAchievementPanel panel;
        /// <summary>
        /// Pending notifications, consumed front-first by Update so they appear in the order they
        /// were earned.
        /// </summary>
        List<AchievementType> showList = new List<AchievementType>();
        /// <summary>
        /// Loop indices kept as fields: i is used by Handleevent_taskChanged, j by
        /// CheckAllTrophieEarned and n by CheckThreeStars.
        /// </summary>
        int i;
        int j;
        int n;
        int counter;
        int counter2;

       	public override void DoAwake()
		{
			if(wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled){
                Player.I.event_resourcesAmountChanged += Handleevent_resourcesAmountChanged;
                wqLocalSingletonBehaviour<GameLogicManager>.I.event_afterObjectCreated += Handleevent_afterObjectCreated;
                wqLocalSingletonBehaviour<GameLogicManager>.I.event_beforeObjectDestroyed += Handleevent_beforeObjectDestroyed;
                wqLocalSingletonBehaviour<TaskManager>.I.event_taskChanged += Handleevent_taskChanged;
                wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted += Handleevent_tasksCompleted;
                wqLocalSingletonBehaviour<BoostsManager>.I.event_boostUsed += Handleevent_boostUsed;
				wqLocalSingletonBehaviour<EnemyManager>.I.gremlinAchievement += Handleevent_gremlinWasDestroied;
			}
		}
		
		public override void DoDestroy()
		{
			// Mirrors DoAwake; the other managers are only dereferenced after their Inited check,
			// while Player.I is used unconditionally.
			if(wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled){
                Player.I.event_resourcesAmountChanged -= Handleevent_resourcesAmountChanged;
                if (wqLocalSingletonBehaviour<GameLogicManager>.Inited) {
                    wqLocalSingletonBehaviour<GameLogicManager>.I.event_afterObjectCreated -= Handleevent_afterObjectCreated;
                    wqLocalSingletonBehaviour<GameLogicManager>.I.event_beforeObjectDestroyed -= Handleevent_beforeObjectDestroyed;
                }
                if (wqLocalSingletonBehaviour<TaskManager>.Inited) {
                    wqLocalSingletonBehaviour<TaskManager>.I.event_taskChanged -= Handleevent_taskChanged;
                    wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted -= Handleevent_tasksCompleted;
                }
                if (wqLocalSingletonBehaviour<BoostsManager>.Inited) {
                    wqLocalSingletonBehaviour<BoostsManager>.I.event_boostUsed -= Handleevent_boostUsed;
                }
			if (wqLocalSingletonBehaviour<EnemyManager>.Inited) {
				wqLocalSingletonBehaviour<EnemyManager>.I.gremlinAchievement -= Handleevent_gremlinWasDestroied;
			}
			}
            base.DoDestroy();
	    }
		
		void Update(){
            if (showList.Count>0)
            {
			    // At most one notification starts per frame, and only while the panel is idle, so
			    // several awards earned at once wait for each previous animation.
			    if(!panel.IsAnimate){
				    panel.Show(showList[0]);
				    showList.RemoveAt(0);
			    }
		    }
	    }
	
		void EarnAchievement(AchievementType type){
            // A value below 1 means not yet earned, so repeat calls neither re-queue nor re-list
            // the type; the all-trophies check and Player.I.Save still run on every call.
            if (Player.I.achievements[(int)type] < 1) {
                Player.I.achievements[(int)type] = 1;
                showList.Add(type);
                earnedList.Add(type);
            }
            CheckAllTrophieEarned();
            Player.I.Save();
        }

		void CheckAllTrophieEarned(){
            // The AllTrophies award is given once 14 slots, itself excluded because it is still
            // unset, reach 1.
            if (Player.I.achievements[(int)AchievementType.AllTrophies] < 1) {
            	counter2 = 0;
            	for (j = 0; j < Player.I.achievements.Length; j++){
                    if (Player.I.achievements[j] >= 1) counter2++;
                }
                // Example: when the fourteenth slot is set, AllTrophies is awarded in this same
                // call and queued right after the achievement that triggered it.
                if (counter2 >= 14){
	                Player.I.achievements[(int)AchievementType.AllTrophies] = 1;
	                showList.Add(AchievementType.AllTrophies);
	                earnedList.Add(AchievementType.AllTrophies);
            	}
            }
        }



		void Handleevent_gremlinWasDestroied(){
                    // Equality, not >=, so only a destruction event that finds the count at
                    // exactly 5 awards it.
                    if (Player.I.GremlinFullCount == 5)
                    {
                    	EarnAchievement(AchievementType.Gremlin5);
                    }
        	}

    
    	/// <summary>
    	/// Not among the handlers subscribed in DoAwake. Amounts count only while TimerPanel
    	/// reports the level started. Example: 995 collected plus 2 food and 3 wood reaches 1000
    	/// and earns the trophy; later calls only re-save.
    	/// </summary>
    	public void Handleevent_resourcesAdd(ResourcesAmount obj) {
            if(wqLocalSingletonBehaviour<TimerPanel>.I._levelstart){
                Player.I.AmountResourcesCollected = Player.I.AmountResourcesCollected + obj.food + obj.gem + obj.stone + obj.wood;
                if (Player.I.AmountResourcesCollected >= 1000){
                    EarnAchievement(AchievementType.TakeResource1000);
                }
            }
        }

        void Handleevent_resourcesAmountChanged(ResourcesAmount obj) {
        }
        
        void Handleevent_afterObjectCreated(BaseObject obj){            
            // The three checks are independent; Builder is earned on the first production building
            // created.
            if (GameConsts.IsProductionBuilding(obj.ObjectType))
            {
                EarnAchievement(AchievementType.Builder);
            }
            if (GameConsts.IsHouse(obj.ObjectType))
            {
                // Worker is earned only if a house appears while WorkerFullCount is exactly 10.
                if (Player.I.WorkerFullCount == 10){
                    EarnAchievement(AchievementType.Worker);
                }
            }
            if (GameConsts.IsChestProduct(obj.ObjectType))
            {
                // The cast result is used without a null check, so any object passing
                // IsChestProduct must be a ChestProduct; only chests created already open are
                // counted.
                ChestProduct chest = obj as ChestProduct;
                if (chest.state == ChestProduct.State.open)
                {
                    Player.I.ChestProductOpen = Player.I.ChestProductOpen + 1;
                    if (Player.I.ChestProductOpen == 20)
                    {
                        EarnAchievement(AchievementType.OpenedChest20);
                    }
                }
            }
        }

        void Handleevent_beforeObjectDestroyed(BaseObject obj){
            //--------------------------------
            //  Bridge
            //--------------------------------
            if (GameConsts.IsObst_Bridge(obj.ObjectType))
            {
                // Every bridge obstacle destroyed adds to a persisted total, and the award fires
                // when it reaches exactly 20.
                Player.I.BridgeRestore = Player.I.BridgeRestore + 1;
                if (Player.I.BridgeRestore == 20)
                {
                    EarnAchievement(AchievementType.RestoreBridge20);
                }
            }
            //--------------------------------
            //  Mummy
            //--------------------------------
            if (GameConsts.IsObst_Mummy(obj.ObjectType))
            {
                // Mummy and Ciclop are earned on the first destruction of that obstacle; later
                // ones hit EarnAchievement's guard.
                EarnAchievement(AchievementType.Mummy);
            }
            //--------------------------------
            //  Cyclop
            //--------------------------------
            if (GameConsts.IsObst_Cyclop(obj.ObjectType))
            {
                EarnAchievement(AchievementType.Ciclop);
            }
            
        }

        void Handleevent_taskChanged(){
            for(i = 0; i<wqLocalSingletonBehaviour<TaskManager>.I.taskType.Length; i++){
                if(wqLocalSingletonBehaviour<TaskManager>.I.taskAmount[i] <= wqLocalSingletonBehaviour<TaskManager>.I.taskHaveAmount[i]){

                }
            }
        }

        bool CheckThreeStars(int startLevelNum, int endLevelNum){
            // The end index is excluded, e.g. CheckThreeStars(13, 25) checks indices 13 to 24.
            for (n = startLevelNum; n < endLevelNum; n++)
            {
                if (Player.I.levelStars[n]<3){
                    return false;
                }
            }
            return true;
        }
        void Handleevent_tasksCompleted()
        {
            // Only food, gem, stone and wood are checked, each needing at least 99 when tasks
            // complete.
            if (Player.I.ResourcesHave.food >= 99 && Player.I.ResourcesHave.gem >= 99 
                && Player.I.ResourcesHave.stone >= 99 && Player.I.ResourcesHave.wood >= 99)
            {
                EarnAchievement(AchievementType.AllLevelResource99);
            }
        }
        //--------------------------------------
        //  Trofei expert
        //--------------------------------------
        public void Handleevent_SaveLevelStars(){
            // CurrentLevel selects one pack and only that pack's stars are scanned. Example:
            // CurrentLevel 20 passes only the second test, so Expert02 needs levelStars 13 to 24
            // all at 3; levels below 0 or above 59 match none.
            if (Player.I.CurrentLevel >= 0 && Player.I.CurrentLevel <= 13 && CheckThreeStars(0, 13))
            {
                EarnAchievement(AchievementType.Expert01);
            }
            if (Player.I.CurrentLevel > 13 && Player.I.CurrentLevel <= 25 && CheckThreeStars(13, 25)){
                EarnAchievement(AchievementType.Expert02);
            }
            if (Player.I.CurrentLevel > 25 && Player.I.CurrentLevel <= 36 && CheckThreeStars(25, 36))
            {
                EarnAchievement(AchievementType.Expert03);
            }
			if (Player.I.CurrentLevel > 36 && Player.I.CurrentLevel <= 49 && CheckThreeStars(36,49))
            {
                EarnAchievement(AchievementType.Expert04);
            }
            if (Player.I.CurrentLevel > 49 && Player.I.CurrentLevel <= 59 && CheckThreeStars(49,59))
            {
                EarnAchievement(AchievementType.ExpertSE);
            }
        }

        void Handleevent_boostUsed(BoostsManager.BoostType boostType){
            switch(boostType){
                case BoostsManager.BoostType.None:
                    break;
                case BoostsManager.BoostType.FreezeTime:
                    break;
                case BoostsManager.BoostType.MovementSpeed:
                    break;
                case BoostsManager.BoostType.WorkSpeed:
                    break;
                case BoostsManager.BoostType.ProductionSpeed:
                    break;
                default:
                    break;
            }


        }

    }
}
