// Stand-in for NGUI's EventDelegate (a UI callback): a callback given in code, or a method named on a script (as the
// UI's data wires buttons, sliders and tweens), run by Execute.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    [NonSerialized] Callback m_Callback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { m_Callback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (m_Callback != null) { m_Callback(); return; }
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        // A reference in the data names an object, not a script: another script on it with the method will do.
        MonoBehaviour receiver = Find(target.GetType()) != null ? target : null;
        if (receiver == null)
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                if (Find(mb.GetType()) != null) { receiver = mb; break; }
        if (receiver == null) { Debug.LogError("EventDelegate: no method " + methodName + " on " + target.name); return; }
        try { Find(receiver.GetType()).Invoke(receiver, null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException ?? e); }
    }

    MethodInfo Find(Type type)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null) return m;
        }
        return null;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
            if (d != null) d.Execute();
    }
}
