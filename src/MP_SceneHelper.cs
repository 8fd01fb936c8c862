/*
 * Connects a scene's settings panel and HUD to the player data. Start copies the camera effect and
 * sensitivity from MP_GamePlayer, and slider and toggle changes are pushed back through its
 * setters, which save them. Music and sound labels are refreshed from SoundManager, and shoot
 * state and stamina are forwarded to the HUD. camControl is assigned only in SetManager, so that
 * call must come before Initialize, CamEffectToggle, EnableShoot or DisableShoot. Every Awake
 * reassigns the instance, so GetInstance returns the latest one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class MP_SceneHelper : MonoBehaviour
{
    private CameraManager camControl;
    private MP_CharacterSystem charSystem;
    private CameraManager cameraManager;
    /// <summary>
    /// The effect in place when the scene started, restored when the effect toggle is switched back
    /// on.
    /// </summary>
    private int beginingEffect;

    public int CameraEffect;
    public float camSensitivity;
    public Toggle cameraToggle;
    public Slider camSlider;
    public Text musicText;
    public Text soundtext;
    public Text sensitivityText;
    public Image sprintImage;

    private static MP_SceneHelper instance = null;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        //get data from user data from GamePlayer
        CameraEffect = MP_GamePlayer.GetInstance().cameraEffectIndex;
        camSensitivity = MP_GamePlayer.GetInstance().camSensitivity;

        beginingEffect = CameraEffect;

        // The label shows the slider's normalised position rounded to two decimals, not the raw
        // sensitivity: 0.456 becomes round(45.6) / 100 = 0.46.
        float shownSensitivity = Mathf.Round(camSlider.normalizedValue * 100f) / 100f;
        sensitivityText.text = shownSensitivity.ToString();


        // A starting effect of 0 leaves nothing to switch back to, so the toggle is hidden.
        if (CameraEffect == 0)
        {
            cameraToggle.gameObject.SetActive(false);
        }

    }

    public void ResetSensitivity()
    {
        MP_GamePlayer.GetInstance().setCamSensitivity(1);
        camSlider.value = 1;
        camSensitivity = camSlider.value;
        float shownSensitivity = Mathf.Round(camSlider.normalizedValue * 100f) / 100f;
        sensitivityText.text = shownSensitivity.ToString();
    }

    public void ToggleMusic()
    {
        SoundManager.GetInstance().ToggleMusic();
        bool musicOn = SoundManager.GetInstance().getMusicOn();
        musicText.text = (musicOn) ? "ON" : "OFF";
    }

    public void ToggleSound()
    {
        SoundManager.GetInstance().ToggleSound();
        bool soundOn = SoundManager.GetInstance().getSoundOn();
        soundtext.text = (soundOn) ? "ON" : "OFF";
    }

    public void SetCamSensitivity()
    {
        MP_GamePlayer.GetInstance().setCamSensitivity(camSlider.value);
        camSensitivity = camSlider.value;
        float shownSensitivity = Mathf.Round(camSlider.normalizedValue * 100f) / 100f;
        sensitivityText.text = shownSensitivity.ToString();
    }

    public void Initialize()
    {
        // Reapplies the starting effect and syncs labels and the slider with the saved settings.
        camControl.setEffect(beginingEffect);
        bool musicOn = SoundManager.GetInstance().getMusicOn();
        musicText.text = (musicOn) ? "ON" : "OFF";

        bool soundOn = SoundManager.GetInstance().getSoundOn();
        soundtext.text = (soundOn) ? "ON" : "OFF";

        camSlider.value = MP_GamePlayer.GetInstance().camSensitivity;
        camSensitivity = camSlider.value;

        float shownSensitivity = Mathf.Round(camSlider.normalizedValue * 100f) / 100f;
        sensitivityText.text = shownSensitivity.ToString();
    }

    public void CamEffectToggle()
    {
        if (cameraToggle.isOn)
        {
            // On restores the starting effect and off saves 0; either way the value is read back
            // from MP_GamePlayer before it goes to the camera.
            MP_GamePlayer.GetInstance().setCameraEffect(beginingEffect);
            CameraEffect = MP_GamePlayer.GetInstance().cameraEffectIndex;
        }
        else
        {
            MP_GamePlayer.GetInstance().setCameraEffect(0);
            CameraEffect = MP_GamePlayer.GetInstance().cameraEffectIndex;
        }
        camControl.setEffect(CameraEffect);
    }

    public void setStamina(float amount)
    {
        // Image.fillAmount is clamped by Unity to the 0–1 range.
        sprintImage.fillAmount = amount;
    }

    public void EnableShoot()
    {
        camControl.EnableShoot();
    }

    public void DisableShoot()
    {
        camControl.DisbaleShoot();
    }

    public void SetManager(CameraManager _camControl, MP_CharacterSystem _charSystem)
    {
        camControl = _camControl;
        charSystem = _charSystem;
        Initialize();
    }

    public static MP_SceneHelper GetInstance()
    {
        return instance;
    }
}
