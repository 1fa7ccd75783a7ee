/*
 * Shows a MessageDialogParams message; other or null parameters make Setup throw. OK clicks and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : BaseDialog
{
    public Text msg;

    public override void Setup(DialogParams dialogParams)
    {
        msg.text = (dialogParams as MessageDialogParams).msg;
    }

    public void OnOK()
    {
        SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
        DialogManager.Hide();
    }
}
