/*
 * Benchmarks Unity access patterns on its own GameObject: repeated transform reads, a name change,
 * and three ways of fetching a component. Update calls ProfileString, which has an empty body; the
 * other routines hold the timing loops.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileTransform : MonoBehaviour {
    private Transform cachedTrans;

	GameObject testObj;

	/// <summary>
	/// Each instance registers only itself here in Awake, so the lookups measure a dictionary hit
	/// against GetComponent.
	/// </summary>
	Dictionary<GameObject, ProfileTransform> tMap = new Dictionary<GameObject, ProfileTransform>();

	// Use this for initialization
	void Awake () {
        cachedTrans = this.transform;

		tMap.Add(this.gameObject, this.GetComponent<ProfileTransform>());
	}
	
	// Update is called once per frame
	void Update () {



		ProfileString();
	}

	void ProfileString() {

	}




	void ProfileName() {
		Transform test_trans = cachedTrans.Find("test");
		if(test_trans != null && this.name == "test")
		{
			this.name = "lalala";
		}
	}


	void ProfileTransform22() {
		Vector3 p;
		// The first loop reads transform.position through the property every time. The second
		// reads the cached Transform and sets y to 5, which builds the same vector.
		for(int i = 0; i < 100000; i++)
		{
			p = new Vector3(transform.position.x, 5f, transform.position.z);
		}
		
		for(int i = 0; i < 100000; i++)
		{
			p = cachedTrans.position;
			p.y = 5f;
		}
	}

	void ProfileGetComponent() {

		ProfileTransform c = null;

		for(int i = 0; i < 1000; i++)
		{
			tMap.TryGetValue(this.gameObject, out c);
		}
		


		
		for(int i = 0; i < 1000; i++)
		{
			c = this.gameObject.GetComponent<ProfileTransform>();
		}
		
		
		
		for(int i = 0; i < 1000; i++)
		{
			c = this.gameObject.GetComponent(typeof(ProfileTransform)) as ProfileTransform;
		}
	}
}
