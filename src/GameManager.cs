using System;

public class GameManager : SingletonMono<GameManager>
{
    public int map;
    public int player;
    public int npc;
    public GameMode gameMode = GameMode.ARCADE;
    public bool BoostPower;
    public bool BoostHp;
    public bool BoostKi;

    private Random random = new Random();

    /// <summary>
    /// Picks an opponent other than the player and opens the pre-match screen.
    /// </summary>
    public void OnPlay()
    {
        int count = ConfigDataManager.configFighter.records.Count;
        npc = (player + 1 + random.Next(count - 1)) % count;
        ViewManager.SwitchView(ViewIndex.PrepareFightView);
    }
}
