/*
 * Checks and requests Android runtime permissions through Unity's Java bridge.
 * ApplicationPermissions maps a PermissionType to an Android permission string and passes it to
 * AndroidPermissions. AndroidPermissions gets Unity's current activity and calls the support
 * library's ContextCompat or ActivityCompat. Only RECORD_AUDIO is mapped, so any other enum value
 * makes the dictionary lookup throw KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidPermissions {

    public AndroidPermissions() {
    }

	public static bool CheckPermission(string permission)
    {
        // The nested using blocks release each Java reference on every exit path, including the
        // early return of true.
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass jcContextCompat = new AndroidJavaClass("android.support.v4.content.ContextCompat"))
                {
                    int permStatus = jcContextCompat.CallStatic<int>("checkSelfPermission", joCurrentActivity, permission);

                    // Zero is Android's PERMISSION_GRANTED, so a denied status such as -1 falls
                    // through and returns false.
                    if (permStatus == 0)
                    {
                        return true;
                    }

                }
            }
        }
        return false;
    }


    public static void RequestPermissions(string permission)
    {
            using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaClass jcActivityCompat = new AndroidJavaClass("android.support.v4.app.ActivityCompat"))
                    {
                         // Request code 0 is passed, and the request runs asynchronously. The
                         // user's answer is not returned here, so CheckPermission must be called
                         // again later to see the result.
                         jcActivityCompat.CallStatic("requestPermissions", joCurrentActivity, new string[] { permission }, 0);
                    }
                }
            }
    }
  
}

public class ApplicationPermissions  {

    private static Dictionary<PermissionType, string> androidPermissions;

    static ApplicationPermissions()
    {
        androidPermissions = new Dictionary<PermissionType, string>();
        androidPermissions.Add(PermissionType.RECORD_AUDIO, "android.permission.RECORD_AUDIO");
    }

    public ApplicationPermissions()
    {
    }

    public static bool CheckPermission(PermissionType permission)
    {
        return AndroidPermissions.CheckPermission(androidPermissions[permission]);
    }

    public static void RequestPermissions(PermissionType permission)
    {
        AndroidPermissions.RequestPermissions(androidPermissions[permission]);
    }
   

}
