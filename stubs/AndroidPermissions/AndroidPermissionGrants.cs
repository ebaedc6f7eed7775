// Stand-in state shared by the two Android permission plugins (UniAndroidPermission, AndroidPermissionsManager).
using System.Collections.Generic;

/// <summary>The permissions the user has granted so far; every request is granted at once.</summary>
internal static class AndroidPermissionGrants
{
    private static readonly HashSet<string> granted = new HashSet<string>();

    static AndroidPermissionGrants()
    {
        UnityEngine.StandIn.Engine.Resetting += () => granted.Clear();
    }

    public static bool IsGranted(string permission) => granted.Contains(permission);

    public static void Grant(string permission) => granted.Add(permission);
}
