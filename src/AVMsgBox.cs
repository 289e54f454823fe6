/*
 * Shows a message on the one AVMsgBox in the scene. Show fills in the title and message, shows
 * either the OK button or the yes and no buttons, and opens the panel. A button click closes the
 * panel and passes its response to the handler stored by the last Show. With no instance in the
 * scene, the message only goes to the log and the handler is never called.
 */
using UnityEngine;
using UnityEngine.UI;

public enum AVMsgBoxType
{
    OK,
    YES_NO
}

public enum AVMsgBoxResponse
{
    YES,
    NO,
    OK
}

public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);

/// <summary>
/// A message box in the manner of AVTextInputBox: Show opens the panel of the one in the scene with its title
/// and message, and its buttons answer through the handler and close it.
/// </summary>
public class AVMsgBox : MonoBehaviour
{
    private static AVMsgBox m_Instance;

    public GameObject PanelParent;
    public Text titleText;
    public Text messageText;
    public GameObject okBtn;
    public GameObject yesBtn;
    public GameObject noBtn;

    private AVMsgBoxHandler handler;

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    public static void Show(string title, string message, AVMsgBoxType type = AVMsgBoxType.OK, AVMsgBoxHandler handler = null)
    {
        if (m_Instance == null)
        {
            Debug.Log(title + ": " + message);
            return;
        }
        // A second Show before any answer replaces the stored handler, so only the latest caller
        // hears the response.
        m_Instance.handler = handler;
        m_Instance.titleText.text = title;
        m_Instance.messageText.text = message;
        m_Instance.okBtn.SetActive(type == AVMsgBoxType.OK);
        m_Instance.yesBtn.SetActive(type == AVMsgBoxType.YES_NO);
        m_Instance.noBtn.SetActive(type == AVMsgBoxType.YES_NO);
        m_Instance.PanelParent.SetActive(true);
    }

    public void OkBtn_OnClick()
    {
        Answer(AVMsgBoxResponse.OK);
    }

    public void YesBtn_OnClick()
    {
        Answer(AVMsgBoxResponse.YES);
    }

    public void NoBtn_OnClick()
    {
        Answer(AVMsgBoxResponse.NO);
    }

    private void Answer(AVMsgBoxResponse response)
    {
        PanelParent.SetActive(false);
        // The panel is closed and the handler cleared before the handler runs, so a handler that
        // calls Show again keeps its new box open and its new handler.
        AVMsgBoxHandler h = handler;
        handler = null;
        if (h != null)
        {
            h(response);
        }
    }
}
