/*
 * Runs the main menu screen. Setup first runs the daily-reset check on save data, then sets up the
 * daily login, casino free-spin and starter-pack widgets. Each widget either shows its ready state
 * at once or starts a coroutine that polls the clock every second until time runs out, then flips
 * to ready. The menu buttons play a sound and then either open a dialog or pass a view switch to
 * the loading view as a callback. An offer-wall handler on AdsManager toggles a badge; it is added
 * in Setup and removed in WalkedOut. A static flag makes the starter-pack dialog open by itself
 * only on the first Setup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using EltaZaUtils;

public class MenuView : View
{
    public DailyTaskPanel OBJ_DAILY_TASK_PANEL;
    public GameObject OBJ_DAILY_TASK_NOTE;
    public Text LBL_DAILY_LOGIN_TIME;
    public GameObject OBJ_DAILY_LOGIN_NOTE;
    public Text LBL_CASINO_TIME;
    public GameObject OBJ_CASINO_NOTE;
    public Button BTN_STARTER_PACK;
    public Text LBL_STARTER_PACK_TIME;
    public GameObject OBJ_STARTER_PACK_NOTE;
    public RectTransform STARTER_PACK_GROUP;

    public Text LBL_VERSION;
    public GameObject OBJ_OFFER_WALL_NOTE;

    /// <summary>
    /// Tracks whether the daily task panel is open, so OnDailyMission can toggle it; each Setup
    /// resets it to closed.
    /// </summary>
    private bool isOpenDailyTask;

    public override void Setup(ViewParams viewParams)
    {
        // Runs before the widget setups below, so they read save data after this check.
        SingletonMono<DataManager>.I.CheckResetNewDay();
        LBL_VERSION.text = "Version: " + Application.version;
        LBL_VERSION.transform.parent.gameObject.SetActive(false);
        SetupDailyLogin();
        SetupCasino();
        SetupStarterButton();
        // The badge is shown only when CheckDailyTask reports a task.
        bool hasTask = OBJ_DAILY_TASK_PANEL.CheckDailyTask();
        OBJ_DAILY_TASK_NOTE.SetActive(hasTask);
        isOpenDailyTask = false;

        OBJ_OFFER_WALL_NOTE.SetActive(false);
        // Removed again in WalkedOut, so a pooled menu set up once more holds one handler.
        SingletonMono<AdsManager>.I.OnOfferRewardAvaiable += OnOfferRewardAvaiable;
        // The dialog opens by itself only while the static flag is still set and
        // SetupStarterButton left the button active.
        if (shouldShowStarter && BTN_STARTER_PACK.gameObject.activeSelf)
        {
            StartCoroutine(ShowStarterPack());
        }
        // Cleared whether or not the dialog was shown, so every later Setup in the same run skips
        // the automatic dialog.
        shouldShowStarter = false;
        Refresh();
    }

    /// <summary>
    /// Static, so it is shared by all MenuView instances and keeps its value when the view is set
    /// up again.
    /// </summary>
    private static bool shouldShowStarter = true;

    void OnOfferRewardAvaiable(bool avaiable)
    {
        OBJ_OFFER_WALL_NOTE.SetActive(avaiable);
    }

    public override void Refresh()
    {
        base.Refresh();

        // Checking ContainsKey before indexing avoids a KeyNotFoundException. Refresh only ever
        // hides the button; it never shows it again.
        bool hideStarterpack = (SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0)
                                || (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3.599964e+08;
        if (hideStarterpack)
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
        }

    }

    IEnumerator ShowStarterPack()
    {
        yield return new WaitForSeconds(1.0f);
        BuyStarterPackDialogParams param = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    IEnumerator ShowTutorialDialog()
    {
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator ShowLevelUpDialog()
    {
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator ShowNewTournamentDialog()
    {
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator ShowRoadmapDialog()
    {
        yield return new WaitForSeconds(1.0f);
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.MENU);
        return base.PreWalkIn();
    }

    public override void WalkedIn()
    {
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.MAIN);
        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(delegate { });
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
        // The string overload of StopCoroutine only matches coroutines started by name, which is
        // why SetupDailyLogin starts this one with a string.
        StopCoroutine("DailyLoginCountdown");
        SingletonMono<AdsManager>.I.OnOfferRewardAvaiable -= OnOfferRewardAvaiable;
    }

    public void OnStartGame()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // OnShop, OnHowToPlay, OnSetting and OnCasino follow the same pattern: the SwitchView call
        // goes to StartoadView as a callback instead of switching at once.
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate{
            ViewManager.SwitchView(ViewIndex.SelectModeView);
        }); 
    }

    public void OnShop()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate{
            ViewManager.SwitchView(ViewIndex.ShopView);
        }); 
    }

    public void OnHowToPlay()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate{
            ViewManager.SwitchView(ViewIndex.TutorialView);
        }); 
    }

    public void OnSetting()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate{
            ViewManager.SwitchView(ViewIndex.SettingView);
        }); 
    }

    public void OnCasino()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(delegate{
            ViewManager.SwitchView(ViewIndex.CasinoView);
        });
    }

    public void OnStarterPack()
    {
        // Tapping the button hides its badge even if the purchase dialog is then closed.
        OBJ_STARTER_PACK_NOTE.SetActive(false);
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        BuyStarterPackDialogParams param = new BuyStarterPackDialogParams();
        DialogManager.Show(DialogIndex.BuyStarterPackDialog, param);
    }

    public void OnDailyMission()
    {
        // Each tap flips the state. Opening plays the click sound and closing plays the back
        // sound; the badge is hidden either way.
        isOpenDailyTask = !isOpenDailyTask;
        if (isOpenDailyTask)
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
            OBJ_DAILY_TASK_PANEL.Open();
        }
        else
        {
            SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
            OBJ_DAILY_TASK_PANEL.Close();
        }
        OBJ_DAILY_TASK_NOTE.SetActive(false);
    }

    public void OnDailyLoginReward()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // Only the day-of-month number is compared. For example, with dayLogin 5, any date whose
        // Day is 5 counts as already claimed.
        int dayNow = DateTimeHelper.GetTimeNow().Day;
        if (dayNow != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            SingletonMono<DataManager>.I.UpdateLoginReward(dayNow);

            DialogManager.Show(DialogIndex.DailyLoginDialog);
        }
        // Runs again after a claim, so the label turns from "CAN CLAIM" into the countdown.
        SetupDailyLogin();
    }

    private void SetupDailyLogin()
    {
        if (DateTimeHelper.GetTimeNow().Day != SingletonMono<DataManager>.I.saveData.dayLogin)
        {
            OBJ_DAILY_LOGIN_NOTE.SetActive(true);
            LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
        }
        else
        {
            // Started by name so that WalkedOut can stop it by name.
            StartCoroutine("DailyLoginCountdown");
        }
    }

    IEnumerator DailyLoginCountdown()
    {
        OBJ_DAILY_LOGIN_NOTE.SetActive(false);
        int secondRemain = 0;
        // The do-while loop writes the label once before the first wait. It ends on the first
        // check after the day-of-month no longer equals dayLogin.
        do
        {
            // For example, at 23:00:00 the end of day is 23:59:59.999, which gives 3599.999 s,
            // truncated to 3599 and shown as "00:59:59".
            secondRemain = SecondToTheEndOfTheDay();
            LBL_DAILY_LOGIN_TIME.text = GetTimeString(secondRemain);
            yield return new WaitForSeconds(1);
        }
        while (DateTimeHelper.GetTimeNow().Day == SingletonMono<DataManager>.I.saveData.dayLogin);

        yield return null;
        OBJ_DAILY_LOGIN_NOTE.SetActive(true);
        LBL_DAILY_LOGIN_TIME.text = "CAN CLAIM";
    }

    private void SetupCasino()
    {
        // The spin is ready once at least 10800 s have passed since lastFreeCasino.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds >= 10800d)
        {
            OBJ_CASINO_NOTE.SetActive(true);
            LBL_CASINO_TIME.text = "FREE SPIN";
        }
        else
        {
            StartCoroutine("CasinoCountdown");
        }
    }

    IEnumerator CasinoCountdown()
    {
        OBJ_CASINO_NOTE.SetActive(false);
        double remainTime = 0;
        do
        {
            // For example, a last free spin 7200 s ago gives 3600 s, shown as "01:00:00". The loop
            // stops once this goes negative, showing "00:00:00" until the label is replaced with
            // "FREE SPIN".
            remainTime = 10800f - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.lastFreeCasino).TotalSeconds;
            // Clamped at zero so the label never shows a negative time.
            LBL_CASINO_TIME.text = GetTimeString((int)Math.Max(remainTime, 0));
            yield return new WaitForSeconds(1);
        }
        while (remainTime >= 0);

        yield return null;
        OBJ_CASINO_NOTE.SetActive(true);
        LBL_CASINO_TIME.text = "FREE SPIN";
    }

    private void SetupStarterButton()
    {
        // A purchase count above zero hides the button for good, with no timer started.
        if ((SingletonMono<DataManager>.I.saveData.iapPurchased.ContainsKey("com.dragon.starterpack") && SingletonMono<DataManager>.I.saveData.iapPurchased["com.dragon.starterpack"] > 0))
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);
            return;
        }
        // When the time window has passed, the button and timer label are hidden, the group is
        // scaled to 1.3 and its child at index 2 is hidden.
        if ((DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds >= 3.599964e+08)
        {
            BTN_STARTER_PACK.gameObject.SetActive(false);

            LBL_STARTER_PACK_TIME.gameObject.SetActive(false);
            STARTER_PACK_GROUP.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            STARTER_PACK_GROUP.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine("StarterPackCountdown");
        }
    }

    IEnumerator StarterPackCountdown()
    {
        double remainTime = 0;
        do
        {
            // Only polls the remaining time; this loop never writes the timer label. Once the time
            // goes negative it applies the same layout change as the expired branch of
            // SetupStarterButton.
            remainTime = 3.599964e+08 - (DateTimeHelper.GetTimeNow() - SingletonMono<DataManager>.I.saveData.starterPackTime).TotalSeconds;
            yield return new WaitForSeconds(1);
        }
        while (remainTime >= 0);

        yield return null;
        LBL_STARTER_PACK_TIME.gameObject.SetActive(false);
        STARTER_PACK_GROUP.localScale = new Vector3(1.3f, 1.3f, 1.0f);
        STARTER_PACK_GROUP.GetChild(2).gameObject.SetActive(false);
    }

    private int SecondToTheEndOfTheDay()
    {
        DateTime dateTimeNow = DateTimeHelper.GetTimeNow();
        // The end of day is the same calendar date at 23:59:59.999.
        DateTime dateTimeEndDay = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day, 23, 59, 59, 999);

        // The cast truncates toward zero, which drops the fractional second.
        return (int)(dateTimeEndDay - dateTimeNow).TotalSeconds;
    }

    private string GetTimeString(int second)
    {
        // For example, 3725 gives 3725 % 60 = 5, 3725 / 60 = 62 and 62 % 60 = 2 for the minutes,
        // and 3725 / 3600 = 1 for the hours, shown as "01:02:05". Hours do not wrap at 24, so
        // 90000 shows "25:00:00".
        int iSecond = second % 60;
        int iMinute = (second / 60) % 60;
        int iHour = second / 3600;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", iHour, iMinute, iSecond);
    }

    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding it shows one dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DialogManager.Show(DialogIndex.ExitGameDialog);
        }
    }

    public void ShowOfferWall()
    {
        // The tracking event records "1" here and "0" in the else branch, so every tap is logged
        // with availability.
        if (SingletonMono<AdsManager>.I.IsOfferWallAvaiable())
        {
            SingletonMono<TrackingManager>.I.TrackEvent("BUTTON_OFFER_WALL", "have_offer_wall", "1");
            // The callback gets the diamond amount. It shows a message, adds the diamonds, saves
            // and tracks the reward.
            if (SingletonMono<AdsManager>.I.ShowOfferWall(delegate (int diamond)
            {
                MessageDialogParams messageDialogParams = new MessageDialogParams();
                messageDialogParams.msg = string.Format("You get {0} diamond from free diamond!!", diamond);
                DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
                SingletonMono<DataManager>.I.AddDiamond(diamond);
                // Saves after AddDiamond, so the saved data includes the reward.
                SingletonMono<DataManager>.I.SaveGameData();
                SingletonMono<TrackingManager>.I.TrackEvent("OFFER_WALL_REWARD", "amount", diamond.ToString());
            }))
            {
                 
            }
           
        }
        else
        {
            SingletonMono<TrackingManager>.I.TrackEvent("BUTTON_OFFER_WALL", "have_offer_wall", "0");
            MessageDialogParams messageDialogParams = new MessageDialogParams();
            messageDialogParams.msg = "Ads not available! Please come back later!";
            DialogManager.Show(DialogIndex.MessageDialog, messageDialogParams);
        }

    }

    public void OnAdsAchievement()
    {
        // Unlike the other menu buttons, this one plays no click sound.
        DialogManager.Show(DialogIndex.AchievementDialog);
    }
}
