// Stand-in for the Facebook Unity SDK: answers as the account in the JSON file named by FACEBOOK_GRAPH ({"me", "friends", "scores"}); a picture query gets a blank texture of the asked size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Web;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Permissions are ignored and no dialog appears: unlike the SDK, login succeeds at
            // once from the account file, or comes back Cancelled when the file or its "me" entry
            // is missing.
            var me = Account()?.GetValueOrDefault("me") as Dictionary<string, object>;
            if (me != null) AccessToken.CurrentAccessToken = new AccessToken { UserId = me.GetValueOrDefault("id") as string };
            callback?.Invoke(new Result { Cancelled = me == null, AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" });
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // Unlike the Graph API, nothing is sent: method and formData are ignored, and only
            // /me, /me/friends, /app/scores and picture paths are answered, from the account file.
            var account = Account();
            string path = query.Split('?')[0].TrimEnd('/'), error = null;
            object answer = null;
            Texture2D texture = null;
            if (!IsLoggedIn || account == null) error = "not logged in";
            else if (path == "/me") answer = account.GetValueOrDefault("me");
            else if (path == "/me/friends") answer = Data(account.GetValueOrDefault("friends"));
            else if (path == "/app/scores") answer = Data(account.GetValueOrDefault("scores"));
            else if (path.EndsWith("/picture"))
            {
                var size = HttpUtility.ParseQueryString(query.Substring(query.IndexOf('?') + 1));
                texture = new Texture2D(int.Parse(size["width"]), int.Parse(size["height"]));
            }
            else error = "unsupported graph query: " + query;
            var result = new Result { Error = error, RawResult = error ?? JsonSerializer.Serialize(answer), Texture = texture };
            if (answer is Dictionary<string, object> d) result.ResultDictionary = d;
            callback?.Invoke(result);
        }

        static Dictionary<string, object> Data(object list) => new Dictionary<string, object> { ["data"] = list ?? new List<object>() };

        static Dictionary<string, object> Account()
        {
            var path = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            return ToSdk(doc.RootElement) as Dictionary<string, object>;
        }

        static object ToSdk(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => ToSdk(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(ToSdk).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out var l) ? l : e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out var o) && o is T t) { value = t; return true; }
            value = default;
            return false;
        }
    }
}
