/*
 * Offers the starter pack with a countdown in seconds from saveData.starterPackTime against a
 * fixed limit. WalkIn closes the dialog at once if the limit has passed. Otherwise it shows the
 * diamond object and the limit label and starts a countdown that refreshes every second. When the
 * countdown runs out, this dialog closes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EltaZaUtils;

public class BuyStarterPackDialog : BaseDialog
{
    public Text LBL_DIAMOND;
    public Text LBL_ZENI;
    public Image IMG_FIGHTER;
    public GameObject DIAMOND;
    public Text LBL_LIMIT;
    int packID = (int)PurchasablePacks.STARTER_PACK_1;
    public override void Setup(DialogParams dialogParams)
    {
    }

    public override void WalkIn()
    {
        base.WalkIn();
        // The limit here differs from the one in BuyPoorComboPack1Dialog, though both count from
        // the same starterPackTime.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3.599964e+08)
        {
            DialogManager.Hide();
            LBL_LIMIT.gameObject.SetActive(false);
        }
        else
        {
            DIAMOND.SetActive(true);
            LBL_LIMIT.gameObject.SetActive(true);
            StartCoroutine(CountDown());
        }
    }

    IEnumerator CountDown()
    {
        double remainTime = 0;
        // The label is written before each one-second wait. The loop ends after the first tick
        // where the remaining time is negative.
        do
        {
            remainTime = 3.599964e+08 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            LBL_LIMIT.text = "Limit times: " + ParseTime((int)remainTime);
            yield return new WaitForSeconds(1f);
        } while (remainTime >= 0);
        yield return null;
        // Hide(this) only closes this dialog if it is still on top. Otherwise DialogManager logs
        // errors and leaves it open.
        DialogManager.Hide(this);
    }

    string ParseTime(int totalSeconds)
    {
        // Example: 3725 seconds formats as "01:02:05"; hours go past 24 without wrapping.
        int seconds = totalSeconds % 60;
        int minutes = (totalSeconds / 60) % 60;
        int hours = totalSeconds / 3600;

        // Format the time as two-digit numbers
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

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
