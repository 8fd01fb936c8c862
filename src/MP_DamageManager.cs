/*
 * Keeps one player's health, damage feedback, death and respawn in step across Photon clients.
 * DamageLocalRemotePlayer lowers the owner's health property and then either broadcasts
 * DamageClientPlayer or starts death. KillPlayer then runs once on every client. The owner
 * schedules ClienPlayerDead after 2 s and Respawn 5 s later, and RespawnPlayer resets every copy.
 * isDead guards each stage against repeats, and only the owner sees the fading arrow toward the
 * attacker and the health vignette.
 */
using UnityEngine;

public class MP_DamageManager : bl_PhotonHelper
{
    public Texture damageIndicatorTexture;
    public Transform _camera;
    public GameObject healthGO;
    public Color ArrowColor = new Color(0.85f, 0, 0);


    public Vector2 textureSize;
    public GameObject killer;

    Transform target;
    Vector3 attackDirection;
    Vector2 pivotPoint;
    float offset = 350;
    float alpha = 0.0f;
    float healthAlpha = 0.0f;
    float rotationOffset;
    int playerHealth = 0;
    Color healthColor;

    MeshRenderer HealthMesh;
    bool isDead;

    MP_MovementController mpController;
    MP_CharacterSystem charSystem;
    MP_CharacterAnimator mpAnimator;
    MP_WeaponManager mpWepManager;
    CameraManager camController;

    MP_DamageManager _dmgManager;

    GameObject crossHairGO;
    string killerWeapon;
    string killerUserName;
    int killerLevel;
    float damageResetTime;
    /// <summary>
    /// Expects healthGO to hold a MeshRenderer, the movement controller's cam to carry a
    /// CameraManager, and the parent transform to carry MP_CharacterSystem.
    /// </summary>
    void Awake()
    {
        target = GetComponent<Transform>();
        HealthMesh = healthGO.GetComponent<MeshRenderer>();

        mpController = GetComponent<MP_MovementController>();
        mpAnimator = GetComponent<MP_CharacterAnimator>();
        camController = mpController.cam.GetComponent<CameraManager>();
        charSystem = target.parent.GetComponent<MP_CharacterSystem>();
        _dmgManager = GetComponent<MP_DamageManager>();
        mpWepManager = GetComponent<MP_WeaponManager>();
    }

    void Start()
    {
        playerHealth = PlayerProperties.GetHealth(this.photonView.owner);
        GameRoomManager.GetInstance().UpdateHealthUI(this);
    }

    /// <summary>
    /// The arrow fades at 1.3 per second from the 3.0 set in AttackFrom, so it lasts about 2.3 s.
    /// The vignette fades at 0.3 per second from 0.5, lasting about 1.7 s, and its alpha is written
    /// into the material's _Vignette colour.
    /// </summary>
    void Update()
    {
        if (alpha > 0)
        {
            alpha -= 1.3f * Time.deltaTime;
            UpdateDirection();
        }
        if (healthAlpha > 0)
        {
            healthAlpha -= 0.3f * Time.deltaTime;
            healthColor = HealthMesh.material.GetColor("_Vignette");
            healthColor = new Color(healthColor.r, healthColor.g, healthColor.b, healthAlpha);
            HealthMesh.material.SetColor("_Vignette", healthColor);
        }
    }

    void OnGUI()
    {
        if (alpha > 0)
        {

            // update the size according to screen size to make sure that it looks good
            offset = Screen.height / 2.5f;

            // apply the alpha to the GUI
            GUI.color = new Color(ArrowColor.r, ArrowColor.g, ArrowColor.b, alpha);

            // draw the texture in a certain position with a certain rotation
            Vector2 pos = new Vector2((Screen.width / 2) - (damageIndicatorTexture.width / 2), (Screen.height / 2) - offset);
            pivotPoint = new Vector2(Screen.width / 2, Screen.height / 2);
            // Rotating the GUI around the screen centre swings the arrow, which is drawn above the
            // centre (432 px above it on a 1080-pixel-high screen), to point toward the attacker.
            GUIUtility.RotateAroundPivot(rotationOffset, pivotPoint);
            // In builds the texture is enlarged by textureSize; the editor draws it at native
            // size.
            if (Application.isEditor)
                GUI.DrawTexture(new Rect(pos.x, pos.y, damageIndicatorTexture.width, damageIndicatorTexture.height), damageIndicatorTexture);
            else
                GUI.DrawTexture(new Rect(pos.x, pos.y, damageIndicatorTexture.width + textureSize.x, damageIndicatorTexture.height + textureSize.y), damageIndicatorTexture);
        }
    }

    /// <summary>
    /// Ignored while dead, or during the spawn-protection window that RespawnPlayer sets on copies
    /// not owned here. Health lives in the owner's player property, so it is read back after the
    /// decrease to choose between death and a damage broadcast. The hit position goes only to other
    /// clients.
    /// </summary>
    public void DamageLocalRemotePlayer(Vector3 pos, int dmgAmount, string wepName, bool HeadShot)
    {
        if (isDead)
            return;
        if (Time.time < damageResetTime)
            return;
        CrosshairController.Instance.ShowHitTag();

        PlayerProperties.DecreaseHealth(this.photonView.owner, dmgAmount);
        int health = PlayerProperties.GetHealth(this.photonView.owner);
        playerHealth = health;
        if (health <= 0)
        {
            if (isDead)
            {
                return;
            }
            ProcessPlayerDeath(wepName, HeadShot);
        }
        else
        {
            photonView.RPC("DamageClientPlayer", PhotonTargets.Others, pos);
        }
    }

    [PunRPC]
    void DamageClientPlayer(Vector3 hitPos)
    {
        if (isDead)
            return;
        playerHealth = PlayerProperties.GetHealth(this.photonView.owner);
        if (photonView.isMine)
        {
            AttackFrom(hitPos);
            GameRoomManager.GetInstance().UpdateHealthUI();
        }
    }

    void InitializePlayerHealth()
    {
        // Health is reset to 200 through the room manager and then read back from the player
        // property.
        GameRoomManager.GetInstance().setPlayerHealth(200,this.photonView);
        playerHealth = PlayerProperties.GetHealth(this.photonView.owner);
        GameRoomManager.GetInstance().UpdateHealthUI();
    }

    /// <summary>
    /// The local player's ID is recorded as the killer. KillPlayer runs here directly and on all
    /// other clients by RPC, so each client handles the death once.
    /// </summary>
    void ProcessPlayerDeath(string weaponName, bool HeadShot)
    {
        if (isDead)
            return;
        int ID = PhotonNetwork.player.ID;
        KillPlayer(ID, weaponName , HeadShot);
        photonView.RPC("KillPlayer", PhotonTargets.Others, ID , weaponName, HeadShot);
    }
    /// <summary>
    /// Called directly by KillPlayer, not as an RPC, and only on the master client. Scoring goes to
    /// the team or the free-for-all handler depending on the game mode.
    /// </summary>
    [PunRPC]
    void ProccesDeathMasterClient(PhotonPlayer _killer ,bool HeadShot, Team killerTeam)
    {
        if (MP_GameManager.GetInstance().gameMode == GameMode.TDM)
        {
            MP_GameManager.GetInstance().TDM_ProcessDeath(_killer, killerTeam, this.photonView.owner, HeadShot);
        }
        else
        {
            MP_GameManager.GetInstance().FFA_ProcessDeath(_killer, this.photonView.owner, HeadShot);
        }
    }
    [PunRPC]
    void ProccesDeathScore(bool HeadShot)
    {
        if (HeadShot)
            MP_GamePlayer.GetInstance().UpdateGameStats(1,1);
        MP_GamePlayer.GetInstance().UpdateGameStats(0,1);

        int amount = HeadShot ? 125 : 100;
        GameRoomManager.GetInstance().showKillUI(amount,HeadShot);
        MP_GamePlayer.GetInstance().upGameXP(amount / 4);
    }
    [PunRPC]
    void KillPlayer(int killer_ID, string Killerweapon , bool HeadShot)
    {
        if (isDead)
            return;
         
            // On the owner, this closes open UI, stops movement, switches to the death camera and
            // records the death stat. It also remembers the killer for the death cam, sends the
            // score to the killer and raises the kill-feed event.
            if (this.photonView.isMine)
            {
                playerHealth = PlayerProperties.GetHealth(this.photonView.owner);
                GameRoomManager.GetInstance().gm_Helper.closeFriendRequest();
                GameRoomManager.GetInstance().gm_Helper.CloseScoreboard();
                GameRoomManager.GetInstance().UpdateHealthUI();
                mpController.Die();
                camController.PlayerDeath();
                charSystem.Dead();
                CrosshairController.Instance.showSniperScope(false);
                MP_GamePlayer.GetInstance().UpdateGameStats(2, 1);
                killer = MP_GameManager.GetInstance().allPlayerGO[killer_ID];
                Invoke("ClienPlayerDead", 2);
                killerUserName = PhotonHelper.GetPlayer(killer_ID).name;
                killerWeapon = Killerweapon;

                PhotonPlayer killerPlayer = PhotonHelper.GetPlayer(killer_ID);
                photonView.RPC("ProccesDeathScore", killerPlayer , HeadShot);
                killerLevel = PlayerProperties.GetPlayerLevel(killerPlayer);
                MP_EventHandler.KillEvent(killerPlayer.name, this.photonView.owner.name, "  Killed [ " + Killerweapon + " ]  " , PlayerProperties.GetPlayerTeam(killerPlayer).ToString() , 10);
            }
            else
            {
                mpAnimator.Die();
            }
        if (PhotonNetwork.isMasterClient)
        {
            PhotonPlayer _killer = PhotonHelper.GetPlayer(killer_ID);
            Team _killerTeam = PlayerProperties.GetPlayerTeam(_killer);
            ProccesDeathMasterClient(_killer, HeadShot, _killerTeam);
        }
        
            isDead = true;
    }

    /// <summary>
    /// Runs 2 s after death on the owner. Unless the game is over, it aims the death camera at the
    /// killer and schedules Respawn 5 s later, 7 s after the kill.
    /// </summary>
    void ClienPlayerDead()
    {
        if (MP_GameManager.GetInstance().gameOver)
            return;
      
        Invoke("Respawn", 5);
        camController.SetTarget(killer.transform);
        camController.EnableDeathCam(true);
        GameRoomManager.GetInstance().playerDead(killerUserName, killerWeapon, killerLevel);
        CrosshairController.Instance.showSniperScope(false);
        CrosshairController.Instance.ShowCrosshair(false);
    }

    /// <summary>
    /// Only the owner reaches this. The spawn point is picked for the local player's team and sent
    /// to every client, including this one.
    /// </summary>
    void Respawn()
    {
        if (MP_GameManager.GetInstance().gameOver)
            return;
        
        photonView.RPC("RespawnPlayer", PhotonTargets.All, MP_SpawnPos.instance.GetSpawn(GameRoomManager.GetInstance().playerTeam));
    }

    [PunRPC]
    public void RespawnPlayer(Vector3 spawnPos)
    {
        if (MP_GameManager.GetInstance().gameOver)
            return;
       
        isDead = false;
       
        mpWepManager.ResetWeapon();
        transform.position = spawnPos;
        if (this.photonView.isMine)
        {
            InitializePlayerHealth();
            mpController.Revive();
            camController.SetTarget(this.transform);
            camController.EnableDeathCam(false);
            GameRoomManager.GetInstance().revivedPlayer();
            charSystem.SelectWeapon(0);
            charSystem.EnablePlayerControl(true);
            charSystem.Revive();
            CrosshairController.Instance.ShowCrosshair(true);
        }
        else
        {
            mpAnimator.Revive();
            damageResetTime = Time.time + 3.5f;
        }
       
    }

    /// <summary>
    /// Stores the attacker position and restarts both fades. UpdateDirection then recomputes the
    /// angle each frame while the arrow is visible.
    /// </summary>
    public void AttackFrom(Vector3 pos)
    {
        attackDirection = pos;
        alpha = 3.0f;
        healthGO.SetActive(true);
        healthAlpha = 0.5f;
    }

    /// <summary>
    /// The angle is (1 - dot) * 90 between the camera's forward and the flattened direction to the
    /// attacker, and the cross product's y sets its sign. An attacker straight ahead gives 0,
    /// directly behind gives 180, and to a side gives +90 or -90. With no camera, or with the
    /// attacker at the same spot, both dot and cross are 0, giving -90.
    /// </summary>
    void UpdateDirection()
    {
        Vector3 direction = attackDirection - target.position;
        direction.y = 0;
        direction.Normalize();

        Vector3 forward = Vector3.zero;
        if (_camera != null)
        {
            forward = _camera.forward;
        }
        float dot = Vector3.Dot(forward, direction);
        if (Vector3.Cross(forward, direction).y > 0)
        {
            rotationOffset = (1f - dot) * 90;
        }
        else
        {
            rotationOffset = (1f - dot) * -90;
        }
    }

    public int getHealth()
    {
        return playerHealth;
    }
}
