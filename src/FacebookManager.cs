/*
 * Wraps the Facebook SDK in a singleton that survives scene loads: it initializes the SDK, logs in
 * with public profile permission, then stores the player's profile and avatar in static fields.
 * Friends and app scores are fetched on request; friend records are built first, and scores are
 * then matched onto them by user ID. Listeners learn of login and of the profile's arrival through
 * two static events. Each resume from pause reports app activation again.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookUser
{
    public string userID;
    public string userName;
    public Texture avatar;
    public int score;
}

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;
    public static string email = string.Empty;
    public static FacebookUser player;
    public static List<FacebookUser> playerFriends;
    public static string[] friendID;

    public static event OnLoggedInFb onLoggedIn;
    public static event OnLoggedInFb onGetPlayerData;
    public delegate void OnLoggedInFb();

    private void Awake()
    {
        instance = this;

        // Kept alive across scene loads so its coroutines and SDK callbacks keep running after the
        // scene that created it unloads.
        DontDestroyOnLoad(gameObject);

        // Created up front so that score matching walks an empty list rather than hitting null if
        // scores arrive before any friends are fetched.
        playerFriends = new List<FacebookUser>();

        FB.Init();

        StartCoroutine(AutoLogin());
    }
    private IEnumerator AutoLogin()
    {
        // Checks once a second, calling Init again each time, until the SDK reports initialized.
        // It then reports activation and logs in.
        yield return new WaitForSeconds(1f);

        if (!FB.IsInitialized)
        {
            FB.Init();
            StartCoroutine(AutoLogin());
        }
        else
        {
            FB.ActivateApp();
            InitCallback();
        }
    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
            FacebookLogin();
        else
            Debug.Log("Failed to Initialize the Facebook SDK");
    }
    public void FacebookLogin()
    {
        // An existing session skips the login dialog and goes straight to the logged-in handling.
        if (FB.IsLoggedIn)
        {
            OnFacebookLoggedIn();
        }
        else
        {
            var perms = new List<string>() { "public_profile" };

            FB.LogInWithReadPermissions(perms, AuthCallback);
        }
    }
    private void AuthCallback(ILoginResult result)
    {
        // The result object is not inspected; the SDK's logged-in state alone decides success, so
        // any failed login also ends in the cancelled message.
        if (FB.IsLoggedIn)
        {
            OnFacebookLoggedIn();
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }
    void OnFacebookLoggedIn()
    {
        GetPlayerInfo();

        // Fires right after the profile request is sent, so listeners cannot rely on player being
        // filled yet; onGetPlayerData marks that point.
        if (onLoggedIn != null) onLoggedIn();
    }
    public void GetPlayerInfo()
    {
        string query = "/me?fields=id,first_name,email,picture.width(120).height(120)";

        FB.API(query, HttpMethod.GET, GetPlayerInfoCallback, null);
    }
    void GetPlayerInfoCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        player = new FacebookUser();
        // The ID comes from the current access token rather than from the response's id field.
        player.userID = AccessToken.CurrentAccessToken.UserId;

        string nameUser;
        // Missing fields leave userName null and email at its previous value.
        if (Utilities.TryGetValue<string>(result.ResultDictionary, "first_name", out nameUser))
        {
            player.userName = nameUser;
        }

        string emailUser;
        if (Utilities.TryGetValue<string>(result.ResultDictionary, "email", out emailUser))
        {
            email = emailUser;
        }

        string pictureURL = GraphUtil.DeserializePictureURL(result.ResultDictionary);
        // The avatar loads in a coroutine after this method returns, so onGetPlayerData below
        // fires before avatar is set, and avatar stays null if loading yields no texture.
        StartCoroutine(GraphUtil.LoadImgEnumerator(pictureURL, (pictureTexture) =>
        {
            if (pictureTexture != null)
            {
                player.avatar = pictureTexture;
            }
        }));

        if (onGetPlayerData != null) onGetPlayerData();
    }
    public void GetFriends()
    {
        string query = "/me/friends?fields=id,first_name&limit=20";

        FB.API(query, HttpMethod.GET, GetFriendsCallback, null);
    }
    void GetFriendsCallback(IGraphResult result)
    {
        Debug.Log("GetFriendsCallback");

        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        Debug.Log(result.RawResult);

        object data;

        if (result.ResultDictionary.TryGetValue("data", out data))
        {
            HandleFriends(data);
        }
    }
    public void HandleFriends(object dataList)
    {
        // Each entry is expected to be a string-keyed dictionary holding id and first_name; the
        // cast throws if data is not a list.
        List<object> friendListRaw = (List<object>)dataList;

        // A new list replaces the old one, so scores from an earlier fetch are discarded before
        // GetScores fills them in again.
        playerFriends = new List<FacebookUser>();
        friendID = new string[friendListRaw.Count];

        for (int i = 0; i < friendListRaw.Count; i++)
        {
            Dictionary<string, object> dataFriend = friendListRaw[i] as Dictionary<string, object>;

            FacebookUser user = new FacebookUser();
            user.userName = dataFriend["first_name"] as string;
            user.userID = dataFriend["id"] as string;

            playerFriends.Add(user);
        }

        GetScores();
    }
    public static void GetScores()
    {
        // Each returned score carries a user object, whose id HandleScoresData uses for matching.
        string query = "/app/scores?fields=score,user.limit(20)";
        FB.API(query, HttpMethod.GET, GetScoresCallback, null);
    }
    private static void GetScoresCallback(IGraphResult result)
    {
        Debug.Log("GetScoresCallback");

        if (result.Error != null)
        {
            Debug.LogError(result.Error);
            return;
        }

        Debug.Log(result.RawResult);

        // Starts empty so a response without data still reaches HandleScoresData and changes
        // nothing.
        List<object> scoresResponse = new List<object>();
        object scoresH;
        if (result.ResultDictionary.TryGetValue("data", out scoresH))
        {
            scoresResponse = (List<object>)scoresH;
        }

        HandleScoresData(scoresResponse);
    }
    static void HandleScoresData(List<object> scoresResponse)
    {
        List<object> usersScores = new List<object>();

        foreach (object scoreItem in scoresResponse)
        {
            Dictionary<string, object> theScoreItem = (Dictionary<string, object>)scoreItem;
            Dictionary<string, object> user = (Dictionary<string, object>)theScoreItem["user"];

            string scoreUserID = (string)user["id"];

            // Linear search per score: the first friend with a matching ID takes the score, and
            // scores from users not in the friend list are dropped.
            for (int f = 0; f < playerFriends.Count; f++)
            {
                if (scoreUserID == playerFriends[f].userID)
                {
                    // Convert.ToInt32 accepts whichever boxed numeric type the parsed JSON holds,
                    // where a direct int cast would throw.
                    playerFriends[f].score = Convert.ToInt32(theScoreItem["score"]);

                    break;
                }
            }
        }
    }
    public static void LoadImgFromID(string userID, Action<Texture> callback)
    {
        int squareHeight = 60;
        int squareWidth = 60;

        string query = GraphUtil.GetPictureQuery(userID, squareWidth, squareHeight);

        // The callback runs only when a texture arrives; errors and empty results are logged and
        // the caller is never called back.
        FB.API(query, HttpMethod.GET, (IGraphResult result) => {
            if (result.Error != null)
            {
                Debug.LogError(result.Error + ": for friend " + userID);
                return;
            }
            if (result.Texture == null)
            {
                Debug.Log("LoadFriendImg: No Texture returned");
                return;
            }

            callback(result.Texture);
        });
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Only a resume (pauseStatus false) reports activation; if the SDK is not ready,
        // activation waits until Init completes.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() => {
                    FB.ActivateApp();
                });
            }
        }
    }
}
