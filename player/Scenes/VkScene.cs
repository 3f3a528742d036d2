// The vk scene: ApiTest on one object; the page stand-in around the game answers the VK calls.
// Play prints the log ApiTest shows, UserInfo, and the player's visibility on window blur/focus.
using System;
using System.Linq;
using UnityEngine;

public static class VkScene
{
	public static void Build()
	{
		GameObject go = Kit.Obj("ApiTest");
		go.AddComponent<ApiTest>();
		go.SetActive(true);
	}

	/// <summary>The text of ApiTest's log area as last drawn.</summary>
	public static string Shown()
	{
		return GUIDrawList.Items.Where(i => i.kind == "TextArea").Select(i => i.text).LastOrDefault() ?? "";
	}

	/// <summary>Setting vk.viewer replaces the page's viewer_id (an unknown one gets VK's error).</summary>
	public static void Play()
	{
		VkPage.Page page = new VkPage.Page();
		page.Query["viewer_id"] = Settings.Get("vk.viewer", page.Query["viewer_id"]);
		page.Open();

		Kit.Say("start: initialize, then users.get for the viewer (the page answers at the next frame)");
		Host.Step(4);
		Console.Write(Shown());
		UserInfo u = UserInfo.Instance;
		Kit.Say("UserInfo: Id=" + u.Id + " AuthKey=" + u.HiddenAuthKey + " FirstName=" + u.FirstName + " LastName=" + u.LastName + " Nick=" + u.Nick + " Photo100=" + u.Photo100);

		Kit.Say("the window loses the focus");
		page.WindowBlur();
		Host.Step();
		Kit.Say("player visibility: " + page.Visibility);
		Kit.Say("the window gets the focus back");
		page.WindowFocus();
		Host.Step();
		Kit.Say("player visibility: " + page.Visibility);
		if (page.Alerts.Count > 0) Kit.Say("alerts: " + string.Join(" | ", page.Alerts));
	}
}
