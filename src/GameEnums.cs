/// <summary>
/// PurchasablePacks' order matches ShopManager's product id table, so a pack's value is its index
/// there.
/// </summary>
public enum PurchasablePacks
{
    STARTER_PACK_1,
    COMBO_PACK_1,
    COMBO_PACK_2,
    POOR_COMBO_PACK_1,
    POOR_COMBO_PACK_2
}

public enum MusicIndex
{
    MAIN,
    ARCADE,
    PREPARE
}

public enum MenuSoundIndex
{
    CLICK,
    BACK,
    CHOOSE
}

public enum GameMode
{
    ARCADE,
    TRANING
}
