/*
 * Tracks the player's health, XP, level points, upgrade levels and weapon attachments, and writes
 * each change into the scene UI through SceneHelper. Damage arrives in applyDamage
 * (MovementController.takeDamage forwards to it), which flashes a fading vignette, clamps health
 * through SetHealth and runs death handling at zero; RevivePlayer undoes that. Hit XP flows from
 * AddPlayerXP into addXP, which levels up and grants level points that canUpgrade reports on. A
 * separate EXP balance is spent through canBuyWithEXP and RemoveEXP. Effect timers and health
 * regeneration use Invoke and InvokeRepeating by method name, so those method names must stay in
 * step with the strings.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class GamePlayer : MonoBehaviour
{
    [AdvancedInspector.Group("Level",0)]
    public ObscuredInt damageLevel;
    [AdvancedInspector.Group("Level")]
    public ObscuredInt healthLevel;
    [AdvancedInspector.Group("Level")]
    public ObscuredInt healthRegenerationLevel;
    [AdvancedInspector.Group("Level")]
    public ObscuredInt weaponAccuracyLevel;
    [AdvancedInspector.Group("Level")]
    public ObscuredInt maxStaminaLevel;
    [AdvancedInspector.Group("Level")]
    public ObscuredInt staminaRegenrationLevel;

    [AdvancedInspector.Group("Weapon Damage",1)]
    public WeaponManager wepManager;
    [AdvancedInspector.Group("Weapon Damage")]
    public ObscuredFloat currentWeaponDamage;
    [AdvancedInspector.Group("Weapon Damage")]
    public ObscuredFloat weaponIncreasePercent;

    [AdvancedInspector.Group("Health Info",2)]
    public ObscuredInt currentHealth;
    [AdvancedInspector.Group("Health Info")]
    public ObscuredInt startHealth;
    [AdvancedInspector.Group("Health Info")]
    public ObscuredInt maxHealth;
    [AdvancedInspector.Group("Health Info")]
    public bool invincible;
    [AdvancedInspector.Group("Health Info")]
    public GameObject healthGO;

    private MeshRenderer HealthMesh;
    private Color healthColor;

    [AdvancedInspector.Group("Player XP",3)]
    public ObscuredInt currentXP;
    [AdvancedInspector.Group("Player XP")]
    public ObscuredInt level=0;

    /// <summary>
    /// Level points granted by each LevelUP; with the default of 1, every level adds one point.
    /// </summary>
    private ObscuredInt levelUpPointIndex = 1;
    /// <summary>
    /// Unspent level points; RemovePlayerLevelPoint lowers it without checking for zero, and
    /// canUpgrade reports whether any remain.
    /// </summary>
    private ObscuredInt playerLevelPoint =0;

    /// <summary>
    /// Spendable EXP balance; it grows alongside currentXP but LevelUP does not reset it, and only
    /// RemoveEXP lowers it.
    /// </summary>
    public ObscuredInt playerEXP = 0;

    [AdvancedInspector.Group("Classes",4)]
    public MovementController mvControl;
    [AdvancedInspector.Group("Classes",4)]
    public GameObject cameraGO;

    [AdvancedInspector.Group("Effects",5)]
    public GameObject levelUP_Effect;
    [AdvancedInspector.Group("Effects",5)]
    public GameObject upgrade_Effect;
    [AdvancedInspector.Group("Effects",5)]
    public GameObject resurrect_Effect;


    /// <summary>
    /// Flags for attachments already applied to the primary weapon, indexed the same way as the
    /// attachmentType cast in SetPrimaryAttachment.
    /// </summary>
    public List<bool> p_AttachmentBool;
    public List<bool> s_AttachmentBool;

    private CharacterSystem _charSystem;

    // Use this for initialization
    void Start()
    {
        InitializeValues();
        HealthMesh = healthGO.GetComponent<MeshRenderer>();
        _charSystem = GetComponent<CharacterSystem>();

    }

    private void InitializeValues()
    {
        damageLevel = healthLevel = healthRegenerationLevel =  maxStaminaLevel = staminaRegenrationLevel = 0;
        // Current and max health both start from the configured startHealth, which upgradeHealth
        // later uses as the base for max health.
        currentHealth = maxHealth = startHealth;
        // Damage base copied once from the equipped gun; UpgradeDamage compounds on this copy, not
        // on the gun's own value.
        currentWeaponDamage = wepManager.currentGun.damage.amount;

        //Update UI
        SceneHelper.GetInstance().currentHealthText.text = currentHealth.ToString();
        SceneHelper.GetInstance().maxHealthText.text = maxHealth.ToString();
        SceneHelper.GetInstance().currentLevel.text = level.ToString();
        SceneHelper.GetInstance().currentHealthSlider.value = (float)currentHealth / (float)maxHealth;
        // At level 0 the XP threshold is 100, so 40 XP shows the slider at 0.4.
        SceneHelper.GetInstance().currentXPSlider.value = (float)currentXP / (float)xpRequiredFornextLevel();

    }

    [AdvancedInspector.Group("Level Up")]
    [AdvancedInspector.Inspect]
    public void UpgradeDamage()
    {
        damageLevel++;
        // Compounding growth with weaponIncreasePercent as a fraction: damage 40 at 0.1 becomes
        // 44, then 48.4, and the gun receives the truncated ints 44 and 48.
        currentWeaponDamage += currentWeaponDamage * weaponIncreasePercent;
        wepManager.currentGun.IncreaseDamage((int)currentWeaponDamage);
    }

    private ObscuredInt getMaxAmmo()
    {
        return wepManager.currentGun.ammoReserve;
    }

    private ObscuredInt getAmmo()
    {
        return wepManager.currentGun.roundsLeft;
    }

    public void setWeapon(ObscuredInt index)
    {
        SceneHelper.GetInstance().setWeaponIcon((int)index);
    }

    public void GiveWeaponsAmmo()
    {
        // Only the first two entries of allGuns are refilled.
        for (ObscuredInt i = 0; i < 2; i++)
        {
            wepManager.allGuns[i].GetAmmo();
        }

        wepManager.rephreshUI();

    }

    public void GiveGrenade(ObscuredInt i)
    {
        wepManager.GiveGrenade(i);
    }

    public void setHealthToMaximum()
    {
        SetHealth(maxHealth);
    }

    public void RevivePlayer()
    {
        setHealthToMaximum();
        mvControl.Revive();
        CrosshairController.Instance.ShowCrosshair(true);
        cameraGO.GetComponent<CameraManager>().EnableCameraController(true);

        // Regeneration is restarted only if it was upgraded, because playerDead cancels the
        // repeating call.
        if (healthRegenerationLevel > 0)
        {
            InvokeRepeating("increaseHealthInterval", 2, 6);
        }

        GiveWeaponsAmmo();
        resurrect_Effect.SetActive(true);
        UpdateHealthUI();
        // Cancelling first restarts the full 2 second window on back-to-back revives.
        CancelInvoke("disableResurectEffect");
        Invoke("disableResurectEffect", 2);
    }

    void disableResurectEffect()
    {
        resurrect_Effect.SetActive(false);
    }

    public void applyDamage(ObscuredInt amount)
    {
        // Hits are ignored once dead or while invincible, so playerDead runs once per death.
        if (currentHealth <= 0 || invincible)
            return;

        Damage();

        SetHealth(currentHealth - amount);

        // SetHealth clamps at 0, so lethal damage always lands exactly on zero here.
        if (currentHealth <= 0)
        {
            playerDead();
        }

       
        UpdateHealthUI();
    }

    public void Damage()
    {
        healthGO.SetActive(true);

        // Stopping by name restarts the fade at full strength on every hit; the string overload of
        // StopCoroutine only stops coroutines started by name, as on the next line.
        StopCoroutine("DecreaseDamage");
        StartCoroutine("DecreaseDamage");
    }

    IEnumerator DecreaseDamage()
    {
        bool stop = false;
        ObscuredFloat alpha = 0.5f;

        while (!stop)
        {
            // Alpha falls 0.3 per second from 0.5, so the vignette is gone after about (0.5 -
            // 0.01) / 0.3 ≈ 1.6 seconds.
            alpha -= 0.3f * Time.deltaTime;

            // The existing color is read back so only its alpha channel changes.
            healthColor = HealthMesh.material.GetColor("_Vignette");
            healthColor = new Color(healthColor.r, healthColor.g, healthColor.b, alpha);
            HealthMesh.material.SetColor("_Vignette", healthColor);

            if (alpha < 0.01)
            {
                stop = true;

            }
            yield return new WaitForEndOfFrame();
        }

        healthGO.SetActive(false);

    }

    private void playerDead()
    {
        CrosshairController.Instance.ShowCrosshair(false);
        cameraGO.GetComponent<CameraManager>().EnableCameraController(false);
        // Stops regeneration so a dead player does not heal.
        CancelInvoke("increaseHealthInterval");
        mvControl.Die();
        SceneHelper.GetInstance().PlayerDead();


    }

    public void increaseHealthInterval()
    {
        // Nothing happens at full health; otherwise each tick adds 3 per regeneration level, e.g.
        // level 2 adds 6 every 6 seconds, capped by SetHealth.
        if (currentHealth == maxHealth)
        {
            return;
        }

        ObscuredInt newAmount = healthRegenerationLevel * 3;
        newAmount += currentHealth;
        SetHealth(newAmount);

    }

    [AdvancedInspector.Group("Level Up",5)]
    [AdvancedInspector.Inspect]
    public void upgradeHealthRegenration()
    {
        healthRegenerationLevel++;

        // Cancelling before restarting keeps repeated upgrades from stacking several repeating
        // calls; the next tick comes 2 seconds later, then every 6.
        CancelInvoke("increaseHealthInterval");
        InvokeRepeating("increaseHealthInterval", 2, 6);
    }

    [AdvancedInspector.Group("Level Up")]
    [AdvancedInspector.Inspect]
    public void upgradeHealth()
    {
        healthLevel++;
        // Max health is rebuilt from the base, e.g. startHealth 100 at healthLevel 2 gives 150,
        // and the player is fully healed.
        maxHealth = startHealth + healthLevel * 25;
        SetHealth(maxHealth);
    }

    public bool canUpgrade()
    {
        return playerLevelPoint > 0;
    } 

    private void SetHealth(ObscuredInt amount)
    {
        currentHealth = amount;
        // Keeps health within 0 to maxHealth, so large heals stop at max and large hits stop at 0.
        currentHealth = Mathf.Clamp((int)currentHealth, 0, (int)maxHealth);
        UpdateHealthUI();
    }

    private void UpdateHealthUI()
    {
        SceneHelper.GetInstance().currentHealthText.text = currentHealth.ToString();
        SceneHelper.GetInstance().maxHealthText.text = maxHealth.ToString();
        // The float casts avoid integer division; the ratio assumes maxHealth is above zero.
        SceneHelper.GetInstance().currentHealthSlider.value = (float)currentHealth / (float)maxHealth;
    }

    [AdvancedInspector.Group("Level Up")]
    [AdvancedInspector.Inspect]
    public void UgradeMaxStamina()
    {
        maxStaminaLevel++;
        // Each stamina upgrade adds 5 to MovementController.MaxEnergy.
        mvControl.IncreaseMaxEnergy(5);
    }
    [AdvancedInspector.Inspect]
    [AdvancedInspector.Group("Level Up")]
    public void UgradeStaminaRegeneration()
    {
        staminaRegenrationLevel++;
        // Each upgrade raises the stamina refill rate by 0.85 per second.
        mvControl.IncreaseEnergyIncreaseAmount(0.85f);
    }

    public void setStaminaToMaximum()
    {
        mvControl.maimizeStamina();
    }

    public void setEnergy()
    {
        SceneHelper.GetInstance().currentEnergySlider.value = (float)mvControl.Energy / (float)mvControl.MaxEnergy;
    }

    public ObscuredInt AddPlayerXP(HitType hitType)
    {
        ObscuredInt givenEXP = 0;
        // Unity's integer Random.Range excludes its upper bound: head rolls 15 to 21 and awards
        // double (30 to 42), body 15 to 29, leg 15 to 19. The returned value is the undoubled roll
        // for head shots and 0 for other hit types.
        switch (hitType)
        {
            case HitType.HEAD:
                givenEXP = Random.Range(15, 22);
                addXP(givenEXP*2, true);
                break;
            case HitType.BODY:
                givenEXP = Random.Range(15, 30);
                addXP(givenEXP, false);
                break;
            case HitType.LEG:
                givenEXP = Random.Range(15, 20);
                addXP(givenEXP, false);
                break;
            default:
                break;

        }

        return givenEXP;
    }

    private void RephresXPGO(bool isHead)
    {
        CancelInvoke("removeXPGO");

        // Deactivating and reactivating makes each new gain enter the active state again even if
        // the previous one is still showing.
        SceneHelper.GetInstance().xpGainText.gameObject.SetActive(false);
        SceneHelper.GetInstance().xpGainText.gameObject.SetActive(true);

        SceneHelper.GetInstance().xpHeadShotGO.SetActive(isHead);

        Invoke("removeXPGO", 2);
    }

    private void removeXPGO()
    {
        SceneHelper.GetInstance().xpGainText.gameObject.SetActive(false);
    }

    private void addXP(ObscuredInt amount,bool isHead)
    {
        currentXP += amount;
        playerEXP += amount;

        // Both branches write the same text; head shots are marked only through xpHeadShotGO.
        if (isHead)
        {
            SceneHelper.GetInstance().xpGainText.text = "+"+ amount.ToString();
        }
        else
        {
            SceneHelper.GetInstance().xpGainText.text = "+"+ amount.ToString();
        }

        RephresXPGO(isHead);

        // At most one level-up per gain, and overflow XP is dropped because LevelUP sets currentXP
        // to 0: at level 0 with 90 XP, gaining 30 gives level 1, 0 XP and a new threshold of 175.
        if (currentXP >= xpRequiredFornextLevel())
        {
            LevelUP();			
        }

        SceneHelper.GetInstance().currentEXPText.text = playerEXP.ToString();
        // Runs after any level-up, so the slider uses the new level's threshold.
        SceneHelper.GetInstance().currentXPSlider.value = (float)currentXP / (float)xpRequiredFornextLevel();
        SceneHelper.GetInstance().currentLevel.text = level.ToString();
    }

    private void LevelUP()
    {
        level++;
        currentXP = 0;
        playerLevelPoint += levelUpPointIndex;

        levelUP_Effect.SetActive(true);
        CancelInvoke("disableParticle");
        // Cancelling first gives each level-up a full 1.5 second effect window.
        Invoke("disableParticle", 1.5f);
        SceneHelper.GetInstance().ShowLevelUP();
        SceneHelper.GetInstance().currentLvlPointText.text = playerLevelPoint.ToString();

    }

    void disableParticle()
    {
        levelUP_Effect.SetActive(false);
    }

    public void RemovePlayerLevelPoint()
    {
        // No lower bound here, so it can go negative if called with no points left.
        playerLevelPoint--;
        SceneHelper.GetInstance().currentLvlPointText.text = playerLevelPoint.ToString();
    }

    public ObscuredInt getPlayerLevelPoint()
    {
        return playerLevelPoint;
    }


    public void RemoveEXP(ObscuredInt amount)
    {
        // No floor; canBuyWithEXP is the affordability check.
        playerEXP -= amount;

        SceneHelper.GetInstance().currentEXPText.text = playerEXP.ToString();

    }

    public bool canBuyWithEXP(ObscuredInt amount)
    {
        return playerEXP >= amount;
    }

    [AdvancedInspector.Inspect]
    public void addEditorXP()
    {
        addXP(20,false);

    }

    public ObscuredInt xpRequiredFornextLevel()
    {
        // Grows linearly: 100 XP at level 0, 175 at 1, 250 at 2.
        return 100 + level * 75;
    }

    public ObscuredInt GetDamageLevel()
    {
        return damageLevel;
    }

    public ObscuredInt GetHealthPointLevel()
    {
        return healthLevel;
    }

    public ObscuredInt GetHealthRegenerationLevel()
    {
        return healthRegenerationLevel;
    }

    public ObscuredInt getStaminaLevel()
    {
        return maxStaminaLevel;
    }



    public ObscuredInt getStaminaRegenerationLevel()
    {
        return staminaRegenrationLevel;
    }

    public ObscuredInt getPlayerEXP()
    {
        return playerEXP;
    }


    public void SetPrimaryAttachment(int index)
    {
        // Each attachment is applied at most once per slot; an index outside the list makes the
        // indexer throw ArgumentOutOfRangeException.
        if (!p_AttachmentBool[index])
        {
            p_AttachmentBool[index] = true;

            _charSystem.p_SetAttachment((attachmentType)index);
        }
    }

    public void SetSecondaryAttachment(int index)
    {
        if (!s_AttachmentBool[index])
        {
            s_AttachmentBool[index] = true;
            _charSystem.s_SetAttachment((attachmentType)index);
        }
    }

    public bool p_usesAttachment(int index)
    {
        return p_AttachmentBool[index];
    }

    public bool s_usesAttachment(int index)
    {
        return s_AttachmentBool[index];
    }
    public List<bool> neededInShop()
    {
        // Five flags in fixed order (health, stamina, ammo, grenades, sound grenades), each true
        // when that item is not full, so readers depend on positions.
        List <bool>needed = new List<bool>();

        needed.Add(currentHealth < maxHealth);
        needed.Add(!mvControl.atMaxEnergy());
        needed.Add(!wepManager.PerfectAmmoCount());
        needed.Add(!wepManager.hasAllGrenade());
        needed.Add(!wepManager.hasSoundAllGrenade());

        return needed;

    }

    public void UpgradePanaleClose(bool _lvlUp)
    {
        // The upgrade effect plays only when the panel closes after a level-up; it turns off after
        // 2 seconds.
        if (_lvlUp)
        {
            upgrade_Effect.SetActive(true);
            CancelInvoke("disableUpgradeEffect");
            Invoke("disableUpgradeEffect", 2);
        }
    }

    void disableUpgradeEffect()
    {
        upgrade_Effect.SetActive(false);
    }
}
