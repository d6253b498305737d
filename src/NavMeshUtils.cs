/*
 * Picks random NavMesh points while avoiding the renderer bounds of each NoNavMeshSpawner found at
 * Awake. The triangulation and those bounds are captured once, so later NavMesh or spawner changes
 * are not seen.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;

public class NavMeshUtils : Singleton<NavMeshUtils>
{
	private int maxRuns = 10;
	private NavMeshTriangulation _triangulation;
	private List<Bounds> forbiddenBounds;

    void Awake() {
		// Get triangulation
		_triangulation = NavMesh.CalculateTriangulation();

		forbiddenBounds = new List<Bounds>();
		Array.ForEach(FindObjectsOfType<NoNavMeshSpawner>(), comp => {
			Renderer renderer = comp.GetComponent<MeshRenderer>();
			if (renderer != null)
			{
				forbiddenBounds.Add(renderer.bounds);
			}
		});
	}

	public Vector3 GetRandomPointOnNavMesh() {
		return getRandomPoint(0);
	}
	private Vector3 getRandomPoint(int run)
	{
		// Runs 0 through maxRuns are tried, 11 in all with the default of 10; after that
		// Vector3.zero is returned, so a zero result may mean failure.
		if (run > maxRuns)
		{
			Debug.LogError("Unable to get a new point on the nav mesh in less than " + maxRuns + " tries");
			return Vector3.zero;
		}
		int index = UnityEngine.Random.Range(0, _triangulation.vertices.Length);
		// Snaps the chosen triangulation vertex to the nearest NavMesh point within 2 units.
		if (NavMesh.SamplePosition(_triangulation.vertices[index], out NavMeshHit hit, 2f, NavMesh.AllAreas))
		{
			if (isPointInForbiddenBounds(hit.position))
			{
				return getRandomPoint(run + 1);
			}
			return hit.position;
		}

		Debug.LogError($"Unable to place item on NavMesh. Tried to use {_triangulation.vertices[index]}");
		return getRandomPoint(run + 1);
	}

	private bool isPointInForbiddenBounds(Vector3 point)
	{
		return forbiddenBounds.FindAll(bounds => bounds.Contains(point)).Capacity != 0;
	}
}
