// Stand-in for Behavior Designer's Behavior component: builds the tree named in `tree` and ticks it once a frame while enabled.
//
// A tree is written as nested Sequence(...) and Selector(...) around task class names (subclasses of Task, by class
// name or full name, from the loaded assemblies), e.g. "Selector(Sequence(FormationHasTarget, FormationAutoAttackTarget), FormationFollowPath)".
// Sequence runs its children in order while they succeed; Selector tries them in order until one succeeds; a Running
// task holds the tree there until the next frame; when the root ends, the tree starts again on the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class Behavior : MonoBehaviour
    {
        public int group;
        public string tree;

        Node m_Root;
        bool m_Built;
        static readonly Dictionary<string, Type> s_TaskTypes = new Dictionary<string, Type>();

        sealed class Node
        {
            public Task task;
            public Node[] children;
            public bool selector;
            int m_Index;
            bool m_Running;

            public TaskStatus Tick()
            {
                if (task != null)
                {
                    if (!m_Running) task.OnStart();
                    TaskStatus s = task.OnUpdate();
                    m_Running = s == TaskStatus.Running;
                    return s;
                }
                for (; m_Index < children.Length; m_Index++)
                {
                    TaskStatus s = children[m_Index].Tick();
                    if (s == TaskStatus.Running) return s;
                    if (s == (selector ? TaskStatus.Success : TaskStatus.Failure)) { m_Index = 0; return s; }
                }
                m_Index = 0;
                return selector ? TaskStatus.Failure : TaskStatus.Success;
            }

            public void Reset()
            {
                m_Index = 0;
                m_Running = false;
                if (children != null) foreach (Node c in children) c.Reset();
            }
        }

        void Update()
        {
            if (!m_Built)
            {
                m_Built = true;
                if (string.IsNullOrEmpty(tree)) return;
                var tasks = new List<Task>();
                try
                {
                    int i = 0;
                    m_Root = Parse(tree, ref i, tasks);
                    if (i < tree.Length) throw new FormatException("unexpected '" + tree[i] + "' at " + i);
                }
                catch (FormatException e)
                {
                    Debug.LogError("Behavior tree of " + name + ": " + e.Message);
                    m_Root = null;
                    return;
                }
                foreach (Task t in tasks) t.OnAwake();
            }
            if (m_Root != null) m_Root.Tick();
        }

        // A disabled tree stops where it is and starts again from its root when enabled.
        void OnDisable()
        {
            if (m_Root != null) m_Root.Reset();
        }

        Node Parse(string s, ref int i, List<Task> tasks)
        {
            SkipSpace(s, ref i);
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.')) i++;
            string typeName = s.Substring(start, i - start);
            SkipSpace(s, ref i);
            if (typeName != "Sequence" && typeName != "Selector")
            {
                Type type = FindTask(typeName);
                if (type == null) throw new FormatException("no task class '" + typeName + "' at " + start);
                Task task = (Task)Activator.CreateInstance(type, true);
                task.gameObject = gameObject;
                task.transform = transform;
                tasks.Add(task);
                return new Node { task = task };
            }
            if (i >= s.Length || s[i] != '(') throw new FormatException(typeName + " needs its children in brackets at " + i);
            var children = new List<Node>();
            do
            {
                i++;
                children.Add(Parse(s, ref i, tasks));
            } while (i < s.Length && s[i] == ',');
            if (i >= s.Length || s[i] != ')') throw new FormatException("')' expected at " + i);
            i++;
            SkipSpace(s, ref i);
            return new Node { children = children.ToArray(), selector = typeName == "Selector" };
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
        }

        static Type FindTask(string typeName)
        {
            Type found;
            if (s_TaskTypes.TryGetValue(typeName, out found)) return found;
            string self = typeof(Task).Assembly.GetName().Name;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (found != null) break;
                if (a != typeof(Task).Assembly && Array.TrueForAll(a.GetReferencedAssemblies(), r => r.Name != self)) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                found = Array.Find(types, t => t != null && !t.IsAbstract && typeof(Task).IsAssignableFrom(t) && (t.Name == typeName || t.FullName == typeName));
            }
            if (found != null) s_TaskTypes[typeName] = found;
            return found;
        }
    }
}
