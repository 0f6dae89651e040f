// Stand-in for the Fog of War asset's FOWSystem: a point is visible while an active revealer has it in range and explored once
// it has been visible; the fog grid goes to texture0 (the last update) and texture1 (this one), red visible, green explored.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FOWSystem : MonoBehaviour
{
    public enum LOSChecks { Disabled, OnlyOnce, EveryUpdate }

    public static FOWSystem instance;
    internal static readonly List<FOWRevealer> revealers = new List<FOWRevealer>();

    // The grid: worldSize units square around this object, textureSize cells a side.
    public int worldSize = 256, textureSize = 128;
    public Color unexploredColor = new Color(0.05f, 0.05f, 0.05f, 1f);
    public Color exploredColor = new Color(0.2f, 0.2f, 0.2f, 1f);
    public Texture2D texture0, texture1;

    bool[] m_Explored;
    Color[] m_Pixels;

    void Awake()
    {
        instance = this;
        CreateGrid();
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    void Update() { UpdateFog(); }

    // (Re)builds the grid for the current size and brings the fog up to date at once.
    public void CreateGrid()
    {
        int n = textureSize * textureSize;
        if (m_Explored == null || m_Explored.Length != n)
        {
            m_Explored = new bool[n];
            m_Pixels = new Color[n];
            texture0 = new Texture2D(textureSize, textureSize);
            texture1 = new Texture2D(textureSize, textureSize);
        }
        UpdateFog();
    }

    public bool IsVisible(Vector3 pos)
    {
        foreach (FOWRevealer r in revealers)
            if (r.Reveals(pos)) return true;
        return false;
    }

    public bool IsExplored(Vector3 pos)
    {
        int x, y;
        return IsVisible(pos) || Cell(pos, out x, out y) && m_Explored[y * textureSize + x];
    }

    bool Cell(Vector3 pos, out int x, out int y)
    {
        float cell = (float)worldSize / textureSize;
        Vector3 origin = transform.position;
        x = Mathf.FloorToInt((pos.x - origin.x + worldSize * 0.5f) / cell);
        y = Mathf.FloorToInt((pos.z - origin.z + worldSize * 0.5f) / cell);
        return x >= 0 && y >= 0 && x < textureSize && y < textureSize;
    }

    void UpdateFog()
    {
        if (m_Pixels == null) return;
        float cell = (float)worldSize / textureSize;
        Vector3 corner = transform.position - new Vector3(worldSize * 0.5f, 0f, worldSize * 0.5f);
        for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color(0f, m_Explored[i] ? 1f : 0f, 0f, 1f);
        foreach (FOWRevealer r in revealers)
        {
            if (!r.Active) continue;
            Vector3 p = r.transform.position;
            float range = r.range.y;
            int x0, y0, x1, y1;
            Cell(p - new Vector3(range, 0f, range), out x0, out y0);
            Cell(p + new Vector3(range, 0f, range), out x1, out y1);
            for (int y = Math.Max(y0, 0); y <= Math.Min(y1, textureSize - 1); y++)
                for (int x = Math.Max(x0, 0); x <= Math.Min(x1, textureSize - 1); x++)
                {
                    Vector3 c = corner + new Vector3((x + 0.5f) * cell, 0f, (y + 0.5f) * cell);
                    if (!r.Reveals(c)) continue;
                    int i = y * textureSize + x;
                    m_Explored[i] = true;
                    m_Pixels[i] = new Color(1f, 1f, 0f, 1f);
                }
        }
        Texture2D last = texture0;
        texture0 = texture1;
        texture1 = last;
        texture1.SetPixels(m_Pixels);
        texture1.Apply();
    }
}
