using UnityEngine;

/// <summary>
/// HUD crosshair drawn in OnGUI. The active gun pushes its spread values here; each shot widens
/// currentSpread, which shrinks back to minSpread at decreaseSpreadSpeed per second.
/// </summary>
public class CrosshairController : MonoBehaviour
{
    public static CrosshairController Instance;

    public float minSpread;
    public float maxSpread;
    public float spreadSpeed;
    public float decreaseSpreadSpeed;
    public float currentSpread;
    public float crosshairSize = 10f;
    public bool useMiddleTexture;

    // Resting and maximum spreads kept by MP_Gun for CameraManager to switch between aim and hold.
    public float Aim_minSpreadHold;
    public float hold_minSpreadHold;
    public float hold_MaxSpread;

    public Texture lineTexture;
    public Texture middleTexture;
    public Texture scopeTexture;
    public Texture hitTagTexture;
    public float hitTagTime = 0.2f;

    public bool crosshairShown = true;
    public bool sniperScopeShown;
    public float hitTagEndTime;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        currentSpread = Mathf.Clamp(currentSpread - decreaseSpreadSpeed * Time.deltaTime, minSpread, maxSpread);
    }

    public void Spread(float amount)
    {
        currentSpread = Mathf.Clamp(currentSpread + amount, minSpread, maxSpread);
    }

    public void ShowCrosshair(bool val)
    {
        crosshairShown = val;
    }

    public void showSniperScope(bool val)
    {
        sniperScopeShown = val;
    }

    public void ShowHitTag()
    {
        hitTagEndTime = Time.time + hitTagTime;
    }

    void OnGUI()
    {
        float x = Screen.width / 2f;
        float y = Screen.height / 2f;
        float size = crosshairSize;
        if (sniperScopeShown)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), scopeTexture);
        }
        else if (crosshairShown)
        {
            // Four lines pushed out from the centre by the current spread.
            GUI.DrawTexture(new Rect(x - 1, y - currentSpread - size, 2, size), lineTexture);
            GUI.DrawTexture(new Rect(x - 1, y + currentSpread, 2, size), lineTexture);
            GUI.DrawTexture(new Rect(x - currentSpread - size, y - 1, size, 2), lineTexture);
            GUI.DrawTexture(new Rect(x + currentSpread, y - 1, size, 2), lineTexture);
            if (useMiddleTexture)
                GUI.DrawTexture(new Rect(x - size / 2, y - size / 2, size, size), middleTexture);
        }
        if (Time.time < hitTagEndTime)
            GUI.DrawTexture(new Rect(x - size, y - size, size * 2, size * 2), hitTagTexture);
    }
}
