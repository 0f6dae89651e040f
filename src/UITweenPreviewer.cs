/*
 * Holds an editor-visible time value clamped to 0–1, a list of UITweener targets and flags for
 * widgets and panels; it runs in edit mode, and its Update returns at once while the game is
 * playing.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UITweenPreviewer : MonoBehaviour
{
    [UnityEngine.Range(0f, 1f)]
    [SerializeField]
    private float time;

    [SerializeField]
    private UITweener[] target;

    public bool useUIWidget;

    public bool useUIPanel;


    private void Update()
    {

        if (Application.isPlaying)
        {
            return;
        }
    }
}
