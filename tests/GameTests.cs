/*
 * Runs the game end to end through a scripted host: each test gets an empty save folder, launches
 * the game, closes the starter pack offer, then issues tap lines and runs the host for some
 * seconds before checking shown views, the dialog stack, label texts and save fields. Tests set up
 * state by writing to the live save or to GameManager and then reopen or relaunch so the game
 * rereads it. TearDown resets the static billing answer, clears the scene and deletes the folder,
 * so no test inherits another's purchases or save. Active and Text see only shown objects, so a
 * hidden name gives null, and Text on it throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EltaZaUtils;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each test launches the game on a fresh scene built by the example's code, with its own save
/// folder, and taps through it on the virtual clock.
/// </summary>
public class GameTests
{
    /// <summary>
    /// A new folder per test, removed recursively in TearDown, so each test starts from a save the
    /// game creates itself.
    /// </summary>
    string dataPath;

    [SetUp]
    public void SetUp()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
        // Must be set before Launch, or the game would load and write its save elsewhere; being
        // empty, the folder makes a fresh launch start with zero zeni and nothing claimed.
        Application.persistentDataPath = dataPath;
        Launch();
        // Closes the starter pack offer that the first menu of a launch shows.
        Tap("DialogManager.Hide");
    }

    [TearDown]
    public void TearDown()
    {
        // A static flag outlives the test; left true, it would make later purchase tests get paid
        // answers.
        BillingStore.answerPaid = false;
        Host.ClearScene();
        Directory.Delete(dataPath, true);
    }

    static void Launch()
    {
        // A launch loads the game's code anew, so the menu's once-a-launch flag is set again.
        typeof(MenuView).GetField("shouldShowStarter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        GameScene.Build();
        // Two seconds let the launch get past its loading screen; GameOpensOnTheMenu checks that
        // LoadUIView is gone by then.
        Host.Run(2f);
    }

    static void Tap(string line)
    {
        // Each tap is followed by one second of running, so transitions it starts have settled
        // before the asserts; a test that needs a half-done switch calls Host.RunFrame instead.
        GameScene.Tap(line);
        Host.Run(1f);
    }

    /// <summary>
    /// Leaving the menu and coming back makes it rebuild its labels and notes from the save, which
    /// tests edit directly beforehand.
    /// </summary>
    static void ReopenMenu()
    {
        Tap("ViewManager.SwitchView SettingView");
        Tap("ViewManager.SwitchView MenuView");
    }

    /// <summary>
    /// Null means no shown object has this name, which is how the tests assert that something is
    /// hidden; with repeated names the first one shown wins.
    /// </summary>
    static GameObject Active(string name) => GameScene.Shown().FirstOrDefault(o => o.name == name);
    static string Text(string name) => Active(name).GetComponent<Text>().text;
    static T Find<T>() where T : Component => GameScene.Find<T>();
    static SaveData Save => SingletonMono<DataManager>.I.saveData;
    static ViewIndex View => SingletonMono<ViewManager>.I.currentViewIndex;
    static DialogIndex[] Dialogs => GameScene.Dialogs().ToArray();
    /// <summary>
    /// Keeps only shown objects that carry a View, in the order GameScene.Shown gives them.
    /// </summary>
    static ViewIndex[] ShownViews => GameScene.Shown().Select(o => o.GetComponent<View>()).Where(v => v != null).Select(v => v.viewID).ToArray();

    [Test]
    public void GameOpensOnTheMenu()
    {
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.MenuView }));
        Assert.That(Find<LoadUIView>(), Is.Null, "the loading screen is closed");
        Assert.That(Active("LBL_VERSION"), Is.Null);
        // The version label is not shown, but its text is still filled in.
        Assert.That(Find<MenuView>().LBL_VERSION.text, Is.EqualTo("Version: 1.0.0"));
    }

    [Test]
    public void ViewsSwitchAndGoBackThroughTheirHistory()
    {
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ViewManager.SwitchView ShopView");
        // The stack holds the views that were left, not the current one: after Menu, Arcade, Shop
        // it is Menu, Arcade.
        Assert.That(ViewManager.stackView, Is.EqualTo(new[] { ViewIndex.MenuView, ViewIndex.ArcadeView }));

        Tap("ViewManager.SwitchPrevious");
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.ArcadeView }));
        Assert.That(ViewManager.stackView, Is.EqualTo(new[] { ViewIndex.MenuView }));

        // From Arcade with Menu in the history, the history is emptied and only Arcade is left in
        // it, so the next back returns to Arcade.
        Tap("ViewManager.BackEmptyWithView SettingView");
        Assert.That(ViewManager.stackView, Is.EqualTo(new[] { ViewIndex.ArcadeView }));

        // A newer switch wins over one still in progress.
        ViewManager.SwitchView(ViewIndex.ShopView);
        // One frame starts the Shop switch without finishing it, so the Credit tap arrives while
        // it is still in progress.
        Host.RunFrame();
        Tap("ViewManager.SwitchView CreditView");
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.CreditView }));
    }

    [Test]
    public void DialogsStackAndOnlyTheTopOneHides()
    {
        DialogManager.Show(DialogIndex.MessageDialog, new MessageDialogParams { msg = "first" });
        BaseDialog first = DialogManager.CurrentDialog();
        DialogManager.Show(DialogIndex.ExitGameDialog);
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.MessageDialog, DialogIndex.ExitGameDialog }));

        DialogManager.Hide(first);
        // Hiding a dialog that is not on top changes nothing.
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.MessageDialog, DialogIndex.ExitGameDialog }));

        // Hide with no argument takes off the top dialog; the one below comes back with its
        // message intact.
        DialogManager.Hide();
        Assert.That(DialogManager.CurrentDialog(), Is.SameAs(first));
        Assert.That(Text("msg"), Is.EqualTo("first"));

        DialogManager.Hide();
        Assert.That(DialogManager.CurrentDialog(), Is.Null, "no hidden dialog stays current");
    }

    [Test]
    public void MenuShowsItsTimersAndNotes()
    {
        // A fresh save has claimed nothing, so every note shows and the starter pack button is up.
        Assert.That(Text("LBL_DAILY_LOGIN_TIME"), Is.EqualTo("CAN CLAIM"));
        Assert.That(Active("OBJ_DAILY_LOGIN_NOTE"), Is.Not.Null);
        Assert.That(Text("LBL_CASINO_TIME"), Is.EqualTo("FREE SPIN"));
        Assert.That(Active("OBJ_CASINO_NOTE"), Is.Not.Null);
        Assert.That(Active("OBJ_DAILY_TASK_NOTE"), Is.Not.Null);
        Assert.That(Active("BTN_STARTER_PACK"), Is.Not.Null);

        // The free spin counts down from three hours; hours are not wrapped at 24.
        Save.lastFreeCasino = DateTimeHelper.GetTimeNow().AddSeconds(-7200);
        // Today's day in dayLogin marks the login reward as claimed, so its label turns into a
        // countdown and its note hides.
        Save.dayLogin = DateTimeHelper.GetTimeNow().Day;
        ReopenMenu();
        // 10800 seconds of wait minus 7200 already passed leaves 3600, shown as 01:00:00, or a few
        // seconds less once the reopening taps have run.
        Assert.That(Text("LBL_CASINO_TIME"), Does.Match("^0(0:59:5[0-9]|1:00:00)$"));
        Assert.That(Active("OBJ_CASINO_NOTE"), Is.Null);
        Assert.That(Text("LBL_DAILY_LOGIN_TIME"), Does.Match(@"^\d\d:\d\d:\d\d$"));
        Assert.That(Active("OBJ_DAILY_LOGIN_NOTE"), Is.Null);

        // A start 79261 seconds ahead plus the 10800-second wait leaves 90061 seconds, which is 25
        // h 1 min 1 s, so 25:01:01 or a second less.
        Save.lastFreeCasino = DateTimeHelper.GetTimeNow().AddSeconds(79261);
        ReopenMenu();
        Assert.That(Text("LBL_CASINO_TIME"), Does.Match("^25:01:0[01]$"));

        // One second past the three hours, and no reopen: the label must turn to FREE SPIN while
        // the host merely runs.
        Save.lastFreeCasino = DateTimeHelper.GetTimeNow().AddSeconds(-10801);
        Host.Run(3f);
        Assert.That(Text("LBL_CASINO_TIME"), Is.EqualTo("FREE SPIN"));
        Assert.That(Active("OBJ_CASINO_NOTE"), Is.Not.Null);
    }

    [Test]
    public void DailyLoginRewardIsClaimedOnceADay()
    {
        Tap("MenuView.OnDailyLoginReward");
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.DailyLoginDialog }));
        Assert.That(Save.zeni, Is.EqualTo(1000));
        Assert.That(Save.dayLogin, Is.EqualTo(DateTimeHelper.GetTimeNow().Day));
        Assert.That(Text("LBL_DAILY_LOGIN_TIME"), Does.Match(@"^\d\d:\d\d:\d\d$"));

        Tap("DialogManager.Hide");
        // A second claim on the same day opens no dialog and pays nothing more.
        Tap("MenuView.OnDailyLoginReward");
        Assert.That(Dialogs, Is.Empty);
        Assert.That(Save.zeni, Is.EqualTo(1000));
    }

    [Test]
    public void MenuButtonsOpenTheirScreens()
    {
        // Each menu button should show its screen while the loading screen is still up one second
        // later; switching back to the menu closes it.
        var screens = new[] {
            ("OnStartGame", ViewIndex.SelectModeView), ("OnShop", ViewIndex.ShopView), ("OnHowToPlay", ViewIndex.TutorialView),
            ("OnSetting", ViewIndex.SettingView), ("OnCasino", ViewIndex.CasinoView)
        };
        foreach (var (button, screen) in screens)
        {
            Tap("MenuView." + button);
            Assert.That(ShownViews, Is.EqualTo(new[] { screen }));
            Assert.That(Find<LoadUIView>(), Is.Not.Null, "the loading screen is up");
            Tap("ViewManager.SwitchView MenuView");
            Assert.That(Find<LoadUIView>(), Is.Null);
        }
        Tap("MenuView.OnAdsAchievement");
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.AchievementDialog }));
    }

    [Test]
    public void DailyMissionButtonTogglesThePanel()
    {
        Tap("MenuView.OnDailyMission");
        Assert.That(Active("OBJ_DAILY_TASK_PANEL"), Is.Not.Null);
        Assert.That(Active("OBJ_DAILY_TASK_NOTE"), Is.Null);
        Tap("MenuView.OnDailyMission");
        Assert.That(Active("OBJ_DAILY_TASK_PANEL"), Is.Null);

        ReopenMenu();
        Assert.That(Active("OBJ_DAILY_TASK_NOTE"), Is.Null, "today's tasks are seen");
    }

    [Test]
    public void StarterPackIsOfferedOnTheFirstMenuOfALaunch()
    {
        // SetUp already closed this launch's offer, and a second launch shows it again.
        Launch();
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.BuyStarterPackDialog }));
        // The countdown starts at 99999 hours, so the hours read 99999 or 99998.
        Assert.That(Text("LBL_LIMIT"), Does.Match(@"^Limit times: 9999[89]:\d\d:\d\d$"));
        Tap("BuyStarterPackDialog.OnOK");
        ReopenMenu();
        // The offer comes once a launch; going back to the menu does not show it again.
        Assert.That(Dialogs, Is.Empty);

        Tap("MenuView.OnStarterPack");
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.BuyStarterPackDialog }));
        Assert.That(Active("OBJ_STARTER_PACK_NOTE"), Is.Null);
        Tap("DialogManager.Hide");

        // The button's countdown shrinks the group away once the window has passed.
        Save.starterPackTime = DateTimeHelper.GetTimeNow().AddSeconds(-3.599964e+08 - 1);
        Host.Run(3f);
        var group = Find<MenuView>().STARTER_PACK_GROUP;
        Assert.That(group.localScale.x, Is.EqualTo(1.3f));
        // Neither child 1 nor child 2 of the group stays active once the window is over.
        Assert.That(group.GetChild(1).gameObject.activeSelf || group.GetChild(2).gameObject.activeSelf, Is.False);
    }

    [Test]
    public void OfferWallGivesTheWaitingDiamonds()
    {
        Tap("MenuView.ShowOfferWall");
        // With no reward waiting, the AdsManager here reports no offer wall.
        Assert.That(Text("msg"), Is.EqualTo("Ads not available! Please come back later!"));
        Tap("MessageDialog.OnOK");

        // ReceiveOfferReward raises the event with true, which shows the note; a paid-out
        // ShowOfferWall raises it with false, which hides the note again.
        Tap("AdsManager.ReceiveOfferReward 50");
        Assert.That(Active("OBJ_OFFER_WALL_NOTE"), Is.Not.Null);
        Tap("MenuView.ShowOfferWall");
        Assert.That(Text("msg"), Is.EqualTo("You get 50 diamond from free diamond!!"));
        Assert.That(Save.diamond, Is.EqualTo(50));
        Assert.That(Active("OBJ_OFFER_WALL_NOTE"), Is.Null);
    }

    [Test]
    public void HoldingEscapeOpensOneExitDialog()
    {
        // Holding the key for several frames must still open only one exit dialog.
        Host.PressKey(KeyCode.Escape, 10);
        Host.Run(1f);
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.ExitGameDialog }));
    }

    [Test]
    public void ArcadeListsUnlockedAndLockedFighters()
    {
        Save.unlockedCharacters.Add("Orlen");
        Tap("ViewManager.SwitchView ArcadeView");
        Transform list = Find<ArcadeView>().fighterListContent;
        var items = Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<CharacterItem>()).ToArray();
        // Four fighters: with Orlen unlocked, items 0 and 2 are unlocked and drawn white, while
        // locked ones are black with the grayscale material on their background.
        Assert.That(items.Select(i => i.IMG_AVATAR.color), Is.EqualTo(new[] { Color.white, Color.black, Color.white, Color.black }));
        Assert.That(items[1].IMG_BG.material, Is.SameAs(SingletonMono<GlobalGUI>.I.GrayscaleMaterial));
        Assert.That(items[0].OBJ_CHOOSED.activeSelf, Is.True);

        // Choosing item 2 marks only it, puts the orlen skin on the preview and saves 2 as the
        // last choice.
        Tap("click BTN_CHOOSE 2");
        Assert.That(items.Select(i => i.OBJ_CHOOSED.activeSelf), Is.EqualTo(new[] { false, false, true, false }));
        Assert.That(Find<ArcadeView>().charImage.Skeleton.SkinName, Is.EqualTo("orlen"));
        Assert.That(Save.lastHeroChoose, Is.EqualTo(2));

        // A locked fighter gives a message whose option button leads to the shop.
        Tap("click BTN_CHOOSE 1");
        Assert.That(Text("msg"), Is.EqualTo("This warrior hasn't unlocked!!"));
        Tap("click optionButton");
        Assert.That(View, Is.EqualTo(ViewIndex.ShopView));
    }

    [Test]
    public void StageChangeWrapsAndStartsOverOnEachVisit()
    {
        Tap("ViewManager.SwitchView ArcadeView");
        Assert.That(Text("stageName"), Is.EqualTo("Ember Canyon"));
        Tap("ArcadeView.OnChangeStage");
        // Three stages: two changes from Ember Canyon reach Iron Harbor at map 2, and a third
        // wraps back to the first.
        Tap("ArcadeView.OnChangeStage");
        Assert.That(Text("stageName"), Is.EqualTo("Iron Harbor"));
        Assert.That(SingletonMono<GameManager>.I.map, Is.EqualTo(2));
        Tap("ArcadeView.OnChangeStage");
        Assert.That(Text("stageName"), Is.EqualTo("Ember Canyon"));

        Tap("ArcadeView.OnChangeStage");
        Tap("ViewManager.SwitchView MenuView");
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ArcadeView.OnChangeStage");
        // If the stage carried over, one change from Frost Temple would give Iron Harbor; Frost
        // Temple again shows the visit started over at the first stage.
        Assert.That(Text("stageName"), Is.EqualTo("Frost Temple"));
    }

    [Test]
    public void FightGoesThroughBoostersOrStraightOnInTraining()
    {
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ArcadeView.OnFight");
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.BoosterDialog }));
        Tap("BoosterDialog.OnBack");
        Assert.That(Dialogs, Is.Empty);
        Assert.That(View, Is.EqualTo(ViewIndex.ArcadeView));

        // Training skips the booster dialog and goes straight to the fight preparation with an
        // enemy unlike the player.
        SingletonMono<GameManager>.I.gameMode = GameMode.TRANING;
        Tap("ArcadeView.OnFight");
        Assert.That(Dialogs, Is.Empty);
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.PrepareFightView }));
        Assert.That(SingletonMono<GameManager>.I.npc, Is.Not.EqualTo(SingletonMono<GameManager>.I.player));
    }

    [Test]
    public void BoostersAreUsedFromStockOrWonByWatchingAnAd()
    {
        Save.boostHp = 1;
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ArcadeView.OnFight");
        // Boosters are indexed 0 power, 1 hp, 2 ki; one hp in stock reads Remain: 1, and power
        // with none reads WATCH ADS.
        Assert.That(Text("BoosterRemainText1"), Is.EqualTo("Remain: 1"));
        Assert.That(Text("BoosterUseText0"), Is.EqualTo("WATCH ADS"));
        Tap("BoosterDialog.AdsBoost 1");
        Assert.That(Text("BoosterUseText1"), Is.EqualTo("USED"));

        Tap("BoosterDialog.AdsBoost 0");
        Assert.That(Text("msg"), Is.EqualTo("Watch ads to boost 30% DMG for 3 matchs!!"));
        // The option button plays the video, which here ends at once while one is loaded, giving
        // three power boosts and one counted view.
        Tap("click optionButton");
        Assert.That(Save.boostPower, Is.EqualTo(3));
        Assert.That(Save.rewardVideoView, Is.EqualTo(1));
        Assert.That(Text("BoosterUseText0"), Is.EqualTo("USE"));

        Tap("BoosterDialog.OnNext");
        Assert.That(Save.boostHp, Is.EqualTo(0));
        // Only the selected hp boost is spent and applied; the power won by the ad is kept in
        // stock, not used.
        Assert.That(Save.boostPower, Is.EqualTo(3));
        Assert.That(SingletonMono<GameManager>.I.BoostHp, Is.True);
        Assert.That(SingletonMono<GameManager>.I.BoostPower, Is.False);
        Assert.That(View, Is.EqualTo(ViewIndex.PrepareFightView));
    }

    [Test]
    public void BoostersNeverGoBelowZeroAndTrainingSpendsNothing()
    {
        Save.boostKi = 1;
        Save.boostHp = 1;
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ArcadeView.OnFight");
        Tap("BoosterDialog.AdsBoost 2");
        Tap("BoosterDialog.AdsBoost 1");
        // Stock emptied after ki was selected: OnNext must leave it at zero and not apply the
        // boost.
        Save.boostKi = 0;
        Find<BoosterDialog>().OnNext();
        Assert.That(Save.boostKi, Is.EqualTo(0));
        Assert.That(SingletonMono<GameManager>.I.BoostKi, Is.False);
        Assert.That(Save.boostHp, Is.EqualTo(0));

        Save.boostHp = 1;
        SingletonMono<GameManager>.I.gameMode = GameMode.TRANING;
        DialogManager.Show(DialogIndex.BoosterDialog);
        Tap("BoosterDialog.AdsBoost 1");
        Tap("BoosterDialog.OnNext");
        // In training a selected booster is neither spent nor applied.
        Assert.That(Save.boostHp, Is.EqualTo(1));
        Assert.That(SingletonMono<GameManager>.I.BoostHp, Is.False);
    }

    [Test]
    public void NoRewardVideoPastTwentyADay()
    {
        Save.rewardVideoView = 20;
        Tap("ViewManager.SwitchView ArcadeView");
        Tap("ArcadeView.OnFight");
        Tap("BoosterDialog.AdsBoost 1");
        Tap("click optionButton");
        Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.BoosterDialog, DialogIndex.MessageDialog }));
        Assert.That(Text("msg"), Is.EqualTo("Ads not available! Please come back later!"));
        // At twenty views the ad is refused, the message stacks above the booster dialog and no
        // booster is given.
        Assert.That(Save.boostHp, Is.EqualTo(0));
    }

    [Test]
    public void PrepareFightSkinsBothFightersAndEntersTheBattle()
    {
        SingletonMono<GameManager>.I.player = 0;
        SingletonMono<GameManager>.I.OnPlay();
        Host.Run(1f);
        var prepare = Find<PrepareFightView>();
        var records = ConfigDataManager.configFighter.records;
        Assert.That(prepare.p1Image.Skeleton.SkinName, Is.EqualTo("brakka"));
        // Player 0 wears the brakka skin; the enemy's skin is the config record at the npc index.
        Assert.That(prepare.p2Image.Skeleton.SkinName, Is.EqualTo(records[SingletonMono<GameManager>.I.npc].skin_name));

        Host.Run(3f);
        Assert.That(prepare.p1Image.GetComponent<RectTransform>().anchoredPosition.x, Is.EqualTo(250f));
        Assert.That(prepare.p2Image.GetComponent<RectTransform>().anchoredPosition.x, Is.EqualTo(-250f));
        // After the slide the fighters rest at plus and minus 250 and the empty view is shown.
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.EmptyView }));

        // The next match shows the pooled view again, and the fighters slide in once more.
        SingletonMono<GameManager>.I.OnPlay();
        Host.Run(0.5f);
        // Half a second into the next match both have moved back from their end positions, so the
        // pooled view's slide starts over.
        Assert.That(prepare.p1Image.GetComponent<RectTransform>().anchoredPosition.x, Is.LessThan(250f));
        Assert.That(prepare.p2Image.GetComponent<RectTransform>().anchoredPosition.x, Is.GreaterThan(-250f));
    }

    [Test]
    public void BattleHudEndsTheFightAndBringsANewEnemy()
    {
        var game = SingletonMono<GameManager>.I;
        game.player = 1;
        game.npc = 2;
        Tap("InGameGUI.ActShowNewEnemy");
        // The new enemy waits until startShowDeadOne is set; then npc goes from 2 to 3, and the
        // next CreateNewNpcEnemy goes from 3 to 0.
        Assert.That(game.npc, Is.EqualTo(2), "waits for the beaten one to be shown");
        SingletonMono<InGameGUI>.I.startShowDeadOne = true;
        Tap("wait 1");
        Assert.That(game.npc, Is.EqualTo(3));
        Tap("InGameManager.CreateNewNpcEnemy");
        Assert.That(game.npc, Is.EqualTo(0));

        Tap("InGameGUI.ActEndFight true");
        // A won fight frames player 2 and hides the menu button, frames 1 after three seconds, and
        // reaches the reward view two and a half seconds later.
        Assert.That(SingletonMono<CameraFxHandle>.I.framedPlayer, Is.EqualTo(2));
        Assert.That(SingletonMono<InGameGUI>.I.menuBtn.activeSelf, Is.False);
        Host.Run(3f);
        Assert.That(SingletonMono<CameraFxHandle>.I.framedPlayer, Is.EqualTo(1));
        Host.Run(2.5f);
        Assert.That(ShownViews, Is.EqualTo(new[] { ViewIndex.RewardView }));
    }

    [Test]
    public void PackDialogsCloseAndTheirPurchaseIsRefused()
    {
        foreach (string pack in new[] { "BuyStarterPackDialog", "BuyComboPack1Dialog", "BuyComboPack2Dialog", "BuyPoorComboPack1Dialog", "BuyPoorComboPack2Dialog" })
        {
            Tap("DialogManager.Show " + pack);
            Assert.That(Dialogs, Is.EqualTo(new[] { Enum.Parse<DialogIndex>(pack) }));
            Tap(pack + ".OnOK");
            Assert.That(Dialogs, Is.Empty);

            Tap("DialogManager.Show " + pack);
            Tap(pack + ".OnBuyIAPPack");
            // BillingStore answers unpaid by default, so each purchase ends in the failure message
            // and iapPurchased stays empty.
            Assert.That(Dialogs, Is.EqualTo(new[] { DialogIndex.MessageDialog }));
            Assert.That(Text("msg"), Is.EqualTo("Purchase failed! Please try again later!"));
            Tap("MessageDialog.OnOK");
        }
        Assert.That(Save.iapPurchased, Is.Empty);
    }

    [Test]
    public void PaidStarterPackIsCountedAndHidesTheButton()
    {
        BillingStore.answerPaid = true;
        Tap("DialogManager.Show BuyStarterPackDialog");
        Tap("BuyStarterPackDialog.OnBuyIAPPack");
        // A paid answer counts the product once, closes the dialog and hides the menu button.
        Assert.That(Save.iapPurchased["com.dragon.starterpack"], Is.EqualTo(1));
        Assert.That(Dialogs, Is.Empty);
        Assert.That(Active("BTN_STARTER_PACK"), Is.Null);
    }

    [Test]
    public void OfferDialogsCloseThemselvesOnceTheirWindowHasPassed()
    {
        Tap("DialogManager.Show BuyPoorComboPack1Dialog");
        Assert.That(Text("LBL_LIMIT"), Does.StartWith("Limit time: "));
        Tap("DialogManager.Hide");

        // 3.600828e+08 seconds is 100023 hours, 24 hours past the 99999-hour window, and with it
        // both offer dialogs close as soon as they are shown.
        Save.starterPackTime = DateTimeHelper.GetTimeNow().AddSeconds(-3.600828e+08);
        Tap("DialogManager.Show BuyStarterPackDialog");
        Tap("DialogManager.Show BuyPoorComboPack1Dialog");
        Assert.That(Dialogs, Is.Empty);
    }

    [Test]
    public void MessageOptionAndYesNoDialogsRunTheirCallbacks()
    {
        string chosen = "";
        DialogManager.Show(DialogIndex.MessageWithOptionDialog, new MessageWithOptionDialogParams {
            msg = "Go?", option = "Go", OnOptionButton = () => chosen += "option:" + Dialogs.Length, OnBackButton = () => chosen += "back"
        });
        Assert.That(Text("optionText"), Is.EqualTo("Go"));
        Tap("click optionButton");
        DialogManager.Show(DialogIndex.MessageWithOptionDialog, new MessageWithOptionDialogParams { msg = "Back?", OnBackButton = () => chosen += ",back" });
        Tap("MessageWithOptionDialog.OnBack");

        DialogManager.Show(DialogIndex.YesNoDialog, new YesNoDialogParams { msg = "Sure?", OnYesOption = () => chosen += ",yes", OnNoOption = () => chosen += ",no" });
        Assert.That(Text("msg"), Is.EqualTo("Sure?"));
        Tap("YesNoDialog.OnYes");
        DialogManager.Show(DialogIndex.YesNoDialog, new YesNoDialogParams { msg = "Sure?", OnNoOption = () => chosen += ",no" });
        Tap("YesNoDialog.OnNo");

        // The 0 after option shows the dialog was hidden before its callback ran; the rest shows
        // each button runs only its own callback, once.
        Assert.That(chosen, Is.EqualTo("option:0,back,yes,no"));
        Assert.That(Dialogs, Is.Empty);
    }

    [Test]
    public void SaveSurvivesANewLaunch()
    {
        Tap("MenuView.OnDailyLoginReward");
        Launch();
        // The claim is written to this folder and read back by the new launch, so the zeni and the
        // countdown survive.
        Assert.That(Save.zeni, Is.EqualTo(1000));
        Assert.That(Text("LBL_DAILY_LOGIN_TIME"), Does.Match(@"^\d\d:\d\d:\d\d$"));
    }

    [Test]
    public void NewDayClearsTheVideoCountAndTheDailyTasks()
    {
        Tap("MenuView.OnDailyMission");
        Save.rewardVideoView = 20;
        Save.lastDay = DateTimeHelper.GetTimeNow().AddDays(-1);
        ReopenMenu();
        // A lastDay of yesterday makes the reopened menu reset the view count to zero and show the
        // task note again, though today's tasks had been seen.
        Assert.That(Save.rewardVideoView, Is.EqualTo(0));
        Assert.That(Active("OBJ_DAILY_TASK_NOTE"), Is.Not.Null);
    }
}
