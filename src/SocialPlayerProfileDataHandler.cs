/*
 * Moves a profile's save bytes between the profile and storage, and reconciles two copies of a
 * save. LoadData creates a handler per call. For a profile that is not a UserIsGPGSUser one, it
 * reads a base64 string from PlayerPrefs and passes the decoded bytes straight to OnStateLoaded.
 * For a UserIsGPGSUser profile it only records the local bytes through MergeAfterLoad, for a later
 * OnStateLoaded call. OnStateLoaded decides whether to merge before calling ApplyLoadedData, and
 * ResolveStateConflict merges two JSON saves key by key, with counters either summed or maxed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class SocialPlayerProfileDataHandler
{
    const int SAVE_SLOT = 0; //save to first slot

    /// <summary>
    /// Stored under this suffix appended to the user ID kept in PlayerPrefs, so each stored user ID
    /// has its own save entry.
    /// </summary>
    const string SAVE_KEY = "ToyManiaSaveDataSlot";

    SocialPlayerProfile playerProfile;
    /// <summary>
    /// Bytes to merge into the next loaded state; null or empty means no merge.
    /// </summary>
    byte[] mergeData;

    private SocialPlayerProfileDataHandler(SocialPlayerProfile playerProfile)
    {
        this.playerProfile = playerProfile;
        this.mergeData = null;
    }

    /// <summary>
    /// Loads the data for the requested player
    /// </summary>
    public static void LoadData(SocialPlayerProfile playerProfile, bool mergeWithLocallySavedData)
    {
        SocialPlayerProfileDataHandler dataHandler = new SocialPlayerProfileDataHandler(playerProfile);

        if (playerProfile.UserIsGPGSUser())
        {
            if (mergeWithLocallySavedData)
            {
                dataHandler.MergeAfterLoad(GetLocallySavedData());
            }
        }
        else
        { // Load Tencent Data
            dataHandler.OnStateLoaded(true, SAVE_SLOT, GetLocallySavedData());
        }
    }

    /// <summary>
    /// Returns the player's locally saved data.
    /// </summary>
    static byte[] GetLocallySavedData()
    {
        string userID = PlayerPrefs.GetString("TencentUserID");
        // When no save exists, the default empty string decodes to an empty array, which
        // OnStateLoaded treats as a new user.
        return Convert.FromBase64String(PlayerPrefs.GetString(userID + SAVE_KEY, string.Empty));
    }

    /// <summary>
    /// Saves the player data
    /// </summary>
    public static void SaveData(SocialPlayerProfile playerProfile, byte[] saveData)
    {
        if (playerProfile.UserIsGPGSUser())
        {
        }
        else
        { // save to local Android file if user not logged in
            // Convert.FromBase64String ignores the inserted line breaks, so GetLocallySavedData
            // can read this string back.
            string s = Convert.ToBase64String(saveData, Base64FormattingOptions.InsertLineBreaks);
            PlayerPrefs.SetString(PlayerPrefs.GetString("TencentUserID") + SAVE_KEY, s);
            // Writes PlayerPrefs to disk now.
            PlayerPrefs.Save();
        }
    }


    public void MergeAfterLoad(byte[] data)
    {
        mergeData = data;
    }


    public void OnStateLoaded(bool success, int slot, byte[] data)
    {

        // newUser depends only on whether the loaded data is empty, not on success.
        bool mergeWithLocalSaveData = mergeData != null && mergeData.Length > 0;
        bool newUser = (data == null || data.Length == 0);

        var profile = playerProfile;

        if (success && data != null && data.Length > 0)
        {
            // mergeData goes in as the local side and the loaded data as the server side, with
            // tallies summed; for example coinsEarned 120 locally and 300 loaded becomes 420.
            if (mergeWithLocalSaveData) {              
                data = ResolveStateConflict(mergeData, data, ResolveMethod.ADD);               
            }
            profile.ApplyLoadedData(data.ByteArrayToString(), didMerge: mergeWithLocalSaveData, newUser: newUser);
        }
        else if (mergeWithLocalSaveData) { // The data may not exist in PlayerPrefs if this is the first time a user is logged in
            // With nothing loaded but local data present, the local save is applied unmerged.
            profile.ApplyLoadedData (mergeData.ByteArrayToString (),didMerge: mergeWithLocalSaveData, newUser: newUser);
        } else {
            // Neither source had data, so the profile keeps its defaults but still completes
            // loading.
            profile.ApplyLoadedData(null,didMerge:mergeWithLocalSaveData, newUser:newUser);
        }
    }


    public void OnStateSaved(bool success, int slot)
    {
    }

    /// <summary>
    /// Two copies of the same save are reconciled with tallies maxed rather than summed;
    /// coinsEarned 120 and 300 gives 300.
    /// </summary>
    public byte[] OnStateConflict(int slot, byte[] local, byte[] server)
    {
        return ResolveStateConflict(local, server, ResolveMethod.MAX);
    }

    enum ResolveMethod
    {
        MAX,
        ADD
    };

    /// <summary>
    /// localDict is the base of the result: for any key not merged below, the local value wins and
    /// server-only keys are added at the end. A null side returns the other side unchanged.
    /// </summary>
    private static byte[] ResolveStateConflict(byte[] local, byte[] server, ResolveMethod resolveMethodForTallyItems)
    {
        if (server == null)
        {

            Debug.LogError("???? - Server Data was NULL...");
            return local;
        }
        if (local == null)
        {

            Debug.LogError("???? - Local Data was NULL...");
            return server;
        }

        var localStr = local.ByteArrayToString();
        var serverStr = server.ByteArrayToString();

        Debug.Log("Load Conflict Occured: OnStateConflict()\nlocal: " + localStr);
        Debug.Log("server: " + serverStr + "");

        var localDict = Json.Deserialize(localStr) as Dictionary<string, object>;
        var serverDict = Json.Deserialize(serverStr) as Dictionary<string, object>;

        // Coins Merging
        var localCoins = localDict.ContainsKey(SocialPlayerProfile.COINS_DATA_KEY) ? localDict[SocialPlayerProfile.COINS_DATA_KEY] as string : null;
        var serverCoins = serverDict.ContainsKey(SocialPlayerProfile.COINS_DATA_KEY) ? serverDict[SocialPlayerProfile.COINS_DATA_KEY] as string : null;

        // Coins and items use their own Merge when both sides have them, take the server copy when
        // only it has one, and otherwise keep the local copy.
        if (localCoins != null && serverCoins != null)
        {
            var localCoinData = new PerDeviceDataStore();
            localCoinData.LoadFromString(localCoins);
            var serverCoinData = new PerDeviceDataStore();
            serverCoinData.LoadFromString(serverCoins);

            var mergedCoinData = PerDeviceDataStore.Merge(localCoinData, serverCoinData);
            localDict[SocialPlayerProfile.COINS_DATA_KEY] = mergedCoinData.SaveToJsonString();
        }
        else if (serverCoins != null)
        {
            localDict[SocialPlayerProfile.COINS_DATA_KEY] = serverCoins;
        }
        else
        {
            // keep local coins data because the server data had none
        }

        var localItems = localDict.ContainsKey(SocialPlayerProfile.ITEMS_DATA_KEY) ? localDict[SocialPlayerProfile.ITEMS_DATA_KEY] as string : null;
        var serverItems = serverDict.ContainsKey(SocialPlayerProfile.ITEMS_DATA_KEY) ? serverDict[SocialPlayerProfile.ITEMS_DATA_KEY] as string : null;

        if (localItems != null && serverItems != null)
        {
            var localItemData = new UserItemStore();
            localItemData.LoadFromString(localItems);
            var serverItemData = new UserItemStore();
            serverItemData.LoadFromString(serverItems);

            var mergedItemData = UserItemStore.Merge(localItemData, serverItemData);
            localDict[SocialPlayerProfile.ITEMS_DATA_KEY] = mergedItemData.SaveAsString();
        }
        else if (serverItems != null)
        {
            localDict[SocialPlayerProfile.ITEMS_DATA_KEY] = serverItems;
        }
        else
        {
            // keep local items data because the server data had none
        }

        // The server's metrics ID replaces the local one whenever the server has one.
        if(serverDict.ContainsKey("MetricsID")) {
            localDict["MetricsID"] = serverDict["MetricsID"];
        }

        // Tutorial progress is always the larger of the two; a key missing on one side counts as
        // 0.
        localDict["currentTutorialStep"] = ResolveIntValue(localDict, serverDict, "currentTutorialStep", ResolveMethod.MAX);
        localDict["currentTutorialType"] = ResolveIntValue(localDict, serverDict, "currentTutorialType", ResolveMethod.MAX);
        localDict["currentTutorialItemStep"] = ResolveIntValue(localDict, serverDict, "currentTutorialItemStep", ResolveMethod.MAX);

        foreach (string item in SocialPlayerProfile.tallyItemKeys)
        {
            localDict[item] = ResolveIntValue(localDict, serverDict, item, resolveMethodForTallyItems);
        }
        // Both saved score lists are loaded into one store, old weeks are culled and the result is
        // written back; if either side lacks scores, the local value stays as it is.
        if (localDict.ContainsKey(SocialPlayerProfile.PREVIOUS_HIGHSCORES) && serverDict.ContainsKey(SocialPlayerProfile.PREVIOUS_HIGHSCORES)) {
            var highscoreCollection = new LocalLeaderboardStore();
            highscoreCollection.LoadFromString((string)localDict[SocialPlayerProfile.PREVIOUS_HIGHSCORES]);
            highscoreCollection.LoadFromString((string)serverDict[SocialPlayerProfile.PREVIOUS_HIGHSCORES]);

            if(highscoreCollection.CullOldScores()) { // get rid of old week highscores
                Debug.LogError("Culled weekly scores...");
            }
            localDict[SocialPlayerProfile.PREVIOUS_HIGHSCORES] = highscoreCollection.SaveToString();
        }

        // external (3rd party data storage)
        if (localDict.ContainsKey(SocialPlayerProfile.EXTERNAL_DATA_KEY) && serverDict.ContainsKey(SocialPlayerProfile.EXTERNAL_DATA_KEY))
        {
            var localExtData = localDict[SocialPlayerProfile.EXTERNAL_DATA_KEY] as Dictionary<string, object>;
            var serverExtData = serverDict[SocialPlayerProfile.EXTERNAL_DATA_KEY] as Dictionary<string, object>;
            // Server keys are copied only when local lacks them, so local values win for keys
            // present on both sides.
            foreach (var kvp in serverExtData)
            {
                if (!localExtData.ContainsKey(kvp.Key))
                    localExtData[kvp.Key] = kvp.Value;
            }
            localDict[SocialPlayerProfile.EXTERNAL_DATA_KEY] = localExtData;
        }

        // catch all for other values in server we didn't handle explicitly
        foreach (var kvp in serverDict)
        {
            // Adds keys found only on the server.
            if (!localDict.ContainsKey(kvp.Key))
            {
                localDict[kvp.Key] = kvp.Value;
            }
        }

        var mergedJson = Json.Serialize(localDict);
        return mergedJson.ToByteArray();
    }

    /// <summary>
    /// The default case falls through to MAX, so an unlisted method takes the larger value.
    /// </summary>
    static int ResolveIntValue(IDictionary<string, object> dictA, IDictionary<string, object> dictB, string key, ResolveMethod method)
    {
        int valA = GetIntegerValue(dictA, key, 0);
        int valB = GetIntegerValue(dictB, key, 0);
        switch (method)
        {
            case ResolveMethod.MAX:
            default:
                return Mathf.Max(valA, valB);
            case ResolveMethod.ADD:
                return valA + valB;
        }
    }

    /// <summary>
    /// A missing key returns defaultValue; present values go through Convert.ToInt32.
    /// </summary>
    static int GetIntegerValue(IDictionary<string, object> dict, string key, int defaultValue)
    {
        if (dict.ContainsKey(key))
        {
            return Convert.ToInt32(dict[key]);
        }
        return defaultValue;
    }
}
