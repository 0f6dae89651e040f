using UnityEngine;

public class PathFindingCamera : MonoBehaviour {
    public Transform followObject;

    public Vector3 Distance;

    public float speed = 50;

    



    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(followObject !=null)
        {
            transform.position = Vector3.Lerp(transform.position, followObject.transform.position + Distance, Time.deltaTime * speed);
            transform.LookAt(followObject);
        }


    }
}
