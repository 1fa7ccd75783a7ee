/// <summary>
/// None is left out when GameScene builds dialog prefabs; each other name names one prefab.
/// </summary>
public enum DialogIndex
{
    None,
    MessageDialog,
    ExitGameDialog,
    DailyLoginDialog,
    BuyZeniDialog,
    MessageWithOptionDialog,
    BuyDiamondDialog,
    BuyStarterPackDialog,
    YesNoDialog,
    BoosterDialog,
    AchievementDialog,
    BuyComboPack1Dialog,
    BuyComboPack2Dialog,
    BuyPoorComboPack1Dialog,
    BuyPoorComboPack2Dialog
}
