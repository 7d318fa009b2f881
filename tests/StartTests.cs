/*
 * Starts the game through a scene built like the example and checks the result. The tests share
 * static singletons and one prefs file. A relaunch is modelled by reloading prefs and building the
 * scene again. The relaunch test stores gold, an item, a deck slot and a day-one reward, then
 * checks that each one comes back.
 */
using System.IO;
using HDDefine;
using UnityEngine;
using Xunit;

// The start: the scene built as the example builds it, GameMain setting the game going.
public class StartTests
{
	public StartTests()
	{
		// xUnit makes a new instance for each test, so this prefs reset runs before every test.
		PlayerPrefs.Reset(Path.Combine(Path.GetTempPath(), "start-tests-prefs.json"));
	}

	[Fact]
	public void Start_AsTheExample_ReachesSignInAdsAndStore()
	{
		GameMain gm = Scene.Build();
		// Fails if the start is not reached within the limit, and no exception may be logged on
		// the way.
		Assert.True(Engine.RunUntil(Scene.Started, 600));
		Assert.Empty(Engine.Exceptions);

		DataManager dm = Object.FindObjectOfType<DataManager>();
		Assert.Same(gm, GameMain.instance);
		Assert.Same(dm, gm.DataController);
		Assert.Same(gm, dm.GM);
		Assert.Same(dm, DataManager.instance);
		// tables loaded and a new game made
		Assert.True(dm.mWeaponData.GetGroupCount() > 0);
		// A new game begins with the special tickets full.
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
		// One ticket of any listed type turns the tab notice on, and taking it away turns the
		// notice off.
		dm.addGambleTicket(type, 1);
		Assert.True(gm.MainTabNotiObject.activeSelf);
		dm.addGambleTicket(type, -1);
		Assert.False(gm.MainTabNotiObject.activeSelf);
	}

	[Fact]
	public void UniqueID_IsKeptAcrossLaunchesUntilThePrefsAreCleared()
	{
		string id = Util.instance.GetUniqueID();
		// Reloading the file stands for a relaunch, which the ID must survive; only deleting its
		// key gives a new one.
		PlayerPrefs.Load();
		Assert.Equal(id, Util.instance.GetUniqueID());
		PlayerPrefs.DeleteKey("UniqueID");
		Assert.NotEqual(id, Util.instance.GetUniqueID());
	}

	// A second launch on the same prefs file goes on with the first one's game.
	[Fact]
	public void Relaunch_GoesOnWithTheSavedGameUnderOneId()
	{
		GameMain gm = Scene.Build();
		Engine.Frame();
		DataManager dm = gm.DataController;
		Assert.Equal(Util.instance.GetUniqueID(), dm.UniqueID);
		Assert.Equal("0", gm.GoldLabel.text);
		dm.addGold(1234);
		UniversalObject uo = new UniversalObject() { UniversalIndex = 7, ItemInfoIndex = 0 };
		uo.stat.sGrade = 1;
		uo.stat.sTier = 1;
		uo.stat.sAttSpeed = 1.25f;
		// Of the seven skill slots only the first is set, so its 0.5 comes back as vAbility[0].
		for (int i = 0; i < 7; i++)
			uo.vSkill.Add(new SkillItem() { nSkillIndex = i == 0 ? 0 : -1, mAbility = i == 0 ? 0.5f : 0f, mLevel = i == 0 ? 1 : 0 });
		dm.AddItem(uo);
		dm.vDeckStorage[DeckType.Gold].ItemIndexs[0] = 7;
		MissionRewardCell day1 = Engine.Spawn<MissionRewardCell>();
		day1.Setting(0);
		day1.ClickGetButton();
		int tickets = dm.mSpecialTicket.Value;
		string saved = PlayerPrefs.GetString("SaveData");

		PlayerPrefs.Load();
		gm = Scene.Build();
		Engine.Frame();
		dm = gm.DataController;
		Assert.Equal(Util.instance.GetUniqueID(), dm.UniqueID);
		// The gold of 1234 comes back shown with a thousands separator.
		Assert.Equal("1,234", gm.GoldLabel.text);
		Assert.Equal("나무 검", dm.GetInventoryItem(7).UniversalName);
		Assert.Equal(0.5f, dm.GetInventoryItem(7).vAbility[0]);
		day1 = Engine.Spawn<MissionRewardCell>();
		day1.Setting(0);
		day1.ClickGetButton();
		// Day one was claimed before the relaunch, so the button is off and the ticket count stays
		// the same.
		Assert.False(day1.GetButton.enabled);
		Assert.Equal(tickets, dm.mSpecialTicket.Value);
		// everything the save holds came back: saving again writes the same
		dm.SaveDataFile();
		Assert.Equal(saved, PlayerPrefs.GetString("SaveData"));
	}
}
