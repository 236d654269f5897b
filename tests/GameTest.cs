/*
 * Starts the game server once per test run on a free loopback port, and sets HttpClient's default
 * proxy to one that points at that server or, when Online is false, at a closed port. Each test
 * gets a new temporary folder for its prefs and settings files, reset engine and SDK state, a
 * fixed random seed and captured console output. Dispose restores the console and deletes the
 * folder. The helpers drive the game with typed commands and read the screen text those commands
 * return, one "name: value" line at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using Firebase.RemoteConfig;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the host's scenes through the engine stand-in, with fresh settings and the game server stand-in behind a proxy.
public abstract class GameTest : IDisposable
{
    // The game reaches the server stand-in through this proxy; Online false points it at a closed port.
    class Proxy : IWebProxy
    {
        /// <summary>
        /// Static and shared by every test, which is why test parallelization is turned off; the
        /// constructor sets it back to true before each test.
        /// </summary>
        public static bool Online = true;
        public static string Server;
        public ICredentials Credentials { get; set; }
        public Uri GetProxy(Uri destination) => new Uri(Online ? Server : "http://127.0.0.1:9");
        /// <summary>
        /// Returning false sends loopback requests through the proxy as well, so the Online switch
        /// covers every request.
        /// </summary>
        public bool IsBypassed(Uri host) => false;
    }

    static GameTest()
    {
        // Port 0 lets the OS choose a free port. The listener is stopped straight after reading
        // that number so the server can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Proxy.Server = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The entry point keeps running while it serves, so it runs on a background thread that
        // does not keep the test process alive.
        var server = new Thread(() => Assembly.Load("GameServer").EntryPoint.Invoke(null, new object[] { new[] { "--urls", Proxy.Server } })) { IsBackground = true };
        server.Start();
        // From here on, every HttpClient that has no proxy of its own goes through Proxy.
        System.Net.Http.HttpClient.DefaultProxy = new Proxy();
        // Polls at most 100 times, 100 ms apart, so for about ten seconds. If the server never
        // answers, the loop ends and the constructor returns without an error.
        for (int i = 0; i < 100 && !Reachable(); i++) Thread.Sleep(100);
    }

    static bool Reachable()
    {
        // Only a SocketException counts as not up yet; any other exception propagates out of the
        // static constructor.
        try { using var c = new TcpClient(); c.Connect(new Uri(Proxy.Server).Host, new Uri(Proxy.Server).Port); return true; }
        catch (SocketException) { return false; }
    }

    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Out = new StringWriter();
    protected readonly string Folder = Directory.CreateTempSubdirectory("game").FullName;

    protected GameTest()
    {
        // Each test saves prefs to its own file, so nothing a test saves is read by the next one.
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Folder, "prefs.json"));
        // Clears the settings a test may point at a file through Setting, so an earlier test's
        // file is not picked up.
        foreach (var name in new[] { "FIREBASE_REMOTE_CONFIG", "FACEBOOK_GRAPH", "ADS_REWARD" }) Environment.SetEnvironmentVariable(name, null);
        Proxy.Online = true;
        Engine.Reset();
        RewardBasedVideoAd.Reset();
        FirebaseRemoteConfig.Reset();
        FB.LogOut();
        NotificationManager.CancelAll();
        // This private static field is not cleared by the resets above, so it is cleared here
        // through reflection.
        typeof(FacebookManager).GetField("onGetPlayerData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // A fixed seed makes spawns and random draws repeat from run to run, which several exact
        // counts in the tests depend on.
        UnityEngine.Random.InitState(3);
        Scenes.Register();
        // Redirected last, so Out holds only what is printed after this point.
        Console.SetOut(Out);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(Folder, true);
    }

    protected static bool Online { set => Proxy.Online = value; }

    // The player's saved data as Database stores it, the same for the four characters.
    protected static string Data(bool tutorial = true, int blood = 0, int score = 0, int character = 0, int weapon = 0, string unlock = "[0]", string sellOff = "[]") =>
        "{\"tutorial\":" + tutorial.ToString().ToLower() + ",\"blood\":" + blood + ",\"score\":" + score + ",\"characterSelect\":" + character +
        ",\"character\":[" + string.Join(",", Enumerable.Repeat("{\"balance\":0,\"weaponSelect\":" + weapon + ",\"weaponUnlock\":" + unlock + ",\"weaponSellOff\":" + sellOff + "}", 4)) + "]}";

    /// <summary>
    /// Writes the JSON to name.json in the test folder and sets the environment variable of that
    /// name to the file's path. The constructor clears the variable again for the next test.
    /// </summary>
    protected string Setting(string name, string json)
    {
        var file = Path.Combine(Folder, name + ".json");
        File.WriteAllText(file, json);
        Environment.SetEnvironmentVariable(name, file);
        return file;
    }

    /// <summary>
    /// Several tests check prices against the 30 percent discount given here.
    /// </summary>
    protected const string RemoteConfig = "{\"ads_time\": 3, \"internet_require\": false, \"start_ads\": true, \"quit_ads\": true, \"discount_price\": 30}";

    // Loads the Game scene (after saving data when given) and runs its first frame.
    protected string Load(string data = null)
    {
        // Saved before the scene loads so the game reads it at start; with null, the game creates
        // its own starting data.
        if (data != null) PlayerPrefs.SetString("PlayerData", data);
        SceneManager.LoadScene("Game");
        // "wait 0" runs one frame without advancing time and returns the screen after it.
        return Run("wait 0");
    }

    protected static string Run(string command) => Commands.Run(command);

    // Runs half-second frames until the screen shows the text.
    protected static string WaitFor(string text, float seconds = 40)
    {
        // The current screen is checked first, so no frame runs if the text is already showing.
        var screen = Commands.Screen();
        // With the default 40 seconds this runs at most 80 half-second frames; passing 3 allows 6.
        for (float t = 0; t < seconds && !screen.Contains(text); t += .5f) screen = Run("wait 0.5");
        // Fails the test if the text never appeared within the time allowed.
        Assert.Contains(text, screen);
        return screen;
    }

    // Taps left and right for a while, as a player does.
    protected static string Fight(int rounds)
    {
        // Zero rounds returns an empty string.
        var screen = "";
        for (int i = 0; i < rounds; i++)
        {
            // Each round takes one second of game time: one tap on each side, each followed by
            // half a second.
            Run("press Left");
            Run("wait 0.5");
            Run("press Right");
            screen = Run("wait 0.5");
        }
        return screen;
    }

    // Presses a browsing button that many times, letting each scroll settle; returns the last screen.
    protected static string Browse(string button, int times)
    {
        // With times zero, the current screen is returned unchanged.
        var screen = Commands.Screen();
        for (int i = 0; i < times; i++)
        {
            Run("press " + button);
            screen = Run("wait 0.5");
        }
        return screen;
    }

    /// <summary>
    /// Looks up the field on the runtime type of the target; a name that is not found makes
    /// GetValue throw.
    /// </summary>
    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    /// <summary>
    /// Returns the text after "name: " on the first line that starts with it, or null if no line
    /// does. For example, the line "Price: 100" with name "Price" gives "100".
    /// </summary>
    protected static string Line(string screen, string name) =>
        screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
}
