/*
 * Holds one player's profile and turns it into a single JSON save string and back. The profile
 * covers identity, tutorial progress, lifetime tallies, coins, items, local weekly scores and a
 * free-form key/value store. Loading runs Load or LoadAndUpgradeUser, then LoadSlot, then
 * SocialPlayerProfileDataHandler.LoadData, which hands bytes back to ApplyLoadedData; that copies
 * fields out of UserData and ends in DoOnDataLoaded, which clears isDownloading and notifies
 * listeners and UserProfileManager. Saving runs the other way: GetSaveString writes every field
 * into the same UserData dictionary and serialises it, and Save hands the bytes to the data
 * handler. Whether a profile is a UserIsGPGSUser one depends only on its id differing from the
 * per-install UniqueID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialPlayerProfile : UserProfile, PlayerProfile
{
    #region Save File Constants / Keys

    public const string EXTERNAL_DATA_KEY = "ExternalData";

    public const string COINS_DATA_KEY = "UserCoins";

    public const string ITEMS_DATA_KEY = "ItemData";

    public const string PREVIOUS_HIGHSCORES = "PreviousHighscores";

    public const string LOCAL_LEADERBOARD_WEEK = "ToyManiaLocalLeaderboardWeekID";

    public const string LOCAL_LEADERBOARD_DATA = "ToyManiaLocalLeaderboard";

    public const string METRICS_ID_KEY = "MetricsID";

   #endregion

    /// <summary>
    /// Backing list for friendCount and friends; SetFriends replaces it with a new list rather than
    /// changing it in place.
    /// </summary>
    public List<UserProfile> _friends;
    /// <summary>
    /// Set by LoadSlot before the data handler is called and cleared in DoOnDataLoaded, so
    /// IsDownloading reports a load that has started but not yet reached ApplyLoadedData.
    /// </summary>
    private bool isDownloading = false;


    #region Static callbacks for subscribing to profile events

    public static Action<SocialPlayerProfile> OnDataSaved;
    /// <summary>
    /// Raised from DoOnDataLoaded after loaded values are applied, and also when the load found no
    /// data and defaults were kept.
    /// </summary>
    public static Action<SocialPlayerProfile> OnDataLoaded;
    /// <summary>
    /// Raised at the start of GetSaveString, before any field is copied into UserData, so a handler
    /// can still change this profile's properties and have the changes saved.
    /// </summary>
    public static Action<SocialPlayerProfile> OnWritingUserSaveData;
    #endregion


    /// <summary>
    /// Cache for UniqueID, shared by all instances for the rest of the run.
    /// </summary>
    private static string _installationID;

    private GenericUIPanel loginLoadingPanel;

    LocalLeaderboardStore localScoreList = new LocalLeaderboardStore();

    /// <summary>
    /// Field initialisers such as userCoins, userItems, storedData and localScoreList run before
    /// this body, so CoinsData and ItemsData already exist when their change events are hooked
    /// here; any later change to either marks the profile as needing a save.
    /// </summary>
    public SocialPlayerProfile()
    {
        this.id = SocialPlayerProfile.UniqueID;
        this.metricsID = SocialPlayerProfile.MostRecentMetricsID;
        this.name = "我";
        this.gender = Gender.UNKNOWN;
        this._friends = new List<UserProfile>();

        // Pre-increment, so the first profile created gets 1, the second 2, and so on.
        this.creationId = ++nextCreationIndex;
        // If we don't assign null, the profile pic is initialized to something.
        this.profilePic = null;

        CoinsData.OnValueChanged += (PerDeviceDataStore obj) => requiresSave = true;
        ItemsData.OnValueChanged += (UserItemStore obj) => requiresSave = true;

        Debug.Log(String.Format("New SocialUserProfile({0}, {1}, {2})", this.id, this.name, this.gender));
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the install ID and metrics ID are still
    /// read or created and the events hooked; then id is overwritten, and any id other than
    /// UniqueID makes UserIsGPGSUser true.
    /// </summary>
    public SocialPlayerProfile(string id, string name, Gender gender = Gender.UNKNOWN) : this()
    {
        this.id = id;
        this.name = name;
        this.gender = gender;
    }

    // used to pick the preferred user profile between several profiles of the same user that we loaded.
    public static int nextCreationIndex = 0;

    public string id { get; private set; }

    public string metricsID { get; private set; }

    public string name { get; private set; }

    public Gender gender { get; private set; }

    public IImageDownloader profilePic { get; set; }

    public int highScore
    { // Weekly local high score
        get
        {
            return localScoreList.GetCurrentWeekHighscore();
        }
    }

    // Second most recent local score
    public int previousHighScore
    {
        get
        {
            return localScoreList.GetXMostRecentScore(1);
        }
    }

    public int mostRecentScore
    {
        get
        {
            return localScoreList.GetMostRecentScore();
        }
        // Adding a score through this setter records it in the local list and flags the profile
        // for saving.
        set
        {
            localScoreList.AddScore(value);
            requiresSave = true;
        }
    }

    /// <summary>
    /// Stores a score under its own date; unlike the mostRecentScore setter it does not set
    /// requiresSave.
    /// </summary>
    public void DidDownloadHighScore(int score, DateTime date)
    {
        localScoreList.AddScore(date, score);
    }

    public bool AchievedNewHighscore()
    {
        return localScoreList.AchievedNewHighscore();
    }

    public List<int> GetCurrentWeekHighscores(bool skipMostRecent, int limit)
    {
        return localScoreList.GetCurrentWeekHighscoresSorted(skipMostRecent, limit);
    }

    // are we tracking the position of the user on the leaderboard
    public int rankOnLeaderboard { get; set; }

    public int currentTutorialStep { get; set; }

    public int currentTutorialType { get; set; }

    public int currentTutorialItemStep { get; set; }

    public int totalRoundsStarted { get; set; }

    public int totalRoundsFinished { get; set; }

    public int roundsPlayedInSession { get; set; }

    public int sessionCount { get; set; }

    public bool isTracking { get; set; }

    public int coinsFromGifts { get; set; }

    public int coinsEarned { get; set; }

    public int coinsSpent { get; set; }

    public int coinsPurchased { get; set; }

    public int purchasesMade { get; set; }

    public int totalCentsSpent { get; set; }

    public int friendCount
    {
        get
        {
            return _friends.Count;
        }
    }

    /// <summary>
    /// Returns the current backing list itself, so an enumerable obtained before SetFriends keeps
    /// pointing at the old list.
    /// </summary>
    public IEnumerable<UserProfile> friends
    {
        get
        {
            return _friends;
        }
    }
    public bool IsDownloading()
    {
        return this.isDownloading;
    }

    public bool requiresSave { get; private set; }

    public int creationId { get; private set; }

    public bool listeningForBeingBeaten { get; set; }

    public Dictionary<string, object> UserData
    {
        get { return userDataDictionary; }
        private set { userDataDictionary = value; }
    }

    public PerDeviceDataStore CoinsData
    {
        get { return userCoins; }
        private set { userCoins = value; }
    }

    public UserItemStore ItemsData
    {
        get { return userItems; }
        private set { userItems = value; }
    }

    /// <summary>
    /// Returns a new array on each call. The names match the UserData keys GetSaveString writes for
    /// these counters, and ResolveStateConflict merges exactly these keys with the caller's method
    /// (sum or max), while the tutorial keys are always maxed.
    /// </summary>
    public static string[] tallyItemKeys
    {
        get
        {
            return new[] { "totalRoundsStarted", "totalRoundsFinished", "sessionCount", "coinsFromGifts", "coinsEarned", "coinsSpent",
                       "coinsPurchased", "purchasesMade", "totalCentsSpent" };
        }
    }

    public static string UniqueID
    {
        // id property for account associated w/ main phone not google play
        get
        {

            // The first read in a run fetches the ID from PlayerPrefs, creating and storing a new
            // GUID if the key is absent; later reads return the cached value.
            if (_installationID == null)
            {

                // Create and store a new ID if not defined
                if (!PlayerPrefs.HasKey("INSTALL_ID_KEY"))
                {
                    PlayerPrefs.SetString("INSTALL_ID_KEY", System.Guid.NewGuid().ToString());
                }

                _installationID = PlayerPrefs.GetString("INSTALL_ID_KEY");
            }

            return _installationID;
        }
    }

    /// <summary>
    /// Reads the metrics ID from PlayerPrefs, storing a new GUID first if none exists; the setter
    /// overwrites it, which ApplyLoadedData does when a loaded save carries a different ID.
    /// </summary>
    public static string MostRecentMetricsID
    {
        get
        {
            if (!PlayerPrefs.HasKey("mixpanel_distinct_id"))
            {
                PlayerPrefs.SetString("mixpanel_distinct_id", System.Guid.NewGuid().ToString());
            }
            return PlayerPrefs.GetString("mixpanel_distinct_id");
        }
        set { PlayerPrefs.SetString("mixpanel_distinct_id", value); }
    }

    public bool isLoggedInUser { get { return UserIsGPGSUser(); } }

    public string activeSocialPlatform { get { return (UserIsGPGSUser()) ? "GPGS" : "none"; } }

    public override string ToString()
    {
        return string.Format("[SocialUserProfile] ID: {0} / Name: {1} / HighScore: {2}", id, name, highScore);
    }


    /// <summary>
    /// Appends without checking for duplicates.
    /// </summary>
    public void AddFriend(UserProfile friend)
    {
        _friends.Add(friend);
    }

    /// <summary>
    /// Copies the sequence into a fresh list, so later changes to the caller's collection do not
    /// affect this profile.
    /// </summary>
    public void SetFriends(IEnumerable<UserProfile> friends)
    {
        _friends = new List<UserProfile>(friends);
    }

    public void StartNewSession()
    {
        sessionCount += 1;
    }

    public void StartRound()
    {
        totalRoundsStarted += 1;
    }

    /// <summary>
    /// Only finishing a round flags the profile for saving; StartRound and StartNewSession change
    /// counters without setting requiresSave.
    /// </summary>
    public void FinishRound()
    {
        totalRoundsFinished += 1;
        roundsPlayedInSession += 1;
        requiresSave = true;
    }

    public void BeatFriendsScores(List<UserProfile> beatenFriends)
    {
    }

    /// <summary>
    /// A higher tutorial type replaces both type and step, even with a lower step; otherwise the
    /// step only rises. Example: type 1 step 5, then (2, 0) gives type 2 step 0; then (1, 3) gives
    /// step 3, because 3 &gt; 0 and the type stays 2.
    /// </summary>
    public void CompletedTutorial(int tutType, int tutStep)
    {
        if (tutType > currentTutorialType)
        {
            currentTutorialType = tutType;
            currentTutorialStep = tutStep;
        }
        else if (tutStep > currentTutorialStep)
        {
            currentTutorialStep = tutStep;
        }
    }

    /// <summary>
    /// The item tutorial step only ever moves forward.
    /// </summary>
    public void CompletedTutorialItem(int tutStep)
    {
        if (tutStep > currentTutorialItemStep)
        {
            currentTutorialItemStep = tutStep;
        }
    }

    #region external storage area
    // Externally supplied data for the game. The game maintains no fixed list of keys or where
    // the data is used.
    private readonly StringValueDictionary storedData = new StringValueDictionary();

    /// <summary>
    /// The accessors below read and write the external key/value store, which GetSaveString saves
    /// under EXTERNAL_DATA_KEY and ApplyLoadedData restores.
    /// </summary>
    public bool HasProperty(string key)
    {
        return storedData.ContainsKey(key);
    }

    public int GetIntProperty(string key, int defaultValue=0)
    {
        return storedData.GetIntParam(key, defaultValue);
    }

    public void SetIntProperty(string key, int value)
    {
        storedData.SetIntValue(key, value);
    }

    public string GetStringProperty(string key, string defaultValue=null)
    {
        return storedData.GetStringParam(key, defaultValue);
    }

    public void SetStringProperty(string key, string value)
    {
        storedData.SetStringValue(key, value);
    }

    #endregion
    // Store Dicts -- Store usr info here from GPGS Cloud Save

    protected Dictionary<string, object> userDataDictionary = new Dictionary<string, object>();
    protected PerDeviceDataStore userCoins = new PerDeviceDataStore();
    protected UserItemStore userItems = new UserItemStore();


    #region loading and saving

    /// <summary>
    /// Returns whether we are logged in and associated with the GPGS account
    /// </summary>
    public bool UserIsGPGSUser()
    {
        // A profile built with the parameterless constructor keeps id equal to UniqueID and so
        // returns false here.
        return this.id != SocialPlayerProfile.UniqueID;
    }

    /// <summary>
    /// Loads profile data with defaults from local player prefs.
    /// </summary>
    public void Load() 
    {
        LoadSlot(0, false);
    }

    /// <summary>
    /// If logged into an external account which is not the phone *user's primary active account*, object initiates a merge of the highest scores found
    /// between the two
    /// </summary>
    public void LoadAndUpgradeUser()
    {
        LoadSlot(0, true);
    }

    /// <summary>
    /// Merging with locally saved data is requested only when both the profile's id differs from
    /// the install ID and the caller asked for an upgrade; Load never merges.
    /// </summary>
    void LoadSlot(int loadSlot, bool upgradeUser=false)
    {
        bool mergeAfterLoad = false;

        if (UserIsGPGSUser() && upgradeUser) // logged into an external account: load GC data and merge if socialplayer profile is local player
            mergeAfterLoad = true;

        isDownloading = true;
        SocialPlayerProfileDataHandler.LoadData(this, mergeAfterLoad);
    }

    /// <summary>
    /// Writes into the existing UserData dictionary instead of a new one, so keys that came from a
    /// loaded save but are not handled here are written out again unchanged.
    /// </summary>
    public string GetSaveString()
    {
        if (SocialPlayerProfile.OnWritingUserSaveData != null)
        {
            SocialPlayerProfile.OnWritingUserSaveData(this);
        }

        UserData["currentTutorialStep"] = currentTutorialStep;
        UserData["currentTutorialType"] = currentTutorialType;
        UserData["currentTutorialItemStep"] = currentTutorialItemStep;

        UserData["totalRoundsStarted"] = totalRoundsStarted;
        UserData["totalRoundsFinished"] = totalRoundsFinished;
        UserData["sessionCount"] = sessionCount;

        UserData["coinsFromGifts"] = coinsFromGifts;
        UserData["coinsEarned"] = coinsEarned;
        UserData["coinsSpent"] = coinsSpent;
        UserData["coinsPurchased"] = coinsPurchased;
        UserData["purchasesMade"] = purchasesMade;
        UserData["totalCentsSpent"] = totalCentsSpent;

        // Saved so that a later ApplyLoadedData, even on another install, can adopt the same
        // metrics ID.
        UserData[SocialPlayerProfile.METRICS_ID_KEY] = metricsID;

        // Coins, items and local scores are stored as nested strings, while the external store
        // goes in as a nested dictionary; ApplyLoadedData and ResolveStateConflict read each back
        // in the same shape.
        UserData[SocialPlayerProfile.COINS_DATA_KEY] = CoinsData.SaveToJsonString();
        UserData[SocialPlayerProfile.ITEMS_DATA_KEY] = ItemsData.SaveAsString();

        UserData[SocialPlayerProfile.EXTERNAL_DATA_KEY] = storedData.Dictionary();

        UserData[PREVIOUS_HIGHSCORES] = localScoreList.SaveToString();

        string saveString = MiniJSON.Json.Serialize(UserData);
        return saveString;
    }

    /// <summary>
    /// Builds the save string (which first raises OnWritingUserSaveData), hands the bytes to the
    /// data handler and then clears requiresSave.
    /// </summary>
    public void Save()
    {
        // Save User data Here at time of Save
        SocialPlayerProfileDataHandler.SaveData(this, GetSaveString().ToByteArray());
        requiresSave = false;
    }

    /// <summary>
    /// Accepts whatever boxed type the JSON parser produced for a number, converting it with
    /// Convert.ToInt32; a missing key yields defaultValue.
    /// </summary>
    private int UserDataAsInt(string key, int defaultValue = 0)
    {
        object val;
        if (UserData.TryGetValue(key, out val))
        {
            return Convert.ToInt32(val);
        }
        return defaultValue;
    }

    /// <summary>
    /// A missing key or a value that is not a string, such as JSON null, yields defaultValue.
    /// </summary>
    private string UserDataAsString(string key, string defaultValue = "")
    {
        object val;
        if (UserData.TryGetValue(key, out val))
        {
            string asString = val as string;
            if (asString!=null)
                return asString;
        }
        return defaultValue;
    }

    /// <summary>
    /// The method is called after load to initialize user data
    /// </summary>
    public void ApplyLoadedData(string data, bool didMerge, bool newUser)
    {
        // With null or empty data every field keeps its current value, but DoOnDataLoaded still
        // runs so listeners learn that loading ended.
        if (!string.IsNullOrEmpty(data))
        {
            // Replaces UserData with the parsed save, so unhandled keys in it survive into the
            // next GetSaveString.
            UserData = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
            currentTutorialStep = UserDataAsInt("currentTutorialStep", 0);
            currentTutorialType = UserDataAsInt("currentTutorialType", 0);
            currentTutorialItemStep = UserDataAsInt("currentTutorialItemStep", 0);

            totalRoundsStarted = UserDataAsInt("totalRoundsStarted", 0);
            totalRoundsFinished = UserDataAsInt("totalRoundsFinished", 0);
            sessionCount = UserDataAsInt("sessionCount", 0);

            string oldMetricsID = metricsID;

            // A save without a metrics ID keeps the current one; a different one is adopted and
            // also written to PlayerPrefs so new profiles on this install start with it.
            metricsID = UserDataAsString(SocialPlayerProfile.METRICS_ID_KEY, oldMetricsID);

            if (metricsID != oldMetricsID)
            {
                MostRecentMetricsID = metricsID; // let's be consistent and always use the most recent metrics ID that we know of
            }

            coinsFromGifts = UserDataAsInt("coinsFromGifts", 0);
            coinsEarned = UserDataAsInt("coinsEarned", 0);
            coinsSpent = UserDataAsInt("coinsSpent", 0);
            coinsPurchased = UserDataAsInt("coinsPurchased", 0);
            purchasesMade = UserDataAsInt("purchasesMade", 0);
            totalCentsSpent = UserDataAsInt("totalCentsSpent", 0);

            // Load Previous Highscores...
            if (UserData.ContainsKey(PREVIOUS_HIGHSCORES) && UserData[PREVIOUS_HIGHSCORES] is String)
            {
                // Only applied when the stored value is a string, the shape GetSaveString writes.
                localScoreList.LoadFromString((string)UserData[PREVIOUS_HIGHSCORES]);
            }

            if (UserData.ContainsKey(SocialPlayerProfile.COINS_DATA_KEY) && UserData[SocialPlayerProfile.COINS_DATA_KEY] is string)
            {
                string coinsSaveState = UserData[SocialPlayerProfile.COINS_DATA_KEY] as string;
                CoinsData.LoadFromString(coinsSaveState);
            }

            if (UserData.ContainsKey(SocialPlayerProfile.ITEMS_DATA_KEY) && UserData[SocialPlayerProfile.ITEMS_DATA_KEY] is string)
            {
                string itemsSaveState = (string)UserData[SocialPlayerProfile.ITEMS_DATA_KEY];
                ItemsData.LoadFromString(itemsSaveState);
            }

            // The external store was saved as a nested dictionary; its values are converted to
            // strings before the store takes it over.
            if (UserData.ContainsKey(SocialPlayerProfile.EXTERNAL_DATA_KEY))
            {
                var dict = UserData[SocialPlayerProfile.EXTERNAL_DATA_KEY] as Dictionary<string, object>;
                if (dict != null)
                    storedData.TakeDictionary(dict.ConvertStringObjectDictToStringString());
            }
        }

        // Runs for both filled and empty data, which ends the load started in LoadSlot.
        DoOnDataLoaded(newUser);
    }

    /// <summary>
    /// Clears isDownloading before notifying, so handlers of OnDataLoaded and UserFinishedLoading
    /// already see IsDownloading as false.
    /// </summary>
    private void DoOnDataLoaded(bool isFreshUser)
    {
        isDownloading = false;
        if (SocialPlayerProfile.OnDataLoaded != null)
        {
            SocialPlayerProfile.OnDataLoaded(this);
        }
        //We need to this as we may call game data loaded before we have a cache for this user, and need to ensure it is cached
        SingletonMonoBehaviour<UserProfileManager>.instance.UserFinishedLoading(this, isFreshUser);
    }

    /// <summary>
    /// Clears all google play data.
    /// </summary>
    /// <param name="callback">Callback(Success)</param>
    public void ClearAllGooglePlayData(Action<bool> callback)
    {

        // For a profile that is not a UserIsGPGSUser one, the callback reports success at once.
        if (UserIsGPGSUser())
        {
        }
        else
        {
            callback(true);
        }
    }

    #region ClearDataHandler class
    /// <summary>
    /// Adapter that turns a save-completion callback into the Action&lt;bool&gt; passed to its
    /// constructor; load results are ignored.
    /// </summary>
    public class ClearDataHandler
    {
        System.Action<bool> handler;

        public ClearDataHandler(System.Action<bool> callback)
        {
            handler = callback;
        }

        public void OnStateLoaded(bool success, int slot, byte[] data)
        {
        }

        /// <summary>
        /// Resolves any conflict to an empty byte array.
        /// </summary>
        public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData)
        {
            return new byte[0];
        }

        public void OnStateSaved(bool success, int slot)
        {
            if (handler != null)
            {
                handler(success);
            }
        }
    }
    #endregion
    #endregion
}
