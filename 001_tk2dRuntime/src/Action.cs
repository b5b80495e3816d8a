/*
 * Base action that reports its Id to the agent on start, execute and stop; Execute succeeds unless
 * overridden.
 */
using System;

internal class Action {
    protected string Id;

    internal virtual void Start(Agent agent) {
        agent.StartedAction(Id);
    }

    internal virtual ActionResult Execute(Agent agent) {
        agent.ExecutingAction(Id);
        return ActionResult.Success;
    }

    internal virtual void Stop(Agent agent) {
        agent.StoppedAction(Id);
    }

    internal virtual void Initialize(Agent agent) { }
}
