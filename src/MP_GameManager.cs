/*
 * Spawns the local player, writes its team into Photon custom properties and keeps per-id maps of
 * everyone's network players. On each kill, the client that calls the ProcessDeath methods updates
 * the kill, death and score properties. It then runs the win check both locally and through an RPC
 * to everyone else. When the win check reaches maxScore, set through setMaxScore, gameOver blocks
 * further scoring and every player is disabled. The result screen comes from GameRoomManager.
 * After 2 seconds the room camera returns and the player object is destroyed, and after 5 seconds
 * the next scene loads. Losing focus or the connection sends the player back to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MP_GameManager : bl_PhotonHelper 
{
	#region Public Fields
	
	public static bool isAlive = false;

	[Header("Global")] 
	public string OnDisconnectReturn = "MainMenu";

	[HideInInspector]
    public GameObject OurPlayer;
	public GameMode gameMode;
	[Space(3)]
	[Header("References")]
	public bool gameOver = false;
	public GameObject PlayerGO;
	public Camera m_RoomCamera;
	
	/// <summary>
	/// Both maps are keyed by Photon player id and change together in addConnectedPlayer and
	/// removeConnectedPlayer.
	/// </summary>
	public Dictionary<int,GameObject> allPlayerGO = new Dictionary<int,GameObject>();//player gameObject
	public Dictionary<int,MP_NetworkPlayer> allNetworkPlayer = new Dictionary<int,MP_NetworkPlayer>();//player gameObject
	
	#endregion
	
	#region Private Fields top
	
	private List<PhotonPlayer>connectedPlayerList = new List<PhotonPlayer>();
	private bool hasSpawned = false;
	private GameRoomManager gmRoomManager;
	private static MP_GameManager Instance;
	
	#endregion
	
	#region Private Fields Buttom
	
	private int maxPlayerScore = 0;
	private int winningPlayerID = 0;

	/// <summary>
	/// Kill target for both modes; each client compares against its own copy in the win checks.
	/// </summary>
	private int maxScore=0;
	
	private Transform playerTransform;//reference to playerTransform
	private MP_CharacterSystem charSystem;//Private reference to CharacterSystem Script
	private MP_NetworkPlayer netPlayer;//reference to the network Player Script
	private MP_DamageManager dmgManager;//reference to the DamageManager Script
	private MP_WeaponManager wepManager;//reference to the WepManager Script
	private MP_MovementController moveController;//reference to the MovementController Script

	public MP_CharacterAnimator charAnimator;//reference to Animator Script

    public static int m_view = -1;
	#endregion
	
	#region Properties
	
	public List<PhotonPlayer> GetPlayerList
	{get{
		var list = new List<PhotonPlayer>();
		foreach(PhotonPlayer p in PhotonNetwork.playerList)
		{
			list.Add(p);
		}
		return list;
	}}
    #endregion

    #region PUB API

    public void setMaxScore(int amount)
	{
		maxScore = amount;
	}
	#endregion

	void Awake () 
	{
		base.Awake();

		// Turns message handling back on after LoadNewScene paused it for the scene change.
		PhotonNetwork.isMessageQueueRunning = true;
		Instance = this;
		gmRoomManager = GetComponent<GameRoomManager>();
	}


	void OnApplicationFocus(bool hasFocus)
	{
	}
	void OnApplicationPause(bool pauseState)
	{
		// Pausing disconnects; coming back loads the menu.
		if (pauseState)
		{
			PhotonNetwork.Disconnect();
			Debug.Log("Game paused!, Disconnected!");
		}
		else
		{
			m_RoomCamera.gameObject.SetActive(true);
			GameSceneManager.GetInstance().LoadGameLevel(SceneType.MP_MainMenu);
			Debug.Log("Load MP Main Menu!");
		}
	}
	/// <summary>
	/// Writes the team to this player's "Team" property, refreshes the local join list and asks the
	/// other clients to refresh theirs, then returns the same team so callers can store it.
	/// </summary>
	public Team setPlayerTeam(Team t_team)
	{
		var setTeam = new ExitGames.Client.Photon.Hashtable();
		setTeam.Add("Team",t_team.ToString());
		PhotonNetwork.player.SetCustomProperties(setTeam,null,true);
		UpdateJoinList();
		photonView.RPC("UpdateJoinList",PhotonTargets.Others);
		return t_team;
	}

	public void clearTeam()
	{
		var setTeam = new ExitGames.Client.Photon.Hashtable();
		// An empty team keeps this player out of both team counts in GameRoomManager.
		setTeam.Add("Team",string.Empty);
		PhotonNetwork.player.SetCustomProperties(setTeam,null,true);
	}
	public void SpawnPlayer(Team t_team)
	{
		OurPlayer = PhotonNetwork.Instantiate(PlayerGO.name,MP_SpawnPos.instance.GetSpawn(t_team),Quaternion.identity,0);

		// The player's own camera takes over from the room camera until SetCameraActive switches
		// back.
		m_RoomCamera.gameObject.SetActive(false);

		//get Player Info
		charSystem = OurPlayer.GetComponent<MP_CharacterSystem>();
		playerTransform = charSystem.getTransfrom();
		charAnimator = playerTransform.GetComponent<MP_CharacterAnimator>();
		wepManager = playerTransform.GetComponent<MP_WeaponManager>();
		moveController = playerTransform.GetComponent<MP_MovementController>(); 
		netPlayer = playerTransform.GetComponent<MP_NetworkPlayer>();
		dmgManager = playerTransform.GetComponent<MP_DamageManager>(); 
		// Passes the transform on so the room manager's HUD and reload calls can reach this
		// player's components.
		gmRoomManager.updatePlayerInfo(playerTransform);
		hasSpawned = true;
	}


	#region Player Control

	public void  addConnectedPlayer(MP_NetworkPlayer netP,int id)
	{
		// Dictionary.Add throws if the id is already present, so each id must be registered once.
		allNetworkPlayer.Add(id,netP);
		allPlayerGO.Add(id,netP.gameObject);
	}
	public void  removeConnectedPlayer(int id)
	{
		allPlayerGO.Remove(id);
		allNetworkPlayer.Remove(id);
	}

	[PunRPC]
	public void UpdateJoinList()
	{
		gmRoomManager.DisplayJoinPlayerList(gmRoomManager.mode == GameMode.TDM);
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer player)
	{base.OnPhotonPlayerConnected(player);
	}
	public override void OnReceivedRoomListUpdate()
	{base.OnReceivedRoomListUpdate();
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{base.OnPhotonPlayerDisconnected(player);
		removeConnectedPlayer(player.ID);
	}
	void  OnConnectionFail(DisconnectCause cause)
	{
		QuitGame();
	}
	#endregion

	#region Win Control TDM

	/// <summary>
	/// A headshot is worth 125 points and any other kill 100. "Team1Score" belongs to Delta and
	/// "Team2Score" to Recon. For example, Delta at 4 and Recon at 6 with a Delta kill gives 5
	/// against 6, and "WinningTeam" stays Recon. A tie leaves "WinningTeam" unchanged.
	/// </summary>
	public void TDM_ProcessDeath(PhotonPlayer Killer,Team killerTeam,PhotonPlayer deadPlayer,bool HeadShot)
	{
		
		if(gameOver)return;

		var killerTeamScore = 0;

		PlayerProperties.PostKill(Killer,1);
		PlayerProperties.PostDeaths(deadPlayer,1);
		var score = HeadShot ? 125:100;
		PlayerProperties.PostScore(Killer,score);

		int t1Score = 0;
		int t2Score = 0;

		if(killerTeam == Team.Delta)
		{
			killerTeamScore = (int)PhotonNetwork.room.customProperties["Team1Score"];
			killerTeamScore ++;
			t1Score = killerTeamScore;
			t2Score = (int)PhotonNetwork.room.customProperties["Team2Score"];
			var teamScore = new ExitGames.Client.Photon.Hashtable();
			teamScore.Add("Team1Score",killerTeamScore);
			PhotonNetwork.room.SetCustomProperties(teamScore);
			
		}
		else if(killerTeam == Team.Recon)
		{
			killerTeamScore = (int)PhotonNetwork.room.customProperties["Team2Score"];
			killerTeamScore ++;
			t2Score = killerTeamScore;
			t1Score = (int)PhotonNetwork.room.customProperties["Team1Score"];
			var teamScore = new ExitGames.Client.Photon.Hashtable();
			teamScore.Add("Team2Score",killerTeamScore);
			PhotonNetwork.room.SetCustomProperties(teamScore);
		}
		

		if(t1Score > t2Score)
		{
			var winningTeam = new ExitGames.Client.Photon.Hashtable();
			winningTeam.Add("WinningTeam",Team.Delta.ToString());
			PhotonNetwork.room.SetCustomProperties(winningTeam);
		}
		else if(t2Score > t1Score)
		{
			var winningTeam = new ExitGames.Client.Photon.Hashtable();
			winningTeam.Add("WinningTeam",Team.Recon.ToString());
			PhotonNetwork.room.SetCustomProperties(winningTeam);
		}

		// An RPC to Others skips the sender, so the sender runs the same check directly.
		photonView.RPC("CheckForWin",PhotonTargets.Others,killerTeamScore,(int)killerTeam);
		CheckForWin(killerTeamScore,(int)killerTeam);

	}

	[PunRPC]
	void  CheckForWin(int playerScore,int teamID)
	{
		Team scoringTeam = (Team)teamID;

		// For example, with maxScore 20 the 20th kill of a team ends the match for every client.
		if(playerScore >= maxScore)
		{
			gameOver = true;

			var networkPlayers = allNetworkPlayer.Values.ToList();
			for (int i = 0; i < networkPlayers.Count; i++)
			{
				networkPlayers[i].disbalePlayer();
			}

			if (moveController != null)
				moveController.DisablePlayer();
			if(PlayerProperties.GetPlayerTeam(PhotonNetwork.player) == scoringTeam)
			{
				gmRoomManager.GameOver(true);
			}
			else
			gmRoomManager.GameOver(false);
			
			// Only the master resets the room scores and picks the next scene, which keeps those
			// changes to one writer.
			if(PhotonNetwork.isMasterClient)
			{
				MP_SettingProperties.ResetRoomScore();
				if(PlayerProperties.GetNextSceneName(PhotonNetwork.room) == string.Empty)
				{
					MP_SettingProperties.instance.SetUpNextScene();
				}
			}
			Invoke("SetCameraActive",2);
			Invoke("LoadNewScene",5);
		}
	}
	private void  SetCameraActive()
	{
		m_RoomCamera.gameObject.SetActive(true);
		clearTeam();
		PhotonNetwork.Destroy(OurPlayer);
	}
	private void LoadNewScene()
	{
		// Stops incoming messages while the level loads; Awake in the next scene starts them
		// again.
		PhotonNetwork.isMessageQueueRunning = false;
		GameSceneManager.GetInstance().LoadGameLevel(PlayerProperties.GetNextSceneName(PhotonNetwork.room));
	}

	#endregion

	#region Win Control FFA

	public void FFA_ProcessDeath(PhotonPlayer Killer,PhotonPlayer deadPlayer,bool HeadShot)
	{
		if(gameOver)return;

		PlayerProperties.PostKill(Killer,1);
		PlayerProperties.PostDeaths(deadPlayer,1);
		var score = HeadShot ? 125:100;
		PlayerProperties.PostScore(Killer,score);

		// The room's top kill count is the mark to beat; only a kill that goes past it updates the
		// leader and runs the win check.
		maxPlayerScore = PlayerProperties.GetTopPlayerScore(PhotonNetwork.room);
		
		if(PlayerProperties.GetKills(Killer) > maxPlayerScore)
		{
			maxPlayerScore = PlayerProperties.GetKills(Killer);
			winningPlayerID = Killer.ID;

			var winningPlayer = new ExitGames.Client.Photon.Hashtable();
			winningPlayer.Add("topPlayerScore",maxPlayerScore);
			winningPlayer.Add("topPlayer",Killer.name);

			PhotonNetwork.room.SetCustomProperties(winningPlayer);

			photonView.RPC("FFA_CheckForWin",PhotonTargets.Others,maxPlayerScore,Killer.ID);
			FFA_CheckForWin(maxPlayerScore,Killer.ID);
		}
	}


	[PunRPC]
	void  FFA_CheckForWin( int score,int playerID)
	{
		// The winner is looked up only for the log line, and a winner who has left gives null.
		PhotonPlayer winningPlayer = null;
		if(score >= maxScore)
		{
			gameOver = true;
			connectedPlayerList = GetPlayerList;
			winningPlayer = connectedPlayerList.Find(p => p.ID == playerID);
			var networkPlayers = allNetworkPlayer.Values.ToList();
			for (int i = 0; i < networkPlayers.Count; i++)
			{
				networkPlayers[i].disbalePlayer();

			}
			if (moveController != null)
				moveController.DisablePlayer();
			if(playerID == PhotonNetwork.player.ID)
			{
				gmRoomManager.GameOver(true);
			}
			else
				gmRoomManager.GameOver(false);
			Invoke("SetCameraActive",2);
			Invoke("LoadNewScene",5);
			if (winningPlayer != null)
				Debug.Log(winningPlayer.name + "WON!!");
		}
	}

	#endregion

	#region API
	
	public void  QuitGame()
	{
		PhotonNetwork.Disconnect();
		m_RoomCamera.gameObject.SetActive(true);
		GameSceneManager.GetInstance().LoadGameLevel(SceneType.MP_MainMenu);
	}
	#endregion

	
	public static MP_GameManager GetInstance(){return Instance;}
}
