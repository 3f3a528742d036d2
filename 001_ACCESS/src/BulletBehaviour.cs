/*
 * Flies a pooled projectile from a source transform toward a target in fixed 0.04-second steps and
 * returns it to the pool when it hits, starts moving away, or loses its target. Shot places the
 * object at the source and starts the UpdateBullet coroutine by name; OnEnable resets the tracked
 * distance so a reused instance starts fresh.
 */
using System;
using System.Collections;

using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    [Serializable]
    public class BulletSettings
    {
        public Boolean rotate;
        public Single rotationSpeed;
        public Single speed = 20f;
        /// <summary>
        /// Distance to the target below which the flight counts as a hit and ends.
        /// </summary>
        public Single maxDistanceToTarget = 1f;
    }

    /// <summary>
    /// Pool key passed to DinamycsPoolManager.Push when the flight ends.
    /// </summary>
    [HideInInspector]
    public GameObject prefab;

    public Transform transformFrom;
    public Transform transformTarget;
    public BulletSettings bulletSettings;

    private readonly String _str_updateBullet = "UpdateBullet";
    [SerializeField]    private Single lastDistance = Single.PositiveInfinity;

    private void OnEnable()
    {
        // Infinity makes sure the first distance check on a reused bullet can never be read as
        // moving away.
        lastDistance = Single.PositiveInfinity;
    }

    public void Shot(Transform from, Transform to, BulletSettings settings = null)
    {
        transformFrom = from;
        transformTarget = to;

        // A null settings argument keeps whatever settings the object already has.
        if (settings != null)
        {
            bulletSettings = settings;
        }

        transform.position = transformFrom.position;
        transform.rotation = transformFrom.rotation;

        StartCoroutine(_str_updateBullet);
    }

    private IEnumerator UpdateBullet()
    {
        while (true)
        {
            // Цель мертва.
            if (transformTarget == null)
            {
                DinamycsPoolManager.Push(prefab, gameObject);
                yield break;
            }

            //  Дистанция до цели.
            var currentDistance = Vector3.Distance(transform.position, transformTarget.position);

            // Попадание или начинается удаление от цели.
            if (currentDistance < bulletSettings.maxDistanceToTarget || currentDistance > lastDistance)
            {
                DinamycsPoolManager.Push(prefab, gameObject);
                yield break;
            }
            // Stored after the checks, so the next step compares against this one: once the bullet
            // overshoots, distance grows and the flight ends.
            lastDistance = currentDistance;


            // Поворот
            if (bulletSettings.rotate)
                transform.Rotate(0, 0, bulletSettings.rotationSpeed * 0.04f);

            // Движение
            transform.Translate(0, 0, bulletSettings.speed * 0.04f, Space.Self);

            // The wait matches the 0.04 factor above, so speed and rotationSpeed act per second;
            // with speed 20 each step moves 0.8 units.
            yield return new WaitForSeconds(0.04f);
        }
    }
}
