// Stand-in for the phone behind PluginInterface.NativeInstance: the store opens as an address,
// notifications are recorded and printed, and no partner app is installed: only a test's own call
// may add one to InstalledApps.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeviceService : PluginInterface.AVNativeInterface
{
    public readonly List<string> Notifications = new List<string>();
    public readonly List<string> InstalledApps = new List<string>();

    public bool IsAppInstalled(string androidPackage, string iosAppId) => InstalledApps.Contains(androidPackage);

    public void CancelNotifications()
    {
        Notifications.Clear();
        Console.WriteLine("[device] notifications cancelled");
    }

    public void OpenStoreToApp(string appId) => Application.OpenURL("market://details?id=" + appId);

    public void OpenStoreToRate() => OpenStoreToApp(Application.identifier);

    public void RequestNotificationPermission() => Console.WriteLine("[device] notification permission requested");

    public void SetNotification(int id, DateTime time, string title, string message)
    {
        string line = "#" + id + " at " + time.ToString("yyyy-MM-dd HH:mm") + ": " + title + " - " + message;
        Notifications.Add(line);
        Console.WriteLine("[device] notification " + line);
    }
}
