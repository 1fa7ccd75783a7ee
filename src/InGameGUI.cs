/*
 * Drives the in-game overlay. Coroutines play the ready, fight, KO, win and lose images with
 * DOTween scale tweens and fixed waits. At the end of a fight the camera switches between the
 * fighters before the reward view. A new enemy is created only after startShowDeadOne becomes
 * true.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameGUI : SingletonMono<InGameGUI>
{
    public Hub p1Hub;
    public Hub p2Hub;
    public Transform readyImg;
    public Transform fightImg;
    public Transform koImg;
    public Transform winImg;
    public Transform loseImg;
    public GameObject menuBtn;
    public GameObject pushBtn;
    public bool startShowDeadOne = false;

    public void ExcuteReadyFX()
    {
        StartCoroutine(
            BackgroundFX());
        IEnumerator BackgroundFX()
        {
            // The image grows to full size over 0.2 s, holds, then shrinks. It is deactivated 0.5
            // s later, after the shrink tween has finished.
            readyImg.DOScale(1f,.2f);
            yield return new WaitForSeconds(1f);
            readyImg.DOScale(0f, .2f);
            yield return new WaitForSeconds(0.5f);
            readyImg.gameObject.SetActive(false);
        }
    }

    public void ExcuteFightFX()
    {
        StartCoroutine(
            BackgroundFX());
        IEnumerator BackgroundFX()
        {
            fightImg.gameObject.SetActive(true);
            // The scale is reset to zero so the image pops in from nothing on every call.
            fightImg.localScale = Vector3.zero;
            fightImg.DOScale(1f,.2f);
            yield return new WaitForSeconds(1f);
            fightImg.gameObject.SetActive(false);
        }
    }

    public void ExcuteWinFX()
    {
        StartCoroutine(
            BackgroundFX());
        IEnumerator BackgroundFX()
        {
            // KO is visible for 1 s before its scale tween starts. After 2 s more it gives way to
            // the win image, which HideAll hides again.
            koImg.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            koImg.DOScale(1f, .2f);
            yield return new WaitForSeconds(2f);
            koImg.gameObject.SetActive(false);
            winImg.gameObject.SetActive(true);
        }
    }

    public void ExcuteLoseFX()
    {
        StartCoroutine(
            BackgroundFX());
        IEnumerator BackgroundFX()
        {
            // Same timing as the win effect, ending on the lose image.
            koImg.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            koImg.DOScale(1f, .2f);
            yield return new WaitForSeconds(2f);
            koImg.gameObject.SetActive(false);
            loseImg.gameObject.SetActive(true);
        }
    }

    public void OnPause()
    {
        ViewManager.SwitchView(ViewIndex.PauseView);
    }
    
    public void HideAll()
    {
        koImg.gameObject.SetActive(false);
        loseImg.gameObject.SetActive(false);
        winImg.gameObject.SetActive(false);
    }

    public void ActEndFight(bool isPlayerWin)
    {
        // The menu button is hidden for the rest of the sequence. Clearing the flag means a
        // waiting ActShowNewEnemyIE keeps waiting.
        startShowDeadOne = false;
        menuBtn.SetActive(false);
        if (isPlayerWin)
        {
            StartCoroutine(ActEndFightWin());
        }
        else
        {
            StartCoroutine(ActEndFightLose());
        }
    }

    IEnumerator ActEndFightWin()
    {
        // On a win the camera shows P2, then P1 for 3 s each; a loss reverses the order. Both
        // sequences reach RewardView after 6 s.
        SingletonMono<CameraFxHandle>.I.ShowP2();
        yield return new WaitForSeconds(3f);
        SingletonMono<CameraFxHandle>.I.ShowP1();
        yield return new WaitForSeconds(3f);
        ViewManager.SwitchView(ViewIndex.RewardView);
    }

    IEnumerator ActEndFightLose()
    {        
        SingletonMono<CameraFxHandle>.I.ShowP1();
        yield return new WaitForSeconds(3f);
        SingletonMono<CameraFxHandle>.I.ShowP2();
        yield return new WaitForSeconds(3f);
        ViewManager.SwitchView(ViewIndex.RewardView);
    }
    
    public void ActShowNewEnemy()
    {
        // The flag is cleared before the coroutine starts, so only a true set after this call lets
        // the new enemy appear.
        startShowDeadOne = false;
        StartCoroutine(ActShowNewEnemyIE());
    }

    IEnumerator ActShowNewEnemyIE()
    {
        SingletonMono<CameraFxHandle>.I.ShowP2();

        // The flag is polled once per frame; nothing in this class sets it to true.
        while (!startShowDeadOne)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        SingletonMono<InGameManager>.I.CreateNewNpcEnemy();
    }
}
