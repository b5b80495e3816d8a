/*
 * Runs as a lazily created singleton that installs DMSocialPlatform as Unity's Social.Active,
 * authenticates, and loads achievements. After that it serves lookups and forwards progress
 * reports for the rest of the game. A successful load moves the state to AchievementsLoaded and
 * fires events_manager.AchievementsLoaded; a failed authentication or an empty list leaves
 * Failure, which lets TryInit run again. ReportProgress compares the old and new percentage to
 * decide whether to fire progress and unlock events. The extension methods add localized names and
 * descriptions and an unlocked check for any IAchievement.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ach_manager
{
    public const string ACH_SKIPPING = "ach_skipping";
    public const string ACH_GOODGIRL = "ach_goodgirl";
    public const string ACH_FIRSTOOZE = "ach_firstooze";
    public const string ACH_BIGLIGHTS = "ach_biglights";
    public const string ACH_BOOMSTICKED = "ach_boomsticked";
    public const string ACH_LITTLEFRIEND = "ach_littlefriend";
    public const string ACH_WARBUNNY = "ach_warbunny";
    public const string ACH_QUEENDEATH = "ach_queendeath";
    public const string ACH_SAMURAIKILL = "ach_samuraikill";
    public const string ACH_BIOLABS = "ach_biolabs";
    public const string ACH_FIRESTARTER = "ach_firestarter";
    public const string ACH_FIREMASTER = "ach_firemaster";
    public const string ACH_CRAWLBANE = "ach_crawlbane";
    public const string ACH_ONEOFEACH = "ach_oneofeach";
    public const string ACH_ONEOFEACH2 = "ach_oneofeach2";
    public const string ACH_UNFORTUNATESURVIVOR = "ach_unfortunate";  // Don't look
    public const string ACH_MADENGINEER = "ach_engineer";  // Don't look
    public const string ACH_SEMPERFODDER = "ach_soldier"; // Don't look

    private enum AuthState
    {
        None, Pending, Failure, Success, AchievementsLoaded
    }

    /// <summary>
    /// Sets the order and the set of definitions DMSocialPlatform writes. IDs must be unique, since
    /// lookups use Single.
    /// </summary>
    public static string[] AchievementNames = new string[] { ACH_SKIPPING, ACH_GOODGIRL, ACH_FIRSTOOZE, ACH_BIGLIGHTS, ACH_BOOMSTICKED, ACH_LITTLEFRIEND, ACH_WARBUNNY, ACH_QUEENDEATH, ACH_SAMURAIKILL, ACH_BIOLABS, ACH_FIRESTARTER, ACH_FIREMASTER, ACH_CRAWLBANE, ACH_ONEOFEACH, ACH_ONEOFEACH2, ACH_UNFORTUNATESURVIVOR, ACH_MADENGINEER, ACH_SEMPERFODDER };

    /// <summary>
    /// Progress counts as complete only when it equals this value exactly.
    /// </summary>
    public const double ACH_PROGRESS_COMPLETE = 100.0d;
    private static ach_manager _achman;

    private AuthState authstate = AuthState.None;

    private IAchievement[] achievements;

    /// <summary>
    /// Private so that instances come only from Instance, which creates the first one on demand.
    /// </summary>
    private ach_manager()
    {
        if (_achman == null)
            _achman = this;
    }

    public void TryInit()
    {
        // Only the None and Failure states allow a new attempt; every other state returns here.
        if (authstate != AuthState.None && authstate != AuthState.Failure)
            return;

        // Tell our system which implementation to use.
        Social.Active = new DMSocialPlatform();

        if (Social.localUser != null)
        Social.localUser.Authenticate(OnAuthenticated);
        else
        OnAuthenticated(success: true);
    }

    public static ach_manager Instance
    {
        get
        {
            if (_achman == null)
                _achman = new ach_manager();
            return _achman;
        }
    }

    public void OnAuthenticated(bool success)
    {
        authstate = success ? AuthState.Success : AuthState.Failure;

        if (success)
        {
            // With DMSocialPlatform this callback runs before TryInit returns, so the
            // AchievementsLoaded event fires synchronously.
            Social.LoadAchievements(OnAchievementsLoaded);
        }
    }

    private void OnAchievementsLoaded(IAchievement[] achievements)
    {
        // An empty list counts as a failure, so a later TryInit can retry.
        if (achievements.Count() == 0)
        {
            authstate = AuthState.Failure;
            Debug.LogWarning("Loaded data for 0 achievements!");
            return;
        }

        authstate = AuthState.AchievementsLoaded;
        this.achievements = achievements;

        events_manager.FireAchievementsLoaded();
    }

    public static bool IsAchievementAchieved(string id)
    {
        if (!AreAchievementsLoaded())
            throw new Exception("Called IsAchievementAchieved before achievements loaded.");

        // Single throws if the ID is absent or appears twice.
        var ach = Instance.achievements.Single(x => x.id == id);
        if (ach.percentCompleted == ACH_PROGRESS_COMPLETE)
            return true;

        return false;
    }

    public static bool AreAchievementsLoaded()
    {
        return Instance.authstate == AuthState.AchievementsLoaded;
    }

    public static IAchievement GetAchievementById(string id)
    {
        if (!AreAchievementsLoaded())
            throw new Exception("Called GetAchievementByName before achievements loaded.");

        return Instance.achievements.Single(x => x.id == id);
    }

    /// <summary>
    /// Report progress on an achievement, stepwise achievements must be handled manually
    /// Percentages should be 0.0 -> 100.0
    /// </summary>
    public static void ReportProgress(string id, double progress)
    {
        // Read before reporting because, with DMSocialPlatform, this is the same object the report
        // updates, so reading it afterward would already show the new value.
        double oldProg = GetAchievementById(id).percentCompleted;

        // We want to pass this info to the event subscribers because
        // we don't want to do the work of finding out whether
        // it was just unlocked
        // We also need to distinguish between a newly unlocked achievement and
        // one that was already unlocked.
        bool currentSocialIsDMSocial = Social.Active.GetType() == typeof(DMSocialPlatform);

        // Report on the achievement, this will take care of stepwise unlock, as well as star achievements
        Social.ReportProgress(id, progress, (bool x) =>
        {
        });

        // Example: old 40 and new 100 fire a progress event and then an unlock event; old 100 and
        // new 100 fire nothing; old 40 and new 60 fire only progress.
        if (progress != oldProg)
        {
            events_manager.FireAchievementProgress(id, progress);

            if (progress== ACH_PROGRESS_COMPLETE && oldProg != ACH_PROGRESS_COMPLETE)
            {
                events_manager.FireAchievementUnlocked(id, currentSocialIsDMSocial);
            }
        }
    }

    public static ReadOnlyCollection<IAchievement> GetAchievements()
    {
        // Wraps the loaded array without copying it; the collection blocks changes but still shows
        // later progress on the same objects.
        return new ReadOnlyCollection<IAchievement>(Instance.achievements);
    }
}

public static class IAchievementExtensions
{
    public static string GetLocalizedName(this IAchievement ach)
    {
        // For ID ach_skipping this looks up the phrase key "#ach_skipping_name".
        return localization.GetPhrase(string.Format("#{0}_name", ach.id));
    }

    public static string GetLocalizedDescription(this IAchievement ach)
    {
        return localization.GetPhrase(string.Format("#{0}_desc", ach.id));
    }

    public static bool IsUnlocked(this IAchievement ach)
    {
        // Same exact-100 rule as ach_manager.IsAchievementAchieved, usable on any IAchievement.
        return ach.percentCompleted == 100.0d;
    }
}
