/*
 * Shows one text-entry dialog at a time, fed from a queue that the static Show method fills and
 * the scene instance drains. Update pulls the next message whenever none is current. ShowMsgDialog
 * fills the panel and picks the button layout. The buttons, or Escape, end the dialog through
 * FinishMsgDialog, which calls the message's handler and moves on to the next queued message. Show
 * only logs a warning until Awake has stored the instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AVTextInputBox : MonoBehaviour
{
	private static AVTextInputBox _Instance;

	/// <summary>
	/// Pending dialogs in arrival order; nothing is taken from it while m_CurrentMessage is set.
	/// </summary>
	private Queue<AVTextInputBoxMessage> m_MessageBoxQueue = new Queue<AVTextInputBoxMessage>();

	private AVTextInputBoxMessage m_CurrentMessage;

	public GameObject PanelParent;

	public GameObject ScaleParent;

	public Text MainTextLabel;

	public Text InputTextLabel;

	public InputField InputTextField;

	public Button ButtonClose;

	public Button ButtonOk;

	public class AVTextInputBoxMessage
	{
		public string Title;

		public string DefaultText;

		public AVTextInputBoxType MsgType;

		public AVTextInputBoxHandler CallBack;

		public int MaxLength;
	}

	private void Awake()
	{
		_Instance = this;
	}

	private void OnDestroy()
	{
		_Instance = null;
	}

	private void Start()
	{
		// Listeners are only hooked up when every checked reference is assigned, so with one
		// missing the buttons do nothing.
		if (CanMsgBoxShow())
		{
			ButtonClose.onClick.AddListener(ButtonNo_OnClick);
			ButtonOk.onClick.AddListener(ButtonOk_OnClick);
		}
	}

	private void Update()
	{
		if (m_CurrentMessage == null)
		{
			if (m_MessageBoxQueue.Count > 0)
			{
				ShowMsgDialog(m_MessageBoxQueue.Dequeue());
			}
			else if (PanelParent != null && PanelParent.activeSelf)
			{
				PanelParent.SetActive(value: false);
			}
		}
		else if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape confirms an OK dialog, cancels a YES_NO dialog, and confirms any other type.
			switch (m_CurrentMessage.MsgType)
			{
			case AVTextInputBoxType.OK:
				ButtonOk_OnClick();
				break;
			case AVTextInputBoxType.YES_NO:
				ButtonNo_OnClick();
				break;
			default:
				ButtonOk_OnClick();
				break;
			}
		}
	}

	private void ShowMsgDialog(AVTextInputBoxMessage message)
	{
		// If a checked reference is missing, the message is dropped: it has already left the
		// queue, nothing becomes current and its handler is never called.
		if (CanMsgBoxShow())
		{
			m_CurrentMessage = message;
			PanelParent.SetActive(value: true);
			MainTextLabel.text = message.Title;
			InputTextField.characterLimit = message.MaxLength;
			InputTextField.text = message.DefaultText;
			switch (message.MsgType)
			{
			case AVTextInputBoxType.OK:
				SetMsgBoxAsTypeOK();
				break;
			case AVTextInputBoxType.YES_NO:
				SetMsgBoxAsTypeYesNo();
				break;
			}
			StartCoroutine(AnimateMsgBox());
		}
	}

	private void SetMsgBoxAsTypeOK()
	{
		ButtonClose.gameObject.SetActive(value: false);
		ButtonOk.gameObject.SetActive(value: true);
	}

	private void SetMsgBoxAsTypeYesNo()
	{
		ButtonOk.gameObject.SetActive(value: true);
		ButtonClose.gameObject.SetActive(value: true);
	}

	private IEnumerator AnimateMsgBox()
	{
		ScaleParent.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		Hashtable tween = new Hashtable();
		tween.Add("x", 1);
		tween.Add("y", 1);
		tween.Add("z", 1);
		tween.Add("time", 0.3f);
		ScaleParent.transform.localScale = new Vector3(1f, 1f, 1f);
		yield break;
	}

	private void FinishMsgDialog(AVTextInputBoxResponse response)
	{
		if (m_CurrentMessage.CallBack != null)
		{
			// The text passed back is read from InputTextLabel at the moment the dialog closes.
			m_CurrentMessage.CallBack(response, InputTextLabel.text);
		}
		// The next message is shown here directly rather than on the next Update, so the panel
		// stays open between queued dialogs.
		if (m_MessageBoxQueue.Count > 0)
		{
			ShowMsgDialog(m_MessageBoxQueue.Dequeue());
			return;
		}
		m_CurrentMessage = null;
		if (PanelParent.activeSelf)
		{
			PanelParent.SetActive(value: false);
		}
	}

	private void ButtonNo_OnClick()
	{
		FinishMsgDialog(AVTextInputBoxResponse.CANCEL);
	}

	private void ButtonOk_OnClick()
	{
		FinishMsgDialog(AVTextInputBoxResponse.OK);
	}

	public static void Show(string title, string defaultText, AVTextInputBoxType type, AVTextInputBoxHandler callbackHandle, int maxLength = -1)
	{
		if (_Instance != null)
		{
			if (_Instance.CanMsgBoxShow())
			{
				// The title is upper-cased on entry, so a null title throws here.
				_Instance.m_MessageBoxQueue.Enqueue(new AVTextInputBoxMessage
				{
					Title = title.ToUpper(),
					DefaultText = defaultText,
					MsgType = type,
					CallBack = callbackHandle,
					MaxLength = maxLength
				});
			}
			else if (callbackHandle != null)
			{
				// When the panel can't be shown, the caller still gets an answer at once with an
				// empty string: OK for an OK dialog, CANCEL for any other type.
				Debug.LogWarning("AVTextInputBox: Show() - Could not show message box so invoking function");
				if (type == AVTextInputBoxType.OK)
				{
					callbackHandle(AVTextInputBoxResponse.OK, string.Empty);
				}
				else
				{
					callbackHandle(AVTextInputBoxResponse.CANCEL, string.Empty);
				}
			}
		}
		else
		{
			Debug.LogWarning("AVTextInputBox: Show() - _Instance is null!!!");
		}
	}

	public static bool IsShowingDialog()
	{
		return _Instance != null && _Instance.m_CurrentMessage != null;
	}

	private bool CanMsgBoxShow()
	{
		if (PanelParent == null)
		{
			Debug.LogWarning("AVTextInputBox: PanelParent is null");
			return false;
		}
		if (ScaleParent == null)
		{
			Debug.LogWarning("AVTextInputBox: ScaleParent is null");
			return false;
		}
		if (MainTextLabel == null)
		{
			Debug.LogWarning("AVTextInputBox: MainTextLabel is null");
			return false;
		}
		if (ButtonClose == null)
		{
			Debug.LogWarning("AVTextInputBox: ButtonNo is null");
			return false;
		}
		if (ButtonOk == null)
		{
			Debug.LogWarning("AVTextInputBox: ButtonOk is null");
			return false;
		}
		return true;
	}
}
