// Stand-in for the phone behind PluginInterface.NativeInstance: the store opens as an address,
// notifications are recorded and printed, and the apps counted as installed come from the setting
// GAME_INSTALLED_APPS (comma-separated package names; none when unset).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DeviceService : PluginInterface.AVNativeInterface
{
    public readonly List<string> Notifications = new List<string>();

    public bool IsAppInstalled(string androidPackage, string iosAppId)
    {
        string apps = Environment.GetEnvironmentVariable("GAME_INSTALLED_APPS") ?? "";
        return apps.Split(',').Select(a => a.Trim()).Contains(androidPackage);
    }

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
