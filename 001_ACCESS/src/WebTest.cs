/*
 * Exercises the Web request queue: Start subscribes four response handlers and queues a connect
 * request, whose handler then queues the building and tower list requests. The list handlers log
 * entry counts, the tower one also the first entry's locale and upgrade count; the resources
 * handler logs which values are present.
 */
using UnityEngine;


public class WebTest : MonoBehaviour
{
	void Start()
	{
		Web.Instance.OnConnectResponse += ConnectHandler;
		Web.Instance.OnResourcesResponse += ResourcesHandler;
		Web.Instance.OnListOfBuildingsResponse += ListOfBuildingsHandler;
		Web.Instance.OnListOfTowersResponse += ListOfTowersHandler;
		Web.Instance.SendRequest(new ConnectRequest(), RequestOrder.PushBack);
	}

	private void ConnectHandler(ConnectResponse response)
	{
		Debug.Log("Connect - " + response.Success);

		// The list requests are queued only once the connect response arrives, so they follow the
		// connection.
		Web.Instance.SendRequest(new ListOfBuildingsRequest(), RequestOrder.PushBack);
		Web.Instance.SendRequest(new ListOfTowersRequest(), RequestOrder.PushBack);
	}

	private void ListOfBuildingsHandler(ListOfBuildingsResponse response)
	{
		Debug.Log("ListOfBuildingsHandler: " + response.List.Count);

		ListOfBuildingsResponse.ListData list = response.List[0];
	}

	private void ListOfTowersHandler(ListOfTowersResponse response)
	{
		Debug.Log("ListOfTowersHandler: " + response.List.Count);

		ListOfTowersResponse.ListData list = response.List[0];

		Debug.Log("  Locale: " + list.Locale);
		Debug.Log("  Upgrades: " + list.Up.Count);
	}

	private void ResourcesHandler(ResourcesResponse response)
	{
		Debug.Log("Resources: ");
		Debug.Log("  Arg: " + response.Arg.HasValue);
		Debug.Log("  Tau: " + response.Tau.HasValue);
		Debug.Log("  Exp: " + response.Exp.HasValue);
	}
}
