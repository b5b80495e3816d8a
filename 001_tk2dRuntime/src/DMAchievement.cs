/*
 * Tracks two kinds of achievement progress and pushes it to ach_manager.ReportProgress as it
 * changes, after first checking ach_manager for whether the achievement is already unlocked.
 * DMAchievementSimple counts increments toward an integer goal and turns the count into a 0–100
 * percentage. DMAchievementComplex asks a caller-supplied function for a percentage whenever a
 * named integer variable is set, and persists those variables through WorldState's PreSave and
 * PostLoad events. Both can be built before achievements load: they then wait for
 * events_manager.AchievementsLoaded to sync their unlocked state and report anything pending.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// An achievement that just counts an incrementing amount
/// </summary>
public class DMAchievementSimple
{
    #region Member functions

    string id;
    /// <summary>
    /// A goal of zero or less makes CheckReportProgress report nothing at all, so the achievement
    /// never completes.
    /// </summary>
    int goal;
    /// <summary>
    /// Holds increments plus any progress restored from the saved percentage in
    /// OnAchievementsLoaded.
    /// </summary>
    int count;

    bool achieved = false;
    bool saveProgress;

    public DMAchievementSimple(string id, int goal = 1, bool saveProgressInSocial = true)
    {
        this.id = id;
        this.goal = goal;
        this.saveProgress = saveProgressInSocial;
        // If loading already finished, sync now; otherwise defer to the loaded event.
        if (ach_manager.AreAchievementsLoaded())
            OnAchievementsLoaded();
        else
            events_manager.AchievementsLoaded += OnAchievementsLoaded;
    }

    public virtual void IncrementCount(int incrAmt = 1)
    {
        // Once achieved, increments are dropped, so nothing is reported again.
        if (IsAchieved())
            return;

        count += incrAmt;
        CheckReportProgress();
    }

    public bool IsAchieved()
    {
        return achieved;
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Restore example: a saved 40 percent with goal 5 gives RoundToInt(40 * 5 / 100) = 2, added to
    /// whatever count was collected before loading.
    /// </summary>
    private void OnAchievementsLoaded()
    {
        achieved = ach_manager.IsAchievementAchieved(id);
        // An unlocked achievement keeps its count as it is and never reports again.
        if (achieved)
            return;

        // If we saved progress then increment our count by those
        if (saveProgress)
            count += Mathf.RoundToInt((float)ach_manager.GetAchievementById(id).percentCompleted * goal / (float)ach_manager.ACH_PROGRESS_COMPLETE);

        // Increments made before loading, plus restored progress, may already reach the goal and
        // complete here.
        CheckReportProgress();
    }

    private void CheckReportProgress()
    {
        if (goal > 0)
        {
            // Example: with goal 4, a count of 3 reports 75 if progress is saved, and a count of 4
            // reports 100 and marks it achieved. Without saveProgress only completion is reported.
            if (count >= goal)
            {
                // Complete our progress so we are Achieved
                ach_manager.ReportProgress(id, ach_manager.ACH_PROGRESS_COMPLETE);
                achieved = true;
            }
            else if (saveProgress)
            {
                // Otherwise report our incremental progress
                ach_manager.ReportProgress(id, (double)count / goal * ach_manager.ACH_PROGRESS_COMPLETE);
            }
        }
    }

    #endregion
}

public class DMAchievementComplex
{
    /// <summary>
    /// Must return a percentage; UpdateProgress logs values outside 0–100, and CheckReportProgress
    /// treats 100 or more as complete.
    /// </summary>
    public delegate double GetProgressFunc();

    #region Non-static functions

    private string id;
    private bool achieved;
    private string[] progressVarNames;
    private bool saveProgress;
    private GetProgressFunc getProgressFunc;

    /// <summary>
    /// -1 means no percentage has been computed yet; CheckReportProgress reports nothing while it
    /// holds.
    /// </summary>
    private double lastReportedProgress = -1;

    /// <summary>
    /// Keys come from SetProgressVarValue calls or from PostLoad restoring the names in
    /// progressVarNames.
    /// </summary>
    private Dictionary<string, int> progressData = new Dictionary<string, int>();

    public DMAchievementComplex(string id, string[] progressVarNames, GetProgressFunc getProgressFunc, bool saveProgressInSocial = true)
    {
        this.id = id;
        this.progressVarNames = progressVarNames;
        this.getProgressFunc = getProgressFunc;
        saveProgress = saveProgressInSocial;

        // Progress variables are stored in the world save under keys of the form id + "_" + name.
        WorldState.Instance.PreSave += PreSave;
        WorldState.Instance.PostLoad += PostLoad;

        if (ach_manager.AreAchievementsLoaded())
            OnAchievementsLoaded();
        else
            events_manager.AchievementsLoaded += OnAchievementsLoaded;
    }

    private void UpdateProgress()
    {
        // get new progress
        double newProgress = getProgressFunc();
        // Out-of-range values are only logged; execution continues with them.
        if (newProgress < 0 || newProgress > 100.0d)
            Debug.LogError($"Achievement progress out of bounds (progress {newProgress}) (id \"{id}\")");

        // If the value is the same then there is nothing to report
        if (newProgress == lastReportedProgress)
        {
            // An unchanged percentage skips calling ach_manager.ReportProgress again.
            return;
        }

        // Cached before reporting so OnAchievementsLoaded can report it later if loading has not
        // finished yet.
        lastReportedProgress = newProgress;

        // See if we should report progress
        CheckReportProgress();
    }

    /// <summary>
    /// Returns false with value -1 for a name that was never set or restored.
    /// </summary>
    public bool GetProgressVarValue(string name, out int value)
    {
        if (!progressData.ContainsKey(name))
        {
            value = -1;
            return false;
        }

        value = progressData[name];
        return true;
    }

    public void SetProgressVarValue(string name, int value)
    {
        // Stored even after unlocking so PreSave still writes it.
        progressData[name] = value;

        // If it's complete, save us from checking every update
        if (achieved)
            return;

        UpdateProgress();
    }

    #endregion

    #region Achievement loading/saving functions

    private void OnAchievementsLoaded()
    {
        achieved = ach_manager.IsAchievementAchieved(id);

        if (achieved)
            return;
        
        // Reports a percentage computed before loading finished; does nothing if none was
        // computed.
        CheckReportProgress();
    }

    /// <summary>
    /// Restoring does not recompute the percentage, so lastReportedProgress stays as it was until
    /// the next SetProgressVarValue.
    /// </summary>
    private void PostLoad()
    {
        foreach (var s in progressVarNames)
        {
            if (WorldState.Instance.GetIntState(id + "_" + s, out var val))
            {
                progressData[s] = val;
            }
        }
    }

    /// <summary>
    /// Writes every key in progressData, including names not in progressVarNames, which PostLoad
    /// does not read back.
    /// </summary>
    private void PreSave()
    {
        // Save
        foreach (var k in progressData.Keys)
        {
            WorldState.Instance.SaveIntState(id + "_" + k, progressData[k]);
        }
    }

    #endregion

    private void CheckReportProgress()
    {
        if (achieved || lastReportedProgress == -1 || !ach_manager.AreAchievementsLoaded())
            return;

        if (lastReportedProgress >= 100.0d)
        {
            // Complete our progress so we are Achieved
            ach_manager.ReportProgress(id, 100.0d);
            achieved = true;
        }
        else if (saveProgress)
        {
            // Otherwise report our incremental progress
            ach_manager.ReportProgress(id, lastReportedProgress);
        }
    }
}
