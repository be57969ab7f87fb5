/*
 * Saves what the screen shows to a numbered PNG file in the app's data folder (the S key, in
 * GameManager.Update).
 */
using System;
using System.IO;
using UnityEngine;

public class ScreenShooter
{
    private static ScreenShooter instance;

    public static ScreenShooter inst
    {
        get
        {
            if (instance == null)
            {
                instance = new ScreenShooter();
            }
            return instance;
        }
    }

    public void SaveScreenShots()
    {
        string fileName = Path.Combine(Application.persistentDataPath, "Screenshot_" + Screen.width + "x" + Screen.height + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        ScreenCapture.CaptureScreenshot(fileName);
        Debug.Log("Screenshot saved: " + fileName);
    }
}
