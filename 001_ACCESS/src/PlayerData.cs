/*
 * Keeps the player's money list from the server. Awake publishes this component as the static
 * data, Start subscribes to login and resource-read commands and asks for resources, and each
 * login asks again. OnDestroy unsubscribes both handlers.
 */
using UnityEngine;
using GServer;

public class PlayerData : MonoBehaviour, iPData {
	public static iPData data;
	MoneyList moneys;

	public void Awake() {
		data = this;
	}

	public void Start () {
		ComLogin.AddEvent (OnLogin);
		ComReadResources.AddEvent (OnReadResource);
		RequestData ();
	}

    public void OnDestroy() {
		ComLogin.RemoveEvent(OnLogin);
		ComReadResources.RemoveEvent(OnReadResource);
    }

	void OnLogin(ComLogin com) {
		RequestData();
	}

	void RequestData() {
		UnityTCPClient.mainClient.SendCommand (default(ComReadResources));
	}

	void OnReadResource(ComReadResources com) {
		// Each reply replaces the whole list.
		moneys = com.money;
	}

	/// <summary>
	/// Returns -1 before any data has arrived and 0 when the currency is missing.
	/// </summary>
	public float GetMoney(TypeMoney type) {
		if (moneys == null) {
			return -1;
		}
		MoneyElem money = moneys.data.Find ((c) => c.typeMoney == type);
		if (money == null) {
			return 0;
		} else {
			return money.value;
		}
	}
}
