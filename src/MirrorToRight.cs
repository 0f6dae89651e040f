/*
 * Copies the Left prefab under this object as "right-AutoGen" and mirrors it by negating its local
 * z scale, then turns it 90 degrees about y.
 */
using UnityEngine;

public class MirrorToRight : MonoBehaviour
{
    public GameObject Left;

    public void MirrorLeftToRight()
    {
        Debug.LogError("Mirror Start");
        GameObject mirroredResources = GameUtil.CreateGameObjectByPrefab(Left);
        mirroredResources.name = "right-AutoGen";
        GameUtil.AssignChildParent(mirroredResources, this.gameObject);
        Debug.LogError("Mirror End");
        Vector3 scaleRightResources = mirroredResources.transform.localScale;
        mirroredResources.transform.localScale = new Vector3(scaleRightResources.x, scaleRightResources.y, -scaleRightResources.z);
        mirroredResources.transform.Rotate(new Vector3(0, 90, 0));
    }

}
