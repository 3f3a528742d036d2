using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ACCESS.Message;
using DataInfo;
using GameServerStub;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The player's defense scene: octree targeting, gun towers and pooled bullets (G6), creep waves from
/// the Northern Terminal table loaded through the loader from the server stand-in (G7), crystals (G8).
/// </summary>
public class DefenseTests
{
	GameObject asker;
	string answer;

	/// <summary>The defense scene with its spawner off (tables left by an earlier test would start waves), and an
	/// asker that keeps the name of the nearest target the manager answers it.</summary>
	void Start()
	{
		World.Start("defense");
		DefenseScene.Spawner.gameObject.SetActive(false);
		asker = new GameObject("asker");
		Manager.MessageRegister<GameObject, TargetInfo>(asker, TargetMsg.Answer_Target_GetNearest.ToStringGetFast(), (r, t) => { if (r == asker) answer = t.transform.name; });
		Host.Step();
	}

	string Nearest(TargetTypeObject type, float x, float z, float area)
	{
		answer = null;
		Manager.MessageCall(asker, TargetMsg.Request_Target_GetNearest.ToStringGetFast(),
			new TargetRequestInfo { requester = asker, point = new Vector3(x, 0, z), aroundArea = area, targetType = new List<TargetTypeObject> { type } });
		return answer;
	}

	/// <summary>A plain object that reports itself to the octree; the same info moves or removes it later.</summary>
	static TargetInfo Target(string name, TargetTypeObject type, float x, float y, float z)
	{
		TargetInfo info = new TargetInfo { transform = new GameObject(name).transform, type = type };
		Move(info, x, y, z);
		return info;
	}

	static void Move(TargetInfo info, float x, float y, float z)
	{
		info.transform.position = new Vector3(x, y, z);
		Manager.MessageCall(info.transform, TargetMsg.Target_Move.ToStringGetFast(), info);
	}

	// G6: the nearest target of the asked type among the leaves the search box touches; silence when there is none.
	[Theory]
	[InlineData(TargetTypeObject.ground, 30, 30, 10, "near")]
	[InlineData(TargetTypeObject.fly, 30, 30, 10, "flyer")]
	[InlineData(TargetTypeObject.crystal, 30, 30, 10, null)]
	[InlineData(TargetTypeObject.ground, 30, -10, 5, null)]
	[InlineData(TargetTypeObject.crystal, -20, -6, 3, "CrystalMarker")]
	public void TheOctreeAnswersTheNearestTargetOfTheTypeInRange(TargetTypeObject type, float x, float z, float area, string expected)
	{
		Start();
		Target("far", TargetTypeObject.ground, 24, 0, 30);
		Target("near", TargetTypeObject.ground, 34, 0, 30);
		Target("flyer", TargetTypeObject.fly, 31, 6, 30);
		Target("remote", TargetTypeObject.ground, 30, 0, -30);
		Assert.Equal(expected, Nearest(type, x, z, area));
	}

	[Fact]
	public void AMovedTargetIsFoundOnlyWhereItIsAndARemovedOneNoMore()
	{
		Start();
		Target("far", TargetTypeObject.ground, 24, 0, 30);
		TargetInfo near = Target("near", TargetTypeObject.ground, 34, 0, 30);
		Move(near, 30, 0, -8);
		Assert.Equal("near", Nearest(TargetTypeObject.ground, 30, -10, 5));
		Assert.Equal("far", Nearest(TargetTypeObject.ground, 30, 30, 10));
		Manager.MessageCall(near.transform, TargetMsg.Target_Remove.ToStringGetFast(), near);
		Assert.Null(Nearest(TargetTypeObject.ground, 30, -10, 5));
	}

	// G6: the tower takes the ground target behind it, turns at its speed, fires pooled bullets only while the
	// angle it measured before the frame's turn is within fireScattering, and takes the target out.
	[Fact]
	public void TheTowerTurnsToItsTargetAndFiresOnlyWithinFireScattering()
	{
		Start();
		GunTower tower = DefenseScene.Towers[0];
		Transform gun = tower.dynamic.transform;
		GameObject target = Target("behind", TargetTypeObject.ground, 21, 0, -4.5f).transform.gameObject;
		Func<float> angle = () => Quaternion.Angle(gun.rotation, Quaternion.LookRotation(target.transform.position - gun.position, Vector3.up));
		int waiting = 0, firing = 0;
		for (int i = 0; i < 200 && target.activeSelf; i++)
		{
			bool held = tower.target == target;
			float before = angle();
			Quaternion turned = gun.rotation;
			Host.Step();
			if (!held || !target.activeSelf) continue;
			Assert.True(Quaternion.Angle(turned, gun.rotation) <= tower.rotationSpeed * Time.deltaTime + 0.01f);
			Assert.Equal(before < tower.targetSettings.fireScattering, tower.shootParticles.activeSelf);
			if (tower.shootParticles.activeSelf) firing++;
			else { waiting++; Assert.Empty(Object.FindObjectsOfType<BulletBehaviour>()); }
		}
		Assert.False(target.activeSelf);
		Assert.True(waiting > 20 && firing > 5, waiting + " frames turning, " + firing + " firing");
		Host.Step(50);
		Assert.False(tower.shootParticles.activeSelf);
		Assert.InRange(DefenseScene.Pool(DefenseScene.BulletPrefab).Count, 1, firing);
	}

	// G6: a bullet flies straight ahead and goes back to the pool on a hit (closer than maxDistanceToTarget), on a
	// miss (the distance grows) or when its target is gone; the pool hands the same bullet out again.
	[Theory]
	[InlineData(0, 10, false, true)]
	[InlineData(3, 2, false, false)]
	[InlineData(0, 40, true, false)]
	public void ABulletHitsOrMissesAndReturnsToThePool(float x, float z, bool destroy, bool hit)
	{
		Start();
		Transform from = new GameObject("from").transform, to = new GameObject("to").transform;
		from.position = new Vector3(0, 1, 0);
		to.position = new Vector3(x, 1, z);
		GameObject bullet = DinamycsPoolManager.Get(DefenseScene.BulletPrefab, from.position);
		BulletBehaviour b = bullet.GetComponent<BulletBehaviour>();
		b.prefab = DefenseScene.BulletPrefab;
		b.Shot(from, to, null);
		Host.Step(2);
		Assert.True(bullet.activeSelf && bullet.transform.position.z > 1);
		if (destroy) Object.Destroy(to.gameObject);
		for (int i = 0; i < 100 && bullet.activeSelf; i++) Host.Step();
		Assert.False(bullet.activeSelf);
		Assert.Contains(bullet, DefenseScene.Pool(DefenseScene.BulletPrefab));
		if (!destroy) Assert.Equal(hit, Vector3.Distance(bullet.transform.position, to.position) < b.bulletSettings.maxDistanceToTarget);
		Assert.Same(bullet, DinamycsPoolManager.Get(DefenseScene.BulletPrefab, Vector3.zero));
	}

	// G7: through the loader and the server stand-in; the level's waves come from its sheet section, each creep
	// spawns at a spawn point of its unit type on a lane of that type, walks it to the end (the towers are off)
	// and goes back to the pool.
	[Fact]
	public void WavesFromTheTableSpawnByUnitTypeWalkTheirLaneAndReturnToThePool()
	{
		using (var server = new ServerProcess())
		{
			World.Start("loader", "server.host=127.0.0.1", "server.port=" + server.Port, "loader.next=defense");
			for (var sw = Stopwatch.StartNew(); Application.loadedLevelName != "defense" && sw.ElapsedMilliseconds < 15000; Thread.Sleep(1)) Host.Step();
		}
		Assert.Equal("defense", Application.loadedLevelName);
		SimpleSpawner spawner = DefenseScene.Spawner;
		spawner.levelName = "TERMINAL_NORTH_2";
		foreach (GunTower tower in DefenseScene.Towers) tower.gameObject.SetActive(false);
		string data = Path.Combine(AppContext.BaseDirectory, "data", "Sheets");
		List<List<string>> creeps = Csv.Read(Path.Combine(data, "Creeps.csv"));
		var rows = Csv.Read(Path.Combine(data, "Northern Terminal.csv")).SkipWhile(r => r[0] != spawner.levelName).Skip(2).Take(15).ToList();
		Host.frameTime = 0.1f;
		try
		{
			Host.Step();
			Assert.Equal(rows.Select(r => r[5] + " " + r[6] + " " + r[7]), spawner.waves.Select(w => w.waveName + " " + w.count + " " + w.spawnIntervalRange.y));
			Assert.Equal(rows.Select(r => creeps.First(c => c[1] == r[5])[12]), spawner.waves.Select(w => w.enemyPrefab.name));
			Assert.All(spawner.waves, w => Assert.Same(Resources.Load("Creeps/" + w.enemyPrefab.name), w.enemyPrefab));

			var live = new Dictionary<NavMeshSimpleAgentController, bool>();
			var spawned = new List<string>();
			var ends = new List<string>();
			var fresh = new List<NavMeshSimpleAgentController>();
			var once = new HashSet<NavMeshSimpleAgentController>();
			int reused = 0;
			while (Time.timeSinceLevelLoad < 88)
			{
				Host.Step();
				// A creep walks to the first point of the lane it was given, also when it came from the pool.
				foreach (var c in fresh) Assert.Equal(c.targets[0].position, c.GetComponent<NavMeshAgent>().destination);
				fresh.Clear();
				foreach (var c in Object.FindObjectsOfType<NavMeshSimpleAgentController>()) if (!live.ContainsKey(c)) live[c] = false;
				foreach (var c in live.Keys.ToArray())
				{
					if (c.gameObject.activeSelf == live[c]) continue;
					live[c] = c.gameObject.activeSelf;
					Transform[] points = c.unitType == SimpleSpawner.PathSet.PathType.ground ? spawner.spawnPoints : spawner.spawnPointsInAir;
					if (live[c])
					{
						Assert.Contains(points, p => p.position == c.transform.position);
						Assert.Contains(spawner.paths, p => p.pathType == c.unitType && p.pathPoints == c.targets);
						if (!once.Add(c)) reused++;
						spawned.Add(c.prefab.name);
						fresh.Add(c);
						continue;
					}
					Assert.InRange(Vector3.Distance(c.transform.position, c.targets.Last().position), 0, 1);
					Assert.Contains(c.gameObject, DefenseScene.Pool(c.prefab));
					ends.Add(c.unitType.ToString());
				}
			}
			Assert.Equal(spawner.waves.Take(2).SelectMany(w => Enumerable.Repeat(w.enemyPrefab.name, w.count)), spawned.Take(10));
			Assert.Contains("ground", ends);
			Assert.Contains("fly", ends);
			Assert.True(reused > 0);
		}
		finally { Host.frameTime = 0.02f; }
	}

	// G8: the store hands a crystal to the empty-handed creep in reach, not to one that carries a crystal nor to one
	// out of reach, and keeps the rest.
	[Fact]
	public void ACrystalGoesToAnEmptyHandedCreepInReachNotToACarrier()
	{
		Start();
		GameObject prefab = (GameObject)Resources.Load("Creeps/Crawler");
		Func<float, float, Transform> creep = (x, z) =>
		{
			GameObject go = DinamycsPoolManager.Get(prefab, new Vector3(x, 0, z));
			NavMeshSimpleAgentController c = go.GetComponent<NavMeshSimpleAgentController>();
			c.prefab = prefab;
			c.targets = DefenseScene.Spawner.paths[2].pathPoints;
			go.GetComponent<NavMeshAgent>().enabled = false;
			return go.transform.Find("resourceTarget");
		};
		Transform carrier = creep(-17, -6), empty = creep(-16, -4), away = creep(-20, 6);
		GameObject own = (GameObject)Object.Instantiate(DefenseScene.CrystalPrefab);
		carrier.parent.SendMessage("OnGetProps", own.GetComponent<CrystalPrefab>());
		List<CrystalPrefab> stock = DefenseScene.Store.crystalls.ToList();
		Host.RunSeconds(2);
		Assert.Equal(new[] { own.transform }, carrier.Cast<Transform>());
		Assert.Equal(new[] { stock.Last().transform }, empty.Cast<Transform>());
		Assert.Empty(away.Cast<Transform>());
		Assert.Equal(stock.Take(2), DefenseScene.Store.crystalls);
	}
}
