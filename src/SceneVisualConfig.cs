/*
 * On clients, waits five seconds after start, then activates each direct child named "Effect". On
 * the server, the whole object is deactivated instead.
 */
using UnityEngine;
using System.Collections;

public class SceneVisualConfig : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
        if (GameUtil.IsServer())
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.StartCoroutine(EnableEffect());

    }

    IEnumerator EnableEffect()
    {
        yield return new WaitForSeconds(5f);
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Transform t = this.transform.GetChild(i);
            if(t.name == "Effect")
            {
                Debug.LogError("enable effect now");
                t.gameObject.SetActive(true);
            }
        }
    }

  
}
