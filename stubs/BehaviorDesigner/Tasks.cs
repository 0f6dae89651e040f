// Stand-in for Behavior Designer's task classes (Task, Action, Conditional, TaskStatus): the leaves a Behavior's tree runs.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        protected internal GameObject gameObject;
        protected internal Transform transform;

        // Once, when the tree is built.
        public virtual void OnAwake() { }
        // Each time the tree enters the task (not again while it stays Running).
        public virtual void OnStart() { }
        // Each tick while the task is entered.
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }
}
