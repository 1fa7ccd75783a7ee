/*
 * Offers combo pack 2: OK only closes the dialog, while buying closes it first and then hands the
 * pack ID to ShopManager.
 */
using UnityEngine;

public class BuyComboPack2Dialog : BaseDialog
{
    int packID = (int)PurchasablePacks.COMBO_PACK_2;

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }

    public void OnBuyIAPPack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
        SingletonMono<ShopManager>.I.BuyAGamePack(packID);
    }
}
