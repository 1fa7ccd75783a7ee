/*
 * Shows the pre-fight screen. Setup looks up the player and npc indices from GameManager in the
 * fighter config and applies each skin to one of two Spine graphics. It then moves both graphics
 * back to the positions captured in Awake. WalkedIn starts the music and a coroutine that slides
 * fighter one and then fighter two toward the centre. The coroutine then hands off to the battle
 * loader, whose callback switches to EmptyView.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

public class PrepareFightView : View
{
    public SkeletonGraphic p1Image;
    public SkeletonGraphic p2Image;
    Vector2 p1StartPosition;
    Vector2 p2StartPosition;

    void Awake()
    {
        // Where the prefab places the fighters; each showing slides them in from there again.
        p1StartPosition = p1Image.GetComponent<RectTransform>().anchoredPosition;
        p2StartPosition = p2Image.GetComponent<RectTransform>().anchoredPosition;
    }

    public override void Setup(ViewParams viewParams)
    {
        base.Setup(viewParams);
        ConfigFighterRecord configData = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.player];
        p1Image.Skeleton.SetSkin(configData.skin_name);
        // After SetSkin, this resets the slots to the setup pose so the new skin's attachments are
        // applied.
        p1Image.Skeleton.SetSlotsToSetupPose();

        configData = ConfigDataManager.configFighter.records[SingletonMono<GameManager>.I.npc];
        p2Image.Skeleton.SetSkin(configData.skin_name);
        p2Image.Skeleton.SetSlotsToSetupPose();

        // ShowFighters leaves the graphics at x ±250, so without this reset a second showing would
        // start from there.
        p1Image.GetComponent<RectTransform>().anchoredPosition = p1StartPosition;
        p2Image.GetComponent<RectTransform>().anchoredPosition = p2StartPosition;
    }

    public override void WalkedIn()
    {
        base.WalkedIn();
        SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.PREPARE);
        StartCoroutine(ShowFighters());
    }

    public override bool PreWalkIn()
    {
        SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
        return base.PreWalkIn();
    }

    public override void WalkedOut()
    {
        SingletonMono<AudioManager>.I.StopMusic();
    }

    IEnumerator ShowFighters()
    {
        // The second tween starts 0.5 s after the first, each tween lasts 1 s, and EnterBattle
        // runs 3.5 s after the coroutine starts.
        p1Image.GetComponent<RectTransform>().DOAnchorPosX(250, 1f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(0.5f);
        p2Image.GetComponent<RectTransform>().DOAnchorPosX(-250, 1f).SetEase(Ease.OutSine);
        yield return new WaitForSeconds(3);
        EnterBattle();
    }

    void EnterBattle()
    {
        SingletonMono<GlobalGUI>.I.loadBattle.EnterBattle(delegate {
            ViewManager.SwitchView(ViewIndex.EmptyView);
        });
        
    }
}
