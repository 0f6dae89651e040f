// Stand-in for NGUI's UIScrollView: a clipped panel whose content scrolls (by moving the panel, see SpringPanel).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}
