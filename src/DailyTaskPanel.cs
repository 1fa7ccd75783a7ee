using UnityEngine;

public class DailyTaskPanel : MonoBehaviour
{
    /// <summary>
    /// True while today's tasks have not been seen.
    /// </summary>
    public bool CheckDailyTask()
    {
        return !SingletonMono<DataManager>.I.saveData.dailyTaskSeen;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        SingletonMono<DataManager>.I.saveData.dailyTaskSeen = true;
        SingletonMono<DataManager>.I.SaveGameData();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
