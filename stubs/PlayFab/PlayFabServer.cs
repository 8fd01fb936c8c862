// Stand-in for PlayFab: the in-process service behind PlayFabClientAPI. Host-only handle (tests, the example): no PlayFab API.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public class PlayFabAccount
    {
        public string PlayFabId;
        public string Username;
        public string Password;
        public string CustomId;
        public string DisplayName;
        public bool Banned;
        public readonly Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public readonly Dictionary<string, int> Currency = new Dictionary<string, int>();
        public readonly List<string> Friends = new List<string>();

        public string GetData(string key)
        {
            UserDataRecord r;
            return Data.TryGetValue(key, out r) ? r.Value : null;
        }
    }

    public static class PlayFabServer
    {
        // Offline: every call fails with HttpCode 0 (the request never reaches the service).
        public static bool Online;
        public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();
        // The title's virtual currencies and their initial deposit for new accounts.
        public static readonly Dictionary<string, int> Currencies = new Dictionary<string, int>();
        public static readonly List<PlayFabAccount> Accounts = new List<PlayFabAccount>();
        // Photon custom authentication tokens handed out: token -> PlayFabId.
        public static readonly Dictionary<string, string> PhotonTokens = new Dictionary<string, string>();
        // The signed-in player of this client (null before a login or register succeeds).
        public static PlayFabAccount Current { get; private set; }
        static ulong lastId;

        static PlayFabServer()
        {
            Engine.Resetting += Reset;
            Reset();
        }

        static void Reset()
        {
            Online = true;
            TitleData.Clear();
            Currencies.Clear();
            Accounts.Clear();
            PhotonTokens.Clear();
            Current = null;
            lastId = 0x3C9A5E0000000000UL;
            PlayFabSettings.TitleId = null;
        }

        public static PlayFabAccount AddAccount(string username, string password, string displayName, string customId = null)
        {
            var a = new PlayFabAccount { PlayFabId = (++lastId).ToString("X16"), Username = username, Password = password, DisplayName = displayName, CustomId = customId };
            foreach (var c in Currencies)
            {
                a.Currency[c.Key] = c.Value;
            }
            Accounts.Add(a);
            return a;
        }

        sealed class Failure : Exception
        {
            public readonly PlayFabError Error;

            public Failure(int http, PlayFabErrorCode code, string message)
            {
                string status = http == 400 ? "BadRequest" : http == 401 ? "Unauthorized" : http == 403 ? "Forbidden" : "ConnectionError";
                Error = new PlayFabError { HttpCode = http, HttpStatus = status, Error = code, ErrorMessage = message };
            }
        }

        internal static void Call<T>(Action<T> ok, Action<PlayFabError> fail, bool needsLogin, Func<T> run)
        {
            Engine.NextFrame(() =>
            {
                T result;
                try
                {
                    if (!Online)
                        throw new Failure(0, PlayFabErrorCode.ConnectionError, "Failed to connect to the PlayFab service");
                    if (needsLogin && Current == null)
                        throw new Failure(401, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    result = run();
                }
                catch (Failure f)
                {
                    if (fail != null)
                        fail(f.Error);
                    return;
                }
                if (ok != null)
                    ok(result);
            });
        }

        static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        static bool Length(string s, int min, int max)
        {
            return s != null && s.Length >= min && s.Length <= max;
        }

        static PlayFabAccount ById(string id)
        {
            return Accounts.Find(a => a.PlayFabId == id) ?? throw new Failure(400, PlayFabErrorCode.AccountNotFound, "User not found");
        }

        static LoginResult SignIn(PlayFabAccount a)
        {
            if (a.Banned)
                throw new Failure(403, PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
            Current = a;
            // Only PlayFabId is filled in here, while the service's login result also carries a
            // SessionTicket and sets NewlyCreated when the login made the account.
            return new LoginResult { PlayFabId = a.PlayFabId };
        }

        internal static RegisterPlayFabUserResult Register(RegisterPlayFabUserRequest r)
        {
            if (!Length(r.Username, 3, 20) || !Length(r.Password, 6, 100) || (r.DisplayName != null && !Length(r.DisplayName, 3, 25)))
                throw new Failure(400, PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            if (Accounts.Exists(a => Same(a.Username, r.Username)))
                throw new Failure(400, PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (Accounts.Exists(a => Same(a.DisplayName, r.DisplayName)))
                throw new Failure(400, PlayFabErrorCode.NameNotAvailable, "Name not available");
            Current = AddAccount(r.Username, r.Password, r.DisplayName);
            // The service's register result also returns a SessionTicket and the Username, but
            // here only PlayFabId is set.
            return new RegisterPlayFabUserResult { PlayFabId = Current.PlayFabId };
        }

        internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest r)
        {
            var a = Accounts.Find(x => x.CustomId != null && x.CustomId == r.CustomId);
            if (a == null && r.CreateAccount != true)
                throw new Failure(400, PlayFabErrorCode.AccountNotFound, "User not found");
            return SignIn(a ?? AddAccount(null, null, null, r.CustomId));
        }

        internal static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest r)
        {
            var a = Accounts.Find(x => Same(x.Username, r.Username)) ?? throw new Failure(400, PlayFabErrorCode.AccountNotFound, "User not found");
            if (a.Password != r.Password)
                throw new Failure(401, PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
            return SignIn(a);
        }

        internal static LinkCustomIDResult LinkCustomID(LinkCustomIDRequest r)
        {
            if (Accounts.Exists(a => a.CustomId != null && a.CustomId == r.CustomId && a != Current))
                throw new Failure(400, PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Custom ID is already linked to another account");
            if (Current.CustomId != null)
                throw new Failure(400, PlayFabErrorCode.AccountAlreadyLinked, "The account is already linked to a custom ID");
            Current.CustomId = r.CustomId;
            return new LinkCustomIDResult();
        }

        internal static UnlinkCustomIDResult UnlinkCustomID(UnlinkCustomIDRequest r)
        {
            if (Current.CustomId == null || (r.CustomId != null && r.CustomId != Current.CustomId))
                throw new Failure(400, PlayFabErrorCode.AccountNotLinked, "The account is not linked to this custom ID");
            Current.CustomId = null;
            return new UnlinkCustomIDResult();
        }

        internal static GetAccountInfoResult GetAccountInfo()
        {
            // Only the id, username and display name are filled in here, while the service's
            // account info also reports things such as the linked custom ID and the creation time.
            var info = new UserAccountInfo { PlayFabId = Current.PlayFabId, Username = Current.Username, TitleInfo = new UserTitleInfo { DisplayName = Current.DisplayName } };
            return new GetAccountInfoResult { AccountInfo = info };
        }

        internal static GetTitleDataResult GetTitleData(GetTitleDataRequest r)
        {
            var data = TitleData.Where(d => r.Keys == null || r.Keys.Count == 0 || r.Keys.Contains(d.Key));
            return new GetTitleDataResult { Data = data.ToDictionary(d => d.Key, d => d.Value) };
        }

        internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest r)
        {
            foreach (var d in r.Data)
            {
                Current.Data[d.Key] = new UserDataRecord { Value = d.Value, Permission = r.Permission ?? UserDataPermission.Private };
            }
            return new UpdateUserDataResult();
        }

        // Another player's data: only what they wrote as Public.
        internal static GetUserDataResult GetUserData(GetUserDataRequest r)
        {
            var a = string.IsNullOrEmpty(r.PlayFabId) ? Current : ById(r.PlayFabId);
            var data = a.Data.Where(d => (a == Current || d.Value.Permission == UserDataPermission.Public) && (r.Keys == null || r.Keys.Count == 0 || r.Keys.Contains(d.Key)));
            return new GetUserDataResult { Data = data.ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value.Value, Permission = d.Value.Permission }) };
        }

        internal static UpdatePlayerStatisticsResult UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r)
        {
            foreach (var s in r.Statistics)
            {
                Current.Statistics[s.StatisticName] = s.Value;
            }
            return new UpdatePlayerStatisticsResult();
        }

        // Only statistics the player has are listed: a new player gets an empty list.
        internal static GetPlayerStatisticsResult GetPlayerStatistics(GetPlayerStatisticsRequest r)
        {
            var names = r.StatisticNames == null || r.StatisticNames.Count == 0 ? Current.Statistics.Keys.ToList() : r.StatisticNames;
            var stats = names.Where(n => Current.Statistics.ContainsKey(n)).Select(n => new StatisticValue { StatisticName = n, Value = Current.Statistics[n] });
            return new GetPlayerStatisticsResult { Statistics = stats.ToList() };
        }

        static int Balance(string code)
        {
            int v;
            return Current.Currency.TryGetValue(code, out v) ? v : Currencies[code];
        }

        internal static GetUserInventoryResult GetUserInventory()
        {
            // Only VirtualCurrency is filled in here, while the service also returns the player's
            // Inventory items.
            return new GetUserInventoryResult { VirtualCurrency = Currencies.Keys.ToDictionary(c => c, Balance) };
        }

        internal static ModifyUserVirtualCurrencyResult ModifyCurrency(string code, int amount, int sign)
        {
            if (code == null || !Currencies.ContainsKey(code))
                throw new Failure(400, PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency");
            if (amount < 0)
                throw new Failure(400, PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            int balance = Current.Currency[code] = Balance(code) + sign * amount;
            return new ModifyUserVirtualCurrencyResult { Balance = balance };
        }

        internal static GetFriendsListResult GetFriendsList()
        {
            var friends = Current.Friends.Select(id => Accounts.Find(a => a.PlayFabId == id)).Where(a => a != null);
            return new GetFriendsListResult { Friends = friends.Select(a => new ClientModels.FriendInfo { FriendPlayFabId = a.PlayFabId, TitleDisplayName = a.DisplayName }).ToList() };
        }

        // Friendship is one way, as in the service: the friend's own list is unchanged.
        internal static AddFriendResult AddFriend(AddFriendRequest r)
        {
            var f = r.FriendPlayFabId != null ? Accounts.Find(a => a.PlayFabId == r.FriendPlayFabId)
                : r.FriendUsername != null ? Accounts.Find(a => Same(a.Username, r.FriendUsername))
                : Accounts.Find(a => Same(a.DisplayName, r.FriendTitleDisplayName));
            if (f == null)
                throw new Failure(400, PlayFabErrorCode.AccountNotFound, "User not found");
            if (Current.Friends.Contains(f.PlayFabId))
                throw new Failure(400, PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            Current.Friends.Add(f.PlayFabId);
            return new AddFriendResult { Created = true };
        }

        internal static RemoveFriendResult RemoveFriend(RemoveFriendRequest r)
        {
            Current.Friends.Remove(r.FriendPlayFabId);
            return new RemoveFriendResult();
        }

        internal static GetPhotonAuthenticationTokenResult GetPhotonToken()
        {
            // The token is a random GUID made locally, and the service's request fields (such as
            // the Photon application id) are not taken or checked.
            string token = Guid.NewGuid().ToString("N");
            PhotonTokens[token] = Current.PlayFabId;
            return new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = token };
        }
    }
}
