/// <summary>
/// Button set of a text input box: one OK, or yes and no.
/// </summary>
public enum AVTextInputBoxType
{
    OK,
    YES_NO
}

public enum AVTextInputBoxResponse
{
    OK,
    CANCEL
}

public delegate void AVTextInputBoxHandler(AVTextInputBoxResponse response, string text);
