/*
 * Sends each web request type through NetworkManager to a local game server host, then checks both
 * the body the server received and the game state the response changed. The constructor starts the
 * server, points WWW at it and builds the scene. Dispose resets the engine, restores the saved
 * address and timeout, and stops the server, so tests that stop the server or shorten the timeout
 * leave nothing behind. Send runs frames until the request reports it has finished, so the asserts
 * after it see the handled response, whether success, refusal or failure.
 */
using System;
using System.Collections.Generic;
using GameServer;
using HDDefine;
using HDNetwork;
using HDPopup;
using HDStruct;
using LitJson;
using UnityEngine;
using Xunit;

// 웹 요청: 씬을 예제처럼 띄우고, 게임 서버 스탠드인을 빈 루프백 포트에 올려 NetworkManager 로 보낸다.
public class NetworkTests : IDisposable
{
	readonly GameServerHost server = new GameServerHost();
	/// <summary>
	/// These are captured when the instance is constructed, before the constructor changes the
	/// address, so Dispose can put them back.
	/// </summary>
	readonly string oldAddress = WWW.ServerAddress;
	readonly int oldTimeout = WWW.RequestTimeoutSeconds;
	readonly DataManager dm;

	public NetworkTests()
	{
		PlayerPrefs.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "network-tests-prefs.json"));
		server.Start();
		WWW.ServerAddress = server.Address;
		Scene.Build();
		// Two frames let the scene's startup run before the DataManager singleton is read. The
		// fixed UniqueID gives requests a player id the server answers for.
		Engine.RunFrames(2);
		dm = DataManager.instance;
		dm.UniqueID = "player-1";
	}

	public void Dispose()
	{
		Engine.Reset();
		WWW.ServerAddress = oldAddress;
		WWW.RequestTimeoutSeconds = oldTimeout;
		server.Stop();
	}

	// NetworkManager 로 보내고 응답 처리까지 프레임을 돌린다
	static T Send<T>(T web) where T : NetworkBase
	{
		// The call fails the test if the request hasn't finished within 30 RunUntil steps or if
		// any engine exception was raised, so error paths must also end cleanly.
		NetworkManager.instance.Web_Request(web, false);
		Assert.True(Engine.RunUntil(() => web.m_bIsFinished, 30));
		Assert.Empty(Engine.Exceptions);
		return web;
	}

	JsonData Sent(string path) { return JsonMapper.ToObject(server.LastBodies[path]); }

	/// <summary>
	/// A path the server never received counts as zero.
	/// </summary>
	int Hits(string path) { return server.Hits.TryGetValue(path, out int n) ? n : 0; }

	// 표에 있는 무기 (2: 등급 1, 티어 1) 를 스킬 두 칸과 빈 칸 다섯으로
	UniversalObject Weapon(int uniqueIndex, int minAtt)
	{
		// The grade is stored one above the table's grade enum value, the same rule
		// Screens.AddWeapon follows.
		WeaponInfo info = dm.mWeaponData.GetWeaponInfo(2);
		UniversalObject uo = new UniversalObject { ItemInfoIndex = 2, UniversalIndex = uniqueIndex };
		uo.stat.sGrade.Value = (int)info.mGrade + 1;
		uo.stat.sTier.Value = info.mTier;
		uo.stat.sMinAtt.Value = minAtt;
		uo.stat.sMaxAtt.Value = minAtt + 10;
		uo.stat.sAttSpeed.Value = 1.25f;
		uo.stat.sCriticalPercent.Value = 0.15f;
		uo.stat.sCriticalDamage.Value = 150;
		uo.stat.sDurability.Value = 80;
		// Seven skill slots are built. The first two get skill indices 0 and 1 with ability 0.025
		// each, and the rest stay empty SkillItems; the gamble test expects those two abilities
		// back as 0.05 in total.
		for (int j = 0; j < 7; j++)
		{
			SkillItem s = new SkillItem();
			if (j < 2)
			{
				s.nSkillIndex = j;
				s.mSkillInfo = dm.mSkillData.GetData(info.mGrade, info.mTier, (SkillUseType)j, j);
				s.mAbility = 0.025f;
			}
			uo.vSkill.Add(s);
		}
		return uo;
	}

	[Fact]
	public void ActionCount_PostsTheCountersAndIntegrityFields()
	{
		dm.sActionCount.Value = 42;
		dm.sCash.Value = 7;
		Send(new Web_ActionCount(null));
		JsonData body = Sent("/prod/profiles/action");
		Assert.Equal(42, (int)body["action_count"]);
		Assert.Equal(7, (int)body["nowcash"]);
		// Besides the counters, the body must carry the integrity code and the logger.
		Assert.Equal(Model.HDAppCheck.GetCode(), (string)body["code"]);
		Assert.Equal(HDNative.NativeManager.Logger, (string)body["logger"]);
	}

	[Theory]
	[InlineData(true)]	// 서버가 늦게 답한다 (시간 초과)
	[InlineData(false)]	// 서버가 꺼져 있다
	public void ActionCount_TimeOutOrFailure_CallsBackFalse(bool slow)
	{
		// In the slow case a 1 s timeout meets a 2.5 s reply delay, which forces a timeout;
		// otherwise the server is stopped. Either way the request must finish and call back false.
		if (slow)
		{
			WWW.RequestTimeoutSeconds = 1;
			server.ResponseDelayMs = 2500;
		}
		else
			server.Stop();
		bool? result = null;
		Send(new Web_ActionCount(b => result = b));
		Assert.False(result);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AutoReward_ShowsTheButtonOnlyForAWaitingReward(bool waiting)
	{
		// The button starts in the opposite state, so the assert shows the response set it.
		dm.GM.TodayRewardButtonObject.SetActive(!waiting);
		if (waiting)
			server.AddAutoReward(Util.instance.GetUniqueID(), "DAY1", "Cash", 30);
		Send(new Web_AutoReward(null));
		Assert.Equal(waiting, dm.mTodayRewardFlag);
		Assert.Equal(waiting, dm.GM.TodayRewardButtonObject.activeSelf);
	}

	[Fact]
	public void GetAutoReward_RedeemsOneCouponPerRewardAndGrantsIt()
	{
		string uuid = Util.instance.GetUniqueID();
		server.AddAutoReward(uuid, "DAY1", "Cash", 30);
		server.AddAutoReward(uuid, "DAY2", "Gold", 500);
		server.AddAutoReward(uuid, "DAY3", "Define5Ticket", 2);
		int cash = dm.sCash.Value;
		long gold = dm.sGold.Value;
		int define5 = dm.sGambleDefines[4].Value;
		Send(new Web_AutoReward(null));

		Send(new Web_GetAutoReward(null));
		// Gold and the ticket arrive after further frames, so the test waits for both. Each of the
		// three rewards is redeemed with its own coupon request.
		Assert.True(Engine.RunUntil(() => dm.sGambleDefines[4].Value == define5 + 2 && dm.sGold.Value == gold + 500, 30));
		Assert.Equal(cash + 30, dm.sCash.Value);
		Assert.Equal(3, Hits("/prod/sign/coupon"));
		Assert.True(server.IsCouponUsed(uuid, "DAY2"));
		Assert.False(dm.mTodayRewardFlag);
		Assert.False(dm.GM.TodayRewardButtonObject.activeSelf);

		// 받은 보상은 서버에서 빠지므로 다시 물어도 쿠폰은 가지 않는다
		Send(new Web_GetAutoReward(null));
		// These frames give any stray coupon request time to reach the server before the hit count
		// is read again.
		Engine.RunFrames(3);
		Assert.Equal(3, Hits("/prod/sign/coupon"));
	}

	[Fact]
	public void Coupon_UsedCodeGrantsNothing()
	{
		server.AddAutoReward(Util.instance.GetUniqueID(), "ONCE", "Cash", 10);
		int cash = dm.sCash.Value;
		List<bool> results = new List<bool>();
		// The same code is sent twice. The first redemption succeeds and grants 10 cash; the
		// second is refused and grants nothing.
		foreach (string code in new[] { "ONCE", "ONCE" })
			Send(new Web_Coupon(b => results.Add(b)) { couponText = code });
		Assert.Equal(new[] { true, false }, results);
		Assert.Equal(cash + 10, dm.sCash.Value);
	}

	[Fact]
	public void GetAutoReward_NetworkError_ShowsThePopup()
	{
		server.Stop();
		Send(new Web_GetAutoReward(null));
		TextPopup popup = PopupManager.instance.GetPopup<TextPopup>(PopupType.TextPopup);
		Assert.NotNull(popup);
		Assert.Equal(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), popup.TextLabel.text);
	}

	[Theory]
	[InlineData(1)]	// Web_GambleRegists
	[InlineData(3)]	// Web_Gamble10Regist
	public void Gamble_DrawnWeaponsComeBackIntoTheInventory(int count)
	{
		// Drawn items take unique indices counting up from firstIndex, so item i is read at
		// firstIndex + i and the counter ends count higher. With count 3 and firstIndex 10, the
		// items sit at 10, 11 and 12 and the counter ends at 13.
		int firstIndex = dm.mUniqueItemIndex;
		int items = dm.vInventoryList.Count;
		bool? result = null;
		NetworkBase web;
		if (count == 1)
			web = new Web_GambleRegists(Weapon(900, 30), ItemGambleType.Best, b => result = b);
		else
		{
			Web_Gamble10Regist web10 = new Web_Gamble10Regist(Common.GambleBestKeyword, b => result = b);
			for (int i = 0; i < count; i++)
				web10.addObject(Weapon(900 + i, 30 + i));
			web = web10;
		}
		Send(web);

		Assert.True(result);
		// The server must have received each weapon's UniversalIndex, in order, as idx.
		JsonData sent = Sent("/prod/gotcha/")["gotcha"];
		Assert.Equal(count, dm.vInventoryList.Count - items);
		for (int i = 0; i < count; i++)
		{
			Assert.Equal(900 + i, (int)sent[i]["idx"]);
			UniversalObject uo = dm.GetInventoryItem(firstIndex + i);
			Assert.Equal(2, uo.ItemInfoIndex);
			Assert.Equal(30 + i, uo.stat.sMinAtt.Value);
			// Max attack comes back as min attack plus 10, and the maximum durability equals the
			// durability of 80 that was sent.
			Assert.Equal(40 + i, uo.stat.sMaxAtt.Value);
			Assert.Equal(1.25f, uo.stat.sAttSpeed.Value, 3);
			Assert.Equal(0.15f, uo.stat.sCriticalPercent.Value, 3);
			Assert.Equal(80, uo.stat.sDurabilityMax.Value);
			Assert.Equal(1, uo.vSkill[1].nSkillIndex);
			Assert.Equal(1, uo.vSkill[1].mLevel);
			Assert.Equal(0.025f, uo.vSkill[1].mAbility, 4);
			// Slot 2 was sent empty, so it comes back at level 0.
			Assert.Equal(0, uo.vSkill[2].mLevel);
			Assert.Equal(0.05f, uo.vAbility[0] + uo.vAbility[1], 4);
		}
		Assert.Equal(firstIndex + count, dm.mUniqueItemIndex);
	}

	[Theory]
	[InlineData(true, false)]	// 서버가 거절 (uuid 없음)
	[InlineData(false, false)]	// 서버 꺼짐
	[InlineData(true, true)]	// 10연
	[InlineData(false, true)]
	public void Gamble_RefusedOrUnreachable_AddsNothing(bool refused, bool ten)
	{
		// An empty UniqueID makes the server refuse the draw; the other case stops the server.
		if (refused)
			dm.UniqueID = "";
		else
			server.Stop();
		int items = dm.vInventoryList.Count;
		bool? result = null;
		// In the ten case this single draw is replaced by a 10-draw request holding one weapon.
		NetworkBase web = new Web_GambleRegists(Weapon(900, 30), ItemGambleType.Best, b => result = b);
		if (ten)
		{
			Web_Gamble10Regist web10 = new Web_Gamble10Regist(Common.GambleBestKeyword, b => result = b);
			web10.addObject(Weapon(900, 30));
			web = web10;
		}
		Send(web);
		// Comparing with false also fails on null, so the callback must have run.
		Assert.Equal(false, result);
		Assert.Equal(items, dm.vInventoryList.Count);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]	// 뽑지 않은 무기는 확정되지 않는다
	public void GambleConfirm_ConfirmsOnlyADrawnWeapon(bool drawn)
	{
		UniversalObject uo = Weapon(900, 30);
		if (drawn)
			Send(new Web_GambleRegists(uo, ItemGambleType.Best, b => { }));
		bool? result = null;
		// Confirm is sent with idx 900 in both cases. The server confirms only a weapon it drew,
		// so the result matches drawn.
		Send(new Web_GambleConfirm(uo, 900, ItemGambleType.Best, b => result = b));
		Assert.Equal(900, (int)Sent("/prod/gotcha/confirm/")["gotcha"]["idx"]);
		Assert.Equal(drawn, result);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Log_SendsTheUuidOnlyWhenThePlayerHasOne(bool hasId)
	{
		if (hasId == false)
			dm.UniqueID = "";
		Send(new Web_Log(null));
		// The server's last stored log line is read. CloudID is always present, uuid appears only
		// for a non-empty id, and ClearWave is 0 in the fresh scene.
		JsonData log = JsonMapper.ToObject(server.Logs[server.Logs.Count - 1]);
		Assert.Equal(hasId, log.Keys.Contains("uuid"));
		Assert.Equal(0, (int)log["ClearWave"]);
		Assert.True(log.Keys.Contains("CloudID"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]	// 서버가 worldranking 없이 거절
	public void RegistBossRanking_CallsBackTrueOnlyWithAWorldRanking(bool hasId)
	{
		if (hasId == false)
			dm.UniqueID = "";
		bool? called = null;
		Send(new Web_RegistBossRanking(b => called = b) { nScore = 1234, mNickName = "Nick" });
		Assert.Equal(hasId, called);
		// The body is sent with score and nickname whether or not the server grants a world
		// ranking.
		JsonData body = Sent("/prod/rankingnormal");
		Assert.Equal(1234, (int)body["score"]);
		Assert.Equal("Nick", (string)body["nickname"]);
	}

	[Fact]
	public void RegistInfo_Sends913ValuesClearsTheRefreshAndServesThemBack()
	{
		dm.mRankingInfoRefresh = true;
		Send(new Web_RegistInfo(null));
		JsonData info = Sent("/prod/ranking/dinfo")["info"];
		// The upload must hold 913 values with RankNetworkVersion first, and a successful upload
		// clears the refresh flag.
		Assert.Equal(913, info.Count);
		Assert.Equal(Common.RankNetworkVersion, (int)info[0]);
		Assert.False(dm.mRankingInfoRefresh);

		string got = null;
		// The code starts as NetworkPoor, so Success shows the callback ran with the server's
		// answer. The read asks as another uuid for player-1's stored info, which must match the
		// upload exactly.
		HDNetworkCode code = HDNetworkCode.NetworkPoor;
		NetworkManager.instance.DirectWeb_Request(Common.rURL + "/dinfo?&uuid=other&target=player-1", (c, text) => { code = c; got = text; });
		Assert.True(Engine.RunUntil(() => got != null, 30));
		Assert.Equal(HDNetworkCode.Success, code);
		Assert.Equal(info.ToJson(), JsonMapper.ToObject(got)["info"].ToJson());
	}

	[Fact]
	public void RegistInfo_Failure_KeepsTheRefresh()
	{
		server.Stop();
		dm.mRankingInfoRefresh = true;
		Send(new Web_RegistInfo(null));
		// When the upload fails, the refresh flag stays set.
		Assert.True(dm.mRankingInfoRefresh);
	}

	[Theory]
	[InlineData(true, false, true)]
	[InlineData(false, false, false)]
	[InlineData(true, true, false)]	// 어뷰징 유저는 보내지 않는다
	public void NewRecord_SendsTheRankingEntryOnlyWithNetworkFlag(bool networkFlag, bool abusing, bool sent)
	{
		dm.IsAbusingUser = abusing;
		dm.newRecord(DungeonType.NormalDungeon2, 77, networkFlag);
		// newRecord sends only when networkFlag is true and the player isn't marked abusing. Three
		// frames give the request time to arrive, and the body carries the dungeon, the floor and
		// 55 info values.
		Engine.RunFrames(3);
		Assert.Empty(Engine.Exceptions);
		Assert.Equal(sent ? 1 : 0, Hits("/prod/ranking/regist"));
		if (sent == false)
			return;
		JsonData body = Sent("/prod/ranking/regist");
		Assert.Equal((int)DungeonType.NormalDungeon2, (int)body["dungeon"]);
		Assert.Equal(77, (int)body["floor"]);
		Assert.Equal(55, body["info"].Count);
	}
}
