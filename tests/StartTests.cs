using System.IO;
using System.Linq;
using HDDefine;
using UnityEngine;
using Xunit;

// The start (issue 2): the scene built as the example builds it, GameMain setting the game going.
public class StartTests
{
	public StartTests()
	{
		PlayerPrefs.Reset(Path.Combine(Path.GetTempPath(), "start-tests-prefs.json"));
	}

	[Fact]
	public void Start_AsTheExample_ReachesSignInAdsAndStore()
	{
		GameMain gm = Scene.Build();
		Assert.True(Engine.RunUntil(Scene.Started, 600));
		Assert.Empty(Engine.Exceptions);

		DataManager dm = Object.FindObjectOfType<DataManager>();
		Assert.Same(gm, GameMain.instance);
		Assert.Same(dm, gm.DataController);
		Assert.Same(gm, dm.GM);
		Assert.Same(dm, DataManager.instance);
		// tables loaded and a new game made
		Assert.True(dm.mWeaponData.GetGroupCount() > 0);
		Assert.Equal(Common.SpecialTicketMax, dm.mSpecialTicket.Value);
		Assert.True(HDSocial.SocialManager.instance.m_bLoginFlag);
		Assert.True(Social.localUser.authenticated);
		Assert.Contains(ANMusic.ANAMusic.States.Values, s => s.File.EndsWith("village.mp3") && s.IsPlaying);
		Assert.False(gm.MainTabNotiObject.activeSelf);
	}

	[Theory]
	[InlineData(ItemGambleType.Normal)]
	[InlineData(ItemGambleType.Best)]
	[InlineData(ItemGambleType.Define6)]
	public void MainTabNoti_FollowsTheGambleTickets(ItemGambleType type)
	{
		GameMain gm = Scene.Build();
		DataManager dm = gm.DataController;
		dm.addGambleTicket(type, 1);
		Assert.True(gm.MainTabNotiObject.activeSelf);
		dm.addGambleTicket(type, -1);
		Assert.False(gm.MainTabNotiObject.activeSelf);
	}

	[Fact]
	public void JoinWorldMap_ShowsTheWorldMapBehindTheLoadingWall()
	{
		GameMain gm = Scene.Build();
		gm.WorldMapObject.SetActive(false);
		gm.JoinWorldMap();
		Assert.True(gm.WorldMapObject.activeSelf);
		Assert.False(HDSceneManager.instance.LoadingWallObject.activeSelf);
	}

	[Fact]
	public void UniqueID_IsKeptAcrossLaunchesUntilThePrefsAreCleared()
	{
		string id = Util.instance.GetUniqueID();
		PlayerPrefs.Load();
		Assert.Equal(id, Util.instance.GetUniqueID());
		PlayerPrefs.DeleteKey("UniqueID");
		Assert.NotEqual(id, Util.instance.GetUniqueID());
	}

	[Theory]
	[InlineData(100, 100, 50, 25, 90, 45)]
	[InlineData(100, 60, 10, 10, 54, 54)]
	[InlineData(40, 200, 30, 60, 36, 72)]
	public void PerfectRectSetting_FitsTheSpriteInsideTheFrameKeepingItsShape(int fw, int fh, int sw, int sh, int w, int h)
	{
		UISprite frame = new GameObject("frame").AddComponent<UISprite>();
		UISprite sprite = new GameObject("sprite").AddComponent<UISprite>();
		frame.width = fw; frame.height = fh; sprite.width = sw; sprite.height = sh;
		Util.PerfectRectSetting(frame, sprite, 0.05f);
		Assert.Equal((w, h), (sprite.width, sprite.height));
	}

	[Theory]
	[InlineData("", "1 Kim")]
	[InlineData("AttendRewardGetText", "1 보상으로 Kim을(를) 받았습니다.")]
	public void HDLabelSetText_FillsTheKeysFormatOrJoinsTheValues(string key, string expected)
	{
		HDLabel label = new GameObject("label").AddComponent<HDLabel>();
		label.TextKey = key;
		label.SetText("1", "Kim");
		Assert.Equal(expected, label.text);
	}
}
