/*
 * Lets the player pick boosters before a match, with slot 0 for power, 1 for HP and 2 for ki. A
 * slot with stock is only marked as chosen. A slot without stock offers a rewarded video through
 * MessageWithOptionDialog, and a finished video adds 3 to that stock. OnNext spends one of each
 * chosen booster from save data, except in training mode, and sets the matching GameManager flags.
 * It then starts play and closes this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using EltaZaUtils;

public class BoosterDialog : BaseDialog
{
    public Text[] BoosterRemainText;
    public Text[] BoosterUseText;
    /// <summary>
    /// Marks which slots were chosen for the next match; stock is not deducted until OnNext.
    /// </summary>
    bool[] usedBooster = new bool[3];
    public override void Setup(DialogParams dialogParams)
    {
        // Setup runs on every show, so a reused instance starts with nothing chosen.
        usedBooster[0] = false;
        usedBooster[1] = false;
        usedBooster[2] = false;
        UpdateUi();
    }

    public void OnNext()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        // The flags are cleared first, so boosts from an earlier match never carry over. Below, a
        // flag is set only when its slot was chosen and still has stock. In training mode all
        // three stay false and no stock is spent.
        SingletonMono<GameManager>.I.BoostPower = false;
        SingletonMono<GameManager>.I.BoostHp = false;
        SingletonMono<GameManager>.I.BoostKi = false;

        if (SingletonMono<GameManager>.I.gameMode != GameMode.TRANING)
        {
            // Example: power chosen with boostPower 2 leaves boostPower 1 and BoostPower true.
            // Chosen with boostPower 0, nothing changes and the flag stays false.
            if (usedBooster[0] && SingletonMono<DataManager>.I.saveData.boostPower > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostPower--;
                SingletonMono<GameManager>.I.BoostPower = true;
            }

            if (usedBooster[1] && SingletonMono<DataManager>.I.saveData.boostHp > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostHp--;
                SingletonMono<GameManager>.I.BoostHp = true;
            }

            if (usedBooster[2] && SingletonMono<DataManager>.I.saveData.boostKi > 0)
            {
                SingletonMono<DataManager>.I.saveData.boostKi--;
                SingletonMono<GameManager>.I.BoostKi = true;
            }
        }


        SingletonMono<GameManager>.I.OnPlay();
        // Hide closes the current dialog, which is this one while the player taps its buttons.
        DialogManager.Hide();
    }

    public void OnBack()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }

    public void AdsBoost(int boostType)
    {
        // A slot that is already chosen ignores further taps; nothing here unmarks it.
        if (usedBooster[boostType])
        {
            return;
        }

        // With stock left, the slot is only marked and the labels refreshed; no ad is offered.
        if ((boostType == 0 && SingletonMono<DataManager>.I.saveData.boostPower > 0) ||
        (boostType == 1 && SingletonMono<DataManager>.I.saveData.boostHp > 0) ||
        (boostType == 2 && SingletonMono<DataManager>.I.saveData.boostKi > 0))
        {
            usedBooster[boostType] = true;
            UpdateUi();
            return;
        }

        var param = new MessageWithOptionDialogParams();
        param.option = "Watch";
        param.defaultOption = "No";
        // MessageWithOptionDialog hides itself before calling this, so the message dialogs shown
        // here stack on the dialog beneath it.
        param.OnOptionButton = () =>
        {
            // No video is offered once rewardVideoView has reached 20 or AdsManager reports no
            // video.
            if (SingletonMono<DataManager>.I.saveData.rewardVideoView >= 20 || !SingletonMono<AdsManager>.I.IsVideoAvaiable())
            {
                MessageDialogParams param2 = new MessageDialogParams();
                param2.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, param2);
                return;
            }
            SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_START", "placement", "BOOSTER_TYPE_" + boostType);
            // Stock is granted only when the video ends with AdsVideoEndError.None; any other
            // status grants nothing. A reward adds stock without choosing the slot, so the player
            // must tap again to use it.
            bool success = SingletonMono<AdsManager>.I.ShowVideo((status) =>
            {
                if (status == AdsManager.AdsVideoEndError.None)
                {
                    SingletonMono<TrackingManager>.I.TrackEvent("REWARD_VIDEO_DONE", "placement", "BOOSTER_TYPE_" + boostType);
                    // Any boostType other than 0 or 1 falls through to the ki branch, here and in
                    // the message below.
                    if (boostType == 0)
                    {
                        SingletonMono<DataManager>.I.saveData.boostPower += 3;
                    }
                    else if (boostType == 1)
                    {
                        SingletonMono<DataManager>.I.saveData.boostHp += 3;
                    }
                    else
                    {
                        SingletonMono<DataManager>.I.saveData.boostKi += 3;
                    }
                    SingletonMono<DataManager>.I.ViewRewaredAds();
                    SingletonMono<DataManager>.I.SaveGameData();
                    UpdateUi();
                }
            });
            // A false return from ShowVideo gets the same "not available" message as the check
            // above.
            if (!success)
            {
                MessageDialogParams param2 = new MessageDialogParams();
                param2.msg = "Ads not available! Please come back later!";
                DialogManager.Show(DialogIndex.MessageDialog, param2);
            }
        };
        if (boostType == 0)
        {
            param.msg = "Watch ads to boost 30% DMG for 3 matchs!!";
        }
        else if (boostType == 1)
        {
            param.msg = "Watch ads to boost 50% HP for 3 matchs!!";
        }
        else
        {
            param.msg = "Watch ads to have FULL KI for 3 matchs!!";
        }
        DialogManager.Show(DialogIndex.MessageWithOptionDialog, param);
    }

    private void UpdateUi()
    {
        // Shows the saved stock for each slot, read fresh on every refresh.
        BoosterRemainText[0].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostPower;
        BoosterRemainText[1].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostHp;
        BoosterRemainText[2].text = "Remain: " + SingletonMono<DataManager>.I.saveData.boostKi;

        // Each slot's label follows AdsBoost's branches: "USED" when chosen, "USE" when stock is
        // above 0, otherwise "WATCH ADS".
        for (int i = 0; i < BoosterUseText.Length; i++)
        {
            if (usedBooster[i])
            {
                BoosterUseText[i].text = "USED";
            }
            else if (i == 0)
            {

                BoosterUseText[i].text = (SingletonMono<DataManager>.I.saveData.boostPower > 0) ? "USE" : "WATCH ADS";
            }
            else if (i == 1)
            {
                BoosterUseText[i].text = (SingletonMono<DataManager>.I.saveData.boostHp > 0) ? "USE" : "WATCH ADS";
            }
            else if (i == 2)
            {
                BoosterUseText[i].text = (SingletonMono<DataManager>.I.saveData.boostKi > 0) ? "USE" : "WATCH ADS";
            }

        }

    }

}
