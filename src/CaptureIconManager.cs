using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This class is a single static designed to manager all instance of the "CaptureIconManager"
/// or CIM for short.
/// It's stored in this way to give the end user the powerful flexibility of sorting CapturePoints in
/// any sorting they want.
/// </summary>
public class CaptureIconManager {
    
    public static CaptureIconManager Singleton = new CaptureIconManager();
    
    /// <summary>
    /// Order in this list decides left-to-right placement of the icons.
    /// </summary>
    private List<GameObject> iconList = new List<GameObject>(20);
    
    public Dictionary<GameObject, CapturePointVisualBase> capList = new Dictionary<GameObject, CapturePointVisualBase> (20);
    
    
    public void RegisterIcon(GameObject go) {
        GameObject cim = GameObject.Find("CaptureIconManager");
        if(cim != null) {
            GameUtil.AssignChildParent(go, cim);
        }
        else {
            Debug.LogError("CaptureIconManager gameObject is missing from the scene.");
        }
        iconList.Add(go);
        
        go.transform.localScale = new Vector3(1, 1, 1);
        // Every registration re-lays out all icons centred on the parent.
        OrderAll();
    }
    
    public void RemoveIcon(GameObject go) {
        iconList.Remove(go);
        // Removing does not re-run OrderAll, so remaining icons keep their positions until the
        // next register.
        capList.Remove(go);
    }
    
    private void OrderAll() {
        float barWidth = 30f;
        // Example: 3 icons give offset 1, so x positions -30, 0 and 30.
        float offset = (float)this.iconList.Count * 0.5f - 0.5f;
        for(int i = 0; i < this.iconList.Count; i++) {
            float posx = ((float)i - offset) * barWidth;
            this.iconList[i].transform.localPosition = new Vector3(posx, 0f, 0f);
        }
    }
    
    public void RegisterCPF(GameObject go, CapturePointVisualBase cpf) {
        // Dictionary.Add throws if this object is already registered.
        this.capList.Add(go, cpf);
    }
}
