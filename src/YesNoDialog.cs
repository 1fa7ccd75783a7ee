/*
 * Shows a message with yes and no buttons. Setup stores both callbacks from its params; each
 * button plays a click, hides the dialog, then runs its callback if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialog : BaseDialog
{
    public Text msg;

	private Action yesOptionAction;
	private Action noOptionAction;

	public override void Setup(DialogParams dialogParams) {
        var yesNoDialogParams = dialogParams as YesNoDialogParams;
        msg.text = yesNoDialogParams.msg;
		yesOptionAction = yesNoDialogParams.OnYesOption;
		noOptionAction = yesNoDialogParams.OnNoOption;
    }

	public void OnYes() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		if (yesOptionAction != null) {
			yesOptionAction();
		}
    }

	public void OnNo() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		if (noOptionAction != null) {
			noOptionAction();
		}
    }
}
