/*
 * Forwards one LOD level to up to five mesh managers, but only when it differs from the last level
 * applied.
 */
using UnityEngine;

public class LOD_UnitManager : MonoBehaviour 
{

	int LODlevelset;
	public int userSetLevel;

	public LOD_MeshManager mesh1;
	public LOD_MeshManager mesh2;
	public LOD_MeshManager mesh3;
	public LOD_MeshManager mesh4;
	public LOD_MeshManager mesh5;

	// Use this for initialization
	void Start () {

	
	}

	public void UpdateLOD(int tempLODLevel)
	{
		// LODlevelset starts at 0, so a first call with 0 does nothing and the meshes keep their
		// current state.
		if(LODlevelset != tempLODLevel)
		{
			LODlevelset = tempLODLevel;
			userSetLevel = tempLODLevel;

			if (mesh1 != null) 
			{ 
				mesh1.SetLOD(LODlevelset); 
			}
			
			if (mesh2 != null) 
			{ 
				mesh2.SetLOD(LODlevelset); 
			}
			
			if (mesh3 != null) 
			{ 
				mesh3.SetLOD(LODlevelset); 
			}
			
			if (mesh4 != null) 
			{ 
				mesh4.SetLOD(LODlevelset); 
			}
			
			if (mesh5 != null) 
			{ 
				mesh5.SetLOD(LODlevelset); 
			}
		}
	}
}
