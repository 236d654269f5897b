// Stand-in for the Firebase Unity SDK (app, task extensions, remote config, analytics); remote config fetches from the JSON file named by FIREBASE_REMOTE_CONFIG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>
        /// This always reports Available at once, while the SDK checks the device's dependencies
        /// and can report that they are unavailable.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Extensions
{
    // The continuation is queued for the engine's main thread, which runs it in the next frame.
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) =>
            task.ContinueWith(t => UnityEngine.Engine.mainThreadTasks.Enqueue(() => continuation(t)), TaskContinuationOptions.ExecuteSynchronously);

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) =>
            ((Task)task).ContinueWithOnMainThread(t => continuation(task));
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigSettings { public bool IsDeveloperMode { get; set; } }

    public struct ConfigValue
    {
        readonly string s;
        internal ConfigValue(string s) { this.s = s; }
        public double DoubleValue => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        public bool BooleanValue => s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
    }

    public static class FirebaseRemoteConfig
    {
        static readonly object gate = new object();
        static Dictionary<string, string> defaults = new Dictionary<string, string>(), fetched, active = new Dictionary<string, string>();

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            lock (gate) defaults = values.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The cacheExpiration argument is ignored here: each call reads the file again, whereas
        /// the SDK keeps serving cached values until they expire.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                var path = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG");
                if (string.IsNullOrEmpty(path)) throw new IOException("remote config: offline");
                using var doc = JsonDocument.Parse(File.ReadAllText(path));
                var values = doc.RootElement.EnumerateObject().ToDictionary(p => p.Name,
                    p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
                lock (gate) fetched = values;
                return Task.CompletedTask;
            }
            catch (Exception e) { return Task.FromException(e); }
        }

        public static bool ActivateFetched()
        {
            lock (gate)
            {
                if (fetched == null) return false;
                active = fetched;
                fetched = null;
                return true;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (gate) return new ConfigValue(active.TryGetValue(key, out var v) || defaults.TryGetValue(key, out v) ? v : null);
        }

        // Not SDK: forgets defaults, fetched and activated values (for tests).
        public static void Reset()
        {
            lock (gate) { defaults = new Dictionary<string, string>(); fetched = null; active = new Dictionary<string, string>(); }
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>
        /// The event is only printed to standard output and is never sent anywhere.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters) =>
            Console.Out.WriteLine("[analytics] " + string.Join(" ", parameters.Select(p => p.text).Prepend(name)));

        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));
    }
}
