using UnityEngine;

public class Database : MonoBehaviour
{
    public static Database instance = null;

    // All player data
    private Data data;

    [System.Serializable]
    public struct Character
    {
        public int balance;
        public int weaponSelect;
        public int[] weaponUnlock;
        public int[] weaponSellOff;
    }
    [System.Serializable]
    public struct Data
    {
        public bool tutorial;
        public int blood;
        public int score;
        public int characterSelect;
        public Character[] character;
    }

    // Base game configuration data that is assembled in the inspector
    public Data baseConfig;

    // The key used when storing the json data into PlayerPrefs
    public string dataName;

    // Sets up the singleton structure
    private void Awake()
    {
        // Set instance equal to this object
        instance = this;

        // Loading here, before any other script's Start, means the accessors below read loaded
        // data. On first run baseConfig is saved and then parsed back from JSON, so data gets its
        // own arrays rather than sharing them with the inspector config.
        Load();
    }

    // Called when the gameobject is destroyed
    private void OnDestroy()
    {
        // Reset the static instance variable
        instance = null;
    }

    // Load the game data
    private void Load()
    {
        // Check to see if this user has been given any game data yet
        if (!PlayerPrefs.HasKey(dataName))
        {
            // Assign the data to the base config
            data = baseConfig;

            // Save the game data
            Save();
        }

        // Load the game data that is in PlayerPrefs with the associated key
        string json = PlayerPrefs.GetString(dataName);

        // Convert the game data from json into a Data structure
        data = JsonUtility.FromJson<Data>(json);
    }
    
    // Save the game data
    private void Save()
    {
        // Convert the game data into a json string
        string json = JsonUtility.ToJson(data);

        // Save the json data into PlayerPrefs
        PlayerPrefs.SetString(dataName, json);
    }
    
    public int Rating
    {
        // Rating, UserID and UserName use their own PlayerPrefs keys, outside the JSON blob stored
        // under dataName.
        get { return PlayerPrefs.GetInt("rated", 0); }
        set { PlayerPrefs.SetInt("rated", value); }
    }
    public string UserID
    {
        get { return PlayerPrefs.GetString("userID", string.Empty); }
        set { PlayerPrefs.SetString("userID", value); }
    }
    public string UserName
    {
        get { return PlayerPrefs.GetString("userName", string.Empty); }
        set { PlayerPrefs.SetString("userName", value); }
    }
    public bool Tutorial
    {
        get { return data.tutorial; }
        // Each setter rewrites the whole JSON blob under dataName.
        set { data.tutorial = value; Save(); }
    }
    public int Blood
    {
        get { return data.blood; }
        set { data.blood = value; Save(); }
    }
    public int Score
    {
        get { return data.score; }
        set 
        {
            // The score is stored before it is posted, and Ranking.instance must exist whenever
            // Score is set.
            data.score = value; Save();
            Ranking.instance.PostScore(value);
        }
    }
    public int CharacterSelect
    {
        get { return data.characterSelect; }
        set { data.characterSelect = value; Save(); }
    }
    public int Balance
    {
        // Every per-character accessor indexes by characterSelect, which must be within 0 to
        // character.Length - 1.
        get { return data.character[data.characterSelect].balance; }
        set { data.character[data.characterSelect].balance = value; Save(); }
    }
    public int WeaponSelect
    {
        get { return data.character[data.characterSelect].weaponSelect; }
        set { data.character[data.characterSelect].weaponSelect = value; Save(); }
    }
    public int[] WeaponUnlock
    {
        // This returns the stored array itself. Changing its elements alters data but is not saved
        // until some setter runs.
        get { return data.character[data.characterSelect].weaponUnlock; }
        set { data.character[data.characterSelect].weaponUnlock = value; Save(); }
    }
    public int[] WeaponSellOff
    {
        get { return data.character[data.characterSelect].weaponSellOff; }
        set { data.character[data.characterSelect].weaponSellOff = value; Save(); }
    }
}
