/*
 * Increments one counted achievement from achievement_processor when the scene node is enabled,
 * disabled, or both, depending on ActivateOn; the instant, break and lifecycle hooks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Node_ach_trigger_scr : ObjectActionNode
{

    public AchievementsEnum TheAchievement;
    /// <summary>
    /// The default fires on both edges; onActivation fires only on enable, and onDeactivation only
    /// on disable.
    /// </summary>
    public NodeListenerTypes ActivateOn = NodeListenerTypes.onActivationOrDeactivation;

    public override void EnableNode()
    {
        // Any setting other than onDeactivation triggers on enable.
        if (ActivateOn != NodeListenerTypes.onDeactivation)
            TriggerAchievement();
    }

    public override void DisableNode()
    {
        if (ActivateOn != NodeListenerTypes.onActivation)
            TriggerAchievement();
    }

    public override void BreakNode()
    {
    }

    public override void EnableInstant()
    {
    }
    public override void DisableInstant()
    {
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }

    /// <summary>
    /// Maps the enum value to its achievement_processor member and increments it by one; once that
    /// achievement is unlocked, further triggers have no effect.
    /// </summary>
    internal void TriggerAchievement()
    {
        switch(TheAchievement)
        {
            case AchievementsEnum.skippingschool:
                achievement_processor.SkippingSchool.IncrementCount();
                break;
            case AchievementsEnum.goodgirl:
                achievement_processor.GoodGirl.IncrementCount();
                break;
            case AchievementsEnum.biglights:
                achievement_processor.BigLights.IncrementCount();
                break;
            case AchievementsEnum.boomsticked:
                achievement_processor.Boomsticked.IncrementCount();
                break;
            case AchievementsEnum.littlefriend:
                achievement_processor.LittleFriend.IncrementCount();
                break;
            case AchievementsEnum.warbunny:
                achievement_processor.WarBunny.IncrementCount();
                break;
            case AchievementsEnum.firestarter:
                achievement_processor.Firestarter.IncrementCount();
                break;
            case AchievementsEnum.biolabs:
                achievement_processor.Biolabs.IncrementCount();
                break;
            // Enum values with no case here throw when triggered instead of being ignored.
            default:
                throw new NotImplementedException($"Unimplemented achievement {TheAchievement.ToString()} in Node_ach_trigger_scr");
        }
    }
}
