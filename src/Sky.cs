/*
 * Builds one combined mesh of StarCount randomly placed, sized and turned copies of StarMesh in a
 * shell around the origin, and draws it every frame. Calling Rebuild again replaces the mesh with
 * a new random sky.
 */
using UnityEngine;
using System;

public class Sky : MonoBehaviour
{
	public Mesh StarMesh;
	public Mesh CombinedMesh;
	public Material StarMaterial;
	public int StarCount = 500;
	public float StarMinRadius = 300, StarMaxRadius = 500, StarMinSize = 1, StarMaxSize = 5;

	void Start()
	{
		Rebuild();
	}
	
	public void Rebuild()
	{
		CombineInstance[] Instances = new CombineInstance[StarCount];
		for (int i = 0; i < StarCount; i++)
		{
			// Distance from the origin is uniform between the minimum and maximum radius.
			float Radius = Mathf.Lerp(StarMinRadius, StarMaxRadius, UnityEngine.Random.value);
			// Cubing the random value skews sizes toward StarMinSize, so large stars are rare.
			float Size = Mathf.Lerp(StarMinSize, StarMaxSize, Mathf.Pow(UnityEngine.Random.value, 3));
			Quaternion Rotation = Quaternion.LookRotation(UnityEngine.Random.onUnitSphere), RotateSelf = Quaternion.LookRotation(UnityEngine.Random.onUnitSphere);
			Instances[i].mesh = StarMesh;
			Instances[i].transform = Matrix4x4.TRS(Rotation * Vector3.forward * Radius, RotateSelf, Vector3.one * Size);
		}
		CombinedMesh = new Mesh();
		CombinedMesh.CombineMeshes(Instances, true, true);
	}
	
	void Update()
	{
		Graphics.DrawMesh(CombinedMesh, Matrix4x4.identity, StarMaterial, 0);
	}
}
