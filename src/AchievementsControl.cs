/*
 * Keeps locally saved unlocks and platform achievements in step in both directions. Once a player
 * connects, saved unlocks are pushed as achievement unlocks and achievement info is requested.
 * When that info arrives, fully completed achievements are written back into PlayerPrefs. Slots 0
 * to 4 of achivs pair with taxi entries 1 to 5 of "OpenedTaxi", and slot 5 pairs with the
 * "openMap2" flag.
 */
using SA.Common.Pattern;
using UnityEngine;

public class AchievementsControl : MonoBehaviour
{
    public string[] achivs;
    private float[] progresses;
    private int[] openCars;
    private int openMap2;
    private bool flag = true;

    
    /// <summary>
    /// Subscribes before checking the state so a connection that completes later still reaches
    /// OnPlayerConnected; if already connected, the handler is called at once instead.
    /// </summary>
    private void Awake()
    {
        UM_GameServiceManager.OnPlayerConnected +=  OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected +=  OnPlayerDisconnected;

        if(UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
            OnPlayerConnected();
        } else {
            UM_GameServiceManager.Instance.Connect();
        }
    }

    /// <summary>
    /// Also removes the load handler, which is only added once a player has connected.
    /// </summary>
    private void OnDestroy() {
        UM_GameServiceManager.OnPlayerConnected -=  OnPlayerConnected;
        UM_GameServiceManager.OnPlayerDisconnected -=  OnPlayerDisconnected;
        UM_GameServiceManager.ActionAchievementsInfoLoaded -=  ActionAchievementsInfoLoaded;
    }

    private void OnPlayerConnected() {
		Debug.Log("Player Connected");

		if(UM_GameServiceManager.Instance.player != null) {
            openCars = PlayerPrefsX.GetIntArray("OpenedTaxi");
            openMap2 = PlayerPrefs.GetInt("openMap2");

            progresses = new float[achivs.Length];
            for(int i = 0; i < achivs.Length; i++) {
                progresses[i] = 0;
            }

            // Entry 0 of the saved array has no achievement; entry i unlocks achivs[i - 1], so
            // openCars[3] == 1 unlocks achivs[2].
            for(int i = 1; i < openCars.Length; i++) {
                if(openCars[i] == 1) {
                    UM_GameServiceManager.Instance.UnlockAchievement(achivs[i - 1]);
                }
            }

            if(openMap2 == 1) {
                UM_GameServiceManager.Instance.UnlockAchievement(achivs[5]);
            }

            // Removing before adding leaves one subscription even when the player connects more
            // than once.
            UM_GameServiceManager.ActionAchievementsInfoLoaded -=  ActionAchievementsInfoLoaded;
            UM_GameServiceManager.ActionAchievementsInfoLoaded +=  ActionAchievementsInfoLoaded;
            UM_GameServiceManager.Instance.LoadAchievementsInfo();
        } 
	}

    private void OnPlayerDisconnected() {
		Debug.Log("Player Disconnected");
	}

    /// <summary>
    /// Progress must be exactly 100 to count, and flags are only ever set, never cleared.
    /// </summary>
    private void ActionAchievementsInfoLoaded(UM_Result result) {
        Debug.Log("ACHIEVEMNTS INFO LOADED !!!");    
        if(result.IsFailed) {
            Debug.Log("ACHIEVEMNTS LOAD FAILED !!!");
        } else {
            Debug.Log("ACHIEVEMNTS LOAD SACESSED !!!");

            // --- Открытие тачек
            openCars = PlayerPrefsX.GetIntArray("OpenedTaxi");
            progresses = new float[achivs.Length];
            for(int i = 0; i < achivs.Length; i++) {
                progresses[i] = 0;
            }

            for(int i = 0; i < achivs.Length; i++) {
                progresses[i] = UM_GameServiceManager.Instance.GetAchievementProgress(achivs[i]);
                Debug.Log("Achiv [" + achivs[i] + "] progress = " + progresses[i].ToString("N2"));
            }

            if(progresses[5] == 100f) {
                PlayerPrefs.SetInt("openMap2", 1);
            }

            openCars = PlayerPrefsX.GetIntArray("OpenedTaxi");

            // progresses[2] == 100 sets openCars[3], so the saved array needs at least six
            // entries.
            for(int i = 0; i < 5; i++) {
                if(progresses[i] == 100f) {
                    openCars[i + 1] = 1;
                }
            }

            PlayerPrefsX.SetIntArray("OpenedTaxi", openCars);
        }
    }

    /// <summary>
    /// Repeats the load handler's pull with whatever progress the service holds now, without
    /// requesting a fresh load.
    /// </summary>
    public void CheckOpenCarsFromAchievements() {
        openCars = PlayerPrefsX.GetIntArray("OpenedTaxi");
        progresses = new float[achivs.Length];
        for(int i = 0; i < achivs.Length; i++) {
            progresses[i] = 0;
        }

        for(int i = 0; i < achivs.Length; i++) {
            progresses[i] = UM_GameServiceManager.Instance.GetAchievementProgress(achivs[i]);
            Debug.Log("Achiv [" + achivs[i] + "] progress = " + progresses[i].ToString("N2"));
        }

        if(progresses[5] == 100f) {
            PlayerPrefs.SetInt("openMap2", 1);
        }

        openCars = PlayerPrefsX.GetIntArray("OpenedTaxi");

        for(int i = 0; i < 5; i++) {
            if(progresses[i] == 100f) {
                openCars[i + 1] = 1;
            }
        }

        PlayerPrefsX.SetIntArray("OpenedTaxi", openCars);
    }
}
