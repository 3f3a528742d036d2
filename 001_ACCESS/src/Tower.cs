/*
 * Base class for towers, holding the level, distance and current target fields that GunTower uses.
 */
using UnityEngine;

public class Tower : MonoBehaviour 
{
    public int level;
	public float fireDistanse;
    public GameObject target;

	void Start () 
	{

	}

	void Update () 
	{

	}
}
