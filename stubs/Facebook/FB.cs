// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): a sign-in that needs no network.
// Logging in signs in at once as the machine's user (Environment.UserName) with a token made from that
// name (hex SHA-256), so the same user always gets the same token; "/me" answers that user's id and name.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<in T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        /// <summary>Null on success.</summary>
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public sealed class AccessToken
    {
        internal AccessToken(string tokenString, string userId) { TokenString = tokenString; UserId = userId; }

        /// <summary>The signed-in user's token; null before logging in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        private sealed class Result : ILoginResult, IGraphResult
        {
            public Result(string error, IDictionary<string, object> dict) { Error = error; ResultDictionary = dict; }
            public string Error { get; private set; }
            public IDictionary<string, object> ResultDictionary { get; private set; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>Initializes at once and calls onInitComplete.</summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { }

        /// <summary>Signs in at once as the machine's user, then calls the callback.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result r;
            if (!IsInitialized) r = new Result("FB.Init has not been called", new Dictionary<string, object>());
            else
            {
                string name = UserName();
                AccessToken.CurrentAccessToken = new AccessToken(Hex(Sha256(name)), UserId(name));
                r = new Result(null, new Dictionary<string, object>
                {
                    { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "user_id", AccessToken.CurrentAccessToken.UserId },
                    { "granted_permissions", new List<string>(permissions ?? new string[0]) },
                });
            }
            if (callback != null) callback(r);
        }

        /// <summary>Answers "/me" (id and name of the signed-in user) at once; any other query gives an Error.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result r;
            string q = (query ?? string.Empty).Trim();
            int cut = q.IndexOf('?');
            if (cut >= 0) q = q.Substring(0, cut);
            if (!IsLoggedIn) r = new Result("not logged in", new Dictionary<string, object>());
            else if (method != HttpMethod.GET || (q != "/me" && q != "me")) r = new Result("unsupported query: " + method + " " + query, new Dictionary<string, object>());
            else r = new Result(null, new Dictionary<string, object> { { "id", AccessToken.CurrentAccessToken.UserId }, { "name", UserName() } });
            if (callback != null) callback(r);
        }

        private static string UserName()
        {
            string n = Environment.UserName;
            return string.IsNullOrEmpty(n) ? "player" : n;
        }

        private static byte[] Sha256(string s) { return SHA256.HashData(Encoding.UTF8.GetBytes(s)); }

        private static string Hex(byte[] b) { return Convert.ToHexString(b).ToLowerInvariant(); }

        // A stable numeric id (15 digits, like a Facebook user id) from the name.
        private static string UserId(string name)
        {
            ulong v = BitConverter.ToUInt64(Sha256("id:" + name), 0) % 900000000000000UL + 100000000000000UL;
            return v.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
