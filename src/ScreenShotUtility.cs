using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// Single-character keys from the inspector are mapped to KeyCode by name. Screenshots go to a
/// folder under the working directory.
/// </summary>
public class ScreenShotUtility : MonoBehaviour 
{
    [SerializeField]
    [Header("- Press ''Active_InActive Menus Key'' to set active/inactive menus.")]
    [Header("- Press ''Take Screenshot Key'' to take a screenshot.")]
    [Header("- Press ''Auto Screenshot Key'' to start/stop auto screenshot.")]
    [Header("")]
    [Header("Drag all menus that you want to set active/inactive into the following list")]
    List<GameObject> menus;
    
    // DONT EDIT THIS
    int screenshotIndex
    {
        get
        {
            return PlayerPrefs.GetInt("screenshotIndex", 0);
        }

        set
        {
            PlayerPrefs.SetInt("screenshotIndex", value);
            PlayerPrefs.Save();
        }
    }


    [Header("")]
    [Header("SETTINGS")]

    [SerializeField]
    float autoScreenshotWaitTime_Seconds = 1.0f;

    [SerializeField]
    char active_InActiveMenusKey = 'Q';

    [SerializeField]
    char takeScreenshotKey = 'A';

    [SerializeField]
    char autoScreenshotKey = 'Z';



    static string cc = "a";

    /// <summary>
    /// Last-seen keys let Update notice inspector edits and re-parse.
    /// </summary>
    Char lastTakeScreenshotKey; //Dont edit this
	Char lastActive_InActiveMenusKey; //Dont Edit this
	Char lastAutoScreenshotKey; //Dont edit this

    KeyCode kc_TakeScreenshot; //Dont edit this
    KeyCode kc_Active_InactiveMenus; //Dont Edit this
    KeyCode kc_AutoScreenshot; //Dont edit this


    bool autoScreenshotRunning = false;
    int index = 0;

    void Start()
	{ 
		//setup folder at root of game called Screenshots
		if(!Directory.Exists("Screenshots/")) 
			Directory.CreateDirectory("Screenshots/");

        //Sets the index equalling the saved index so you dont overwrite your previously saved screenshots.
        index = screenshotIndex;


        UpdateKeys();
	}

    void Update()
    {
        //If the keys change update them
        if (lastTakeScreenshotKey != takeScreenshotKey || lastActive_InActiveMenusKey != active_InActiveMenusKey || lastAutoScreenshotKey != autoScreenshotKey) 
		{
            // Enum.Parse on the char's name: 'Q' maps to KeyCode.Q, and a character that is not a
            // KeyCode name throws.
            UpdateKeys();
        }

        //Input Detection
        if (Input.GetKeyDown(kc_TakeScreenshot)) { TakeScreenshot(); }
        if (Input.GetKeyDown(kc_Active_InactiveMenus))
        {
            foreach (GameObject menu in menus)
            {
                menu.SetActive(!menu.activeInHierarchy);
            }
        }
        if (Input.GetKeyDown(kc_AutoScreenshot))
        {
            // Each press stops the running loop. Turning the flag on starts a new coroutine.
            autoScreenshotRunning = !autoScreenshotRunning;
            StopCoroutine("AutoScreenshots");
            StartCoroutine("AutoScreenshots");
        }
    }

    //Updates the key codes so they reflect the values set in the inspector for the keys
    void UpdateKeys()
	{
        //Updates KeyCodes to reflect keys set in the inspector

        kc_TakeScreenshot = (KeyCode)Enum.Parse(typeof(KeyCode), takeScreenshotKey.ToString());
        lastTakeScreenshotKey = takeScreenshotKey;

        kc_Active_InactiveMenus = (KeyCode)Enum.Parse(typeof(KeyCode), active_InActiveMenusKey.ToString());
        lastActive_InActiveMenusKey = active_InActiveMenusKey;

        kc_AutoScreenshot = (KeyCode)Enum.Parse(typeof(KeyCode), autoScreenshotKey.ToString());
        lastAutoScreenshotKey = autoScreenshotKey;

    }


    /// <summary>
    /// Takes screenshots automatically. autoScreenshotWaitTime_Seconds is the wait time between screenshots.
    /// </summary>
    IEnumerator AutoScreenshots()
    {
        while (autoScreenshotRunning)
        {
            TakeScreenshot();
            // Realtime wait, so capture continues while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(autoScreenshotWaitTime_Seconds);
        }
    }

	void TakeScreenshot()
	{
        // Steps the index forward at most one per call, past an existing file.
        if (File.Exists("Screenshots/Screenshot-" + index + ".png"))
        {
            index++;
        }

        ScreenCapture.CaptureScreenshot("Screenshots/Screenshot-" + index + ".png");
    }

    //Saves the index so the next time the game is played they aren't overwritten
    void OnDisable()
    {
        // Persisted so later sessions continue numbering from here.
        screenshotIndex = index;
    }
}
