// Stand-in for the PS4 SDK sample's MenuLayout: a column of IMGUI buttons for a menu screen; the Cancel button picks the back item.
// The owner is the project's IScreen, which this library cannot name, so it is handed back as dynamic.
using UnityEngine;

public class MenuLayout
{
    readonly object m_Owner;
    readonly int m_Width, m_ItemHeight;
    int m_Items;

    public MenuLayout(object owner, int width, int itemHeight)
    {
        m_Owner = owner;
        m_Width = width;
        m_ItemHeight = itemHeight;
    }

    public dynamic GetOwner() { return m_Owner; }

    // Starts a new pass over the items.
    public void Update() { m_Items = 0; }

    public bool AddItem(string label, bool enabled)
    {
        Rect rect = new Rect(0, m_Items++ * m_ItemHeight, m_Width, m_ItemHeight);
        return enabled && GUI.Button(rect, label);
    }

    public bool AddBackIndex(string label, bool enabled)
    {
        return AddItem(label, enabled) || enabled && Input.GetButtonDown("Cancel");
    }
}
