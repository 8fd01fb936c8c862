// Stand-in for PlayFab (Unity SDK): PlayFabSettings, PlayFabError, PlayFabErrorCode and PlayFabClientAPI, answered by PlayFabServer.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    // The numbers of the service's public error list.
    public enum PlayFabErrorCode
    {
        Success = 0,
        ConnectionError = 2,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        UsernameNotAvailable = 1009,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        AccountNotLinked = 1014,
        InvalidVirtualCurrency = 1051,
        NameNotAvailable = 1058,
        NotAuthenticated = 1074,
        UsersAlreadyFriends = 1183
    }

    /// <summary>
    /// The SDK's PlayFabError also carries ErrorDetails and CustomData and offers
    /// GenerateErrorReport. This stub has none of these.
    /// </summary>
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    // Every call is answered on the next frame: the result callback or the error callback.
    public static class PlayFabClientAPI
    {
        /// <summary>
        /// customData and extraHeaders are ignored by every method of this stub. In the PlayFab
        /// SDK, customData is handed back on the result or error object, and extraHeaders are added
        /// to the HTTP request.
        /// </summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, false, () => PlayFabServer.Register(request));
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, false, () => PlayFabServer.LoginWithCustomID(request));
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, false, () => PlayFabServer.LoginWithPlayFab(request));
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.LinkCustomID(request));
        }

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.UnlinkCustomID(request));
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetAccountInfo());
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetTitleData(request));
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.UpdateUserData(request));
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetUserData(request));
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.UpdatePlayerStatistics(request));
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetPlayerStatistics(request));
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetUserInventory());
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.ModifyCurrency(request.VirtualCurrency, request.Amount, 1));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.ModifyCurrency(request.VirtualCurrency, request.Amount, -1));
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetFriendsList());
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.AddFriend(request));
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.RemoveFriend(request));
        }

        public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabServer.Call(resultCallback, errorCallback, true, () => PlayFabServer.GetPhotonToken());
        }
    }
}
