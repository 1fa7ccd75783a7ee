/*
 * Reads the fighter and battle map tables from JSON text assets once, before ConfigDataManager is
 * first used; each JSON is an object whose records array fills a ConfigTable. A missing asset
 * makes Load throw, surfacing as a TypeInitializationException.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ConfigFighterRecord
{
    public string name;
    public string image;
    public string skin_name;
}

public class ConfigBattleMapRecord
{
    public string name;
}

public class ConfigTable<T>
{
    public List<T> records = new List<T>();
}

/// <summary>
/// The config tables, read once from Resources/Config.
/// </summary>
public static class ConfigDataManager
{
    public static ConfigTable<ConfigFighterRecord> configFighter = Load<ConfigFighterRecord>("Config/ConfigFighter");
    public static ConfigTable<ConfigBattleMapRecord> configBattleMap = Load<ConfigBattleMapRecord>("Config/ConfigBattleMap");

    static ConfigTable<T> Load<T>(string path)
    {
        return JsonConvert.DeserializeObject<ConfigTable<T>>(Resources.Load<TextAsset>(path).text);
    }
}
