using System;

/// <summary>
/// This is an empty base for per-dialog arguments. DialogManager passes null when none is given.
/// </summary>
public class DialogParams
{

}

public class MessageDialogParams : DialogParams
{
    public string msg;
}

public class MessageWithOptionDialogParams : DialogParams
{
    public string msg;
    public string option;
    public string defaultOption;
    public Action OnOptionButton;
    public Action OnBackButton;
}

public class YesNoDialogParams : DialogParams
{
    public string msg;
    public Action OnYesOption;
    public Action OnNoOption;
}

public class BuyStarterPackDialogParams : DialogParams
{

}
