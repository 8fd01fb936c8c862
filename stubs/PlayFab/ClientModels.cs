// Stand-in for PlayFab (Unity SDK): the request and result models of PlayFab.ClientModels that the game uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission
    {
        Private,
        Public
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public UserTitleInfo TitleInfo;
    }

    /// <summary>
    /// This stub has no LastUpdated field, unlike the SDK's UserDataRecord.
    /// </summary>
    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
    }

    public class RegisterPlayFabUserRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
        public string DisplayName;
        public bool? RequireBothUsernameAndEmail;
    }

    public class RegisterPlayFabUserResult
    {
        public string PlayFabId;
    }

    public class LoginWithCustomIDRequest
    {
        public string TitleId;
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
    }

    /// <summary>
    /// Only PlayFabId is kept. The SDK's LoginResult also carries SessionTicket and NewlyCreated,
    /// among others.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
    }

    public class LinkCustomIDRequest
    {
        public string CustomId;
    }

    public class LinkCustomIDResult
    {
    }

    public class UnlinkCustomIDRequest
    {
        public string CustomId;
    }

    public class UnlinkCustomIDResult
    {
    }

    /// <summary>
    /// This request is empty here, so it can only ask about the caller's own account. The SDK's
    /// request can also name another account by PlayFabId, Username or Email.
    /// </summary>
    public class GetAccountInfoRequest
    {
    }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class GetPlayerStatisticsRequest
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult
    {
        public List<StatisticValue> Statistics;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public Dictionary<string, int> VirtualCurrency;
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    /// <summary>
    /// This stub has only Balance. The SDK's result also reports BalanceChange and the
    /// VirtualCurrency code.
    /// </summary>
    public class ModifyUserVirtualCurrencyResult
    {
        public int Balance;
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
        public bool? IncludeSteamFriends;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class AddFriendRequest
    {
        public string FriendPlayFabId;
        public string FriendUsername;
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult
    {
        public bool Created;
    }

    public class RemoveFriendRequest
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult
    {
    }

    public class GetPhotonAuthenticationTokenRequest
    {
        public string PhotonApplicationId;
    }

    public class GetPhotonAuthenticationTokenResult
    {
        public string PhotonCustomAuthenticationToken;
    }
}
