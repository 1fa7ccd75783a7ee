/*
 * Keeps a stack of dialogs spawned by prefab name from the "DialogManager" pool. Show spawns and
 * parents the dialog, calls its Setup, pushes it and makes it current, then calls its WalkIn. Hide
 * accepts only the current, top dialog. It calls WalkOut, despawns the dialog and unloads its
 * listed textures, then makes the dialog beneath current and walks it in before running the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class DialogManager : SingletonMono<DialogManager>
{
	/// <summary>
	/// Maps each dialog ID to its prefab name in the pool. An ID not added in Setup throws
	/// KeyNotFoundException in InternalShowDialog.
	/// </summary>
	Dictionary<DialogIndex, string> prefabPathDict;
	/// <summary>
	/// Used as a stack: the last entry is the top dialog and matches currentDialog.
	/// </summary>
	List<BaseDialog> listPrefab;
	BaseDialog currentDialog;
	SpawnPool dialogPool;
	public static BaseDialog CurrentDialog() => I.currentDialog;
	
	/// <summary>
	/// Setup runs only at the end of the first frame. Until then dialogPool and prefabPathDict are
	/// null, so a Show before that throws.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		Setup();
	}

	void Setup()
	{
		dialogPool = PoolManager.Pools["DialogManager"];
		prefabPathDict = new Dictionary<DialogIndex, string>();
		prefabPathDict[DialogIndex.MessageDialog] = "MessageDialog";
		prefabPathDict[DialogIndex.ExitGameDialog] = "ExitGameDialog";
		prefabPathDict[DialogIndex.DailyLoginDialog] = "DailyLoginDialog";
		prefabPathDict[DialogIndex.BuyZeniDialog] = "BuyZeniDialog";
		prefabPathDict[DialogIndex.MessageWithOptionDialog] = "MessageWithOptionDialog";
		prefabPathDict[DialogIndex.BuyDiamondDialog] = "BuyDiamondDialog";
		prefabPathDict[DialogIndex.BuyStarterPackDialog] = "BuyStarterPackDialog";
		prefabPathDict[DialogIndex.YesNoDialog] = "YesNoDialog";
		prefabPathDict[DialogIndex.BoosterDialog] = "BoosterDialog";
		prefabPathDict[DialogIndex.AchievementDialog] = "AchievementDialog";
		prefabPathDict[DialogIndex.BuyComboPack1Dialog] = "BuyComboPack1Dialog";
		prefabPathDict[DialogIndex.BuyComboPack2Dialog] = "BuyComboPack2Dialog";
		prefabPathDict[DialogIndex.BuyPoorComboPack1Dialog] = "BuyPoorComboPack1Dialog";
		prefabPathDict[DialogIndex.BuyPoorComboPack2Dialog] = "BuyPoorComboPack2Dialog";
		listPrefab = new List<BaseDialog>();
		currentDialog = null;
	}

	public static void Show(DialogIndex dialogID)
	{
		Show(dialogID, null);
	}

	public static void Show(DialogIndex dialogID, DialogParams @params)
	{
		I.InternalShowDialog(dialogID, @params);
	}

	void InternalShowDialog(DialogIndex dialogID, DialogParams dialogParams)
	{
		BaseDialog dialog = dialogPool.Spawn(prefabPathDict[dialogID]).GetComponent<BaseDialog>();

		if (dialog == null)
		{
			Debug.LogError("View prefab not found " + dialogID);
			return;
		}

		// SetParent keeps world position by default, so local scale and position are reset to
		// place the dialog at the manager's origin.
		dialog.transform_.SetParent(gameObject.transform);
		dialog.transform_.localScale = Vector3.one;
		dialog.transform_.localPosition = Vector3.zero;

		dialog.dialogID = dialogID;
		// Setup comes before the push and WalkIn, so WalkIn sees the dialog already configured.
		dialog.Setup(dialogParams);
		listPrefab.Add(dialog);
		currentDialog = dialog;
		// StartCoroutine runs the coroutine up to its first yield at once, so WalkIn is called
		// before Show returns.
		StartCoroutine("ExecuteWalkIn");
	}

	public static void Hide()
	{
		HideAndRun(I.currentDialog, null);
	}

	public static void Hide(BaseDialog dialog)
	{
		HideAndRun(dialog, null);
	}

	public static void HideAndRun(BaseDialog dialog, Action callback)
	{
		I.InternalHideDialog(dialog, callback);
	}

	void InternalHideDialog(BaseDialog dialog, Action callback)
	{
		if (dialog == null)
		{
			return;
		}

		// Only the top dialog can be hidden. Example: after Show A and Show B, Hide(A) logs three
		// errors and leaves both open.
		if (dialog != currentDialog)
		{
			Debug.LogError("[DialogManager] Hide wrong dialog!!!");
			Debug.LogError("Current dialog: " + (currentDialog != null ? currentDialog.dialogID : DialogIndex.None));
			Debug.LogError("Hide dialog: " + dialog.dialogID);
			return;
		}
		// WalkOut runs at once, while currentDialog still points at the dialog being hidden.
		StartCoroutine(ExecuteWalkOut());
		listPrefab.Remove(dialog);

		if (dialogPool.IsSpawned(dialog.gameObject.transform))
		{
			dialogPool.Despawn(dialog.gameObject.transform);
		}

		Resources.UnloadUnusedAssets();

		if(currentDialog != null)
		{
			// currentDialog still equals the hidden dialog here, so it is that dialog's textures
			// that get unloaded.
			for (int i = 0; i < currentDialog.texturesUnloadWhenDestroy.Count; i++)
			{
				if (currentDialog.texturesUnloadWhenDestroy[i] != null)
				{
					Resources.UnloadAsset(currentDialog.texturesUnloadWhenDestroy[i]);
				}
			}

			Resources.UnloadUnusedAssets();
		}

		// The dialog beneath becomes current and walks in again; with none left, none is current.
		if (listPrefab.Count > 0)
		{
			currentDialog = listPrefab[listPrefab.Count - 1];
			StartCoroutine("ExecuteWalkIn");
		}
		else
		{
			currentDialog = null;
		}

		// The callback runs last, after the dialog beneath is current again, so a dialog it shows
		// stacks on top of that one.
		if (callback != null)
		{
			callback();
		}
	}

	IEnumerator ExecuteWalkIn()
	{
		if (currentDialog != null)
		{
			currentDialog.WalkIn();
		}

		yield break;
	}

	IEnumerator ExecuteWalkOut()
	{
		if (currentDialog != null)
		{
			currentDialog.WalkOut();
		}

		yield break;
	}
}
