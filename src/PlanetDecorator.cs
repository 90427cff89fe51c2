/*
 * Fills a planet with building instances whose number tracks its science, industry, population and
 * materials, and draws them each frame without creating GameObjects. For each category that has a
 * template, Update calls Build to add buildings until the built amount catches up with the
 * planet's amount. It then calls Combine to merge full blocks of CombineMeshCount buildings into
 * single meshes, and Draw to render those meshes plus the loose buildings. The ratio of the
 * current amount to the built amount decides whether each building uses the active or the inactive
 * material.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlanetDecorator : MonoBehaviour
{
	/// <summary>
	/// This flag is shared by all decorators; when it is false, Update returns at once, so no
	/// buildings are added or drawn.
	/// </summary>
	public static bool Decorate = true;
	
	public Planet Planet;
	public Building ScienceBuildingTemplate, IndustryBuildingTemplate, PopulationBuildingTemplate, MaterialsBuildingTemplate;
	/// <summary>
	/// Each Built field holds the amount already turned into buildings for its category; only Build
	/// changes it, and Build never lowers it.
	/// </summary>
	public float BuiltScience, BuiltPopulation, BuiltIndustry, BuiltMaterials;
	public List<BuildingInternal> ScienceBuildings = new List<BuildingInternal>(),
		IndustryBuildings = new List<BuildingInternal>(), PopulationBuildings = new List<BuildingInternal>(), MaterialsBuildings = new List<BuildingInternal>();
	public List<Mesh> ScienceMeshes = new List<Mesh>(), IndustryMeshes = new List<Mesh>(),
		PopulationMeshes = new List<Mesh>(), MaterialsMeshes = new List<Mesh>();
	public int CombineMeshCount = 100;

	void Start()
	{
	
	}
	
	void Update()
	{
		if (!Decorate)
		{
			return;
		}
		
		// The planet is taken from the same GameObject when none is assigned.
		if (Planet == null)
		{
			Planet = GetComponent<Planet>();
		}
		
		if (Planet == null)
		{
			return;
		}

		if (ScienceBuildingTemplate != null)
		{
			BuiltScience = Build(BuiltScience, Planet.Science, Time.deltaTime, ScienceBuildingTemplate, ScienceBuildings);
			Combine(ScienceBuildings, ScienceBuildingTemplate, ScienceMeshes);
			// The ratio dims buildings beyond what the planet now holds; for example, a planet at
			// 60 with 100 built gives 0.6, so roughly the first 60% stay active.
			Draw(ScienceBuildings, ScienceMeshes, ScienceBuildingTemplate, Planet.Science / BuiltScience);
		}
		
		if (IndustryBuildingTemplate != null)
		{
			BuiltIndustry = Build(BuiltIndustry, Planet.Industry, Time.deltaTime, IndustryBuildingTemplate, IndustryBuildings);
			Combine(IndustryBuildings, IndustryBuildingTemplate, IndustryMeshes);
			Draw(IndustryBuildings, IndustryMeshes, IndustryBuildingTemplate, Planet.Industry / BuiltIndustry);
		}
		
		if (PopulationBuildingTemplate != null)
		{
			BuiltPopulation = Build(BuiltPopulation, Planet.Population, Time.deltaTime, PopulationBuildingTemplate, PopulationBuildings);
			Combine(PopulationBuildings, PopulationBuildingTemplate, PopulationMeshes);
			Draw(PopulationBuildings, PopulationMeshes, PopulationBuildingTemplate, Planet.Population / BuiltPopulation);
		}
		
		if (MaterialsBuildingTemplate != null)
		{
			BuiltMaterials = Build(BuiltMaterials, Planet.Materials, Time.deltaTime, MaterialsBuildingTemplate, MaterialsBuildings);
			Combine(MaterialsBuildings, MaterialsBuildingTemplate, MaterialsMeshes);
			Draw(MaterialsBuildings, MaterialsMeshes, MaterialsBuildingTemplate, Planet.Materials / BuiltMaterials);
		}
	}
	
	void Combine(List<BuildingInternal> Buildings, Building Template, List<Mesh> Meshes)
	{
		// Merging runs only while the count exceeds the end of the next block. With 100 per block
		// and 250 buildings, it merges 0–99 and then 100–199, and leaves 200–249 loose; at exactly
		// 200, the buildings from 100 onward stay loose.
		while (Buildings.Count > (Meshes.Count + 1) * CombineMeshCount)
		{
			int Offset = Meshes.Count * CombineMeshCount;
			CombineInstance[] Instances = new CombineInstance[CombineMeshCount];
			for (int i = 0; i < CombineMeshCount; i++)
			{
				BuildingInternal Building = Buildings[Offset + i];
				Instances[i].mesh = Template.Mesh;
				// The transform bakes each building into planet-local space, placing it along its
				// own rotated up axis; Draw applies the planet's position and rotation to the
				// whole block.
				Instances[i].transform = Matrix4x4.TRS(Building.Rotation * Building.Position, Building.Rotation, Building.Scale);
			}
			Mesh CombinedMesh = new Mesh();
			CombinedMesh.CombineMeshes(Instances, true, true);
			Meshes.Add(CombinedMesh);
		}
	}
	
	void Draw(List<BuildingInternal> Buildings, List<Mesh> Meshes, Building Template, float Ratio)
	{
		Vector3 Position = Planet.transform.position;
		Quaternion Rotation = Planet.transform.rotation;
		for (int i = 0; i < Meshes.Count; i++)
		{
			// A merged block takes one material, chosen by the ratio of its middle building; block
			// 0 with 100 per block and 301 buildings gives 50/300, about 0.17.
			float BuildingRatio = (i + 0.5f) * CombineMeshCount / (Buildings.Count - 1);
			Mesh CombinedMesh = Meshes[i];
			Graphics.DrawMesh(CombinedMesh, Matrix4x4.TRS(Position, Rotation, Vector3.one), BuildingRatio < Ratio ? Template.ActiveMaterial : Template.InactiveMaterial, 0);
		}
		// Loose buildings start right after the last merged block, and each one is drawn with the
		// planet transform composed with its own.
		for (int i = Meshes.Count * CombineMeshCount; i < Buildings.Count; i++)
		{
			BuildingInternal Building = Buildings[i];
			// Max keeps a single building from dividing by zero; that building gets ratio 0.
			float BuildingRatio = (float)i / Mathf.Max(Buildings.Count - 1, 1);
			Graphics.DrawMesh(Template.Mesh, Matrix4x4.TRS(Position + Rotation * Building.Rotation * Building.Position, Rotation * Building.Rotation, Building.Scale), BuildingRatio < Ratio ? Template.ActiveMaterial : Template.InactiveMaterial, 0);
		}
	}

	/// <summary>
	/// Build raises Current to at least MinAmountToBuild, then adds a building with a demand of
	/// Current times NewBuildFactor for as long as the gap to Target exceeds that demand. Demand
	/// grows with Current: from 10 with factor 0.1 and target 13, it steps to 11 and then 12.1,
	/// then stops because 0.9 is less than 1.21, and returns 12.1. When NewBuildFactor is at most
	/// 0.001, no buildings are added.
	/// </summary>
	float Build(float Current, float Target, float Seconds, Building Template, List<BuildingInternal> List)
	{
		Current = Mathf.Max(Current, Template.MinAmountToBuild);
		while (Template.NewBuildFactor > 0.001f)
		{
			float BuildRemaining = Target - Current;
			float BuildDemand = Current * Template.NewBuildFactor;
			if (BuildRemaining > BuildDemand)
			{
				Current += BuildDemand;
				BuildingInternal Building = new BuildingInternal();
				List.Add(Building);
				float Ratio = UnityEngine.Random.value;
				// 1 - 1/(1 + demand·exp) rises from 0 toward 1, so larger demand pushes the radius
				// toward MaxRadius. The distribution curve then scales it per building, and the
				// result is capped at MaxRadiusFactor of the planet radius.
				float Radius = Mathf.Min(Mathf.Lerp(Template.MinRadius, Template.MaxRadius, 1 - 1 / (1 + BuildDemand * Template.RadiusExp)) * Template.RadiusDistribution.Evaluate(Ratio), Planet.Radius * Template.MaxRadiusFactor);
				float Height = Mathf.Lerp(Template.MinHeight, Template.MaxHeight, 1 - 1 / (1 + BuildDemand * Template.HeightExp)) * Template.HeightDistribution.Evaluate(Ratio);
				Building.Scale = new Vector3(Radius, Height, Radius);
				Quaternion Rotation = Quaternion.Euler(0, 0, UnityEngine.Random.value * 360);
				// The random z spin is followed by a tilt of 90 to 180 degrees, biased by
				// PitchPow, about the spun x axis, in a randomly chosen direction.
				Rotation = Quaternion.AngleAxis(90 * (1 + Mathf.Pow(UnityEngine.Random.value, Template.PitchPow)), Rotation * Vector3.right * Mathf.Sign(UnityEngine.Random.value - 0.5f)) * Rotation;
				Building.Rotation = Rotation;
				// The base sits where a footprint circle of this radius meets the sphere; a planet
				// of radius 10 and a footprint of 6 give 8.
				float Offset = Mathf.Sqrt(Planet.Radius * Planet.Radius - Radius * Radius);
				Building.Position = Vector3.up * (Offset + Height * Template.HeightOffset);
			}
			else
			{
				break;
			}
		}
		return Current;
	}
	
	/// <summary>
	/// Stores placement in planet-local space, where Position lies along local up before Rotation
	/// is applied.
	/// </summary>
	public class BuildingInternal
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;
	}
}
