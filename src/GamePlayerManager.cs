/*
 * Holds the player's persistent data (camera settings, level, best day count and gift timer) and
 * runs the timed gift cycle. Start restores the data from the save, or seeds defaults and starts a
 * first gift timer. With a save, CheckGift runs shortly afterwards to award a gift whose timer has
 * run out. Update mirrors the timer's remaining hours and minutes into public fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePlayerManager : MonoBehaviour {

    
    private GamePlayerData gameData;          // data to push to persistent manager

    // Singleton Object
    private static GamePlayerManager instance = null;

    public int hoursLeft;
    public int minutesLeft;



    void Awake () {
        if ( instance == false ) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    void Start () {
        // get from saved state
        gameData = new GamePlayerData();
        if (PersistenceManager.GetInstance().SaveGameExists()) {
            Load(PersistenceManager.GetInstance().Load().playerData);
            Invoke("CheckGift", 0.15f);
        } else {
            gameData.cameraSensitivity  = 1.0f;
            gameData.cameraEffect       = 5;
            gameData.playerLevel        = 0;
            gameData.bestDay            = 0;
            gameData.giftCount          = 0;
            // Between 14400 and 17999 seconds, because the integer Random.Range excludes its upper
            // bound, so the first gift comes after 4 to 5 hours.
            int seconds                 = Random.Range(4 * 60 * 60, 5 * 60 * 60);

            StartActivity(seconds);
        }
    }

    void Load (GamePlayerData _data) {
        if ( _data != null ) {
            gameData = _data;
        }
    }

    public GamePlayerData getData () {
        return gameData;
    }

    public bool setDaysLast (int _days) {
        // Stores only a strictly better day count and reports whether it was a new best.
        if ( _days> gameData.bestDay ) {
            gameData.bestDay   = _days;
            return true;
        }
        return false;
    }


    // when pressed once show the time left
    void StartActivity(int durationInSecond) {
        gameData.giftActivity = new Activity(durationInSecond,  System.DateTime.Now);
        PersistenceManager.GetInstance().Save();
    }

    void CheckGift () {
        int secondsNext             = Random.Range(5 * 60 * 60, 7 * 60 * 60);
        // PercentageComplete is clamped to 1.0, so this equality holds exactly once the timer has
        // elapsed.
        if ( gameData.giftActivity.PercentageComplete == 1.0f ) {
            // The next 5 to 7 hour timer starts before the panel opens, so the panel receives the
            // new timer's remaining time.
            StartActivity(secondsNext);
            // giftCount counts ordinary gifts from 0; after four of them, the fifth expired timer
            // offers a character unlock if any character is still locked, and the count returns to
            // 0.
            if ( gameData.giftCount == 4 ) {
                if ( CharacterManager.GetInstance().canUnlockCharacter() ) {
                    MenuManagerUI.Instance.OpenGiftPanel(true, gameData.giftActivity.RemainingTime);
                    gameData.giftCount = 0;      // for next time
                } else {
                    MenuManagerUI.Instance.OpenGiftPanel(false, gameData.giftActivity.RemainingTime);
                    gameData.giftCount  = 0;
                }
            } else {
                MenuManagerUI.Instance.OpenGiftPanel(false, gameData.giftActivity.RemainingTime);
                gameData.giftCount ++;            // give a bonus on 5th time
            }
            PersistenceManager.GetInstance().Save();    // the count changed after the gift's own saves
        }
    }

    void Update () {
        // TimeSpan.Hours drops whole days, which the timers here, all shorter than 24 hours, never
        // reach.
        hoursLeft   = gameData.giftActivity.RemainingTime.Hours;
        minutesLeft = gameData.giftActivity.RemainingTime.Minutes;
    }

    public static GamePlayerManager GetInstance () {
        return instance;
    }

}
