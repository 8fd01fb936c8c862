/*
 * Runs the in-match room flow for the local player: choosing a team, showing the join screen,
 * spawning, scoreboards, friend requests, chat and the HUD and result screens. The master client
 * balances teams itself. Other clients ask the master through the JoinTeam RPC, which answers with
 * setTeam. Team membership is read back from each player's "Team" custom property, so the counts
 * and lists follow whatever MP_GameManager.setPlayerTeam wrote. Photon callbacks refresh whichever
 * screen is open, tracked through scoreBoardOpen and initScreenOpen, and updatePlayerInfo must run
 * after spawning before the health, ammo and reload calls can reach the player's components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameRoomManager :bl_PhotonHelper
{
	#region Public Fields
	public GameRoomHelper gm_Helper;
	public MP_GameManager GM;
	public GameMode mode;
	public bool scoreBoardOpen = false;
	public bool initScreenOpen = false;
	public Team playerTeam;
	/// <summary>
	/// Pending friend requests keyed by the sender's PlayFab id; AddMe fills it and AddedPlayer or
	/// DeclinedPlayer empties it.
	/// </summary>
	public Dictionary <string,PhotonPlayer>friendRequest = new Dictionary<string,PhotonPlayer>();

	#endregion

	#region Propeties

	public List<PhotonPlayer>GetPlayerList
	{get{
		var list = new List<PhotonPlayer>();
		foreach(PhotonPlayer p in PhotonNetwork.playerList)
		{
			list.Add(p);
		}
		return list;
		}}
	public int GetPlayerInDeltaCount
	{
			get{
			var count = 0;
			foreach(PhotonPlayer p in PhotonNetwork.playerList)
			{
			// Players whose "Team" property is missing or cleared to an empty string are not
			// counted in either team.
			if ((string)p.customProperties["Team"] == Team.Delta.ToString())
				{
				count++;
				}
			}
			return count;
			}
	}
	public int GetPlayerInReconCount
	{
			get{
			var count = 0;
			foreach(PhotonPlayer p in PhotonNetwork.playerList)
			{
			if ((string)p.customProperties["Team"] == Team.Recon.ToString())
				{
				count++;
				}
			}
			return count;
			}
	}
	#endregion

	#region Private Fields

	//Check if is ready to spawn if not, can't spawn
	private bool hasJoinedTeam = false;
	/// <summary>
	/// Spawning is gated by hasJoinedTeam and MP_SettingProperties.canSpawn instead.
	/// </summary>
	private bool CanSpawn = false;
	/// <summary>
	/// Target of AddPlayer, chosen by showAddScreen; stays null when no player in the room has the
	/// given name.
	/// </summary>
	private PhotonPlayer playerToAdd_photon;
	private string playerToAdd_ID = string.Empty;
	private string playerToAdd_userName = string.Empty;

	private Transform playerTransform;//reference to playerTransform
	private MP_CharacterSystem charSystem;//Private reference to CharacterSystem Script
	private MP_NetworkPlayer netPlayer;//reference to the network Player Script
	private MP_DamageManager dmgManager;//reference to the DamageManager Script
	private MP_WeaponManager wepManager;//reference to the WepManager Script
	private MP_MovementController moveController;//reference to the MovementController Script
	private MP_CharacterAnimator charAnimator;//reference to Animator Script
	private MP_SettingProperties settingProperty;

	private static GameRoomManager instance;
	#endregion

	void Awake()
	{
		instance = this;
		settingProperty = GetComponent<MP_SettingProperties>();
		QualitySettings.vSyncCount = 2;
		gm_Helper.showTutorial(true);
	}

	#region Join Team controllers
	void Start () 
	{
		// The master decides its own team at once, while any other client must ask the master and
		// wait for the setTeam reply.
		if(PhotonNetwork.isMasterClient)
		{
			autoJoinTeam();
		}
		else
		{
			autoJoin();
		}

		ShowJoinScreen();
	}

			
	void UpdateJoinScreen()
	{

		if(mode == GameMode.TDM)
		{DisplayJoinPlayerList(true);}
		else{DisplayJoinPlayerList(false);}

	}

	void ShowJoinScreen()
	{
		if(mode == GameMode.TDM)
		{
		DisplayJoinPlayerList(true);
		gm_Helper.ChangeWindow(GameMenuType.JoinFaction_TDM);//ugly
		}
		else
		{
		DisplayJoinPlayerList(false);
		gm_Helper.ChangeWindow(GameMenuType.JoinFaction_Other);
		}
		initScreenOpen = true;
	}
	/// <summary>
	/// Does nothing visible until a team is set and spawning is allowed; on the master a refused
	/// call also re-runs team selection, so a second call can then succeed.
	/// </summary>
	public void SpawnPlayer()
	{
		if(!MP_SettingProperties.instance.canSpawn || !hasJoinedTeam)
		{
			if(PhotonNetwork.isMasterClient)
			{
				autoJoinTeam();
			}
			return;
		}

		gm_Helper.ChangeWindow(GameMenuType.GamePlay);
		GM.SpawnPlayer(playerTeam);
		// Announces the join in every client's kill feed.
		photonView.RPC("AddNewKillFeed",PhotonTargets.All,PhotonNetwork.player.name," match "," [ Joined ] ",playerTeam.ToString(),10);
		initScreenOpen = false;

	}
			
	/// <summary>
	/// Puts the player on the smaller team in TDM; for example Delta 3 and Recon 2 gives Recon. On
	/// a tie, Random.Range(0,2) returns 0 or 1 with equal odds. FFA always gives Free and Coop
	/// gives All.
	/// </summary>
	void autoJoinTeam()
	{
		var deltaTeamCount = GetPlayerInDeltaCount;
		var reconTeamCount = GetPlayerInReconCount;
		
		if(mode == GameMode.TDM)
		{
			if(deltaTeamCount > reconTeamCount)
			{playerTeam = GM.setPlayerTeam(Team.Recon);}
			else if(deltaTeamCount < reconTeamCount)
			{playerTeam = GM.setPlayerTeam(Team.Delta);}
			else if(deltaTeamCount == reconTeamCount)
			{
				var teamPick = Random.Range(0,2);
				if(teamPick == 0)
				{playerTeam = GM.setPlayerTeam(Team.Delta);}
				else
				{playerTeam = GM.setPlayerTeam(Team.Recon);}
			}
		}
		else if (mode == GameMode.FFA)
		{
			playerTeam = GM.setPlayerTeam(Team.Free);
		}
		else if(mode == GameMode.Coop)
		{
			playerTeam = GM.setPlayerTeam(Team.All);
		}
		hasJoinedTeam = true;
	}
	/// <summary>
	/// Repeats every 10 seconds until the master's setTeam reply cancels it, so a lost request is
	/// retried. If this client becomes master meanwhile, it picks its own team and stops.
	/// </summary>
	void autoJoin()
	{
		if(PhotonNetwork.isMasterClient)
		{
			autoJoinTeam();return;
		}
		photonView.RPC("JoinTeam",PhotonTargets.MasterClient,PhotonNetwork.player.ID);
		Invoke("autoJoin",10.0f);
	}

	[PunRPC]
	void setTeam(Team _playerTeam)
	{
		playerTeam = GM.setPlayerTeam(_playerTeam);
		hasJoinedTeam = true;
		CancelInvoke("autoJoin");
	}
	[PunRPC]
	void JoinTeam(int playerID)
	{
		var player = PhotonHelper.GetPlayer(playerID); 
		var deltaTeamCount = GetPlayerInDeltaCount ;
		var reconTeamCount = GetPlayerInReconCount ;

		if(mode == GameMode.TDM)
		{
			if(deltaTeamCount > reconTeamCount)
			{photonView.RPC("setTeam",player,Team.Recon);}
			else if(deltaTeamCount < reconTeamCount)
			{photonView.RPC("setTeam",player,Team.Delta);}
			else if(deltaTeamCount == reconTeamCount)
			{
				var teamPick = Random.Range(0,2);
				if(teamPick == 0)
				{photonView.RPC("setTeam",player,Team.Delta);}
				else
				{photonView.RPC("setTeam",player,Team.Recon);}
			}
		}
		else if (mode == GameMode.FFA)
		{	photonView.RPC("setTeam",player,Team.Free);
		}
		else if(mode == GameMode.Coop)
		{
			photonView.RPC("setTeam",player,Team.All);
		}
	}


			

	/// <summary>
	/// The TDM view and the other view are filled by different helper methods; an empty player list
	/// leaves the screen unchanged.
	/// </summary>
	public void DisplayJoinPlayerList(bool tdm)
	{
		
		var list = new List<PhotonPlayer>();
		list.AddRange(PhotonNetwork.playerList);
		
		if(list.Count < 1)
		return;
		
		if (tdm)
		{
			gm_Helper.DisplayJoinPlayerList(list);
		}
		else
		{	
			gm_Helper.DisplayJoinList(list);
		}
	}
	#endregion

	#region UI / WEAPON / Animation CONTROL

	/// <summary>
	/// Caches the spawned player's components; charSystem comes from the parent of the given
	/// transform, and the rest come from the transform itself.
	/// </summary>
	public void updatePlayerInfo(Transform _playerTransfrom)
	{
		playerTransform = _playerTransfrom;
		charSystem = playerTransform.parent.GetComponent<MP_CharacterSystem>();
		charAnimator =  playerTransform.GetComponent<MP_CharacterAnimator>();
		wepManager = playerTransform.GetComponent<MP_WeaponManager>();
		moveController = playerTransform.GetComponent<MP_MovementController>(); 
		netPlayer = playerTransform.GetComponent<MP_NetworkPlayer>();
		dmgManager = playerTransform.GetComponent<MP_DamageManager>(); 
	}

	/// <summary>
	/// Comparer for List.Sort that orders players by kills, highest first. For example, 5 and 8
	/// kills return 8 - 5 = 3, so the player with 8 kills comes first.
	/// </summary>
	static int GetSortPlayerByKills(PhotonPlayer player1,PhotonPlayer player2)
	{
		if(player1.customProperties["Kills"] != null && player2.customProperties["Kills"] != null)
		{
			return (int)player2.customProperties["Kills"] - (int)player1.customProperties["Kills"];
		}
		else
		{
			// A player without kills yet counts as 0, so the order stays consistent.
			return PlayerProperties.GetKills(player2) - PlayerProperties.GetKills(player1);
		}
	}
	public void CloseScoreBoard()
	{
		scoreBoardOpen = false;
	}
	/// <summary>
	/// Freezes player control while the board is shown; CloseScoreBoard only clears the flag and
	/// does not give control back.
	/// </summary>
	public void ShowScoreBoard()
	{

		EnablePlayerControl(false);
		var playerList = GetPlayerList;
		
		playerList.Sort(GetSortPlayerByKills);
		
		scoreBoardOpen = true;

		switch (mode)
		{
			//TDM
			case GameMode.TDM:
				gm_Helper.Show_TDM_Scoreboard(playerList,true);
				break;
			//FFA
			case GameMode.FFA:
				gm_Helper.Show_FFA_Scoreboard(playerList,true);
				break;
			//Coop
			case GameMode.Coop:
				break;

		}
	}
	void UpdateScoreBoard()
	{
		var playerList = GetPlayerList;

		playerList.Sort(GetSortPlayerByKills);
		
		scoreBoardOpen = true;
		
		switch (mode)
		{
			//TDM
			case GameMode.TDM:
				gm_Helper.Show_TDM_Scoreboard(playerList,true);
				break;
				//FFA
			case GameMode.FFA:
				gm_Helper.Show_FFA_Scoreboard(playerList,true);
				break;
				//Coop
			case GameMode.Coop:
				break;
				
		}
	}

	public void AddedPlayer(string playFabID)
	{
		// The id must still be pending; the Dictionary indexer throws if it was already removed.
		PhotonPlayer p = friendRequest[playFabID];
		friendRequest.Remove(playFabID);
		// Tells the requester that the request was accepted and passes this player's display name,
		// which the requester adds as a friend in AddMeBack.
		photonView.RPC("AddMeBack",p,AuthManager.AccountInfo.TitleInfo.DisplayName);
	}
	// Declining drops the request of that player (the row passes its id).
	public void DeclinedPlayer(string playFabID){
		friendRequest.Remove(playFabID);
	}
	[PunRPC]
	void AddMeBack(string playerName)
	{
		MP_GamePlayer.GetInstance().addFriend(playerName);
	}
	[PunRPC]
	void AddMe(string playerName,string playFabID,int playerPhotonID)
	{
		// A repeated request from the same id replaces the first instead of throwing.
		friendRequest[playFabID] = PhotonPlayer.Find(playerPhotonID);
		gm_Helper.showMsgButton();
	}
	/// <summary>
	/// Sends this player's name, PlayFab id and Photon id to the player picked in showAddScreen,
	/// then returns to the scoreboard of the current mode.
	/// </summary>
	public void AddPlayer()
	{
		
		photonView.RPC("AddMe",playerToAdd_photon,AuthManager.AccountInfo.TitleInfo.DisplayName,AuthManager.AccountInfo.PlayFabId,PhotonNetwork.player.ID);
	
		switch (mode)
		{
			case GameMode.TDM:
				gm_Helper.ChangeGameplayWindow(GamePlayMenuType.TDM_ScoreBoard);
				break;
				
			case GameMode.FFA:
				gm_Helper.ChangeGameplayWindow(GamePlayMenuType.FFA_ScoreBoard);
				break;
		}
	}
	/// <summary>
	/// Finds the Photon player by name and keeps the first match; the id and user name are stored
	/// as given.
	/// </summary>
	public void showAddScreen(string playerName,string playerID)
	{
		var playerList = GetPlayerList;
		playerToAdd_ID = playerID;
		playerToAdd_userName = playerName;
		playerToAdd_photon = null;

		for (int i = 0; i < playerList.Count; i++)
		{
			
			if (playerList[i].name == playerName)
			{
				playerToAdd_photon = playerList[i];
				break;
			}
			
		}

		gm_Helper.ShowPlayerScreen(playerName);
	}
	public void showKillUI(int _killScore,bool _headshot)
	{
		gm_Helper.showKillUI(_killScore,_headshot);
	}
	#region CHAT

	public void SendChat()
	{
		
		// Empty messages are dropped, and the field keeps focus.
		if (gm_Helper.inputField.text == string.Empty) return;
		
		gm_Helper.inputField.DeactivateInputField();
		
		MP_EventHandler.ChatEvent(PhotonNetwork.player.name,gm_Helper.inputField.text,playerTeam.ToString());
		gm_Helper.inputField.text = string.Empty;
	}

	#endregion
	public void  EnablePlayerControl(bool val)
	{
		// Nothing to enable before the player has spawned.
		if (charSystem != null)
			charSystem.EnablePlayerControl(val);
	}

	public void  UpdateHealthUI(MP_DamageManager dmgM)
	{
		gm_Helper.updateHealth(dmgM.getHealth());
	}

	/// <summary>
	/// These parameterless overloads use the components cached by updatePlayerInfo, so they need a
	/// spawned player.
	/// </summary>
	public void  UpdateHealthUI()
	{
		
		gm_Helper.updateHealth(dmgManager.getHealth());
		
	}

	public void  UpdateCurrentWeapon(MP_WeaponManager _wpManger)
	{
		gm_Helper.updateAmmoCount(_wpManger.getAmmo(),_wpManger.getMaxAmmo());
	}

	public void  UpdateCurrentWeapon()
	{
		
		gm_Helper.updateAmmoCount(wepManager.getAmmo(),wepManager.getMaxAmmo());
		
	}

	public void  UpdateCurrentWeaponAmmo()
	{
		
		gm_Helper.updateCurrentAmmo(wepManager.getAmmo());
		
	}


	public void playerDead(string playerName,string playerWweapon,int playerLevel)
	{
		gm_Helper.ChangeGameplayWindow(GamePlayMenuType.KilledMenu);
		gm_Helper.killerName.text = playerName;
		gm_Helper.killerWeapon.text = playerWweapon;
		// Every three levels share one badge sprite; for example, levels 1–3 give index 0 and
		// level 4 gives (4 - 1) / 3 = 1.
		gm_Helper.killerLevelImage.sprite = gm_Helper.playerLevelSprite[(playerLevel -1) / 3];
		gm_Helper.killerLevel.text = playerLevel.ToString();
	}
	
	public void  revivedPlayer()
	{
		gm_Helper.ChangeGameplayWindow(GamePlayMenuType.GamePlay);
	}


	#endregion

	#region Result

	public void  GameOver(bool won)
	{
		
		EnablePlayerControl(false);

		var playerList = GetPlayerList;

		playerList.Sort(GetSortPlayerByKills);

		switch (mode)
		{
				
			case GameMode.TDM:
				gm_Helper.GameOver_TDM(playerList,won);
				break;
				
			case GameMode.FFA:
				gm_Helper.GameOver_FFA(playerList,won);
				break;

			case GameMode.Coop:
				break;
				
		}
		
	}
	/// <summary>
	/// Stores the health as the "PlayerHP" custom property of the view's owner, so every client
	/// sees it.
	/// </summary>
	public void setPlayerHealth(int _amount,PhotonView _view)
	{
		var healthProp = new ExitGames.Client.Photon.Hashtable();
		healthProp.Add("PlayerHP", _amount);
		_view.owner.SetCustomProperties(healthProp);
	}
	#endregion
	#region PUBLIC API

	public void ReloadCurrentWeapon()
	{
		wepManager.ReloadWeapon();
	}
	public void  gotoPause()
	{
		EnablePlayerControl(false);
		gm_Helper.ChangeGameplayWindow(GamePlayMenuType.PauseMenu);
	}

	public void  closePause()
	{
		EnablePlayerControl(true);
		gm_Helper.ChangeGameplayWindow(GamePlayMenuType.GamePlay);
	}
	public void gotoChat()
	{
		gm_Helper.inputField.ActivateInputField();
	}

	#endregion

	#region CallBacks

	/// <summary>
	/// Room and player property changes both refresh the open screens and then the room settings.
	/// </summary>
	void  OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
	{
		if (scoreBoardOpen)
			UpdateScoreBoard();
		settingProperty.UpdateProperties();
	}
	
	void  OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
	{
		
		if (scoreBoardOpen)
			UpdateScoreBoard();

		if (initScreenOpen)
			UpdateJoinScreen();

		settingProperty.UpdateProperties();
		
	}
	
	/// <summary>
	/// Only the master posts the "has left" notice, so it is shown once instead of once per client.
	/// </summary>
	void  OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{

		if (initScreenOpen)
			UpdateJoinScreen();

		if (scoreBoardOpen)
			UpdateScoreBoard();
		if(PhotonNetwork.isMasterClient)
		{
		MP_EventHandler.KillEvent(otherPlayer.name," match "," has left ",PlayerProperties.GetPlayerTeam(otherPlayer).ToString(),10);
		}
	}

	/// <summary>
	/// A new master fills in the next scene if none is set yet, so the match can still move on at
	/// game over.
	/// </summary>
	void  OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if(PlayerProperties.GetNextSceneName(PhotonNetwork.room) == string.Empty)
		{
			settingProperty.SetUpNextScene();
		}
	}
	#endregion

	public static GameRoomManager GetInstance()
	{return instance;}
}
