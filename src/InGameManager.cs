public class InGameManager : SingletonMono<InGameManager>
{
    /// <summary>
    /// The next opponent is the next fighter in the list that is neither the player nor the one
    /// just beaten.
    /// </summary>
    public void CreateNewNpcEnemy()
    {
        GameManager gameManager = SingletonMono<GameManager>.I;
        int count = ConfigDataManager.configFighter.records.Count;
        int next = gameManager.npc;
        do
        {
            next = (next + 1) % count;
        }
        while (next == gameManager.player || next == gameManager.npc);
        gameManager.npc = next;
    }
}
