/*
 * Collects text messages in a list and draws them all as one on-screen label on every GUI pass,
 * beneath a column of test buttons. Three callbacks forward their data to MessageReceiver, and the
 * Clear button empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PluginReciver : MonoBehaviour 
{
	public void Awake()
	{
	}

    /// <summary>
    /// Grows by one entry per received message and is emptied only by the Clear button.
    /// </summary>
    private List<string> messages = new List<string>();

	public void MessageReceiver( string message)
	{
		messages.Add(message);
	}

	public void OnGUI()
	{
        // The label text is rebuilt from every stored message on each OnGUI call, with one message
        // per line.
        string allLines = string.Empty;
        foreach(string m in messages)
        {
            allLines = allLines + m + "\n";
        }
		GUI.Label(new Rect(10,10,Screen.width-20,600), allLines);

		if( GUI.Button( new Rect( 10, 500, 300, 100 ), "SetUp" ) )
		{
		}

		if( GUI.Button( new Rect( 10, 600, 300, 100 ), "RestorePurchases" ) )
		{
		}

		if( GUI.Button( new Rect( 10, 700, 300, 100 ), "ConsumableProd" ) )
		{
        }

		if (GUI.Button(new Rect(10, 800, 300, 100), "Nonconsumable"))
		{
        }

        if (GUI.Button(new Rect(10, 900, 300, 100), "Subscription"))
        {
        }

        if ( GUI.Button( new Rect( 10, 1000, 300, 100 ), "Clear" ) )
			messages.Clear();
	}

    public void NonconsumableCallback(string data) {
        MessageReceiver(data);
    }
    public void ConsumableCallback(string data) {
        MessageReceiver(data);
    }
    public void SubscriptionCallback(string data) {
        MessageReceiver(data);
    }
}
