// Stand-in for the Unity engine: PlayerPrefs (JSON file, main thread only), JsonUtility, WWW and WWWForm (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static string path;
        static JsonObject data = new JsonObject();

        static JsonObject Data()
        {
            if (Engine.mainThread != null && Engine.mainThread != System.Threading.Thread.CurrentThread)
                throw new UnityException("PlayerPrefs can only be called from the main thread.");
            var p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            if (string.IsNullOrEmpty(p)) p = "playerprefs.json";
            if (p != path)
            {
                path = p;
                data = File.Exists(p) ? JsonNode.Parse(File.ReadAllText(p)) as JsonObject ?? new JsonObject() : new JsonObject();
            }
            return data;
        }

        static void Set(string key, JsonNode value)
        {
            // Each set writes the whole file at once, while Unity keeps changes in memory until
            // Save or quit.
            lock (gate) { Data()[key] = value; Write(); }
        }

        static void Write() => File.WriteAllText(path, data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
                return Data()[key] is JsonValue v && v.TryGetValue(out T r) ? r : defaultValue;
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) { lock (gate) return Data().ContainsKey(key); }
        public static void Save() { lock (gate) { Data(); Write(); } }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields, System.Text.Json writes public fields and public properties but
        /// skips private [SerializeField] fields, whereas Unity's JsonUtility writes public and
        /// [SerializeField] fields and no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static string ToJson(object obj, bool prettyPrint) =>
            JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        public string text { get; } = "";
        public string error { get; }
        public Texture2D texture { get; }
        public bool isDone => true;

        public WWW(string url) : this(url, null) { }
        /// <summary>
        /// The request runs synchronously inside the constructor, so isDone is already true,
        /// whereas Unity's WWW downloads in the background.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using var response = client.Send(request);
                var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return;
                }
                text = System.Text.Encoding.UTF8.GetString(body);
                bool png = body.Length >= 24 && body[1] == 'P' && body[2] == 'N' && body[3] == 'G';
                texture = png ? new Texture2D(BigEndian(body, 16), BigEndian(body, 20)) : new Texture2D(8, 8);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
