// Stand-in for AndroidPermissionsManager and AndroidPermissionCallback (Android runtime permission plugin).
using System;

/// <summary>Permissions by their Android names; every request is granted at once.</summary>
public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName) => AndroidPermissionGrants.IsGranted(permissionName);

    /// <summary>The user grants each permission at once: the callback's granted action runs for each before the call returns.</summary>
    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissionNames)
        {
            AndroidPermissionGrants.Grant(permission);
            callback?.OnPermissionGranted(permission);
        }
    }
}

public class AndroidPermissionCallback
{
    private readonly Action<string> onGranted;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
    }

    internal void OnPermissionGranted(string permissionName) => onGranted?.Invoke(permissionName);
}
