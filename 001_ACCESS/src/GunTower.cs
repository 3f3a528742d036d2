/*
 * Turret that asks for the nearest target by message, turns its rotating part toward that target
 * and fires pooled bullets while roughly aimed. A looping coroutine sends the requests and drops
 * targets that move out of range, and the answer handler takes only targets sent for this turret.
 * Update aims and switches firing on or off, and ShootBullets spawns a bullet every fireInterval
 * seconds. The target field comes from Tower.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunTower : Tower
{
	[System.Serializable]
	public class TargetSettings
	{
		/// <summary>
		/// Minimum and maximum seconds between target searches; a value in this range is picked at
		/// random each time.
		/// </summary>
		public Vector2 lookingTimeRange = new Vector2(0.3f, 0.5f);
		public float targetingDistance = 10;
		public float fireScattering = 10; // вращение башни перед выстрелом. (в углах)
		public List<DataInfo.TargetTypeObject> canShotIn = new List<DataInfo.TargetTypeObject>() { DataInfo.TargetTypeObject.ground };
	}
	public TargetSettings targetSettings;

	public float rotationSpeed;

	public GameObject dynamic;
	public GameObject shootParticles;
	public GameObject bulletPrefab;
	public Transform bulletPivotPoint;

	public float fireInterval = 0.1f;

	private bool _shooting = false;
	/// <summary>
	/// Setting this also shows or hides the shooting particles.
	/// </summary>
	private bool shooting
	{
		get { return _shooting; }
		set
		{
			_shooting = value;
			shootParticles.SetActive(value);
		}
	}

	/// <summary>
	/// The same name is used to start and to stop ShootBullets; Unity stops by name only coroutines
	/// that were started by name.
	/// </summary>
	private readonly string _str_shootBullets = "ShootBullets";

	private DataInfo.TargetRequestInfo requestTargetInfo;

	void Start()
	{
		StartCoroutine("LookingForTarget");

		// Built once, so the position is the one read at Start.
		requestTargetInfo = new DataInfo.TargetRequestInfo();
		requestTargetInfo.requester = gameObject;
		requestTargetInfo.point = transform.position;
		requestTargetInfo.aroundArea = targetSettings.targetingDistance;
		requestTargetInfo.targetType = new List<DataInfo.TargetTypeObject>();
		requestTargetInfo.targetType.AddRange(targetSettings.canShotIn);

		ACCESS.Message.Manager.MessageRegister<GameObject, DataInfo.TargetInfo>(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Answer_Target_GetNearest), OnUpdateTargetHandler);
		
	}

	void OnUpdateTargetHandler(GameObject requester, DataInfo.TargetInfo newTargetInfo)
	{
		// Answers reach every registered turret, so answers for another requester are ignored, as
		// are empty answers and targets at or beyond targetingDistance.
		if (newTargetInfo.transform == null)
			return;

		if (requester.Equals(requestTargetInfo.requester) == false)
		{
			return;
		}

		if (Vector3.Distance(transform.position, newTargetInfo.transform.position) < targetSettings.targetingDistance)
		{
			target = newTargetInfo.transform.gameObject;
			StartCoroutine("KillTarget", target); // костыль
		}
	}

	IEnumerator KillTarget(GameObject trg)
	{
		// Waits 1.5 seconds, then deactivates the target only if this turret still holds that same
		// object.
		float killTime = Time.time + 1.5f;
		while (killTime > Time.time)
			yield return null;

		if (target != null && target.gameObject == trg)
		{
			target.gameObject.SetActive(false);
		}
	}

	void OnDrawGizmosSelected()
	{
	}

	IEnumerator LookingForTarget()
	{
		// The position is captured once at start and used for every range check.
		Vector3 myPosition = transform.position;

		float nextCheckTime = Time.time + Random.Range(targetSettings.lookingTimeRange.x, targetSettings.lookingTimeRange.y);
		while (true)
		{
			// A new request goes out at once when there is no target, otherwise only after the
			// random delay has passed.
			if (target == null || Time.time > nextCheckTime)
			{
				nextCheckTime = Time.time + Random.Range(targetSettings.lookingTimeRange.x, targetSettings.lookingTimeRange.y);
				ACCESS.Message.Manager.MessageCall<DataInfo.TargetRequestInfo>(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Request_Target_GetNearest), requestTargetInfo);
			}

			if (target != null)
			{
				if (Vector3.Distance(myPosition, target.transform.position) > targetSettings.targetingDistance)
				{
					target = null;
				}
			}

			yield return new WaitForSeconds(Random.Range(targetSettings.lookingTimeRange.x, targetSettings.lookingTimeRange.y));
		}
	}

	void Update()
	{
		// Inactive targets count as gone, which also stops firing.
		if (target == null || !target.gameObject.activeInHierarchy)
		{
			target = null;
			MakeShote(false);
			return;
		}

		Quaternion currentRotation = dynamic.transform.rotation;
		Quaternion newRotation = Quaternion.LookRotation(target.transform.position - dynamic.transform.position, Vector3.up);
		// Turns by at most rotationSpeed degrees per second.
		dynamic.transform.rotation = Quaternion.RotateTowards(currentRotation, newRotation, rotationSpeed * Time.deltaTime);

		// Measured from the rotation before this frame's turn; with fireScattering at 10, firing
		// runs while the gap is under 10 degrees.
		float angleDif = Quaternion.Angle(currentRotation, newRotation);
		if (angleDif < targetSettings.fireScattering)
		{
			MakeShote(true);
		}
		else
		{
			MakeShote(false);
		}
	}

	void MakeShote(bool shoot)
	{
		if (shoot == true)
		{
			// Starts ShootBullets only when the state changes, so one firing coroutine runs at a
			// time.
			if (shooting == false)
			{
				shootParticles.SetActive(true);
				shooting = true;
				StartCoroutine(_str_shootBullets);
			}
		}
		else
		{
			if (shooting == true)
			{
				shootParticles.SetActive(false);
				shooting = false;
				StopCoroutine(_str_shootBullets);
			}
		}
	}

	IEnumerator ShootBullets()
	{

		while (true) // do it only if target != null!
		{
			if (bulletPrefab != null && target != null)
			{
				// The bullet comes from the pool and is given its prefab so the pool can take it
				// back; it flies from the pivot toward the target's transform.
				GameObject bullet = DinamycsPoolManager.Get(bulletPrefab, bulletPivotPoint.position);
				BulletBehaviour bulletBeh = bullet.GetComponent<BulletBehaviour>();
				bulletBeh.prefab = bulletPrefab;
				bulletBeh.Shot(bulletPivotPoint, target.transform, null);
			}

			yield return new WaitForSeconds(fireInterval);
		}
	}
}
