// Stand-in for the sign-in, achievements and leaderboards service (Google Play Games / Game Center): keeps the account in a file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's account lives in GamePlatform/&lt;platform&gt;.txt under persistentDataPath: the
/// sign-in, unlocked achievements and the best score per leaderboard.
/// A test chooses the player's answer to the sign-in dialog with loginAccepted.
/// </summary>
public class GamePlatform
{
    public class AsyncResult
    {
        public bool success;
        public string error;

        public AsyncResult(bool success, string error)
        {
            this.success = success;
            this.error = error;
        }
    }

    /// <summary>The player's answer to the sign-in dialog.</summary>
    public bool loginAccepted = true;

    /// <summary>The last platform screen shown, e.g. "Achievements" or "Leaderboard Stage01 Today".</summary>
    public string ShownUI { get; private set; }

    public readonly HashSet<string> Achievements = new HashSet<string>();
    public readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
    bool signedIn;
    readonly string file;

    public GamePlatform(string platform)
    {
        file = Path.Combine(Application.persistentDataPath, "GamePlatform", platform + ".txt");
        if (File.Exists(file))
        {
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts[0] == "signedIn") signedIn = true;
                if (parts[0] == "achievement") Achievements.Add(parts[1]);
                if (parts[0] == "score") Scores[parts[1]] = int.Parse(parts[2]);
            }
        }
    }

    public bool IsSignedIn()
    {
        return signedIn;
    }

    public void Login(Action<AsyncResult> result)
    {
        // Login answers at once from loginAccepted and calls result before it returns, without
        // showing any sign-in dialog, while the real sign-in service asks the player and answers
        // later.
        signedIn = loginAccepted;
        Save();
        Console.WriteLine("[GamePlatform] login " + (signedIn ? "succeeded" : "cancelled"));
        result(new AsyncResult(signedIn, signedIn ? null : "Sign-in cancelled"));
    }

    public void Logout()
    {
        signedIn = false;
        Save();
        Console.WriteLine("[GamePlatform] logged out");
    }

    public void UnlockAchievent(string name, Action<AsyncResult> result = null)
    {
        if (signedIn)
        {
            Achievements.Add(name);
            Save();
            Console.WriteLine("[GamePlatform] achievement unlocked: " + name);
        }
        result?.Invoke(new AsyncResult(signedIn, signedIn ? null : "Not signed in"));
    }

    /// <summary>Keeps the best score per leaderboard.</summary>
    public void SubmitScore(string leaderboardName, int score, Action<AsyncResult> result)
    {
        if (signedIn)
        {
            if (!Scores.ContainsKey(leaderboardName) || score > Scores[leaderboardName])
            {
                Scores[leaderboardName] = score;
                Save();
            }
            Console.WriteLine("[GamePlatform] score " + score + " submitted to " + leaderboardName);
        }
        result?.Invoke(new AsyncResult(signedIn, signedIn ? null : "Not signed in"));
    }

    public void ShowAllAchievements()
    {
        Show("Achievements (" + Achievements.Count + " unlocked)");
    }

    public void ShowAllLeaderboards(LeaderboardData.TimeScope timeScope)
    {
        Show("Leaderboards " + timeScope);
    }

    public void ShowLeaderboard(string leaderboardName, LeaderboardData.TimeScope timeScope)
    {
        Show("Leaderboard " + leaderboardName + " " + timeScope);
    }

    void Show(string screen)
    {
        ShownUI = signedIn ? screen : "Sign-in required";
        Console.WriteLine("[GamePlatform] showing " + ShownUI);
    }

    void Save()
    {
        List<string> lines = new List<string>();
        if (signedIn) lines.Add("signedIn");
        foreach (string achievement in Achievements) lines.Add("achievement\t" + achievement);
        foreach (KeyValuePair<string, int> score in Scores) lines.Add("score\t" + score.Key + "\t" + score.Value);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllLines(file, lines);
    }
}
