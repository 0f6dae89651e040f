/*
 * Swaps the mesh on this object's skinned or plain mesh renderer between the original mesh and up
 * to four lower-detail meshes. If the requested level has no mesh, it falls back to the nearest
 * assigned lower level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LOD_MeshManager : MonoBehaviour
{
	#region Private Members
	SkinnedMeshRenderer _skinnedMeshRenderer;
	MeshFilter _meshFilter;
	Mesh _originalMesh;
	public Mesh LOD1Mesh; 
	public Mesh LOD2Mesh; 
	public Mesh LOD3Mesh; 
	public Mesh LOD4Mesh;

	/// <summary>
	/// Index 0 is the original mesh and 1 to 4 are LOD1 to LOD4; null entries are kept so that
	/// indices match levels.
	/// </summary>
	List<Mesh> _lodList = new List<Mesh>(5);
	#endregion
	void Awake()
	{
		//Copies mesh here
		if((SkinnedMeshRenderer)GetComponent (typeof(SkinnedMeshRenderer)) != null)
		{
			_skinnedMeshRenderer = (SkinnedMeshRenderer)GetComponent (typeof(SkinnedMeshRenderer));
			_originalMesh = _skinnedMeshRenderer.sharedMesh;
		}
		else if((MeshFilter)GetComponent (typeof(MeshFilter)) != null)
		{
			_meshFilter = (MeshFilter)GetComponent (typeof(MeshFilter));
			// Reading MeshFilter.mesh instances the mesh for this filter, so index 0 holds that
			// copy.
			_originalMesh = _meshFilter.mesh;
		}
		
		_lodList.Add(_originalMesh);
		_lodList.Add(LOD1Mesh);
		_lodList.Add(LOD2Mesh);
		_lodList.Add(LOD3Mesh);
		_lodList.Add(LOD4Mesh);
	}
	
	public void SetLOD(int LODLevel) 
	{
		if(LODLevel<0)
		{
			LODLevel = 0;
		}
		
		// Walks down from the requested level to the first assigned mesh; for example, level 3
		// with LOD3 unset and LOD2 set uses LOD2. Levels above 4 start from LOD4, and if nothing
		// is assigned the mesh is left as it is.
		for (int i = LODLevel; i >= 0; i--)
		{
			if (i < _lodList.Count) 
			{
				if (_lodList [i] != null) 
				{
					if (_skinnedMeshRenderer != null) 
					{
						_skinnedMeshRenderer.sharedMesh = _lodList [i];
					} else if (_meshFilter != null) 
					{
						_meshFilter.mesh = _lodList [i];
					}
					break;
				}
			}
		}
	}
}
