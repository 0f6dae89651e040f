// Stand-in for NGUI's UICamera (the UI's event system, on the UI's camera): the selected object, messages sent to UI
// objects, and the submit key that clicks the selected object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> s_List = new List<UICamera>();
    static GameObject s_Selected;

    public KeyCode submitKey0 = KeyCode.Return;
    public KeyCode submitKey1 = KeyCode.JoystickButton0;

    public static GameObject selectedObject { get { return s_Selected; } set { s_Selected = value; } }

    // The camera of the first UI camera in the scene (the one that handles input), if any.
    public static Camera mainCamera { get { return s_List.Count == 0 ? null : s_List[0].GetComponent<Camera>(); } }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    void OnEnable() { s_List.Add(this); }
    void OnDisable() { s_List.Remove(this); }

    void Update()
    {
        if (s_List[0] != this || s_Selected == null) return;
        if (Input.GetKeyDown(submitKey0) || Input.GetKeyDown(submitKey1)) Notify(s_Selected, "OnClick", null);
    }
}
