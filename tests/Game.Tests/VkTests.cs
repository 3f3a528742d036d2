using System;
using System.IO;
using System.Text.Json.Nodes;
using MinimalApi;
using UnityEngine;
using Xunit;

/// <summary>The vk scene: ApiTest through the VK wrapper, answered by the page stand-in (G15).</summary>
public class VkTests
{
	/// <summary>The vk scene in a fresh page.</summary>
	static VkPage.Page Start(string viewer = "1001")
	{
		World.Start("vk");
		var page = new VkPage.Page();
		page.Query["viewer_id"] = viewer;
		page.Open();
		return page;
	}

	[Fact]
	public void InitializeAndUsersGetFillUserInfoAndBlurFocusHideAndShowThePlayer()
	{
		VkPage.Page page = Start();
		JsonNode user = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "page.json")))["users"][0];
		Host.Step(3);
		UserInfo u = UserInfo.Instance;
		Assert.Equal(("1001", page.Query["auth_key"]), (u.Id, u.AuthKey));
		Assert.Equal(((string)user["first_name"], (string)user["last_name"], (string)user["nickname"], (string)user["photo_100"]),
			(u.FirstName, u.LastName, u.Nick, u.Photo100));
		Assert.Contains("  Photo 100x100px: " + u.Photo100 + "\n", VkScene.Shown());

		page.WindowBlur();
		Host.Step();
		Assert.Equal("hidden", page.Visibility);
		page.WindowFocus();
		Host.Step();
		Assert.Equal("visible", page.Visibility);
	}

	/// <summary>An unknown viewer gets VK's error form; an answer that does not parse becomes error "-1" and an alert.</summary>
	[Theory]
	[InlineData("777", null, "113")]
	[InlineData("1001", "{\"response\":7}", "-1")]
	public void UsersGetErrorsReachApiTest(string viewer, string answer, string code)
	{
		VkPage.Page page = Start(viewer);
		if (answer != null)
			Host.ExternalEvalHandler = js =>
			{
				if (js.Contains("users.get")) Host.SendMessage(Api.Instance.GameObject.name, "GetUsersInfoHandler", answer);
				else page.Eval(js);
			};
		Host.Step(3);
		Assert.Contains("Error\n", VkScene.Shown());
		Assert.Contains("  Code: " + code + "\n", VkScene.Shown());
		Assert.Equal(answer == null ? 0 : 1, page.Alerts.FindAll(a => a.StartsWith("Error #-1: ")).Count);
	}
}
