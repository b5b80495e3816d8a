/// <summary>
/// What an Action reports for one frame; ActionNode turns it into the node's NodeStatus.
/// </summary>
public enum ActionResult
{
    Success,
    Failure,
    Running
}
