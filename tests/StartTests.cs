using System.IO;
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
	public void UniqueID_IsKeptAcrossLaunchesUntilThePrefsAreCleared()
	{
		string id = Util.instance.GetUniqueID();
		PlayerPrefs.Load();
		Assert.Equal(id, Util.instance.GetUniqueID());
		PlayerPrefs.DeleteKey("UniqueID");
		Assert.NotEqual(id, Util.instance.GetUniqueID());
	}
}
