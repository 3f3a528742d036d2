/*
 * Spawns enemy waves along random paths. Start waits until GoogleDriveLoader.NorthernTerminal is
 * loaded. FillWaves then replaces the Inspector waves with those of the level whose Title matches
 * levelName, and Spawn runs the waves one after another. Each wave waits, then repeatedly takes an
 * instance from DinamycsPoolManager at a ground or air spawn point chosen by the prefab's unit
 * type. It gives the instance's controller its prefab and a random path of matching type, then
 * pauses for a random interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GoogleDrive.Tables;
using UnityEngine;

public class SimpleSpawner : MonoBehaviour
{
	public Octree octree;

	public List<PathSet> paths;
	public Transform[] spawnPoints;
	public Transform[] spawnPointsInAir;

    public string levelName;

	[Serializable]
	public class Wave
	{
		public string waveName;
		public GameObject enemyPrefab;
		public float waitBeforeStart;
		/// <summary>
		/// A default for waves set in the Inspector; FillWaves sets it from the table.
		/// </summary>
		public int count = 25;

		/// <summary>
		/// Random Delay between spawns.
		/// </summary>
		public Vector2 spawnIntervalRange = new Vector2(2f, 5f);
	}


	[Serializable]
	public class PathSet
	{
		public enum PathType
		{
			ground,
			fly
		}

		public string pathName;

		public PathType pathType;

		public bool showInEditor;

		public Transform[] pathPoints;

		/// <summary>
		/// Path Color in SceneView.
		/// </summary>
		public Color pathColor = Color.white;
	}


	public float pathWidth = 5f;

	/// <summary>
	/// Caches loaded prefabs by prefab name so each one is loaded from Resources only once per
	/// spawner.
	/// </summary>
	private Dictionary<string, GameObject> CreepsPrefabsHolder = new Dictionary<string, GameObject>();

	public Wave[] waves;

	private void OnDrawGizmos()
	{
	}


	private void ShowPath(Transform[] set)
	{

	}
	
	IEnumerator Start()
	{
	    // Polls every 0.1 seconds until the level table exists.
	    while (GoogleDriveLoader.NorthernTerminal == null)
	        yield return new WaitForSeconds(.1f);

	    FillWaves();
	    StartCoroutine("Spawn");

	}

	private void FillWaves()
	{
	    // SingleOrDefault throws if two levels share the title; when none matches, waves keeps its
	    // Inspector values.
	    var level = GoogleDriveLoader.NorthernTerminal.SingleOrDefault(t => t.Title == levelName);
	    if (level!= null)
	    {
	        int count = level.CreepWawes.Count;
	        waves = new Wave[count];
	        for (int i = 0; i < count; i++)
	        {
	            CreepWave creepWaveItem = level.CreepWawes[i];
	            // Both ends of the interval get DelayTime, so the spacing is fixed, and every
	            // table wave waits 10 seconds before starting.
	            var wawe = new Wave
	            {
	                count = creepWaveItem.Count,
	                waveName = creepWaveItem.Creep,
	                spawnIntervalRange = new Vector2(  (float) creepWaveItem.DelayTime.TotalSeconds,
	                                                   (float) creepWaveItem.DelayTime.TotalSeconds),
	                waitBeforeStart = 10,
	            };
                Debug.Log(string.Format("Enemy prefab : {0} : time {1}", creepWaveItem.Creep, creepWaveItem.DelayTime));

	            wawe.waveName = creepWaveItem.Creep;

                string prefabName = GoogleDriveLoader.Creeps.FindCreep(creepWaveItem.Creep).PrefabName;
                if (CreepsPrefabsHolder.ContainsKey(prefabName))
                {
                    wawe.enemyPrefab = CreepsPrefabsHolder[prefabName];
                }
                else
                {
                    Debug.LogWarning(string.Format("Loaded from Resources {0}", prefabName));
                    // Loads the asset at Creeps/<PrefabName> inside a Resources folder.
                    var newPrefab = Resources.Load<GameObject>("Creeps/"+prefabName);
                    CreepsPrefabsHolder.Add(prefabName, newPrefab);
                    wawe.enemyPrefab = newPrefab;
                }
                

                waves[i] = wawe;
	        }
	    }
	}

    IEnumerator Spawn()
	{
        int currentWaveIndex = 0;
        while (currentWaveIndex < waves.Length)
		{
            // Waiting on the nested coroutine makes each wave start only after the previous one
            // has spawned its last enemy and finished its final pause.
            yield return StartCoroutine("NextWave", waves[currentWaveIndex++]);
		}
	}


    IEnumerator NextWave(Wave wave)
	{
        yield return new WaitForSeconds(wave.waitBeforeStart);
        int currentRivalsIndex = 0;
        while (currentRivalsIndex < wave.count)
        {
            // The prefab's own controller decides between ground and air spawn points before any
            // instance exists.
            GameObject rival = InstantiateRival(wave,wave.enemyPrefab.GetComponent<NavMeshSimpleAgentController>());
            
            NavMeshSimpleAgentController cnt = rival.GetComponent<NavMeshSimpleAgentController>();
            cnt.prefab = wave.enemyPrefab;
            cnt.targets = GetPathPoints(cnt); // random
            currentRivalsIndex++;
            // Unity's float Random.Range includes both ends, so equal ends give a fixed wait.
            yield return new WaitForSeconds(UnityEngine.Random.Range(wave.spawnIntervalRange.x, wave.spawnIntervalRange.y));
        }
	}


    /// <summary>
    /// Picks random paths until one's type matches the unit's type, using recursion. After 101
    /// unmatched picks (searchIndex 0 to 100) it returns null.
    /// </summary>
    Transform[] GetPathPoints(NavMeshSimpleAgentController cnt , int searchIndex = 0)
    {
        if (searchIndex > 100)
        {
            return null;
        }
        var pathIndex = UnityEngine.Random.Range(0, paths.Count);
        if (paths[pathIndex].pathType == cnt.unitType)
            return paths[pathIndex].pathPoints;
        return GetPathPoints(cnt, ++searchIndex);
    }

	GameObject InstantiateRival(Wave wave,NavMeshSimpleAgentController controller)
	{
        // Ground units use spawnPoints and all others use spawnPointsInAir, with each point picked
        // uniformly at random.
        Vector3 instPos = (controller.unitType == PathSet.PathType.ground) ? spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].transform.position : spawnPointsInAir[UnityEngine.Random.Range(0, spawnPointsInAir.Length)].transform.position;
        return DinamycsPoolManager.Get(wave.enemyPrefab, instPos);
	}


}
