// Stand-in for cloud storage (iCloud / Google saved games): a folder "Cloud" under persistentDataPath.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Sync keeps the newer of the local file and its cloud copy on both sides. Google saved games
/// need the GamePlatform sign-in; iCloud needs the device's iCloud account (iCloudAccountAvailable).
/// </summary>
public class CloudSave
{
    public bool iCloudAccountAvailable = true;

    readonly GamePlatform gamePlatform;
    readonly bool iCloud;

    public CloudSave(GamePlatform gamePlatform, bool iCloud)
    {
        this.gamePlatform = gamePlatform;
        this.iCloud = iCloud;
    }

    public static string CloudFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "Cloud"); }
    }

    public bool IsCloudSaveSupported()
    {
        return iCloud ? iCloudAccountAvailable : true;
    }

    /// <summary>
    /// Uploads the local file when it is newer (or the cloud has none), downloads the cloud copy
    /// when that is newer. Reports false when the cloud cannot be reached (no account or sign-in).
    /// </summary>
    public void Sync(string localPath, Action<bool> result)
    {
        if (!IsCloudSaveSupported() || (!iCloud && !gamePlatform.IsSignedIn()))
        {
            Console.WriteLine("[CloudSave] sync failed: not available");
            result(false);
            return;
        }
        string cloudPath = Path.Combine(CloudFolder, Path.GetFileName(localPath));
        Directory.CreateDirectory(CloudFolder);
        bool localExists = File.Exists(localPath);
        bool cloudExists = File.Exists(cloudPath);
        if (localExists && (!cloudExists || File.GetLastWriteTimeUtc(localPath) > File.GetLastWriteTimeUtc(cloudPath)))
        {
            File.Copy(localPath, cloudPath, true);
            Console.WriteLine("[CloudSave] uploaded " + Path.GetFileName(localPath));
        }
        else if (cloudExists && (!localExists || File.GetLastWriteTimeUtc(cloudPath) > File.GetLastWriteTimeUtc(localPath)))
        {
            File.Copy(cloudPath, localPath, true);
            Console.WriteLine("[CloudSave] downloaded " + Path.GetFileName(localPath));
        }
        result(true);
    }
}
