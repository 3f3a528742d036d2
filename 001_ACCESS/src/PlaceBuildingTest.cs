/*
 * At start, asks the main camera's BuildingPlacer to place the assigned prefab.
 */
using UnityEngine;


public class PlaceBuildingTest : MonoBehaviour
{
	public GameObject buildingPrefab;


	void Start()
	{
		Camera.main.GetComponent<BuildingPlacer>().PlaceBuilding(buildingPrefab);
	}

	void Update()
	{

	}
}
