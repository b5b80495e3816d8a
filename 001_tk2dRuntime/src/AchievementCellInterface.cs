/*
 * Holds the scene references for one achievement cell, which AchievementsInterface fills in.
 */
using UnityEngine;

public class AchievementCellInterface : MonoBehaviour {
    public GameObject Icon;
    public tk2dTextMesh Text;
    public tk2dSprite ProgressBar;
    public tk2dSprite ProgressBarContainer;
}
