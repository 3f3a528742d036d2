using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Client of the web API. Requests wait in a queue and go one at a time to ServerConfig.ApiUrl;
/// the HTTP runs on a background task, and Update raises the events of each answer on the main
/// thread.
/// </summary>
public class Web : MonoBehaviour
{
	private static Web instance;
	private static readonly HttpClient client = new HttpClient();

	private readonly LinkedList<WebRequest> queue = new LinkedList<WebRequest>();
	private Dictionary<ResponseEvent, Callback> handlers;
	private Task<string> answer;

	public event Action<ConnectResponse> OnConnectResponse;
	public event Action<ResourcesResponse> OnResourcesResponse;
	public event Action<ListOfBuildingsResponse> OnListOfBuildingsResponse;
	public event Action<ListOfTowersResponse> OnListOfTowersResponse;

	/// <summary>
	/// Made on first use on a hidden object of its own, the way Api makes its receiver.
	/// </summary>
	public static Web Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Web");
				go.hideFlags = HideFlags.HideAndDontSave;
				instance = go.AddComponent<Web>();
			}
			return instance;
		}
	}

	void Awake()
	{
		// Each handler gets the answer's JSON text and reads its own response from it.
		handlers = new Dictionary<ResponseEvent, Callback>
		{
			{ ResponseEvent.Connect, x => { if (OnConnectResponse != null) OnConnectResponse(JsonReader.Deserialize<ConnectResponse>((string)x)); } },
			{ ResponseEvent.Resources, x => { if (OnResourcesResponse != null) OnResourcesResponse(JsonReader.Deserialize<ResourcesResponse>((string)x)); } },
			{ ResponseEvent.ListOfBuildings, x => { if (OnListOfBuildingsResponse != null) OnListOfBuildingsResponse(JsonReader.Deserialize<ListOfBuildingsResponse>((string)x)); } },
			{ ResponseEvent.ListOfTowers, x => { if (OnListOfTowersResponse != null) OnListOfTowersResponse(JsonReader.Deserialize<ListOfTowersResponse>((string)x)); } }
		};
	}

	public void SendRequest(WebRequest request, RequestOrder order)
	{
		if (order == RequestOrder.PushFront)
			queue.AddFirst(request);
		else
			queue.AddLast(request);
	}

	void Update()
	{
		if (answer == null)
		{
			if (queue.Count == 0)
				return;
			WebRequest request = queue.First.Value;
			queue.RemoveFirst();
			answer = Post(ServerConfig.Instance.ApiUrl + "/" + request.Path, request.Body);
		}
		else if (answer.IsCompleted)
		{
			Task<string> done = answer;
			answer = null;
			if (done.Status != TaskStatus.RanToCompletion)
			{
				Debug.LogError("Web: no answer: " + (done.Exception != null ? done.Exception.GetBaseException().Message : "timed out"));
				return;
			}
			foreach (ResponseEvent e in JsonReader.Deserialize<WebResponse>(done.Result).Events)
				handlers[e](done.Result);
		}
	}

	private static async Task<string> Post(string url, string body)
	{
		using (HttpResponseMessage response = await client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")))
		{
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}
	}
}
