/*
 * Offers a pack for a limited time, measured in seconds from saveData.starterPackTime against a
 * fixed limit. WalkIn closes the dialog if the limit has passed. Otherwise it shows the limit
 * label and starts a coroutine that refreshes the remaining time every second. Both buttons close
 * the dialog, and buying also starts the purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EltaZaUtils;

public class BuyPoorComboPack1Dialog : BaseDialog
{
    public Text LBL_LIMIT;

    int packID = (int)PurchasablePacks.POOR_COMBO_PACK_1;
    public override void Setup(DialogParams dialogParams)
    {
    }
    public override void WalkIn()
    {
        base.WalkIn();

        double elapsedTime = (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
        // When DialogManager walks this dialog in, it is the current dialog, so Hide closes this
        // one.
        if (elapsedTime >= 3.600828e+08)
        {
            DialogManager.Hide();
            LBL_LIMIT.gameObject.SetActive(false);
        }
        else
        {
            LBL_LIMIT.gameObject.SetActive(true);
            StartCoroutine(CountDown());
        }
    }

    IEnumerator CountDown()
    {
        double remainTime = 0;
        // The do-while writes the label at least once. It stops only after a tick where the
        // remaining time is negative, then hides just the label and leaves the dialog open.
        do
        {
            remainTime = 3.600828e+08 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            LBL_LIMIT.text = "Limit time: " + ParseTime((int)remainTime);
            yield return new WaitForSeconds(1f);
        } while (remainTime >= 0);
        yield return null;
        LBL_LIMIT.gameObject.SetActive(false);
    }

    string ParseTime(int totalSeconds)
    {
        // Example: 3725 seconds gives 5 seconds, 62 % 60 = 2 minutes and 1 hour, so "01:02:05".
        // Hours are not wrapped at 24.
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
