/*
 * Each frame, moves this object to the main camera's position, or to the world origin when there
 * is no main camera.
 */
using UnityEngine;

public class SoundCentreFollowMainCamera : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Camera.main != null)
            transform.position = Camera.main.transform.position;
        else
            transform.position = Vector3.zero;

    }
}
