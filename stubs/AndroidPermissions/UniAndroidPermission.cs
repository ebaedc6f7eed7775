// Stand-in for UniAndroidPermission (sanukin's Android permission plugin): every request is granted at once.
using System;

/// <summary>The permissions of the plugin's enum that the game asks for (the value is the game's cast).</summary>
public enum AndroidPermission
{
    READ_EXTERNAL_STORAGE = 11
}

public static class UniAndroidPermission
{
    /// <summary>The user grants the permission at once: onAllow runs before the call returns.</summary>
    public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null, Action onDenyAndNeverAskAgain = null)
    {
        AndroidPermissionGrants.Grant(Name(permission));
        onAllow?.Invoke();
    }

    private static string Name(AndroidPermission permission) => "android.permission." + permission;
}
