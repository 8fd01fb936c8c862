/*
 * Pushes the player's currency, experience, level and medal into every bound Text, Slider and
 * Image whenever the resource or player classes raise their update events. It also fills the
 * settings panel controls from the stored camera, sound and music settings. The lists let the same
 * value appear on several screens at once, and the tab attributes group the fields in the
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AdvancedInspector;

public class MP_MenuHelper : MonoBehaviour {

    #region VFX
    [Tab(TabEnum.First)]
    public List<Text> gemTexts;
    [Tab(TabEnum.First)]
    public List<Text> goldTexts; 
    [Tab(TabEnum.First)]
    public List<Text> xpText;
    [Tab(TabEnum.First)]
    public List<Text> levelText;    
    [Tab(TabEnum.First)]
    public List<Slider> xpSlider;
    [Tab(TabEnum.First)]
    public List<Sprite> allMedalsSprites;
    [Tab(TabEnum.First)]
    public List<Image> allMedals;
    #endregion

    #region GraphicMenu
    [Tab(TabEnum.Second)]
    public Slider cam_Slider;
    [Tab(TabEnum.Second)]
    public Dropdown cam_Effect;
    [Tab(TabEnum.Second)]
    public Text SoundText;
    [Tab(TabEnum.Second)]
    public Text MusicText;
    [Tab(TabEnum.Second)]
    public Text sensitivityText;

    #endregion
    #region Message
    [Tab(TabEnum.Third)]
    public Text messageText;
    [Tab(TabEnum.Third)]
    public GameObject messagePanelGO;
    #endregion

    #region MonoBehaviors

    void Start()
    {
        // Handlers are attached in Start and OnEnable and removed in OnDisable and OnDestroy, so
        // the static events stop reaching a disabled or destroyed helper.
        MP_ResourceManager.UpdateCurrency += RepreshFromResource;
        MP_GamePlayer.UpdateStat += RepreshFromGamePlayer;
    }

    void OnDestroy()
    {
        MP_ResourceManager.UpdateCurrency -= RepreshFromResource;
        MP_GamePlayer.UpdateStat -= RepreshFromGamePlayer;
    }

    void OnEnable()
    {
        MP_ResourceManager.UpdateCurrency += RepreshFromResource;
        MP_GamePlayer.UpdateStat += RepreshFromGamePlayer;
    }

    void OnDisable()
    {
        MP_ResourceManager.UpdateCurrency -= RepreshFromResource;
        MP_GamePlayer.UpdateStat -= RepreshFromGamePlayer;
    }

    #endregion

    #region Functions

    public void setCameraSensitivity()
    {
        MP_GamePlayer.GetInstance().setCamSensitivity(cam_Slider.value);
        // Shows the slider's 0–1 position rounded to two decimals: a normalizedValue of 0.4567
        // becomes 45.67, rounds to 46, and divides back to 0.46.
        sensitivityText.text = (Mathf.Round(cam_Slider.normalizedValue * 100.0f) / 100).ToString();
    }

    public void ResetCameraSensitivity()
    {
        // Stores 1 on the player first, then reads it back so the slider shows the stored value.
        MP_GamePlayer.GetInstance().setCamSensitivity(1);
        cam_Slider.value = MP_GamePlayer.GetInstance().camSensitivity;
        sensitivityText.text = (Mathf.Round(cam_Slider.normalizedValue * 100.0f) / 100).ToString();
    }

    public void Set_SettingsVal()
    {
        // Fills the controls from stored values; MP_MenuManager calls this when settings open and
        // when sound or music is toggled.
        cam_Slider.value = MP_GamePlayer.GetInstance().camSensitivity;
        cam_Effect.value = MP_GamePlayer.GetInstance().cameraEffectIndex;

        bool sound = SoundManager.GetInstance().getSoundOn();
        bool music = SoundManager.GetInstance().getMusicOn();
        SoundText.text = sound ? "ON" : "OFF";
        MusicText.text = music ? "ON" : "OFF";

        sensitivityText.text = (Mathf.Round(cam_Slider.normalizedValue * 100.0f) / 100).ToString();
    }

    public void setCameraEffect()
    {
        MP_GamePlayer.GetInstance().setCameraEffect(cam_Effect.value);
    }
    private void RepreshFromResource()
    {
        
        int gold = MP_ResourceManager.GetInstance().Gold;
        int gem  = MP_ResourceManager.GetInstance().Gem;
        // Every gold label gets the same value, and likewise every gem label; an empty list
        // changes nothing.
        for (int i = 0; i < goldTexts.Count; ++i)
        {
            goldTexts[i].text = gold.ToString();
        }
        for (int i = 0; i < gemTexts.Count; ++i)
        {
            gemTexts[i].text = gem.ToString();
        }
    }

    private void RepreshFromGamePlayer()
    {
        int xpVal = MP_GamePlayer.GetInstance().player_Xp;
        int level = MP_GamePlayer.GetInstance().Level;
        // getProgress is written straight into each slider's value, so it is read in that slider's
        // own range.
        float realXpFill = MP_GamePlayer.GetInstance().getProgress();

        for (int i = 0; i < xpText.Count; ++i)
        {
            xpText[i].text = xpVal.ToString();
        }
        for (int i = 0; i < levelText.Count; ++i)
        {
            levelText[i].text = level.ToString();
        }
        for (int i = 0; i < xpSlider.Count; ++i)
        {
            xpSlider[i].value = realXpFill;
        }
        
        for (int i = 0; i < allMedals.Count; ++i)
        {
            // One medal sprite covers every three levels: levels 1–3 use sprite 0, levels 4–6
            // sprite 1, and level 10 sprite 3. allMedalsSprites must therefore cover the highest
            // level reached.
            allMedals[i].sprite = allMedalsSprites[(level-1) / 3];
        }
    }
    #endregion
}
