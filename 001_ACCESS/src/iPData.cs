/*
 * Contract returning the money amount for a given TypeMoney as a float.
 */
using UnityEngine;

public interface iPData
{
	float GetMoney(TypeMoney type);
}
