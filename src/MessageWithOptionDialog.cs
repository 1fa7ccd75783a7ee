/*
 * A two-button prompt filled from MessageWithOptionDialogParams. Each button closes this dialog
 * before running the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageWithOptionDialog : BaseDialog
{
	public Text msg;
	public Text optionText;
	public Text okText;

	public Button optionButton;

	Action OnOptionButton;
	Action OnBackButton;
	public override void Setup(DialogParams dialogParams)
	{
		// The as-cast yields null for any other params type or for null, and the next line then
		// throws.
		var @params = dialogParams as MessageWithOptionDialogParams;
		msg.text = @params.msg;

		OnOptionButton = @params.OnOptionButton;
		OnBackButton = @params.OnBackButton;
		// Setup runs on every show. Without clearing, one click would also fire listeners added by
		// earlier shows.
		optionButton.onClick.RemoveAllListeners();
		optionButton.onClick.AddListener(()=>{
			SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
			// Hide runs before the callback, so a dialog the callback shows is not the one closed.
			DialogManager.Hide();
			if(OnOptionButton != null)
			{
				OnOptionButton();
			}
		});
		optionText.text = @params.option;
		// With an empty defaultOption, okText keeps whatever text it already had.
		if (!string.IsNullOrEmpty(@params.defaultOption))
		{
			okText.text = @params.defaultOption;
		}
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		DialogManager.Hide();
		if(OnBackButton != null)
		{
			OnBackButton();
		}
	}
}
