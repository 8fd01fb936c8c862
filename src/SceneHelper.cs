/*
 * Runs the in-game HUD and session flow for one gameplay scene, reached through a static instance
 * set in Awake. Start loads the player, binds the gold and gem texts to ResourceManager's refresh
 * event, and restores camera sensitivity and effect from GamePlayerManager's data, which the
 * slider handlers write back. Pause, death, revive, level-up, damage flash, weapon switching and
 * the end-of-run reward in Quit are called from outside, mostly by UI events, and forward to the
 * player's components, SpawnManager, SoundManager and the panels. Time.timeScale is set to 0 on
 * pause and back to 1 on unpause, quit and going home.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class SceneHelper : MonoBehaviour
{

    [HideInInspector]
    public float camSensitivity = 1f;

    [Tab(TabEnum.First)]
    public Text currentHealthText;
    [Tab(TabEnum.First)]
    public Text currentEXPText;
    [Tab(TabEnum.First)]
    public Text currentLvlPointText;

    [Tab(TabEnum.First)]
    public Text maxHealthText;
    [Tab(TabEnum.First)]
    public Text currentLevel;
    [Tab(TabEnum.First)]
    public Text xpGainText;
    [Tab(TabEnum.First)]
    public GameObject xpHeadShotGO;

    [Tab(TabEnum.First)]
    public List<Text> grenadeAmount;

    [Tab(TabEnum.First)]
    public Slider currentEnergySlider;
    [Tab(TabEnum.First)]
    public Slider currentHealthSlider;
    [Tab(TabEnum.First)]
    public Slider currentXPSlider;
    [Tab(TabEnum.First)]
    public Slider camSensitivitySlider;
    [Tab(TabEnum.First)]
    public Slider camEffect;
    [Tab(TabEnum.First)]
    public Text currentAmmo;
    [Tab(TabEnum.First)]
    public Text MaxAmmo;
    [Tab(TabEnum.First)]
    public List<Text> gemTexts;
    [Tab(TabEnum.First)]
    public List<Text> goldTexts;

    [Tab(TabEnum.Second)]
    public GameObject xpGainGO;
    [Tab(TabEnum.Second)]
    public GameObject pauseGO;
    [Tab(TabEnum.Second)]
    public List<GameObject> ammoIcon;
    [Tab(TabEnum.Second)]
    public GameObject levelUpGO;


    [Tab(TabEnum.Second)]
    public GameObject ammoHolder;
    [Tab(TabEnum.Second)]
    public List<GameObject> ammoHolderIndex;
    [Tab(TabEnum.Second)]
    public GameObject reloadHolder;
    [Tab(TabEnum.Second)]
    public GameObject outOfAmmoHolder;
    [Tab(TabEnum.Second)]
    public Image HealthGO;

    [Tab(TabEnum.Third)]
    public Text musicText;
    [Tab(TabEnum.Third)]
    public Text soundText;
    [Tab(TabEnum.Third)]
    public float pauseTimeSpeed = 1.5f;

    [Tab(TabEnum.Four)]
    public int deathAmount = 3;
    [Tab(TabEnum.Four)]
    public SpawnManager spawnManager;
    [Tab(TabEnum.Four)]
    public PlayerDeadPanel deadPanel;


    [Tab(TabEnum.Five)]
    public GameObject loadFadeGO;
    [Tab(TabEnum.Five)]
    public ResultPanel resulPanel;
    [Tab(TabEnum.Five)]
    public GameObject enemyHolderGO;
    [Tab(TabEnum.Five)]
    public GameObject levelHolderGO;
    [Tab(TabEnum.Five)]
    public List<Transform> allSpawnPos;
    [Tab(TabEnum.Five)]
    public TutorialManager _tutManager;

    CameraManager camControl;
    /// <summary>
    /// Overwritten by every Awake, so the most recently awoken SceneHelper is the one GetInstance
    /// returns.
    /// </summary>
    static SceneHelper instance;
    GameObject _player;
    /// <summary>
    /// Index of the selected weapon; ToggleWeapon only flips it between 0 and 1.
    /// </summary>
    int currentWeapon = 0;
    /// <summary>
    /// Camera effect id read in Start; it stays -1 when the saved effect is 0, in which case the
    /// effect slider is hidden.
    /// </summary>
    int beginingEffect = -1;
    /// <summary>
    /// Set by Quit so the reward is granted once; Start clears it.
    /// </summary>
    bool calculatedCoins = false;

    void Awake() {
        instance = this;
    }


    void Start()
    {
        if(CharacterManager.GetInstance() != null)
        {
            CharacterManager.GetInstance().LoadPlayer();
        }

        camControl = Camera.main.GetComponent<CameraManager>();
        // The event is static and outlives this object, so OnDestroy removes the handler; the
        // direct call fills the texts before any event fires.
        ResourceManager.OnRepresh += RepreshFromResource;
        RepreshFromResource();
        loadFadeGO.SetActive(true);
        calculatedCoins = false;

        // The slider value is set before camSensitivity is read back from it, so the slider's
        // range clamping applies to the stored value.
        camSensitivitySlider.value = GamePlayerManager.GetInstance().getData().cameraSensitivity;
        camSensitivity = camSensitivitySlider.value;

        // A saved effect of 0 means the effect is off and the switch slider is hidden; otherwise
        // the slider shows on and the saved effect is applied.
        if(GamePlayerManager.GetInstance().getData().cameraEffect == 0)
        {
            camEffect.gameObject.SetActive(false);
        }
        else
        {
            camEffect.value = 1f;
            beginingEffect = GamePlayerManager.GetInstance().getData().cameraEffect;
            camControl.setEffect(beginingEffect);
        }

        // The tutorial is shown only when no best day has been recorded yet.
        _tutManager.ShowTutorial(GamePlayerManager.GetInstance().getData().bestDay == 0);
    }

    void OnDestroy()
    {
        ResourceManager.OnRepresh -= RepreshFromResource;
    }

    public void UpdateSlider()
    {
        // Called from the slider; keeps the field used by camera code and GamePlayerManager's data
        // in step.
        camSensitivity = camSensitivitySlider.value;
        GamePlayerManager.GetInstance().getData().cameraSensitivity = camSensitivity;
    }

    public void ResetSlider()
    {
        camSensitivitySlider.value = 1f;
        camSensitivity = 1f;
        GamePlayerManager.GetInstance().getData().cameraSensitivity = 1f;
    }

    public void UpdateEffect()
    {
        // camControl may still be null if this runs before Start, so it is looked up lazily, as in
        // EnableAim and DisableAim.
        if(camControl == null){
            camControl = Camera.main.GetComponent<CameraManager>();
        }

        // The slider acts as an on/off switch: 0 turns the effect off, any other value restores
        // the effect read in Start.
        if(camEffect.value == 0)
        {            
            GamePlayerManager.GetInstance().getData().cameraEffect = 0;
            camControl.setEffect(0);
        }
        else
        {
            GamePlayerManager.GetInstance().getData().cameraEffect = beginingEffect;
            camControl.setEffect(beginingEffect);
        }
    }

    public void Quit()
    {
        // Returns early so the reward is not granted twice if Quit is called again.
        if(calculatedCoins)
        {
            return;
        }

        // Deactivating and then activating restarts the fade object's OnEnable logic even when it
        // is already active.
        loadFadeGO.SetActive(false);
        loadFadeGO.SetActive(true);

        levelHolderGO.SetActive(false);
        enemyHolderGO.SetActive(false);

        // _player is assigned by setPlayer; Quit relies on that having run.
        _player.SetActive(false);

        int wave = SpawnManager.getInstance().wave;
        int zombies = SpawnManager.getInstance().getAllDeadZombie();
        int headShots = SpawnManager.getInstance().getHeadShotZombie();
        int resourcesGold = 0;

        // Worked example: wave 5, 20 kills and 4 headshots give 15 + 20 + 8 = 43 gold; with no
        // kills the reward is 0 whatever the wave.
        if(zombies == 0)
        {
            resourcesGold = 0;
        }
        else
        {
            resourcesGold = (wave * 3) + zombies + (headShots * 2);
        }

        ResourceManager.GetInstance().addGold(resourcesGold);

        // setDaysLast's result is passed to the panel as the new-record flag.
        bool newDayAchive= GamePlayerManager.GetInstance().setDaysLast(wave);
        resulPanel.InitializePanel(wave,zombies,headShots,resourcesGold,newDayAchive);
        // Restores normal time in case Quit is reached from the pause menu, where timeScale is 0.
        Time.timeScale = 1f;
        calculatedCoins = true;
    }

    public void GoHome()
    {
        Time.timeScale = 1f;
        GameSceneManager.GetInstance().QuitGame();
    }

    void OnLevelWasLoaded(int level)
    {
    }

    public void PauseGame()
    {
        RephresAudio();
        pauseGO.SetActive(true);
        // timeScale 0 freezes scaled time, which also stalls the damage fade and the level-up
        // Invoke until unpause.
        Time.timeScale = 0f;
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
    }

    public void UnPauseGame()
    {
        pauseGO.SetActive(false);
        Time.timeScale = 1f;
        SoundManager.PlayUISound(UISoundTab.ButtonClick);
    }

    public void PlayerDead()
    {
        HealthGO.gameObject.SetActive(false);
        // Decremented before the panel sees it, so starting from 3 the first death reports 2.
        deathAmount--;
        deadPanel.PlayerDead(deathAmount);
    }

    public void RevivePlayer()
    {
        spawnManager.RespawnAllZombie();
        _player.GetComponent<GamePlayer>().RevivePlayer();
    }

    public void ShowLevelUP()
    {
        // Off then on restarts the banner if it is already showing; the Invoke hides it after 2
        // seconds of scaled time.
        levelUpGO.SetActive(false);
        levelUpGO.SetActive(true);

        Invoke("removeLevelUp",2f);

        if(_tutManager != null)
        {
            _tutManager.ShowUpgrade();
        }
    }

    void removeLevelUp()
    {
        levelUpGO.SetActive(false);
    }  

    public void Damage()
    {
        HealthGO.gameObject.SetActive(true);
        // Stopping by name before restarting resets the fade to full alpha on each hit instead of
        // stacking coroutines.
        StopCoroutine("DecreaseDamage");
        StartCoroutine("DecreaseDamage");

    }

    IEnumerator DecreaseDamage()
    {

        bool stop = false;
        // Alpha falls from 0.4 at 0.3 per second, so the flash lasts about 1.3 seconds before the
        // image is hidden.
        float alpha = 0.4f;
        while (stop == false)
        {
            alpha -= 0.3f * Time.deltaTime;

            HealthGO.color = new Vector4(HealthGO.color.r, HealthGO.color.g, HealthGO.color.b, alpha);
            if (alpha < 0.01)
            {
                stop = true;
            }
            yield return new WaitForEndOfFrame();
        }

        HealthGO.gameObject.SetActive(false);

    }

    public void EnableAim()
    {
        if (camControl == null)
        {
            camControl = Camera.main.GetComponent<CameraManager>();
        }
        camControl.EnableAim();
    }

    public void DisableAim()
    {
        if (camControl == null)
        {
            camControl = Camera.main.GetComponent<CameraManager>();
        }
        camControl.DisbaleAim();
    }

    public void setPlayer(GameObject player)
    {
        _player = player;
        UpgradeManager.GetInstance().SetPlayer(player.GetComponent<GamePlayer>());

        // Random.Range with ints excludes the upper bound, so the index is always valid; an empty
        // list would throw.
        int randomPos = Random.Range(0, allSpawnPos.Count);
        Vector3 newPos = allSpawnPos[randomPos].position;

        // Only the yaw comes from the spawn point; the player's own pitch and roll are kept.
        player.transform.rotation = Quaternion.Euler(player.transform.rotation.eulerAngles.x, allSpawnPos[randomPos].rotation.eulerAngles.y, player.transform.rotation.eulerAngles.z);
        player.transform.position = newPos;
    }

    public void toggleSound()
    {
        SoundManager.GetInstance().ToggleSound();
        soundText.text = SoundManager.GetInstance().getSoundOn() == true ? "ON" : "OFF";
    }

    public void toggleMusic()
    {
        SoundManager.GetInstance().ToggleMusic();
        musicText.text = SoundManager.GetInstance().getMusicOn() == true ? "ON" : "OFF";
    }

    void RephresAudio()
    {
        musicText.text = SoundManager.GetInstance().getMusicOn() == true ? "ON" : "OFF";
        soundText.text = SoundManager.GetInstance().getSoundOn() == true ? "ON" : "OFF";
    }

    public void setWeaponIcon(int index)
    {
        // Always walks two entries, so ammoIcon must hold at least two icons; only the icon at
        // index is shown.
        for (int i = 0; i < 2; i++)
        {
            ammoIcon[i].SetActive(i == index);
        }
    }

    public void ToggleWeapon()
    {
        // When switching is not allowed the index stays unchanged, but the click sound still
        // plays.
        if (_player.GetComponent<CharacterSystem>().CanSwitchWeapon() == true)
        {
            currentWeapon = currentWeapon == 0 ? 1 : 0;
            _player.GetComponent<CharacterSystem>().SelectWeapon(currentWeapon);
        }

        SoundManager.PlayUISound(UISoundTab.ButtonClick);
    }

    public void ReloadCurrentWeapon()
    {
        _player.GetComponent<CharacterSystem>().ReloadWeapon();
    }

    public void BuyAmmo()
    {
        _player.GetComponent<CharacterSystem>().BuyAmmo();
    }

    public void ShowRewardedAd()
    {
        // Nothing happens if the rewarded placement is not ready; the revive comes later through
        // HandleShowResult.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a fully watched ad revives the player; skipped or failed ads just log.
            case ShowResult.Finished:
                {
                    deadPanel.RevivePlayerAds();
                    Debug.Log("The ad was successfully shown.");
                    break;
                }
            case ShowResult.Skipped:
                {
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                }
            case ShowResult.Failed:
                {
                    Debug.LogError("The ad failed to be shown.");
                    break;
                }
        }
    }


    void RepreshFromResource()
    {

        int gold = ResourceManager.GetInstance().Gold;
        int gems = ResourceManager.GetInstance().Gem;

        // Every text in each list gets the same gold or gem total.
        for (int i = 0; i < goldTexts.Count; i++)
        {
            goldTexts[i].text = gold.ToString();
        }

        for (int i = 0; i < gemTexts.Count; i++)
        {
            gemTexts[i].text = gems.ToString();
        }
    }

    static public SceneHelper GetInstance()
    {
        return instance;
    }
}
