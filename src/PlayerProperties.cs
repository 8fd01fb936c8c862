/*
 * Reads and writes match data kept as Photon custom properties: per-player stats in a
 * PhotonPlayer's customProperties and match-wide values in the Room's. Getters all go through
 * GetInt or GetString, and setters through Set, which sends a one-key Hashtable with
 * SetCustomProperties so that other keys keep their values. The Post methods and DecreaseHealth
 * read the current value through a getter and write back the sum or difference. Room values are
 * only read here.
 */
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Typed access to the Photon custom properties the match keeps: player stats on a PhotonPlayer,
/// scores and scene names on the Room. A key that was never set reads as 0 or string.Empty.
/// </summary>
public static class PlayerProperties
{
    const string TeamKey = "Team";
    const string KillsKey = "Kills";
    const string DeathsKey = "Deaths";
    const string ScoreKey = "Score";
    const string HealthKey = "PlayerHP";
    const string PlayFabIDKey = "PlayFabID";
    /// <summary>
    /// LevelKey holds a player's level and LevelNameKey the room's scene name; they are separate
    /// keys.
    /// </summary>
    const string LevelKey = "Level";
    const string LevelNameKey = "LevelName";
    const string NextSceneKey = "NextScene";
    const string Team1ScoreKey = "Team1Score";
    const string Team2ScoreKey = "Team2Score";
    const string WinningTeamKey = "WinningTeam";
    const string TopPlayerKey = "topPlayer";
    const string TopPlayerScoreKey = "topPlayerScore";

    #region Player
    public static Team GetPlayerTeam(PhotonPlayer player)
    {
        string team = GetString(player.customProperties, TeamKey);
        // An empty string gives Team.None; any other value must be the name of a Team member, or
        // Enum.Parse throws.
        return team == string.Empty ? Team.None : (Team)Enum.Parse(typeof(Team), team);
    }

    public static int GetKills(PhotonPlayer player)
    {
        return GetInt(player.customProperties, KillsKey);
    }

    public static int GetDeaths(PhotonPlayer player)
    {
        return GetInt(player.customProperties, DeathsKey);
    }

    public static int GetPlayerScore(PhotonPlayer player)
    {
        return GetInt(player.customProperties, ScoreKey);
    }

    public static int GetHealth(PhotonPlayer player)
    {
        return GetInt(player.customProperties, HealthKey);
    }

    public static int GetPlayerLevel(PhotonPlayer player)
    {
        return GetInt(player.customProperties, LevelKey);
    }

    public static string GetPlayFabID(PhotonPlayer player)
    {
        return GetString(player.customProperties, PlayFabIDKey);
    }

    public static void SetPlayerLevel(PhotonPlayer player, int level)
    {
        Set(player, LevelKey, level);
    }

    public static void SetPlayFabID(PhotonPlayer player, string id)
    {
        Set(player, PlayFabIDKey, id);
    }

    // Post adds to the stat the player already has.
    public static void PostKill(PhotonPlayer player, int amount)
    {
        // For example, a player with 3 kills and PostKill(player, 2) gets 5 written back.
        Set(player, KillsKey, GetKills(player) + amount);
    }

    public static void PostDeaths(PhotonPlayer player, int amount)
    {
        Set(player, DeathsKey, GetDeaths(player) + amount);
    }

    public static void PostScore(PhotonPlayer player, int amount)
    {
        Set(player, ScoreKey, GetPlayerScore(player) + amount);
    }

    public static void DecreaseHealth(PhotonPlayer player, int amount)
    {
        // The result is not clamped: 10 HP minus 25 writes -15.
        Set(player, HealthKey, GetHealth(player) - amount);
    }
    #endregion

    #region Room
    // Delta's score is kept under "Team1Score" and Recon's under "Team2Score"; other teams have none.
    public static int GetRoomScore(Room room, Team team)
    {
        // Any other team, Team.None included, falls through to 0.
        switch (team)
        {
            case Team.Delta:
                return GetInt(room.customProperties, Team1ScoreKey);
            case Team.Recon:
                return GetInt(room.customProperties, Team2ScoreKey);
        }
        return 0;
    }

    public static string GetWinningTeam(Room room)
    {
        return GetString(room.customProperties, WinningTeamKey);
    }

    public static string GetTopPlayer(Room room)
    {
        return GetString(room.customProperties, TopPlayerKey);
    }

    public static int GetTopPlayerScore(Room room)
    {
        return GetInt(room.customProperties, TopPlayerScoreKey);
    }

    public static string GetSceneName(Room room)
    {
        return GetString(room.customProperties, LevelNameKey);
    }

    public static string GetNextSceneName(Room room)
    {
        return GetString(room.customProperties, NextSceneKey);
    }
    #endregion

    static int GetInt(Hashtable props, string key)
    {
        object value = props[key];
        // The cast unboxes, so a stored value that is not a boxed int, such as a long, throws
        // InvalidCastException.
        return value == null ? 0 : (int)value;
    }

    static string GetString(Hashtable props, string key)
    {
        object value = props[key];
        // This is a cast, not a conversion, so a non-string value throws InvalidCastException.
        return value == null ? string.Empty : (string)value;
    }

    static void Set(PhotonPlayer player, string key, object value)
    {
        player.SetCustomProperties(new Hashtable { { key, value } });
    }
}
