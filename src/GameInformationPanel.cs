/*
 * Fills one info panel with level, XP, medal and combat stats from three sources: another player's
 * PlayerStatData, the local player's gains from the last match, or the local player's totals with
 * account details. The post-match view stores the XP and coins gained in savedXP and savedCoin.
 * When a rewarded video finishes, HandleShowResult reads those values with rewardIndex to grant
 * the doubled reward. Opening that view plays an ad with rewardIndex -1, which grants nothing,
 * while DoubleXP and DoubleCoin set the index first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.Advertisements;

public class GameInformationPanel : MonoBehaviour {

    public List<Sprite> Medals;
    public Image medalImage;
    public Slider xpSlider;
    public Text LevelText;
    public Text currentXP;
    public Text MaxXP;

    public Text KillText;
    public Text HeadShotText;
    public Text DeathsText;
    public Text CoinsText;
    public Text upXP;

    public Text userName;
    public Text playFabID;

    public GameObject holder;
    public GameObject joinButton;

    public GameObject doubleXpGO;
    public GameObject doubleCoinGO;

    public Text onlineStatus;

    /// <summary>
    /// When true, DoubleXP or DoubleCoin returns at once without showing an ad.
    /// </summary>
    public bool hasDoubledXP;
    public bool hasDoubleCoin;

    int savedXP;
    int savedCoin;
    /// <summary>
    /// Chooses what a finished ad grants: 1 gives XP, 2 gives coins, and -1 or any other value
    /// gives nothing.
    /// </summary>
    int rewardIndex=-1;

    public void ShowInfoPanel(PlayerStatData _data, string _playerName, string _playerID, bool _Online)
    {
        int level = _data.Level;
        int playerXp = _data.XP;
      
        float progress = MP_GamePlayer.GetInstance().getProgress(playerXp, level);
        int maxXP = MP_GamePlayer.GetInstance().XpRequiredForNextLevel(level);

        // There is one medal per three levels: levels 1–3 use Medals[0] and level 7 uses
        // Medals[2]. So level must be at least 1, and Medals needs an entry for (level - 1) / 3 of
        // the highest level.
        medalImage.sprite = Medals[(level - 1) / 3];
        LevelText.text = level.ToString();
        currentXP.text = playerXp.ToString();
        xpSlider.value = progress;
        userName.text = _playerName;
        playFabID.text = _playerID;
        MaxXP.text = maxXP.ToString();

        int kills = _data.Kills;
        int headShots = _data.HeadShot;
        // Kills per death is rounded to two decimals, and deaths are clamped to at least 1 so zero
        // deaths cannot divide by zero. For 7 kills and 3 deaths: 2.333 × 100 = 233.3, which
        // rounds to 233, giving 2.33. For 5 kills and 0 deaths the ratio is 5. DeathsText shows
        // this ratio rather than the death count.
        float kd_ratio = Mathf.Round((float)kills / Mathf.Max(_data.death, 1) * 100) / 100 ;
        KillText.text = kills.ToString();
        HeadShotText.text = headShots.ToString();
        DeathsText.text = kd_ratio.ToString();

        joinButton.SetActive(_Online);
        onlineStatus.text = _Online ? "Online" : "offline";
    }


   public void ShowInfoPanel()
    {
        gameObject.SetActive(true);
        MP_GamePlayer player = MP_GamePlayer.GetInstance();
        int level = player.Level;
        int playerXp = player.player_Xp;
        float progress = player.getProgress();
        int maxXP = player.XpRequiredForNextLevel();
        int upxp = player.getUpXP();
        // Kept for HandleShowResult, which may run long after this method returns.
        savedXP = upxp;
        medalImage.sprite = Medals[ (level-1) / 3 ] ;
        LevelText.text = level.ToString();
        currentXP.text = playerXp.ToString();
        xpSlider.value = progress;
        MaxXP.text = maxXP.ToString();
        upXP.text = "+" + upxp.ToString();

        int kills = player.getStats(0);
        int HeadShots = player.getStats(1);
        int death = player.getStats(2);
        int coins = player.getStats(3);
        savedCoin = coins;
        KillText.text = "+" + kills.ToString();
        HeadShotText.text = "+" + HeadShots.ToString();
        DeathsText.text = "+" + death.ToString();
        CoinsText.text = "+" + coins.ToString();

        // Reset before the opening ad so that ad grants nothing, even if an earlier double request
        // was left pending.
        rewardIndex = -1;
        ShowRewardedAd();
        // A double button is offered only when there is a positive gain to double.
        doubleXpGO.SetActive(upxp>0);
        doubleCoinGO.SetActive(coins>0);
    }

    public void DoubleXP()
    {
        if (hasDoubledXP) return;
        rewardIndex = 1;
        ShowRewardedAd();
    }

    public void DoubleCoin()
    {
        if (hasDoubleCoin) return;
        rewardIndex = 2;
        ShowRewardedAd();
    }

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The ad's outcome reaches HandleShowResult through resultCallback. If no ad is ready,
            // nothing is shown and no reward is granted, so rewardIndex stays set.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                switch(rewardIndex)
                {
                    case 1:
                        // Passes the saved gain to UpdateXP, and the label then shows twice that
                        // gain: a gain of 40 is shown as +80.
                        MP_GamePlayer.GetInstance().UpdateXP(savedXP);
                        upXP.text = "+" + (savedXP*2).ToString();
                        doubleXpGO.SetActive(false);
                        break;
                    case 2:
                        // Adds the saved coin gain as Gold, and the label shows twice the gain.
                        // Hiding the button stops a second grant from this panel.
                        MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, savedCoin, true);
                        CoinsText.text = "+" + (savedCoin * 2).ToString();
                        doubleCoinGO.SetActive(false);
                        break;
                }
                break;
            // A skipped or failed ad grants nothing and leaves the double buttons visible, so the
            // player can try again.
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public  void ShowPlayerInfoPanel()
    {
        holder.SetActive(true);
        int level = MP_GamePlayer.GetInstance().Level ;
        int playerXp = MP_GamePlayer.GetInstance().player_Xp;
        float progress = MP_GamePlayer.GetInstance().getProgress();
        int maxXP = MP_GamePlayer.GetInstance().XpRequiredForNextLevel();
        medalImage.sprite = Medals[(level - 1) / 3];
        LevelText.text = level.ToString();
        currentXP.text = playerXp.ToString();
        xpSlider.value = progress;
        MaxXP.text = maxXP.ToString();
        // Name and ID come from the signed-in account, not from stat data.
        userName.text = AuthManager.AccountInfo.TitleInfo.DisplayName;
        playFabID.text = AuthManager.AccountInfo.PlayFabId;

        int kills = MP_GamePlayer.GetInstance().player_Kills;
        int HeadShots = MP_GamePlayer.GetInstance().player_HeadShot;
        int death = MP_GamePlayer.GetInstance().player_Deaths;
        KillText.text = kills.ToString();
        HeadShotText.text = HeadShots.ToString();
        DeathsText.text = death.ToString();
    }

    public void closePlayerPanel()
    {
        holder.SetActive(false);
    }
    public void closeInfoPanel()
    {
        MP_GamePlayer.GetInstance().clearUpStat();
        gameObject.SetActive(false);    
    }
}
