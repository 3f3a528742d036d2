/*
 * Keeps deactivated instances per prefab so objects can be reused instead of created again. Push
 * deactivates an instance and files it under its prefab. Get hands a stored instance back, or
 * instantiates a new one when none is stored. ClearPool drops all lists and destroys the shared
 * holder object, which both Push and Get create lazily.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DinamycsPoolManager {
    
	
    public static void Push(GameObject prefab, GameObject instance)
	{
	    if (RivalsPoolHolder == null)
	        RivalsPoolHolder = new GameObject("DinamycsPool").transform;

        // Hidden here; Get turns it back on before returning it.
        instance.SetActive(false);
        List<GameObject> lastObjects;
        if (rivalsPool.TryGetValue(prefab, out lastObjects))
        {
            lastObjects.Add(instance);
        }
        else
        {
            rivalsPool.Add(prefab, new List<GameObject>() { instance });
        }
	}

    public static GameObject Get(GameObject prefab, Vector3 pos)
	{
	    if (RivalsPoolHolder == null)
	        RivalsPoolHolder = new GameObject("DinamycsPool").transform;

        List<GameObject> lastObjects;
        GameObject result = null;

	    if (rivalsPool.TryGetValue(prefab, out lastObjects))
	    {
	        if (lastObjects.Count > 0)
	        {
	            // Takes the oldest stored instance first, so reuse is first-in, first-out.
	            result = lastObjects[0];
	            lastObjects.RemoveAt(0);
	        }
	        else
	        {
	            result = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
	        }
	    }
	    else
	    {
	        //add new
	        result = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
	    }
	    
        result.transform.position = pos;
        result.SetActive(true);
        // Each object handed out is parented to the holder at this point, so ClearPool's Destroy
        // also takes any that are still under it.
        result.transform.parent = RivalsPoolHolder;
        return result;
	}

	public static void ClearPool()
	{
        rivalsPool.Clear();
	    if (RivalsPoolHolder != null)
	        GameObject.Destroy(RivalsPoolHolder.gameObject);
	}

    static Transform RivalsPoolHolder;
    static Dictionary<GameObject, List<GameObject>> rivalsPool = new Dictionary<GameObject, List<GameObject>>();
}
