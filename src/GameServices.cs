/*
 * Wraps the platform game services for one shared instance: init attaches one-shot login
 * callbacks, starts the service and fills the achievement threshold tables once. When login
 * succeeds, the best score is reported, every achievement group is re-evaluated from the Model
 * counters, and the settings screen's services button is refreshed if that screen is open. A
 * failed login on Android switches game services off in Model and refreshes the same button. Each
 * group's key and value arrays are parallel and ascending, because the update loops index both by
 * position and stop at the first threshold not yet passed.
 */
using UnityEngine;
using System;
using EasyMobile;

public class GameServices : MonoBehaviour{

	/// <summary>
	/// Set in Awake by the first instance only; later instances leave it pointing at the first.
	/// </summary>
	public static GameServices inst;

	//if init has been called
	public bool initCalled;

	//List of achivements
	public string[] playedGamesAchievementsKeys;
	/// <summary>
	/// Entry i is the number of games that unlocks the achievement named by key i.
	/// </summary>
	public int[] playedGamesAchievementsValues;

	public string[] stairsEnlargedAchievementsKeys;
	public int[] stairsEnlargedAchievementsValues;

	public string[] rankAchievementsKeys;
	public int[] rankAchievementsValues;

	// Use this for initialization
	void Awake(){
		if (inst == null) {
			inst = this;
		}
	}

	public void init(){
		//listeners
		addInitListenerSuccess (onInitialized);
		// Listeners are attached before Init is called, so a login result raised during Init still
		// reaches them.
		addInitListenerFail (onInitFailed);

		//Init of the game services with sucess and fail callback
		GameServiceManager.Init ();

		//if init has been called once, don't redifine arrays again
		if (!initCalled) {
			//update arrays to new local achivement keys for ios and android platforms
			playedGamesAchievementsKeys = new string[5] {
				EM_GameServiceConstants.Achievement_Games_Played_25,
				EM_GameServiceConstants.Achievement_Games_Played_50,
				EM_GameServiceConstants.Achievement_Games_Played_100,
				EM_GameServiceConstants.Achievement_Games_Played_500,
				EM_GameServiceConstants.Achievement_Games_Played_1000
			};
			// Ascending order is required, since the update loops unlock everything below the
			// first unmet threshold.
			playedGamesAchievementsValues = new int[5] {25,50,100,500,1000};

			stairsEnlargedAchievementsKeys = new string[5] {
				EM_GameServiceConstants.Achievement_Stairs_Enlarged_50,
				EM_GameServiceConstants.Achievement_Stairs_Enlarged_125,
				EM_GameServiceConstants.Achievement_Stairs_Enlarged_250,
				EM_GameServiceConstants.Achievement_Stairs_Enlarged_750,
				EM_GameServiceConstants.Achievement_Stairs_Enlarged_1500
			};
			stairsEnlargedAchievementsValues = new int[5] {50,125,250,750,1500};

			rankAchievementsKeys = new string[5] {
				EM_GameServiceConstants.Achievement_Rank_Advanced,
				EM_GameServiceConstants.Achievement_Rank_Pro,
				EM_GameServiceConstants.Achievement_Rank_Expert,
				EM_GameServiceConstants.Achievement_Rank_Master,
				EM_GameServiceConstants.Achievement_Rank_Legend
			};
			// Compared with bestScore, so a best score of 150 unlocks Advanced, Pro and Expert.
			rankAchievementsValues = new int[5] {70,100,150,200,300};
		}
		
		//cache called status
		initCalled = true;
	}


	/*************** private callbacks ***************/
    
	void onInitialized(){
		Debug.Log("GameServices.onInitialized()");

		//remove listeners
		removeInitListenerSuccess (onInitialized);
		// Both are removed, whichever one fired, so neither runs again until init adds them back.
		removeInitListenerFail (onInitFailed);

		//send last highscore to the leaderboard, will update if higher than actual
		sendScore(Model.inst.bestScore);

		//update achivements with current data
		updateAchievements();

		//if the relevant UISettings is opened, update
		if (UIManager.inst!=null && UIManager.inst.isInitialized && UIManager.inst.settingsScreen.gameObject.activeSelf){
			// The checks skip the refresh when UIManager is absent, not yet set up, or the
			// settings screen is hidden.
			UIManager.inst.settingsScreen.updateServicesButton();
		}
	}

	public void onInitFailed(){
		Debug.Log("GameServices.onInitFailed()");

		//remove listeners
		removeInitListenerSuccess (onInitialized);
		removeInitListenerFail (onInitFailed);

		// Only Android turns services off in Model; on other platforms a failure is just logged
		// and the listeners are dropped.
		if (Application.platform == RuntimePlatform.Android){
			
			Model.inst.forceOffGameServices();

			//if the relevant UISettings is opened, update
			if (UIManager.inst!=null && UIManager.inst.isInitialized && UIManager.inst.settingsScreen.gameObject.activeSelf){
				UIManager.inst.settingsScreen.updateServicesButton();
			}
		}
	}

	//method to add a success listener
	public void addInitListenerSuccess(System.Action callback){
		// Null callbacks are skipped; the remove methods need no check because removing null from
		// an event changes nothing.
		if (callback != null) {
			GameServiceManager.UserLoginSucceeded += callback;
		}
	}
	public void removeInitListenerSuccess(System.Action callback){
		GameServiceManager.UserLoginSucceeded  -= callback;
	}

	//method to add a fail listener
	public void addInitListenerFail(System.Action callback){
		if (callback != null) {
			GameServiceManager.UserLoginFailed += callback;
		}
	}
	public void removeInitListenerFail(System.Action callback){
		GameServiceManager.UserLoginFailed  -= callback;
	}

	public bool isInitialized{
		get{ return GameServiceManager.IsInitialized (); }
	}

	/********************************************* 
	 * 	Methods for the UI
	 *
	 * ******************************************/

	public void showLeaderBoards(){
		GameServiceManager.ShowLeaderboardUI ();
	}

	public void showAchievements(){
		GameServiceManager.ShowAchievementsUI ();
	}

	/********************************************* 
	 * 	Methods for the Model
	 *
	 * ******************************************/
	//sending high score
	public void sendScore(int value){
		// The null completion callback means the outcome of the report is never observed here.
		GameServiceManager.ReportScore (value, EM_GameServiceConstants.Leaderboard_High_Scores, null);
	}
	

    /// <summary>
    /// The three groups are independent, so their order does not matter.
    /// </summary>
    public void updateAchievements(){
		updateGamesPlayedAchievements();
		updateStairsEnlargedAchievements();
		updateRankAchievements();
	}
    

    private void updateGamesPlayedAchievements() {
        int actualValue = Model.inst.gamesPlayed;
        int checkValue = 1;
        string checkKey = null;

        // Loop through all sliders
        for (int i = 0; i < playedGamesAchievementsValues.Length; i++) {
            // Passed thresholds are unlocked, and the first one not exceeded gets percentage
            // progress before the loop stops. For example, 60 games unlocks 25 and 50 and reports
            // 60 percent on "Games Played 100". At exactly 50 games, "Games Played 50" receives
            // 100 percent progress instead of an unlock. Above 1000, all five are unlocked.
            checkValue = playedGamesAchievementsValues[i];
            checkKey = playedGamesAchievementsKeys[i];
            // if number games are under the slider value
            if (actualValue <= checkValue) {
                double percentage = ((double)actualValue / (double)checkValue) * 100;
                // report the percentage on the actual achievement
                GameServiceManager.ReportAchievementProgress(checkKey, percentage, null);
                break;
            }
            else { //if number are bigger, achievement is complete in local and in services
                GameServiceManager.UnlockAchievement(checkKey, null);
            }
        }
    }


    private void updateStairsEnlargedAchievements() {
        int actualValue = Model.inst.platformGains;
        int checkValue = 1;
        string checkKey = null;

        // Loop through all sliders
        for (int i = 0; i < stairsEnlargedAchievementsValues.Length; i++) {
            // Same scheme using platformGains: 300 unlocks 50, 125 and 250, then reports 40
            // percent on "Stairs Enlarged 750".
            checkValue = stairsEnlargedAchievementsValues[i];
            checkKey = stairsEnlargedAchievementsKeys[i];
            // if number games are under the slider value
            if (actualValue <= checkValue) {
                double percentage = ((double)actualValue / (double)checkValue) * 100;
                // report the percentage on the actual achievement
                GameServiceManager.ReportAchievementProgress(checkKey, percentage, null);
                break;
            }
            else { //if number are bigger, achievement is complete in local and in services
                GameServiceManager.UnlockAchievement(checkKey, null);
            }
        }
    }


    private void updateRankAchievements() {
        int actualValue = Model.inst.bestScore;
        int checkValue = 1;
        string checkKey = null;

        // Loop through all sliders
        for (int i = 0; i < rankAchievementsValues.Length; i++) {
            checkValue = rankAchievementsValues[i];
            checkKey = rankAchievementsKeys[i];
            // if number games are under the slider value
            if (actualValue < checkValue) {
                break;
            }
            else { //if number are bigger, achievement is complete in local and in services
                GameServiceManager.UnlockAchievement(checkKey, null);
            }
        }
    }


    public void signOut() {
        GameServiceManager.SignOut();
    }

}
