/*
 * Declares gun types as arrays of per-level prefabs, each with build, select and unselect message
 * names; Start and Update are empty.
 */
using UnityEngine;
using ACCESS.Message;

public class TowerField : MonoBehaviour 
{
    public struct GunPrefab
    {
        private GameObject prefab;
        private MessageName buildGunMessage;
        private MessageName selectGunMessage;
        private MessageName unselectGunMessage;
    }

    public struct GunType
    {
        private GunPrefab[] levels;
    }
    public GunType[] gunTypes;

	void Start () 
	{
	
	}

	void Update () 
	{

	}
}
