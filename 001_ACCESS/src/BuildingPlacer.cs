/*
 * Lets the player move a new building over the ground and then place it or cancel it.
 * PlaceBuilding creates the building, lays a grid of marker objects under it and swaps its
 * building materials for the placing material. Update then snaps the building to the mouse on a
 * 2-unit grid and tints each marker by whether its cell is free. A short left click commits the
 * building and a short right click destroys it. While placing, the BuildingSelector on the same
 * object is disabled, and the building is told of the start and end through OnPlacingBegin and
 * OnPlacingEnd messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingPlacer : MonoBehaviour 
{
	public GameObject placeMarkerPrefab;
	public float placeMarkerHeight = 0.5f;
	public Material placeMaterial;
	public Material buildingMaterial;
	
	public float staticMouseLimit = 2.0f;
	
	public Color whiteMarkerColor = Color.green;
	public Color redMarkerColor = Color.red;
	
	public float buildTime = 5.0f;
	
	/// <summary>
	/// Markers are children of the building being placed. usedRenderers holds the renderers whose
	/// material is set back to buildingMaterial when placing is committed.
	/// </summary>
	private List<GameObject> placeMarkers = new List<GameObject>();
	private List<Renderer> usedRenderers = new List<Renderer>();
	private GameObject placeBuilding;
	
	private Vector3 lastMousePos;
	private Vector3 lastBuildingPos;
	/// <summary>
	/// True only when every marker passed both checks at the building's latest position; a left
	/// click commits only while it holds.
	/// </summary>
	private bool canPlaceHere;
	
	private SceneCamera sceneCamera;
    void Awake ()
	{
		sceneCamera = FindObjectOfType(typeof(SceneCamera)) as SceneCamera;
	}
	
	void Update () 
	{
		if (!XGUIGlobal.MouseOverGUI && placeBuilding)
		{
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			float distance;
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			if (plane.Raycast(ray, out distance))
			{
				Vector3 hitPoint = ray.GetPoint(distance);
				// Snaps to even coordinates by rounding up: a hit at x = 3.1 gives Ceil(1.55)*2 =
				// 4, and x = -0.5 gives 0.
				placeBuilding.transform.position = new Vector3(Mathf.Ceil(hitPoint.x/2)*2, 0, Mathf.Ceil(hitPoint.z/2)*2);
				
				// Cells are rechecked only when the snapped position changes, so the scene-wide
				// building search runs once per move and not every frame.
				if (lastBuildingPos != placeBuilding.transform.position)
				{
					canPlaceHere = true;
					SelectableBuilding[] buildings = FindObjectsOfType(typeof(SelectableBuilding)) as SelectableBuilding[];
					SelectableBuilding buildingPlace = placeBuilding.GetComponent<SelectableBuilding>();
					foreach (GameObject marker in placeMarkers)
					{
						marker.renderer.material.SetColor("_TintColor", whiteMarkerColor);
						// A marker whose cell lies outside the camera's DragLimit rectangle,
						// tested on x and z, turns red and skips the building test.
						if (!sceneCamera.DragLimit.Contains(new Vector2(marker.transform.position.x, marker.transform.position.z)))
						{
							canPlaceHere = false;
							marker.renderer.material.SetColor("_TintColor", redMarkerColor);
							continue;
						}
						foreach (SelectableBuilding building in buildings)
						{
							// The building being placed is among the found buildings and must not
							// block itself.
							if (object.ReferenceEquals(buildingPlace, building)) continue;
							if (building.collider.bounds.Contains(marker.transform.position))
							{
								canPlaceHere = false;
								marker.renderer.material.SetColor("_TintColor", redMarkerColor);
								break;
							}
						}
					}
					lastBuildingPos = placeBuilding.transform.position;
				}
			}
			
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				// The press position is stored for either button, so a release can be told apart
				// from a camera drag.
				lastMousePos = Input.mousePosition;
			}
			
			if (Input.GetMouseButtonUp(0) && canPlaceHere)
			{
				// A click counts only if the mouse moved less than staticMouseLimit pixels; with
				// the default of 2, the squared distance must stay under 4.
				if ((Input.mousePosition - lastMousePos).sqrMagnitude < Mathf.Pow(staticMouseLimit, 2))
				{
					foreach (GameObject placeMarker in placeMarkers)
					{
						Destroy (placeMarker);
					}
					placeMarkers.Clear();
					foreach (Renderer rend in usedRenderers)
					{
						rend.material = buildingMaterial;
					}
					usedRenderers.Clear();
					// The collider was off during placing; turning it on lets selection raycasts
					// and later placement checks see this building.
					placeBuilding.collider.enabled = true;
					placeBuilding.BroadcastMessage("OnPlacingEnd", SendMessageOptions.DontRequireReceiver);
					placeBuilding = null;
					
					GetComponent<BuildingSelector>().enabled = true;
				}
			}
			else if (Input.GetMouseButtonUp(1))
			{
				// A right release within the same click limit cancels placing. The markers go with
				// the destroyed building, and both lists are cleared so they hold no destroyed
				// objects.
				if ((Input.mousePosition - lastMousePos).sqrMagnitude < Mathf.Pow(staticMouseLimit, 2))
				{
					foreach (GameObject placeMarker in placeMarkers)
					{
						Destroy (placeMarker);
					}
					placeMarkers.Clear();
					usedRenderers.Clear();
					Destroy (placeBuilding);
					
					GetComponent<BuildingSelector>().enabled = true;
				}
			}
		}
	}
	
	public GameObject PlaceBuilding(GameObject buildingPrefab)
	{
		if (placeBuilding)
		{
			// An unfinished placement is discarded, and its markers, being its children, go with
			// it.
			Destroy(placeBuilding);
			placeMarkers.Clear();
			usedRenderers.Clear();
		}
		
		placeBuilding = Instantiate(buildingPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// No snapped cell is off the ground, so the first Update checks the new building's cell.
		lastBuildingPos = Vector3.up;
		// Bounds are read here, before the collider is turned off below. There is one marker per
		// full 2-unit cell: a size of 6 gives 3 markers, a size of 5 gives 2.
		int countX = (int)(placeBuilding.collider.bounds.size.x/2);
		int countY = (int)(placeBuilding.collider.bounds.size.z/2);
		
		// Starts one unit inside the bounds corner, so each marker sits at the centre of its
		// 2-unit cell.
		Vector3 start = placeBuilding.collider.bounds.min + new Vector3(1, 0, 1);
		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < countY; y++)
			{
				GameObject placeMarker = Instantiate(placeMarkerPrefab, new Vector3(start.x+x*2, placeMarkerHeight, start.z+y*2), Quaternion.identity) as GameObject;
				placeMarker.transform.parent = placeBuilding.transform;
				placeMarkers.Add(placeMarker);
			}
		}
		
		// Keeps clicks made during placing from selecting or deselecting other objects.
		GetComponent<BuildingSelector>().enabled = false;
		placeBuilding.collider.enabled = false;
		
		Renderer[] renderers = placeBuilding.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			// Only renderers using the "buildings" material, shared or instanced, are swapped and
			// remembered for restoring.
			if (rend.material.name == "buildings" || rend.material.name == "buildings (Instance)")
			{
				usedRenderers.Add(rend);
				rend.material = placeMaterial;
			}
		}
		
		// Sent without DontRequireReceiver, unlike OnPlacingEnd, so the building is expected to
		// handle it.
		placeBuilding.BroadcastMessage("OnPlacingBegin");
		return placeBuilding;
	}
}
