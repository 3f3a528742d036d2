/*
 * Logs the VKontakte startup sequence into an on-screen text area. Start initializes the API;
 * InitializeHandler stores the viewer id and auth key in the UserInfo singleton and requests that
 * viewer's profile; GetUsersInfoHandler stores and logs the first profile, or logs the error. Each
 * handler detaches itself first, so it runs once.
 */
using System;
using UnityEngine;
using MinimalApi;


public class ApiTest : MonoBehaviour
{
	#region Members

	private Vector2 scroll = Vector2.zero;
	private string log = string.Empty;

	#endregion

	public void Log(string text, bool endln = true)
	{
		// Each entry carries a date prefix; with endln false the next entry continues on the same
		// line.
		log += DateTime.Now.ToShortDateString() + " : " + text + (endln ? "\n" : string.Empty);
	}

	void Start()
	{
		Log("Entry.Start()");

		Api.CreateInstance(ApiType.VKontakte);

		// Subscribe on OnInitialize
		Api.Instance.Reciever.OnInitialize += InitializeHandler;
		// Subscribing before Initialize keeps a response raised during the call from being missed.
		Api.Instance.Initialize();
	}

	private void InitializeHandler(ApiInfoResponse response)
	{
		// Unsubscribe
		Api.Instance.Reciever.OnInitialize -= InitializeHandler;

		Log("[InitializeHandler] viewer_id: " + response.ViewerId);

		UserInfo.Instance.Id = response.ViewerId;
		UserInfo.Instance.AuthKey = response.AuthKey;

		Api.Instance.Reciever.OnGetUsersInfo += GetUsersInfoHandler;
		Api.Instance.GetUsersInfo(response.ViewerId);
	}

	private void GetUsersInfoHandler(UsersInfoResponse response)
	{
		// Unsubscribe
		Api.Instance.Reciever.OnGetUsersInfo -= GetUsersInfoHandler;

		Log("[GetUsersInfoHandler]");

		if (response.Error == null)
		{
			if (response.Info != null && response.Info.Count > 0)
			{
				UsersInfoResponse.InfoData info = response.Info[0];
				UserInfo.Instance.FirstName = info.FirstName;
				UserInfo.Instance.LastName = info.LastName;
				UserInfo.Instance.Nick = info.Nick;
				UserInfo.Instance.Photo100 = info.Photo100;
			}
			else
				Debug.LogError("Something is wrong!!!");

			// Runs even when the list was empty, logging whatever UserInfo already held.
			Log("  FirstName: " + UserInfo.Instance.FirstName);
			Log("  LastName: " + UserInfo.Instance.LastName);
			Log("  Nick: " + UserInfo.Instance.Nick);
			Log("  Photo 100x100px: " + UserInfo.Instance.Photo100);
		}
		else
		{
			Log("Error");
			Log("  Code: " + response.Error.Code);
			Log("  Message: " + response.Error.Message);
		}
	}

	void OnGUI()
	{
		scroll = GUILayout.BeginScrollView(scroll, true, true, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
		GUILayout.TextArea(log, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		GUILayout.EndScrollView();
	}
}
