/*
 * Drives the arcade character-select screen. Setup shows the player's zeni and fills a grid with
 * one item per fighter record. WalkedIn starts the music, resets the stage to the first map and
 * reselects the last saved hero. Unlocked items call SwitchHero, which swaps the Spine skin and
 * moves the highlight, while locked ones open a dialog leading to the shop. OnChangeStage cycles
 * the battle map, and OnFight hands the chosen fighter to GameManager before starting play or
 * showing the booster dialog.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeView : View
{
	public Text LBL_ZENIE;
	public Transform fighterListContent;
	public GameObject characterItem;
	/// <summary>
	/// Built once, on the first Setup, and reused by later Setups on the same instance; position i
	/// matches fighter record i.
	/// </summary>
	private List<CharacterItem> characterItems;
    /// <summary>
    /// Index of the highlighted item. SwitchHero unhighlights this one before highlighting the new
    /// one, so it must always be a valid index and starts at 0.
    /// </summary>
    private int choosedIndex = 0;
    /// <summary>
    /// Mirrors GameManager.map so OnChangeStage can step from the current stage.
    /// </summary>
    private int mapIndex = 0;

	public SkeletonGraphic charImage;
	public Text stageName;

	public override void Setup(ViewParams viewParams) {
        LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();

        if (characterItems == null)
			ShowCharacterList();

		// Runs on every Setup, so lock states and handlers are refreshed each time the screen is
		// set up.
		DrawList();
    }

	public override void WalkedIn()
	{
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);

        // Each opening starts on the first map, keeping GameManager.map, mapIndex and stageName in
        // step.
        SingletonMono<GameManager>.I.map = 0;
        this.mapIndex = 0;
        
        stageName.text = ConfigDataManager.configBattleMap.records[0].name;

        SwitchHero(SingletonMono<DataManager>.I.saveData.lastHeroChoose);

        SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
    }


	private void ShowCharacterList() {
		characterItems = new List<CharacterItem>();

		var list = ConfigDataManager.configFighter.records;
		for (int i = 0, iMax = list.Count; i < iMax; i++) {
			GameObject charItem = UnityEngine.Object.Instantiate(characterItem);
			charItem.transform.SetParent(fighterListContent);
			charItem.transform.localScale = Vector3.one;
			characterItems.Add(charItem.GetComponent<CharacterItem>());
		}
	}

    private void DrawList() {
        var list = ConfigDataManager.configFighter.records;

		for (int i = 0, iMax = list.Count; i < iMax; i++) {

			// Copy of i for the lambdas below: a for-loop variable is shared by all iterations, so
			// capturing i directly would give every button the final value.
			var fighterIndex = i;
			var item = characterItems[i];
			// Clears handlers from earlier draws, so repeated Setup calls don't stack several
			// clicks on one button.
			item.BTN_CHOOSE.onClick.RemoveAllListeners();
			item.SetChoosed(false);

			if (ConfigDataManager.configFighter.records.Count <= i) {
				item.IMG_AVATAR.color = Color.black;
				item.IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
				item.BTN_CHOOSE.interactable = false;
			}
			else if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name)) {
				item.ShowData(ConfigDataManager.configFighter.records[i].image, true);
				item.BTN_CHOOSE.onClick.AddListener(() => {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					SwitchHero(fighterIndex);
				});
			}
			else {
				item.ShowData(ConfigDataManager.configFighter.records[i].image, false);
				item.BTN_CHOOSE.onClick.AddListener(() => {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                    var dialogParams = new MessageWithOptionDialogParams();
                    dialogParams.option = "Shop";
                    dialogParams.OnOptionButton = () => {
						// The shop is opened from the loading view's callback, after the loading
						// screen has started.
						SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => {
							ViewManager.SwitchView(ViewIndex.ShopView);
						});
                    };
                    dialogParams.msg = "This warrior hasn't unlocked!!";
					
					DialogManager.Show(DialogIndex.MessageWithOptionDialog, dialogParams);
				});
            }
        }
    }

    private void SwitchHero(int _choosedIndex) {
        var _choosedConfig = ConfigDataManager.configFighter.records[_choosedIndex];
        charImage.Skeleton.SetSkin(_choosedConfig.skin_name);
        // Resets the slots to the setup pose so they show what the new skin defines.
        charImage.Skeleton.SetSlotsToSetupPose();

        characterItems[this.choosedIndex].SetChoosed(false);
        characterItems[_choosedIndex].SetChoosed(true);

        this.choosedIndex = _choosedIndex;
        // Saved so the next WalkedIn reselects this fighter.
        SingletonMono<DataManager>.I.saveData.lastHeroChoose = _choosedIndex;
    }

	public void OnChangeStage() {
        this.mapIndex++;
        // Wraps around: with three maps the index goes 0, 1, 2, then back to 0.
        if (this.mapIndex >= ConfigDataManager.configBattleMap.records.Count) {
            this.mapIndex = 0;
        }

        SingletonMono<GameManager>.I.map = this.mapIndex;

		ConfigBattleMapRecord map = ConfigDataManager.configBattleMap.records[this.mapIndex];
        stageName.text = map.name;

		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public void OnFight() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);

        // The selected fighter is stored before either path below starts the match.
        SingletonMono<GameManager>.I.player = this.choosedIndex;

        if (SingletonMono<GameManager>.I.gameMode == GameMode.TRANING) {
            SingletonMono<GameManager>.I.OnPlay();

        }
        else
        {
            DialogManager.Show(DialogIndex.BoosterDialog);
        }
    }

	public void OnBack() {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);

        // The switch to the mode screen happens only once the loading view calls back.
        SingletonMono<GlobalGUI>.I.loadUIView.StartoadView(() => {
			ViewManager.SwitchView(ViewIndex.SelectModeView);
		});

    }

    //Xử lý layer ui 2d đang hiển thị
    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void WalkedOut()
	{
		// Stops the music that WalkedIn started.
		SingletonMono<AudioManager>.I.StopMusic();
	}
}
