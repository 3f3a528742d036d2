/*
 * Component type for the crystals that CrystalEventer hands out; its methods do nothing.
 */
using UnityEngine;

public class CrystalPrefab : MonoBehaviour {
	void Start() {
	}

	void SetAsAlone() {
	}

	void SetAsOwned() {
	}
}
