/*
 * Keeps the player's progress in a SaveData object and writes it as indented JSON to save.json
 * under the persistent data path after each change. Awake reads the file if it exists, or else
 * starts a new save and writes it at once; the other methods change one or two fields and save
 * right away. CheckResetNewDay compares only the date part of local time, so the daily counters
 * reset at most once per calendar day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EltaZaUtils;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SaveData
{
    public int zeni;
    public int diamond;
    public List<string> unlockedCharacters = new List<string>();
    public Dictionary<string, int> iapPurchased = new Dictionary<string, int>();
    public DateTime starterPackTime;
    public int dayLogin;
    public DateTime lastFreeCasino;
    public DateTime lastDay;
    public bool dailyTaskSeen;
    public int boostPower;
    public int boostHp;
    public int boostKi;
    public int rewardVideoView;
    public int lastHeroChoose;
}

public class DataManager : SingletonMono<DataManager>
{
    const int DAILY_LOGIN_ZENI = 1000;

    public SaveData saveData;

    public int zeni
    {
        get { return saveData.zeni; }
    }

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    void Awake()
    {
        if (File.Exists(SavePath))
        {
            // Fields missing from the file keep the values SaveData's initializers give them.
            saveData = JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(SavePath));
        }
        else
        {
            // A new save opens the starter pack window now and unlocks only the first fighter.
            saveData = new SaveData();
            saveData.starterPackTime = DateTimeHelper.GetTimeNow();
            // Needs at least one fighter record; an empty table throws here.
            saveData.unlockedCharacters.Add(ConfigDataManager.configFighter.records[0].name);
            SaveGameData();
        }
    }

    public void SaveGameData()
    {
        // Made first because WriteAllText fails on a missing folder; for an existing folder this
        // does nothing.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveData, Formatting.Indented));
    }

    public void AddDiamond(int amount)
    {
        saveData.diamond += amount;
        SaveGameData();
    }

    public bool IsUnlockCharacter(string name)
    {
        return saveData.unlockedCharacters.Contains(name);
    }

    public void ViewRewaredAds()
    {
        saveData.rewardVideoView++;
        SaveGameData();
    }

    /// <summary>
    /// On the first call of a new date the rewarded video count and the daily tasks start over.
    /// </summary>
    public void CheckResetNewDay()
    {
        DateTime today = DateTimeHelper.GetTimeNow().Date;
        if (saveData.lastDay.Date != today)
        {
            saveData.lastDay = today;
            saveData.rewardVideoView = 0;
            saveData.dailyTaskSeen = false;
            SaveGameData();
        }
    }

    public void UpdateLoginReward(int day)
    {
        saveData.dayLogin = day;
        saveData.zeni += DAILY_LOGIN_ZENI;
        SaveGameData();
    }
}
