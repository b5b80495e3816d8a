/*
 * Acts as Unity's ISocialPlatform by keeping achievement progress in a KeyValue text file under
 * Application.persistentDataPath, with one file per operating-system user name. The constructor
 * builds one definition per ach_manager.AchievementNames entry. LoadAchievements creates the file
 * or reconciles it with those definitions, turns each entry into a DMSocialAchievement and passes
 * the array to the callback. ReportProgress then updates both the runtime object and the KeyValue
 * tree and rewrites the whole file. DMSocialLocalUser authenticates at once and reports
 * Environment.UserName as its id and name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DMSocialPlatform : ISocialPlatform
{
    /// <summary>
    /// Supplies the ID and the hidden flag written as defaults into the data file.
    /// </summary>
    private class AchievementDef
    {
        string id;
        bool hidden;

        public AchievementDef(string id, bool hidden = false)
        {
            this.id = id;
            this.hidden = hidden;
        }

        public string GetID() { return id; }
        public bool IsHidden() { return hidden; }
    }

    /// <summary>
    /// Same order and count as ach_manager.AchievementNames; every definition is created with
    /// hidden set to false.
    /// </summary>
    private AchievementDef[] AchievementDefs;

    public DMSocialPlatform()
    {
        var count = ach_manager.AchievementNames.Count();

        localUser = new DMSocialLocalUser();
        AchievementDefs = new AchievementDef[count];
        for (int ind = 0;ind < count;ind++)
        {
            AchievementDefs[ind] = new AchievementDef(ach_manager.AchievementNames[ind], hidden: false);
        }
    }

    #region Private variables

    /// <summary>
    /// Filled by LoadUserAchievementsFromDatabase. ReportProgress searches this array, so
    /// LoadAchievements must have run first.
    /// </summary>
    private DMSocialAchievement[] achievements;

    /// <summary>
    /// The root is named after the OS user name and has one child per achievement, holding
    /// default_hidden, hidden, percent_complete and last_updated.
    /// </summary>
    private KeyValue achievementData; // All achievements read from our datafile

    #endregion

    #region ISocialPlatform

    public ILocalUser localUser { get; private set; }

    public void Authenticate(ILocalUser user, Action<bool> callback)
    {
        user.Authenticate(callback);
    }

    public IAchievement CreateAchievement()
    {
        throw new NotImplementedException();
    }

    public ILeaderboard CreateLeaderboard()
    {
        throw new NotImplementedException();
    }

    public bool GetLoading(ILeaderboard board)
    {
        throw new NotImplementedException();
    }

    public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
    {
        throw new NotImplementedException();
    }

    public void LoadAchievements(Action<IAchievement[]> callback)
    {
        // Create achievement data file for this user if it doesn't exist, otherwise read it in
        CreateOrInitAchDatafile();

        // Read in our achievement data file
        LoadUserAchievementsFromDatabase();

        // The callback gets this same array, so objects held by the caller see later progress
        // written by UpdateAchievementProgress.
        callback(achievements);
    }

    public void LoadFriends(ILocalUser user, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void LoadScores(ILeaderboard board, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void LoadScores(string leaderboardID, Action<IScore[]> callback)
    {
        throw new NotImplementedException();
    }

    public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
    {
        throw new NotImplementedException();
    }

    public void ReportProgress(string achievementID, double progress, Action<bool> callback)
    {
        // Update database
        UpdateAchievementProgress(achievementID, progress);
        // The callback always gets true. A failure, such as an unknown ID or an out-of-range
        // value, surfaces as an exception before this point instead.
        callback.Invoke(true);
    }

    public void ReportScore(long score, string board, Action<bool> callback)
    {
        throw new NotImplementedException();
    }

    public void ShowAchievementsUI()
    {
        throw new NotImplementedException();
    }

    public void ShowLeaderboardUI()
    {
        throw new NotImplementedException();
    }

    #endregion

    #region Private functions

    string GetDataFilePath()
    {
        // Characters that are invalid in file names are split out and the pieces joined with
        // underscores; for example, a user "a:b" gives "a_b_ach.db" where ':' is invalid.
        return Path.Combine(Application.persistentDataPath, string.Join("_", Environment.UserName.Split(Path.GetInvalidFileNameChars())) + "_ach.db");
    }

    private void CreateOrInitAchDatafile()
    {
        string filePath = GetDataFilePath();
        bool shouldCreateFile = false;

        // If file doesn't exist create it
        if (!File.Exists(filePath))
        {
            shouldCreateFile = true;
        }

        // A new root is built on each call, so reading replaces any earlier in-memory tree.
        achievementData = new KeyValue(Environment.UserName);

        // A new file gets one entry per definition, with percent_complete 0.0 and last_updated set
        // to the timestamp of utils.Time.UnixEpoch.
        if (shouldCreateFile)
        {
            foreach(var achDef in AchievementDefs)
            {
                var kv = new KeyValue(achDef.GetID());

                kv.Children.Add(new KeyValue("default_hidden", achDef.IsHidden() ? "1" : "0"));
                kv.Children.Add(new KeyValue("hidden", achDef.IsHidden() ? "1" : "0"));
                kv.Children.Add(new KeyValue("percent_complete", "0.0"));
                kv.Children.Add(new KeyValue("last_updated", utils.Time.DateTimeToUnixTimestamp(utils.Time.UnixEpoch).ToString()));

                achievementData.Children.Add(kv);
            }

            // Written straight to disk and not read back, since the tree in memory already matches
            // the file.
            achievementData.SaveToFile(filePath, false);
            return;

        }

        // Changes made while reconciling stay in memory only until the next
        // UpdateAchievementProgress saves the tree.
        using (var file = File.Open(GetDataFilePath(), FileMode.Open))
        {
            // Read the data in
            achievementData.ReadAsText(file);

            // Check the data in case we removed/added any achievements
            foreach (var achDef in AchievementDefs)
            {
                var ach = achievementData[achDef.GetID()];
                // An indexer miss returns the KeyValue.Invalid sentinel, which marks an
                // achievement added since the file was written.
                if (ach == KeyValue.Invalid)
                {
                    ach = new KeyValue(achDef.GetID());

                    ach.Children.Add(new KeyValue("default_hidden", achDef.IsHidden() ? "1" : "0"));
                    ach.Children.Add(new KeyValue("hidden", achDef.IsHidden() ? "1" : "0"));
                    ach.Children.Add(new KeyValue("percent_complete", "0.0"));
                    ach.Children.Add(new KeyValue("last_updated", utils.Time.DateTimeToUnixTimestamp(utils.Time.UnixEpoch).ToString()));

                    achievementData.Children.Add(ach);
                }
                else
                {
                    // Overwrite the default_hidden value
                    ach["default_hidden"].Value = achDef.IsHidden() ? "1" : "0";
                }
            }

            // Runs backward so RemoveAt does not shift entries not yet visited; it drops file
            // entries whose IDs no longer have a definition.
            for(int ind = achievementData.Children.Count - 1; ind >= 0; ind--)
            {
                if (AchievementDefs.Where((x) => { return x.GetID() == achievementData.Children[ind].Name; }).SingleOrDefault() == null)
                    achievementData.Children.RemoveAt(ind);
            }
        }
    }

    /// <summary>
    /// Each remaining child becomes one runtime achievement. Missing values fall back to the
    /// defaults passed in: not hidden and 0 percent.
    /// </summary>
    private void LoadUserAchievementsFromDatabase()
    {
        var achs = new List<DMSocialAchievement>();

        foreach(var achKv in achievementData.Children)
        {
            var name = achKv.Name;
            var hidden = achKv["hidden"].AsBoolean(false);
            // Stored as a double's text but parsed as a float, so the precision read back is float
            // precision.
            var percentComplete = (double)achKv["percent_complete"].AsFloat(0f);
            var timestamp = utils.Time.UnixTimestampToDateTime(achKv["last_updated"].AsULong());

            achs.Add(new DMSocialAchievement(name, percentComplete, hidden, timestamp));
        }

        this.achievements = achs.ToArray();
    }

    /// <summary>
    /// Single throws if the ID is not loaded or appears twice.
    /// </summary>
    private void UpdateAchievementProgress(string achievementID, double progress)
    {
        // First update our runtime object
        var runtimeAch = achievements.Where((x) => { return x.id == achievementID; }).Single();

        // Update runtime achievement object
        runtimeAch.ReportProgress(progress);

        // Then update KeyValue tree
        var ourAchKv = achievementData[achievementID];
        ourAchKv["percent_complete"].Value = progress.ToString();
        // Uses the timestamp the runtime object just set from local DateTime.Now.
        ourAchKv["last_updated"].Value = utils.Time.DateTimeToUnixTimestamp(runtimeAch.lastReportedDate).ToString();

        // Then save KeyValue tree to disk
        achievementData.SaveToFile(GetDataFilePath(), false);
    }
    #endregion
}

/// <summary>
/// Authentication always succeeds, and the friend list is always empty.
/// </summary>
public class DMSocialLocalUser : ILocalUser
{
    private bool authed = false;

    #region ILocalUser
    public bool authenticated { get => authed; }

    public IUserProfile[] friends { get => new IUserProfile[0]; }

    public bool underage { get => false; }
    #endregion

    #region IUserProfile
    public string id { get => Environment.UserName; }

    public string userName { get => Environment.UserName; }
    #endregion

    #region IUserProfile
    public Texture2D image { get => null; }

    public bool isFriend => false;

    public UserState state => UserState.Playing;
    #endregion

    #region ILocalUser
    public void Authenticate(Action<bool> callback)
    {
        authed = true;
        callback(true);
    }

    public void LoadFriends(Action<bool> callback)
    {
        callback(true);
    }
    #endregion
}

/// <summary>
/// Holds one achievement's state in memory for DMSocialPlatform. ach_manager reads percentCompleted
/// from these objects to decide whether an achievement is unlocked.
/// </summary>
class DMSocialAchievement : IAchievement
{
    private bool _hidden;
    private string _id;
    private double _percentCompleted;
    private DateTime _lastReportedDate;

    public DMSocialAchievement(string id, double percentComplete, bool hidden, DateTime lastUpdate)
    {
        // Goes through the setter, so an out-of-range percent_complete in the data file throws
        // while loading.
        this.percentCompleted = percentComplete;
        this._id = id;
        this._hidden = hidden;
        this._lastReportedDate = lastUpdate;
    }

    // What we do when we unlock an achievement
    public void ReportProgress(Action<bool> callback)
    {
        // This overload only clears the hidden flag; it leaves the percentage and the timestamp
        // unchanged.
        Unhide();
        callback(true);
    }

    /// <summary>
    /// Completion needs exactly 100.0, matching ach_manager.ACH_PROGRESS_COMPLETE.
    /// </summary>
    public bool completed => percentCompleted == 100.0d;

    public bool hidden => _hidden;

    public string id { get => _id; set => throw new NotImplementedException(); }

    public DateTime lastReportedDate => _lastReportedDate;

    public double percentCompleted
    {
        get => _percentCompleted;
        set
        {
            // Accepts 0 through 100 inclusive.
            if (value > 100.0d || value < 0.0d)
                throw new Exception($"Achievement progress out of bounds ({value})");

            _percentCompleted = value;
        }
    }

    private void Unhide()
    {
        _hidden = false;
    }

    private void UpdateTimestamp()
    {
        _lastReportedDate = DateTime.Now;
    }

    /// <summary>
    /// The timestamp and hidden flag change before the percentage, so an out-of-range value throws
    /// after those two have already changed.
    /// </summary>
    public void ReportProgress(double progress)
    {
        // Update report date
        UpdateTimestamp();

        // Remove our hidden flag
        Unhide();

        // Save progress
        percentCompleted = progress;
    }
}
