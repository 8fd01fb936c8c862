using System.Linq;
using ExitGames.Client.Photon;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The multiplayer match on the Photon stand-in: Ann (the master) and remote players in a
/// room, the map scene of MatchScene, entry points from the scene load, buttons, RPCs and hits.
/// </summary>
public class MatchTests : MatchScene
{
    // TDM puts Ann in the smaller team, the room gets mode, max score and her reset stats, and
    // SpawnPlayer puts her at the free spawn group of her team and announces her in the kill feed.
    [Fact]
    public void JoiningATeamMatchBalancesTeamsAndSpawnsAtAFreeGroup()
    {
        Join(GameMode.TDM, Team.Delta);

        Assert.Equal(Team.Recon, PlayerProperties.GetPlayerTeam(Me));
        Assert.True(Panel(GameMenuType.JoinFaction_TDM).activeSelf);
        Assert.Equal("Bob", Ui.DeltaPlayerList[0].GetComponent<Text>().text);
        Assert.Equal("Ann", Ui.ReconPlayerList[0].GetComponent<Text>().text);
        Assert.Equal(GameMode.TDM, GM.gameMode);
        Assert.Equal("50", Settings.UI.TDM_maxScore.text);
        Assert.Equal(new object[] { 0, 0, "Map2", "Map" }, new[] { "Team1Score", "Team2Score", "NextScene", "LevelName" }.Select(k => PhotonNetwork.room.customProperties[k]));
        Assert.Equal(new object[] { 0, 0, 0, 200, "PF-Ann" }, new[] { "Kills", "Deaths", "Score", "PlayerHP", "PlayFabID" }.Select(k => Me.customProperties[k]));
        Assert.True(Settings.UI.TDM_SpawnGO.activeSelf);

        Room.SpawnPlayer();
        Engine.Step();

        Assert.Equal(Groups[3].position, GM.OurPlayer.transform.position);
        Assert.True(Gameplay(GamePlayMenuType.GamePlay).activeSelf);
        Assert.False(Panel(GameMenuType.JoinFaction_TDM).activeSelf);
        Assert.Contains("Ann</color> [ Joined ] ", Feed.killFeedUI[0]._text.text);
        Assert.Equal("100", Ui.playerHealth.text);
        Assert.Empty(Exceptions);
    }

    // With every point of her team's groups blocked Ann spawns at everyone's group; with every
    // point of that one blocked too, at the origin.
    [Theory]
    [InlineData(GameMode.TDM, Team.Recon, 1)]
    [InlineData(GameMode.TDM, Team.Delta, 3)]
    [InlineData(GameMode.FFA, Team.Free, 0)]
    public void BlockedSpawnGroupsFallBack(GameMode mode, Team other, int blocked)
    {
        Join(mode, other);
        Groups[0].position = new Vector3(-5, 0, 0);
        new GameObject("Roof").AddComponent<BoxCollider>().transform.position = Groups[blocked].position + Vector3.up * 5;

        Room.SpawnPlayer();
        Engine.Step();

        Assert.Equal(blocked == 0 ? Vector3.zero : Groups[0].position, GM.OurPlayer.transform.position);
        Assert.Empty(Exceptions);
    }

    // Ann's player publishes her loadout and builds her fighter; the copy Bob's process holds
    // builds from those properties and follows her walk and turn through OnPhotonSerializeView; a
    // double tap sprints and drains the stamina the HUD shows.
    [Fact]
    public void TheNetworkedPlayerBuildsFromItsPropertiesAndSyncs()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];
        Room.SpawnPlayer();
        Engine.Step();
        var ours = GM.OurPlayer;
        Assert.Equal("Soldier", Me.customProperties["charName"]);
        Assert.Equal(new[] { "AK", "Pistol" }, (string[])Me.customProperties["weapon"]);
        Assert.Equal("AK", ours.GetComponent<MP_WeaponHolder>().currentGun.name);

        // The copy registers with the match manager of Bob's process, ours keeps our own player.
        GM.removeConnectedPlayer(Me.ID);
        var copy = PhotonServer.Copy(ours, bob);
        GM.removeConnectedPlayer(Me.ID);
        GM.addConnectedPlayer(Body<MP_NetworkPlayer>(ours), Me.ID);
        Engine.Step();
        Assert.Equal(new[] { "AK", "Pistol" }, copy.GetComponent<MP_WeaponHolder>().allWeapons.Select(w => w.name));
        Assert.Equal("AK", copy.GetComponent<MP_WeaponHolder>().currentGun.name);
        Assert.Equal(1, Body<Transform>(copy).Find("Model").childCount);

        var body = Body<MP_MovementController>(ours);
        TCKInput.SetAxis("Left Joystick", Vector2.up);
        Engine.Run(1f);
        FingerGestures.SendTap(body.gameObject, new Vector2(Screen.width, 0));
        FingerGestures.SendTap(body.gameObject, new Vector2(Screen.width, 0));
        Engine.Run(1f);
        Assert.True(body.isRunning);
        Assert.InRange((float)body.Energy, 94f, 96f);
        Assert.Equal(body.Energy / 100f, Hud.sprintImage.fillAmount, 3);
        var copyAnimator = Body<MP_CharacterAnimator>(copy).getAnimator();
        Assert.True(copyAnimator.GetBool("Running"));
        Assert.True(copyAnimator.GetFloat("Speed") > 4);
        TCKInput.SetAxis("Left Joystick", Vector2.zero);
        TCKInput.SetAxis("TouchPad", Vector2.right);
        Engine.Run(1f);
        TCKInput.SetAxis("TouchPad", Vector2.zero);
        Engine.Run(0.5f);

        Assert.InRange(body.transform.localPosition.z, 10f, 16f);
        Assert.True(body.transform.eulerAngles.y > 30);
        Assert.True((Body<Transform>(copy).localPosition - body.transform.localPosition).magnitude < 0.5f);
        Assert.True(Quaternion.Angle(Body<Transform>(copy).localRotation, body.transform.localRotation) < 5);
        Assert.Empty(Exceptions);
    }

    // Ann fires the AK (FireSync goes to the others), reloads it, switches to the burst pistol and
    // throws a grenade.
    [Fact]
    public void TheOwnerFiresReloadsSwitchesAndThrows()
    {
        Join(GameMode.FFA);
        var weapons = Spawn();
        var ak = weapons.currentGun;

        Fire(0.1f);
        Assert.Equal("9", Ui.ammoCount.text);
        Assert.Equal(PhotonTargets.Others, PhotonServer.Rpcs.Single(r => r.method == "FireSync").target);
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
        Room.ReloadCurrentWeapon();
        Engine.Run(1.1f);
        Assert.Equal(new[] { "10", "249" }, new[] { Ui.ammoCount.text, Ui.maxAmmo.text });

        TCKInput.SetButton("Switch Weapon", true);
        Engine.Step();
        TCKInput.SetButton("Switch Weapon", false);
        Assert.Equal("Pistol", weapons.currentGun.name);
        Assert.Equal(1, Me.customProperties["weaponIdex"]);
        Assert.Equal("Back", ak.transform.parent.name);
        Engine.Run(1.3f);
        Fire(0.25f);
        Assert.Equal(7, (int)weapons.currentGun.roundsLeft);

        TCKInput.SetButton("Grenade", true);
        Engine.Step();
        Assert.Equal(2, weapons.allGrenade[0]._amount);
        Engine.Run(0.7f);
        Assert.True(Object.FindObjectOfType<Grenade>().GetComponent<Rigidbody>().velocity.magnitude > 0);
        Assert.Empty(Exceptions);
    }

    // Ann's hits lower Bob's health property; the second one kills him: the master counts the
    // kill and the lead, and Bob's answer shows Ann the kill popup (hidden 2 s later), stats and XP.
    [Fact]
    public void HitsLowerHealthAndAKillScoresWithThePopup()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];
        Spawn();
        var bobView = Body<PhotonView>(Remote(bob, 5));

        Fire(0.1f);
        Assert.Equal(100, PlayerProperties.GetHealth(bob));
        Fire(0.5f);
        Assert.Equal(0, PlayerProperties.GetHealth(bob));
        Assert.Equal(new[] { 1, 1, 100 }, new[] { PlayerProperties.GetKills(Me), PlayerProperties.GetDeaths(bob), PlayerProperties.GetPlayerScore(Me) });
        Assert.Equal("Ann", PlayerProperties.GetTopPlayer(PhotonNetwork.room));
        Assert.Equal(new[] { "1", "Winning!" }, new[] { Settings.UI.player_Score_UI.text, Settings.UI.FFA_winningGO.text });
        Assert.Contains(PhotonServer.Rpcs, r => r.method == "KillPlayer" && (PhotonTargets)r.target == PhotonTargets.Others);

        PhotonServer.RPC(bob, bobView, "ProccesDeathScore", Me, true);
        Assert.True(Ui.killUI_GO.activeSelf && Ui.headShotUI_GO.activeSelf);
        Assert.Equal("+125", Ui.KillScore.text);
        var player = MP_GamePlayer.GetInstance();
        Assert.Equal(new[] { 1, 1, 31 }, new[] { player.getStats(0), player.getStats(1), player.getUpXP() });
        Engine.Run(2.1f);
        Assert.False(Ui.killUI_GO.activeSelf || Ui.headShotUI_GO.activeSelf);
        Assert.Empty(Exceptions);
    }

    // Bob's KillPlayer reaches Ann's player: death screen with killer, weapon and level, kill
    // feed, death stat, death cam; 5 s later she respawns with full health.
    [Fact]
    public void AKilledPlayerSeesTheKillerAndRespawns()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];
        var weapons = Spawn();
        var bobGo = Remote(bob, 5);

        PhotonServer.RPC(bob, weapons.photonView, "KillPlayer", PhotonTargets.Others, bob.ID, "AK", true);
        Engine.Step();
        Assert.True(Body<MP_MovementController>(GM.OurPlayer).isDead);
        Assert.Equal("Bob  Killed [ AK ]  <color=green>Ann</color>", Feed.killFeedUI[0]._text.text);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { MP_GamePlayer.GetInstance().getStats(2), PlayerProperties.GetKills(bob), PlayerProperties.GetDeaths(Me) });
        Engine.Run(2f);
        var camera = weapons._cam;
        Assert.True(Gameplay(GamePlayMenuType.KilledMenu).activeSelf);
        Assert.Equal(new[] { "Bob", "AK" }, new[] { Ui.killerName.text, Ui.killerWeapon.text });
        Assert.True(camera.inDeathCam());
        Assert.Same(Body<Transform>(bobGo), camera.GetComponent<ThirdPersonCamera.CameraController>().target);

        Engine.Run(5.1f);
        Assert.False(Body<MP_MovementController>(GM.OurPlayer).isDead);
        Assert.Equal(200, PlayerProperties.GetHealth(Me));
        Assert.Equal("100", Ui.playerHealth.text);
        Assert.True(Gameplay(GamePlayMenuType.GamePlay).activeSelf);
        Assert.False(camera.inDeathCam());
        Assert.Empty(Exceptions);
    }

    // Two kills, or two chat lines, in one frame leave their feed together 10 s later: no
    // slot stays on.
    [Fact]
    public void FeedEntriesThatExpireTogetherAllLeave()
    {
        Join(GameMode.FFA, Team.Free, Team.Free);
        Spawn();
        MP_EventHandler.KillEvent("Bob", "Cid", "  Killed [ AK ]  ", "Free", 10);
        MP_EventHandler.KillEvent("Cid", "Bob", "  Killed [ AK ]  ", "Free", 10);
        Ui.inputField.text = "gg";
        Room.SendChat();
        Ui.inputField.text = "go";
        Room.SendChat();
        Engine.Step();
        Assert.Equal("Cid  Killed [ AK ]  Bob", Feed.killFeedUI[0]._text.text);
        Assert.Equal("Bob  Killed [ AK ]  Cid", Feed.killFeedUI[1]._text.text);
        Assert.True(Feed.chatFeedUI[1].GetGameObject().activeSelf);

        Engine.Run(10.5f);
        Assert.False(Feed.killFeedUI[0].GetGameObject().activeSelf || Feed.killFeedUI[1].GetGameObject().activeSelf);
        Assert.False(Feed.chatFeedUI[0].GetGameObject().activeSelf || Feed.chatFeedUI[1].GetGameObject().activeSelf);
    }

    // The chat goes to Ann's team's feed; in TDM each kill adds to the killer's team score and the
    // kill that reaches the max score ends the match: game-over window with the scoreboard, room scores
    // reset, the player goes 2 s later and the next map loads 5 s later.
    [Fact]
    public void ReachingTheMaxScoreEndsTheMatchAndLoadsTheNextMap()
    {
        var others = Join(GameMode.TDM, Team.Delta, Team.Delta);
        Spawn();
        Ui.inputField.text = "gg";
        Room.SendChat();
        Engine.Step();
        Assert.Equal("<color=green>Ann: </color>gg", Feed.chatFeedUI[0]._text.text);
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "Team2Score", 48 } });

        Body<MP_DamageManager>(Remote(others[0], -15)).DamageLocalRemotePlayer(Vector3.zero, 500, "AK", false);
        Engine.Step();
        Assert.Equal(new[] { "0", "49", "Winning!" }, new[] { Settings.UI.team_1_Score_UI.text, Settings.UI.team_2_Score_UI.text, Settings.UI.TDM_winningGO.text });
        Assert.False(GM.gameOver);
        Body<MP_DamageManager>(Remote(others[1], -15)).DamageLocalRemotePlayer(Vector3.zero, 500, "AK", true);

        Assert.True(GM.gameOver);
        Assert.True(Panel(GameMenuType.GameOver_FFA).activeSelf);
        Assert.Equal("Victory!", Ui.TDM_gameOverStatus.text);
        Assert.Same(Ui.TDM_ScoreHolder, Ui.TDM_Scoreboard.transform.parent);
        var ann = Ui.sc_ReconPlayerList[0];
        Assert.Equal(new[] { "Ann", "2", "0", "225" }, new[] { ann.playerName.text, ann.kills.text, ann.death.text, ann.score.text });
        Assert.Equal(new[] { "Bob", "0", "1" }, new[] { Ui.sc_DeltaPlayerList[0].playerName.text, Ui.sc_DeltaPlayerList[0].kills.text, Ui.sc_DeltaPlayerList[0].death.text });
        Assert.Equal(0, PlayerProperties.GetRoomScore(PhotonNetwork.room, Team.Recon));
        Engine.Run(2f);
        Assert.True(GM.m_RoomCamera.gameObject.activeSelf);
        Assert.True(GM.OurPlayer == null);
        Assert.Equal(Team.None, PlayerProperties.GetPlayerTeam(Me));
        Engine.Run(3f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal("Map2", GameSceneManager.GetInstance().currentLevelToLoad);
        Assert.Empty(Exceptions);
    }

    // Team balancing: the master answers a late player's JoinTeam with the smaller TDM team, Free in
    // FFA, All in Coop, as it chose for itself.
    [Theory]
    [InlineData(GameMode.TDM, Team.Recon)]
    [InlineData(GameMode.FFA, Team.Free)]
    [InlineData(GameMode.Coop, Team.All)]
    public void TheMasterPutsPlayersInTheirTeam(GameMode mode, Team team)
    {
        Join(mode, Team.Delta, Team.Delta);
        var dan = PhotonServer.AddPlayer("Dan");

        PhotonServer.RPC(dan, Room.photonView, "JoinTeam", PhotonTargets.MasterClient, dan.ID);

        Assert.Equal(team, PlayerProperties.GetPlayerTeam(Me));
        var answer = PhotonServer.Rpcs.Last();
        Assert.Equal(("setTeam", (object)dan, team), (answer.method, answer.target, (Team)answer.args[0]));
    }

    // In TDM a shot at a team mate hurts nobody, a shot at an enemy does.
    [Fact]
    public void ShotsAtATeamMateDoNoDamage()
    {
        var others = Join(GameMode.TDM, Team.Recon, Team.Delta, Team.Delta);
        Spawn();
        var bobGo = Remote(others[0], -15);

        Fire(0.1f);
        Assert.Equal(200, PlayerProperties.GetHealth(others[0]));
        bobGo.transform.position = new Vector3(50, 0, 0);
        Remote(others[1], -15);
        Fire(0.5f);
        Assert.Equal(100, PlayerProperties.GetHealth(others[1]));
    }

    // A remote player who has just respawned takes no damage for 3.5 s.
    [Fact]
    public void ARespawnedPlayerIsProtectedForAWhile()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];
        Spawn();
        var bobView = Body<PhotonView>(Remote(bob, 5));

        PhotonServer.RPC(bob, bobView, "RespawnPlayer", PhotonTargets.All, new Vector3(0, 0, 5));
        Fire(0.1f);
        Assert.Equal(200, PlayerProperties.GetHealth(bob));
        Engine.Run(3.5f);
        Fire(0.1f);
        Assert.Equal(100, PlayerProperties.GetHealth(bob));
    }

    // FFA: the kill that takes another player to the max score ends the match in a defeat for Ann, with
    // the winner on top of the scoreboard.
    [Fact]
    public void AnotherPlayerReachingTheMaxScoreWinsTheFreeForAll()
    {
        var others = Join(GameMode.FFA, Team.Free, Team.Free);
        Spawn();
        var bobView = Body<PhotonView>(Remote(others[0], 5));
        others[1].customProperties["Kills"] = 29;

        PhotonServer.RPC(others[0], bobView, "KillPlayer", PhotonTargets.Others, others[1].ID, "AK", false);
        Engine.Step();

        Assert.True(GM.gameOver);
        Assert.Equal("Defeat!", Ui.FFA_gameOverStatus.text);
        Assert.Equal(new[] { "Cid", "30" }, new[] { Ui.all_FFA_PlayerList[0].playerName.text, Ui.all_FFA_PlayerList[0].kills.text });
        Assert.Equal(new[] { "30", "Losing!" }, new[] { Settings.UI.top_player_Score_UI.text, Settings.UI.FFA_winningGO.text });
        Assert.Empty(Exceptions);
    }

    // Players without a kill count yet (just joined) sort as 0 kills, so the one with kills
    // tops the scoreboard.
    [Fact]
    public void PlayersWithoutKillsYetSortBelowOnesWithKills()
    {
        var others = Join(GameMode.FFA, Team.Free, Team.Free, Team.Free);
        Spawn();
        others[2].customProperties["Kills"] = 3;

        Room.ShowScoreBoard();

        Assert.Equal("Dan", Ui.all_FFA_PlayerList[0].playerName.text);
    }

    // A win that arrives before Ann has spawned still ends the match and loads the next map.
    [Fact]
    public void AWinBeforeSpawningStillEndsTheMatch()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];

        PhotonServer.RPC(bob, GM.photonView, "FFA_CheckForWin", PhotonTargets.Others, 30, bob.ID);

        Assert.True(GM.gameOver);
        Assert.Equal("Defeat!", Ui.FFA_gameOverStatus.text);
        Engine.Run(5.1f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Empty(Exceptions);
    }

    // Coop: everyone is in team All, the score label reads the player's Score, and team mates cannot
    // hurt each other, so there is no kill to win by.
    [Fact]
    public void CoopShowsTheScoreAndKeepsEveryoneATeamMate()
    {
        var bob = Join(GameMode.Coop, Team.All)[0];
        Assert.Equal(Team.All, PlayerProperties.GetPlayerTeam(Me));
        Assert.True(Settings.UI.CoopRoomRoomScore.activeSelf && Settings.UI.FFA_SpawnGO.activeSelf);
        PlayerProperties.PostScore(Me, 300);
        Engine.Step();
        Assert.Equal("300", Settings.UI.coop_Player_Score_UI.text);

        Spawn();
        Remote(bob, 5);
        Fire(0.1f);
        Assert.Equal(200, PlayerProperties.GetHealth(bob));
    }

    // After firing was blocked (here by the pause menu) the first shot waits firstWaitTime.
    [Fact]
    public void TheFirstShotAfterABlockIsDelayed()
    {
        Join(GameMode.FFA);
        var gun = Spawn().currentGun;
        Room.gotoPause();
        Engine.Run(0.5f);
        Room.closePause();

        Hud.EnableShoot();
        Engine.Step();
        Assert.Equal(10, (int)gun.roundsLeft);
        Engine.Run(0.1f);
        Assert.Equal(9, (int)gun.roundsLeft);
    }

    // Jump: none without a press; a press jumps; pressing on every frame cannot hop again on landing,
    // a press after a frame on the ground can.
    [Fact]
    public void JumpingNeedsAPressAndAFrameOnTheGround()
    {
        Join(GameMode.FFA);
        var move = Spawn().GetComponent<MP_MovementController>();
        Engine.Run(1f);
        Assert.False(move.jumping);
        Assert.Equal(0, move.transform.position.y, 3);

        for (int i = 0; i < 90; i++)
        {
            TCKInput.SetButton("Jump", false);
            TCKInput.SetButton("Jump", true);
            Engine.Step();
            Assert.True(i > 0 || move.jumping);
        }
        Assert.False(move.jumping);
        Assert.Equal(0, move.transform.position.y, 3);
        TCKInput.SetButton("Jump", false);
        Engine.Step();
        TCKInput.SetButton("Jump", true);
        Engine.Step();
        Assert.True(move.jumping && move.transform.position.y > 0);
    }

    // Pausing the app leaves the match, coming back loads the multiplayer menu.
    [Fact]
    public void PausingTheAppDisconnectsAndResumingLoadsTheMenu()
    {
        Join(GameMode.FFA);
        GM.SendMessage("OnApplicationPause", true);
        Assert.False(PhotonNetwork.connected);
        GM.SendMessage("OnApplicationPause", false);
        Engine.Step();
        Assert.Equal("MP_Main_Menu", GameSceneManager.GetInstance().currentLevelToLoad);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
    }

    // Switching weapons during a reload stops that reload only: a bullet still in flight lands.
    [Fact]
    public void SwitchingMidReloadStopsOnlyThatReload()
    {
        var bob = Join(GameMode.FFA, Team.Free)[0];
        var ak = Spawn().currentGun;
        Remote(bob, 35);

        Fire(0.02f);
        Room.ReloadCurrentWeapon();
        TCKInput.SetButton("Switch Weapon", true);
        Engine.Run(1.5f);

        Assert.Equal(9, (int)ak.roundsLeft);
        Assert.Equal(100, PlayerProperties.GetHealth(bob));
    }

    // A remote player leaves: it goes from the connected players and the join list, the kill feed
    // tells, and as it was the master Ann takes over and sets up the next map.
    [Fact]
    public void ALeavingMasterIsDroppedAnnouncedAndReplaced()
    {
        var others = Join(GameMode.FFA, Team.Free, Team.Free);
        Remote(others[0], 5);
        Remote(others[1], -5);
        Set(PhotonNetwork.room, "masterId", others[0].ID);
        PhotonNetwork.room.customProperties.Remove("NextScene");

        PhotonServer.RemovePlayer(others[0]);
        Engine.Run(0.1f);

        Assert.Equal(new[] { others[1].ID }, GM.allPlayerGO.Keys);
        Assert.Equal(new[] { "Ann", "Cid" }, Ui._PlayerList.Where(n => n.activeSelf).Select(n => n.GetComponent<Text>().text));
        Assert.Equal("Bob has left  match ", Feed.killFeedUI[0]._text.text);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Map2", PlayerProperties.GetNextSceneName(PhotonNetwork.room));
    }

    // A lost connection in a match takes the player back to the multiplayer menu.
    [Fact]
    public void ALostConnectionQuitsToTheMenu()
    {
        Join(GameMode.FFA);
        PhotonServer.Drop();
        Engine.Step();
        Assert.True(GM.m_RoomCamera.gameObject.activeSelf);
        Assert.Equal(("MP_Main_Menu", "Loading"), (GameSceneManager.GetInstance().currentLevelToLoad, SceneManager.GetActiveScene().name));
    }
}
