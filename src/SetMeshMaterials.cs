/*
 * Pushes TheMesh and each Materials entry, in index order as material slots, to the CanvasRenderer
 * whenever the component is enabled or edited, in edit mode too.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasRenderer))]
public class SetMeshMaterials : MonoBehaviour {

	public Mesh TheMesh;
	public List<Material> Materials;

	void ResetData()
	{
		var renderer = GetComponent<CanvasRenderer>();
		renderer.SetMesh(TheMesh);
		// The slot count is set before the loop so that every index it writes exists.
		renderer.materialCount = Materials.Count;
		for (int i = 0; i < Materials.Count; i++)
		{
			renderer.SetMaterial(Materials[i], i);
		}
	}

	void OnEnable()
	{
		ResetData();
	}

	void OnValidate()
	{
		ResetData();
	}
}
