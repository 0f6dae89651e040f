/*
 * Contract for a player task that reports a Behavior Designer task status, updates itself and can
 * be cancelled.
 */
using UnityEngine;

public interface IPlayerTask 
{
    BehaviorDesigner.Runtime.Tasks.TaskStatus GetTaskStatus();

    void Update();
    void CancelTask();
}
