// Stand-in for the social sign-in SDK API (namespace Facebook.Unity) that FacebookHandler calls.
// A plain stand-in, not the real SDK: Init, log-in and Graph calls answer synchronously through their
// callbacks, from a profile and friend list that the host sets (FB.hostProfile / FB.hostFriends).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    /// <summary>
    /// The real interface has more members than Error and RawResult, such as Cancelled and
    /// ResultDictionary, which this stub does not declare.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    public static class FB
    {
        // host-only: a user as the Graph API names its fields.
        public sealed class HostUser
        {
            public string id, first_name, last_name;
            public HostUser() { }
            public HostUser(string id, string first_name, string last_name) { this.id = id; this.first_name = first_name; this.last_name = last_name; }
        }

        // host-only: the signed-in user; null = no user (log-in fails).
        public static HostUser hostProfile;
        // host-only: the user's friends.
        public static List<HostUser> hostFriends = new List<HostUser>();
        // host-only: when non-null every log-in and API answer carries it as Error (RawResult null).
        public static string hostError;
        // host-only: whether a session already exists when Init runs.
        public static bool hostLoggedIn;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        // host-only: back to a fresh process, neither initialized nor logged in.
        public static void HostReset() { IsInitialized = false; IsLoggedIn = false; }

        /// <summary>
        /// Unlike the real SDK, which reads the app id from its settings and calls back later, this
        /// stub ignores onHideUnity and authResponse and calls onInitComplete before returning. The
        /// logged-in state comes only from hostLoggedIn.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            IsLoggedIn = hostLoggedIn;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>
        /// The permissions are ignored and no log-in dialog appears, unlike the real SDK. A failed
        /// log-in here leaves IsLoggedIn as it was.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string error = hostError;
            if (error == null && !IsInitialized) error = "FB.Init has not been called";
            if (error == null && hostProfile == null) error = "No user to log in";
            if (error == null) IsLoggedIn = true;
            string raw = error == null ? Json(w => { w.WriteString("user_id", hostProfile.id); }) : null;
            if (callback != null) callback(new Result(error, raw));
        }

        /// <summary>
        /// No Graph request is sent and method and formData are ignored: every query is answered as
        /// a read of the current user. For example, "me?fields=first_name" yields first_name plus
        /// an added id.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string error = hostError;
            if (error == null && !IsLoggedIn) error = "An active access token must be used to query information about the current user.";
            if (error == null && hostProfile == null) error = "No user";
            string raw = error == null ? Answer(query ?? "") : null;
            if (callback != null) callback(new Result(error, raw));
        }

        // The fields asked for after "fields=", top-level commas only: "friends.fields(a,b),id" -> [friends.fields(a,b), id].
        private static List<string> SplitFields(string list)
        {
            var fields = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= list.Length; i++)
            {
                if (i == list.Length || (list[i] == ',' && depth == 0))
                {
                    string f = list.Substring(start, i - start).Trim();
                    if (f.Length > 0) fields.Add(f);
                    start = i + 1;
                }
                else if (list[i] == '(') depth++;
                else if (list[i] == ')') depth--;
            }
            return fields;
        }

        private static string Answer(string query)
        {
            int at = query.IndexOf("fields=", StringComparison.Ordinal);
            string list = at < 0 ? "" : query.Substring(at + 7);
            int amp = list.IndexOf('&');
            if (amp >= 0) list = list.Substring(0, amp);
            List<string> fields = SplitFields(list);
            if (query.Contains("friends") && !fields.Exists(f => f.StartsWith("friends", StringComparison.Ordinal)))
                fields = new List<string> { "friends" };
            if (fields.Count == 0) fields.Add("name");

            return Json(w =>
            {
                foreach (string f in fields)
                {
                    if (f.StartsWith("friends", StringComparison.Ordinal))
                    {
                        int open = f.IndexOf('('), close = f.LastIndexOf(')');
                        List<string> sub = open >= 0 && close > open ? SplitFields(f.Substring(open + 1, close - open - 1)) : new List<string>();
                        if (sub.Count == 0) sub.AddRange(new[] { "id", "first_name", "last_name" });
                        w.WriteStartObject("friends");
                        w.WriteStartArray("data");
                        foreach (HostUser friend in hostFriends ?? new List<HostUser>())
                        {
                            w.WriteStartObject();
                            foreach (string s in sub) WriteField(w, friend, s);
                            w.WriteEndObject();
                        }
                        w.WriteEndArray();
                        w.WriteEndObject();
                    }
                    else WriteField(w, hostProfile, f);
                }
                if (!fields.Contains("id")) w.WriteString("id", hostProfile.id);
            });
        }

        private static void WriteField(Utf8JsonWriter w, HostUser user, string field)
        {
            switch (field)
            {
                case "id": w.WriteString("id", user.id); break;
                case "first_name": w.WriteString("first_name", user.first_name); break;
                case "last_name": w.WriteString("last_name", user.last_name); break;
                case "name": w.WriteString("name", (user.first_name + " " + user.last_name).Trim()); break;
            }
        }

        private static string Json(Action<Utf8JsonWriter> body)
        {
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    body(w);
                    w.WriteEndObject();
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private sealed class Result : ILoginResult, IGraphResult
        {
            public Result(string error, string raw) { Error = error; RawResult = raw; }
            public string Error { get; private set; }
            public string RawResult { get; private set; }
        }
    }
}
