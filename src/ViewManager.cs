/*
 * Switches between full-screen views taken from a pool and keeps a back stack of view IDs. Every
 * switch goes through DoSwitchView, which records the target, updates the static stack and, if a
 * view is showing, runs ExecuteWalkOut to walk it out, unload its textures and despawn it.
 * CreateViewPrepare then spawns the next view by its prefab name and parks it off screen while
 * Setup runs, and ExecuteWalkIn moves it into place, waits for its walk-in time, calls WalkedIn
 * and finally the switch callback. _Start fills the name table and opens currentViewIndex;
 * switches rely on it having run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class ViewContainerObject : CachedMonoBehaviour { }

public class ViewManager : SingletonMono<ViewManager>
{
    /// <summary>
    /// Far-off position where a new view waits out of sight during Setup, before ExecuteWalkIn
    /// moves it to viewLocalPositionInContainer.
    /// </summary>
    private Vector3 offset = new Vector3(-1000000, 0, 0);
    private Vector3 viewLocalPositionInContainer = Vector3.zero;

    /// <summary>
    /// Target of the latest switch; its inspector value is the view _Start opens first.
    /// </summary>
    public ViewIndex currentViewIndex;
    private Action switchedAction;

    private Dictionary<ViewIndex, string> standardViews;

    private View currentView;
    /// <summary>
    /// Back stack of view IDs, shared statically and reset in _Start; its top entry is where
    /// SwitchPrevious returns.
    /// </summary>
    public static List<ViewIndex> stackView = new List<ViewIndex>();

    /// <summary>
    /// View mới chuẩn bị mở ra
    /// </summary>
    private View viewPrepare;
    private ViewParams ViewParams;

    private SpawnPool spawnPool;

    void Start()
    {
        StartCoroutine(_Start());
    }

    IEnumerator _Start()
    {
        // Waits for the end of the frame so the rest of the scene has started before the pool is
        // looked up and the first view opens.
        yield return new WaitForEndOfFrame();

        standardViews = new Dictionary<ViewIndex, string>();
        stackView = new List<ViewIndex>();

        // Each value is a prefab name in the pool; a ViewIndex missing here makes the lookup in
        // CreateViewPrepare throw.
        standardViews[ViewIndex.EmptyView] = "EmptyView";
        standardViews[ViewIndex.MenuView] = "MenuView";
        standardViews[ViewIndex.ArcadeView] = "ArcadeView";
        standardViews[ViewIndex.VersusView] = "VersusView";
        standardViews[ViewIndex.PrepareFightView] = "PrepareFightView";
        standardViews[ViewIndex.SettingView] = "SettingView";
        standardViews[ViewIndex.CreditView] = "CreditView";
        standardViews[ViewIndex.PauseView] = "PauseView";
        standardViews[ViewIndex.HelpView] = "HelpView";
        standardViews[ViewIndex.SelectModeView] = "SelectModeView";
        standardViews[ViewIndex.ShopView] = "ShopView";
        standardViews[ViewIndex.RewardView] = "RewardView";
        standardViews[ViewIndex.IAPShopView] = "IAPShopView";
        standardViews[ViewIndex.TutorialView] = "TutorialView";
         standardViews[ViewIndex.CasinoView] = "CasinoView";
        
        spawnPool = PoolManager.Pools["ViewManager"];

        SwitchView(this.currentViewIndex);
    }

    public static void SwitchPrevious(ViewParams viewParams = null, Action switchAction = null)
    {
        // Reads the top entry without removing it; DoSwitchView pops it because it matches the
        // target. The stack must hold at least one entry.
        var lastIndex = ViewManager.stackView.Count - 1;
        var viewIndex = ViewManager.stackView[lastIndex];

        SwitchView(viewIndex, viewParams, switchAction);
    }

    public static void BackEmptyWithView(ViewIndex viewID, ViewParams viewParams = null, Action switchAction = null)
    {
        // With the history dropped, DoSwitchView pushes only the view being left.
        ViewManager.stackView.Clear();

        SwitchView(viewID, viewParams, switchAction);
    }

    /// <summary>
    /// for switch to EmptyView with callback
    /// </summary>
    /// <param name="switchAction"></param>
    public static void SwitchView(Action switchAction)
    {
        SwitchView(ViewIndex.EmptyView, null, switchAction);
    }

    public static void SwitchView(ViewIndex viewID)
    {
        SingletonMono<ViewManager>.I.DoSwitchView(viewID, null, null);
    }

    public static void SwitchView(ViewIndex viewID, Action switchAction)
    {
        SingletonMono<ViewManager>.I.DoSwitchView(viewID, null, switchAction);
    }

    public static void SwitchView(ViewIndex viewID, ViewParams viewParams, Action switchAction = null)
    {
        SingletonMono<ViewManager>.I.DoSwitchView(viewID, viewParams, switchAction);
    }

    private void DoSwitchView(ViewIndex viewID, ViewParams viewParams, Action switchAction)
    {
        // Both coroutines are started by name, so only stopping by the same string cancels a walk
        // already in progress.
        StopCoroutine("ExecuteWalkIn");
        StopCoroutine("ExecuteWalkOut");

        currentViewIndex = viewID;
        ViewParams = viewParams;
        switchedAction = switchAction;

        // Trace: on Menu with an empty stack, going to Arcade pushes Menu; from Arcade to
        // SelectMode pushes Arcade, giving [Menu, Arcade]; going back to Arcade finds it on top
        // and pops it, leaving [Menu].
        if (stackView.Count > 0) // to điều chỉnh thứ tự view khi back quay lại
        {
            var lastIndex = stackView.Count - 1;
            if (stackView[lastIndex] == currentViewIndex)
            {
                stackView.RemoveAt(lastIndex);
            }
            else if (currentView != null)
            {
                stackView.Add(currentView.viewID);
            }
        }
        else if (currentView != null)
        {
            stackView.Add(currentView.viewID);
        }
        
        // With no view showing, as on the first switch, the new view is built at once; otherwise
        // it is built at the end of ExecuteWalkOut.
        if (currentView == null)
        {
            CreateViewPrepare();
        }
        else
        {
            StartCoroutine("ExecuteWalkOut");
        }
    }

    public static void RefreshView()
    {
        SingletonMono<ViewManager>.I.Refresh();
    }

    private void Refresh()
    {
        if (currentView != null)
        {
            currentView.Refresh();
        }
    }
    private void CreateViewPrepare()
    {
        // A view that was prepared but never walked in goes back to the pool before a new one
        // replaces it.
        if (viewPrepare) spawnPool.Despawn(viewPrepare.transform);

        viewPrepare = spawnPool.Spawn(standardViews[currentViewIndex]).GetComponent<View>();

        // On this path nothing walks in and currentView stays null.
        if (viewPrepare == null) {
            Debug.LogError("[ViewManager] Not found " + currentViewIndex);
            return;
        }



        Adapt_viewPrepareToContainer(viewPrepare);

        // Setup runs while the view is still parked at the offset.
        viewPrepare.Setup(ViewParams);

        StartCoroutine("ExecuteWalkIn");
    }

    IEnumerator ExecuteWalkIn()
    {
        

        currentView = viewPrepare;
        // Stamps the ID so the next switch can push it onto the back stack.
        currentView.viewID = currentViewIndex;

        viewPrepare = null;

        currentView.PreWalkIn();

        Adapt_viewPrepareToComponent(currentView);
        
        // WalkIn returns how many seconds to wait; the base View returns 0.
        yield return new WaitForSeconds(currentView.WalkIn());

        currentView.WalkedIn();

        // The callback runs only after WalkedIn, so it sees a fully opened view.
        if (switchedAction != null)
        {
            switchedAction();
        }
    }
    IEnumerator ExecuteWalkOut()
    {
        currentView.PreWalkOut();

        yield return new WaitForSeconds(currentView.WalkOut());

        currentView.WalkedOut();

        yield return null;
        currentView.SwitchingView();
        yield return null;

		if (currentView != null)
		{
            // Giải phóng bộ nhớ cũ
            // The array must not be null; null entries are skipped. Textures are unloaded before
            // the view returns to the pool.
            foreach (Texture2D texture in currentView.texturesUnloadWhenDestroy)
            {
                if (texture != null) Resources.UnloadAsset(texture);
            }

			// Returns the view to the pool instead of destroying it, so it can be spawned again.
			spawnPool.Despawn(currentView.transform);
		}

        currentView = null;

        yield return null;

        RefreshCamera(false);

        // The next view is built only after the old one is despawned and currentView is cleared.
        CreateViewPrepare();

        yield return null;
    }

    void RefreshCamera(bool cameraState = false)
    {

    }

    void Adapt_viewPrepareToContainer(View viewPrepare)
    {
        viewPrepare.transform.SetParent(gameObject.transform);
        viewPrepare.transform.localScale = Vector3.one;
        viewPrepare.transform.localPosition = this.offset;
    }

    void Adapt_viewPrepareToComponent(View view)
    {
        view.transform.SetParent(gameObject.transform);
        view.transform.localScale = Vector3.one;
        // Moves the view from the parking offset to its visible place in the container.
        view.transform.localPosition = viewLocalPositionInContainer;
    }
}
