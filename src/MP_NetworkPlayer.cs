/*
 * Sets up one networked player and keeps its remote copies in step with the owner. On the owner's
 * instance, Awake turns on the camera, tells every known network player which team it is on, and
 * publishes the character, weapons and selected attachment types as Photon custom properties.
 * Other instances turn off movement control and the camera in Start and set up proxy hitboxes and
 * the proxy character. OnPhotonSerializeView writes or reads the transform through Photon's
 * position and rotation controls, then input velocity, vertical look angle and running state; each
 * proxy Update smooths these into the animator. Health, kills and deaths are read from the owner's
 * player properties every frame on all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon;

[System.Serializable]
public class NetworkMovementInfo
{
	public double interpolationBackTime = 0.2;
	/// <summary>
	/// Snapshot received from the owner; DeserializeValues fills only timestamp, vel, vAngle and
	/// running.
	/// </summary>
	public struct State
	{
		public double timestamp;
		public Vector3 pos;
		public Vector3 vel;
		public float vAngle;
        public Quaternion rot;
        public bool running;
	}
}

public class MP_NetworkPlayer : Photon.MonoBehaviour 
{
	public NetworkMovementInfo networkMovementInfo;
	public Team myTeam;
	[HideInInspector]
	public string RemoteTeam;
	bool isTeamMate;
	public float health;
	public int Kills;
	public int Death;
	public int TeamScore;
	/// <summary>
	/// Holds only the newest snapshot, and each receive overwrites it.
	/// </summary>
	private NetworkMovementInfo.State proxyStates = new NetworkMovementInfo.State();
	private PhotonTransformViewPositionControl m_PositionControl;
    private PhotonTransformViewRotationControl m_RotationControl;

    [SerializeField]
    private PhotonTransformViewPositionModel m_PositionModel = new PhotonTransformViewPositionModel();
    [SerializeField]
    private PhotonTransformViewRotationModel m_RotationModel = new PhotonTransformViewRotationModel();


	private MP_MovementController mpController;
	private MP_CharacterSystem charSystem;
	private MP_CharacterAnimator mpAnimator;
		
	private CameraManager camController;
	private MP_DamageManager _dmgManager;
	private MP_DrawName drawName;
	private Transform _trans;
	private float vLookAngle;
	private Vector3 velocity;
	private bool disablePlayer=false;
	private bool isDead=false;

	void Awake ()
	{
		// Unreliable sync sends regular updates without guaranteed delivery, so a lost update is
		// simply replaced by the next one.
		photonView.synchronization = ViewSynchronization.Unreliable;
		mpController = GetComponent<MP_MovementController>();
		mpAnimator = GetComponent<MP_CharacterAnimator>();
		camController = mpController.cam.GetComponent<CameraManager>();
		_trans = transform;
		// The player object must sit under a parent that has an MP_CharacterSystem.
		charSystem=_trans.parent.GetComponent<MP_CharacterSystem>();
		_dmgManager=GetComponent<MP_DamageManager>();
		drawName = GetComponent<MP_DrawName>();
		myTeam = PlayerProperties.GetPlayerTeam(photonView.owner);
		if(photonView.isMine) 
		{
			OwnerSetup();
			OwnerCharacterSetup();
		
		}
		m_PositionControl = new PhotonTransformViewPositionControl(m_PositionModel);
        m_RotationControl = new PhotonTransformViewRotationControl(m_RotationModel);

		mpAnimator.SetOwnerShip(photonView.isMine);
	}

	void Start ()
	{
		if(!photonView.isMine)
		ProxySetup();
		
	}

	// Update is called once per frame
	void Update ()
	{
		if(!photonView.isMine) 
		{
			SyncValues();
			UpdatePosition();
			UpdateRotation();
			
			UpdateProxxyAnimator();
		}
		health = PlayerProperties.GetHealth(photonView.owner);

		Kills = PlayerProperties.GetKills(photonView.owner);
		Death = PlayerProperties.GetDeaths(photonView.owner);
	}
	public void setTeamMate(Team _clientTeam)
	{
		isTeamMate = getTeamStatus(_clientTeam);
		drawName.SetName(photonView.owner.name,photonView.isMine,isTeamMate);
		if(!photonView.isMine) charSystem.InitProxyHitBox(isTeamMate);
	}

	void OwnerSetup()
	{
		camController.gameObject.SetActive(true);
		// Reaches only the players registered in the game manager when this owner wakes.
		List<MP_NetworkPlayer> netPlayers = MP_GameManager.GetInstance().allNetworkPlayer.Values.ToList();
		for(int i=0;i<netPlayers.Count;i++)
		{
			netPlayers[i].setTeamMate(myTeam);
		}
	}
	void ProxySetup()
	{
		mpController.isEnabled = false;
		camController.gameObject.SetActive(false);
		isTeamMate =  getTeamStatus();
		drawName.SetName(photonView.owner.name,photonView.isMine,isTeamMate);
		charSystem.InitProxyHitBox(isTeamMate);
		ProxyCharacterSetup(isTeamMate);
	}

	/// <summary>
	/// TDM compares teams, FFA makes nobody a teammate, and Coop and any other mode make everyone
	/// one.
	/// </summary>
	bool getTeamStatus(Team _team)
	{
		switch(MP_GameManager.GetInstance().gameMode)
		{
			case GameMode.TDM:
				return (myTeam == _team);
			case GameMode.FFA:
				return false;
			case GameMode.Coop:
				return true;
		}
		return true;
	}
	/// <summary>
	/// Compares this player's team with the local player's team.
	/// </summary>
	bool getTeamStatus()
	{
		switch(MP_GameManager.GetInstance().gameMode)
		{
		case GameMode.TDM:
			return (myTeam == PlayerProperties.GetPlayerTeam(PhotonNetwork.player));
		case GameMode.FFA:
			return false;
		case GameMode.Coop:
			return true;
		}
		return true;
	}

	int[] getAttachmentInt(string weaponName)
	{
		List<MP_WeaponAttachmentInfo> attInfo = MP_WeaponInfoManager.GetInstance().getAttachmentInfo(weaponName);
		List<int> selectedTypes = new List<int>();
		for(int i=0;i<attInfo.Count;i++)
		{
			if(attInfo[i].selected)
			{
				// Attachment types are sent as ints so they fit the custom-property hashtable.
				selectedTypes.Add((int)attInfo[i].attachmentType);
			}
		}
		return selectedTypes.ToArray();
	}

	void OwnerCharacterSetup()
	{
		string[] weapons = new string[2];
		weapons[0] = MP_WeaponInfoManager.GetInstance().selectedWeapon.primaryWeapon;
		weapons[1] = MP_WeaponInfoManager.GetInstance().selectedWeapon.secondaryWeapon;
		int[] wep1_att = getAttachmentInt(weapons[0]);
		int[] wep2_att = getAttachmentInt(weapons[1]);
		ExitGames.Client.Photon.Hashtable character = new ExitGames.Client.Photon.Hashtable()
		{
			{"charName",MP_CharacterManager.GetInstance().selectedCharacter.characterName},
			{"weapon",weapons},
			{"weapon_01",wep1_att},
			{"weapon_02",wep2_att}
		};
		photonView.owner.SetCustomProperties(character, null, false);
		// The owner builds its character locally right away; proxies use setProxyCharacter
		// instead.
		charSystem.SetCharacter(MP_CharacterManager.GetInstance().selectedCharacter.characterName,weapons);
	}
    void ProxyCharacterSetup(bool teamMate)
    {
		charSystem.setProxyCharacter(teamMate);
    }

	public void disbalePlayer()
	{
		if(photonView.isMine)mpController.DisablePlayer();
		// Once set, serialization, smoothing, animator updates and transform updates all stop for
		// this player.
		disablePlayer =true;
	}
	/// <summary>
	/// Reads must follow SerializeValues' write order: velocity, vertical angle, then running.
	/// </summary>
	private void DeserializeValues(PhotonStream stream, PhotonMessageInfo info)
	{
		NetworkMovementInfo.State newState = new NetworkMovementInfo.State();
		newState.timestamp = info.timestamp;
		newState.vel = (Vector3)stream.ReceiveNext();
		newState.vAngle = (float)stream.ReceiveNext();
		newState.running = (bool)stream.ReceiveNext();


		proxyStates = newState;

	}
	private void SerializeValues(PhotonStream stream, PhotonMessageInfo info)
	{
		if(!_trans)
		{
			return;
		}

		stream.SendNext(mpController.currVelocity());
		stream.SendNext(camController.getVerticalAngle());
		stream.SendNext(mpController.isPlayerRunning());
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if(disablePlayer) return;
		// Position and rotation go through the stream first on both sides, so the custom values
		// after them line up.
		m_PositionControl.OnPhotonSerializeView(transform.localPosition, stream, info);
        m_RotationControl.OnPhotonSerializeView(transform.localRotation, stream, info);
        if(stream.isWriting)
        {
        	 SerializeValues(stream, info);
        }
        else
        {
            DeserializeValues(stream, info);
        }
    }
	void SyncValues()
	{
        if(disablePlayer) return; 
		// Each frame closes deltaTime times 10 of the gap, about 0.17 at 60 fps, which hides the
		// uneven arrival of updates.
		velocity = Vector3.Lerp(velocity, proxyStates.vel, Time.deltaTime*10);
		vLookAngle = Mathf.Lerp(vLookAngle, proxyStates.vAngle, Time.deltaTime*10);
	}
	void UpdateProxxyAnimator()
	{
		if(disablePlayer) return;

		mpAnimator.MP_LUpdate_VLookAngle(vLookAngle);
		mpAnimator.MP_UpdatePlayerPosition(proxyStates.running, velocity);
	}

	void UpdatePosition()
    {
        if (!m_PositionModel.SynchronizeEnabled || disablePlayer) return;

        // The position control moves the proxy toward the latest received position using the
        // settings in m_PositionModel.
        transform.localPosition = m_PositionControl.UpdatePosition(transform.localPosition);
    }

    void UpdateRotation()
    {
        if (!m_RotationModel.SynchronizeEnabled || disablePlayer) return;

        transform.localRotation = m_RotationControl.GetRotation(transform.localRotation);
    }
}
