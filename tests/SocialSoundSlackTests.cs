using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using ANMusic;
using GameServer;
using GooglePlayGames;
using HDModel;
using HDSocial;
using HDSound;
using Model;
using UnityEngine;
using Xunit;

/// <summary>Sign-in and leaderboards, sound and the chat-webhook reports, with the scene started.</summary>
public class SocialSoundSlackTests
{
	/// <summary>
	/// These properties read the singleton on every access instead of caching it, so they follow
	/// the instance the latest Scene.Build created.
	/// </summary>
	static SocialManager SM { get { return SocialManager.instance; } }
	static PlayGamesPlatform Play { get { return PlayGamesPlatform.Instance; } }
	static DataManager DM { get { return DataManager.instance; } }

	public SocialSoundSlackTests()
	{
		// Only the prefs are reset here; each test builds its own scene so that a setUp can act
		// before the scene's first frame.
		PlayerPrefs.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "social-tests-prefs.json"));
	}

	// Starts the scene (GameMain.Start initialises sound and logs in) and waits for the sign-in answer.
	// The sound preferences start unset (a first launch) unless setUp stores them.
	static void StartScene(Action setUp = null)
	{
		Scene.Build();
		PlayerPrefs.DeleteKey("BGM");
		PlayerPrefs.DeleteKey("Sound");
		// setUp runs after the keys are cleared and before the first frame, so its prefs or
		// sign-in settings are what Start reads.
		if (setUp != null)
			setUp();
		// The first frame runs Start, which loads sounds and logs in; the sign-in answer comes on
		// a later frame.
		Engine.RunFrames(1);
		Assert.True(Engine.RunUntil(() => SM.m_bConnectCompleteFlag, 10));
	}

	[Fact]
	public void Login_SetsTheFlagsOnceTheCallbackHasRun()
	{
		Scene.Build();
		Engine.RunFrames(1);
		// During the frame that starts the login, both flags are false and there is no profile
		// name.
		Assert.False(SM.m_bLoginFlag);
		Assert.False(SM.m_bConnectCompleteFlag);
		Assert.Null(SM.GetProfileName());

		Assert.True(Engine.RunUntil(() => SM.m_bConnectCompleteFlag, 10));
		Assert.True(SM.m_bLoginFlag);
		Assert.Same(Play, Social.Active);
		Assert.False(PlayGamesPlatform.Configuration.RequestsServerAuthCode);
		Assert.Equal(PlayGamesPlatform.PlayerName, SM.GetProfileName());
		Assert.NotNull(SM.GetProfileImage());

		// Initialize clears the login state; a new Login signs in afresh
		SM.Initialize();
		Assert.False(SM.m_bLoginFlag);
		SM.Login();
		Assert.True(Engine.RunUntil(() => SM.m_bLoginFlag, 10));
		// The count is 2: one sign-in from Start and one from the explicit Login.
		Assert.Equal(2, Play.SignInCount);

		// a second attempt reads as neither done nor signed in until its answer
		SM.Login();
		Assert.False(SM.m_bConnectCompleteFlag);
		Assert.False(SM.m_bLoginFlag);
		Assert.True(Engine.RunUntil(() => SM.m_bConnectCompleteFlag && SM.m_bLoginFlag, 10));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]   // sign-in failed: profile empty, nothing reported or shown
	public void AchievementsAndLeaderboards_OnlyWhenSignedIn(bool signedIn)
	{
		// Setting FailSignIn before the first frame makes the login at start fail.
		StartScene(() => PlayGamesPlatform.FailSignIn = !signedIn);
		Assert.Equal(signedIn, SM.m_bLoginFlag);
		Assert.Equal(signedIn, SM.GetProfileName() != null);
		Assert.Equal(signedIn, SM.GetProfileImage() != null);

		SM.SetAchievement("ach_first_clear");
		SM.ShowAchievement();
		SM.ShowLeaderboard();
		SM.SetLeaderBoardScore("lb_floor", 120);

		// Without sign-in, every report and UI call is dropped and no counter moves.
		Assert.Equal(signedIn ? 1 : 0, Play.Achievements.Count);
		Assert.Equal(signedIn ? 1 : 0, Play.AchievementsUICount);
		Assert.Equal(signedIn ? 1 : 0, Play.LeaderboardUICount);
		Assert.Equal(signedIn ? 1 : 0, Play.Leaderboards.Count);
		if (signedIn)
		{
			// An achievement is reported as 100.0 progress, meaning fully unlocked.
			Assert.Equal(100.0, Play.Achievements["ach_first_clear"]);
			Assert.Equal(120, Play.Leaderboards["lb_floor"]);
		}
	}

	[Fact]
	public void SetLeaderBoardScore_DroppedWhileSendFailedFlag()
	{
		StartScene();
		// While this flag is set, scores are dropped without error; clearing it lets the same call
		// through.
		SM.mLeaderBoardSendFailedFlag = true;
		SM.SetLeaderBoardScore("lb_floor", 300);
		Assert.Empty(Play.Leaderboards);

		SM.mLeaderBoardSendFailedFlag = false;
		SM.SetLeaderBoardScore("lb_floor", 300);
		Assert.Equal(300, Play.Leaderboards["lb_floor"]);
	}

	[Fact]
	public void Logout_SignsOutAndStopsReports()
	{
		StartScene();
		Assert.True(SM.m_bLoginFlag);
		SM.Logout();
		// Logout signs the platform's local user out as well as clearing SocialManager's flag and
		// profile name.
		Assert.False(Social.localUser.authenticated);
		Assert.False(SM.m_bLoginFlag);
		Assert.Null(SM.GetProfileName());
		SM.SetAchievement("ach_first_clear");
		Assert.Empty(Play.Achievements);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CloudSave_SavesTheDataOfTheSignedInPlayer(bool signedIn)
	{
		StartScene(() => PlayGamesPlatform.FailSignIn = !signedIn);
		byte[] data = Encoding.UTF8.GetBytes("{\"MagicPowderPoint\":3}");
		// The save goes out asynchronously, so a few frames are run before checking.
		CloudSaveManager.SaveRequest(data);
		Engine.RunFrames(3);

		// Without sign-in the access id is an empty string and no "SaveData" file is written.
		Assert.Equal(signedIn ? PlayGamesPlatform.PlayerId : "", CloudSaveManager.GetAccessId());
		Assert.Equal(signedIn, Play.SavedGame.Files.ContainsKey("SaveData"));
		if (signedIn)
			Assert.Equal(data, Play.SavedGame.Files["SaveData"]);
	}

	static MusicState Music(string file, int copy = 0)
	{
		// Music returns a sound's copy by position among the loaded states; a file loaded several
		// times has several states.
		return ANAMusic.States.Values.Where(s => s.File == file).ElementAt(copy);
	}

	static int Index(MusicState state)
	{
		// Index finds the key ANAMusic uses for a state, which seekTo needs.
		return ANAMusic.States.First(p => p.Value == state).Key;
	}

	[Theory]
	[InlineData(-1, -1, true, true)]   // first launch: both written as on
	[InlineData(0, 1, false, true)]
	public void SoundInitialize_LoadsEverySoundOnceAndReadsOrWritesPreferences(int bgm, int sound, bool bgmOn, bool soundOn)
	{
		StartScene(() =>
		{
			// A value of -1 leaves that pref unset, so the first row is a first launch.
			if (bgm >= 0) PlayerPrefs.SetInt("BGM", bgm);
			if (sound >= 0) PlayerPrefs.SetInt("Sound", sound);
		});
		Assert.Equal(63, ANAMusic.States.Count);
		// item_get.ogg is loaded five times, giving five copies to play from.
		Assert.Equal(5, ANAMusic.States.Values.Count(s => s.File == "item_get.ogg"));
		Assert.True(Music("village.mp3").Looping);
		Assert.False(Music("door.mp3").Looping);
		Assert.Equal(bgmOn, DM.mBGMFlag);
		Assert.Equal(soundOn, DM.mSoundFlag);
		Assert.Equal(bgmOn ? 1 : 0, PlayerPrefs.GetInt("BGM", -1));
		Assert.Equal(soundOn ? 1 : 0, PlayerPrefs.GetInt("Sound", -1));
		// GameMain starts the village tune unless music is off
		Assert.Equal(bgmOn, Music("village.mp3").IsPlaying);

		// Calling Initialize again does not load the sounds a second time, so the count stays at
		// 63.
		SoundManager.instance.Initialize();
		Assert.Equal(63, ANAMusic.States.Count);
	}

	[Fact]
	public void SoundPlay_RotatesThroughCopiesAndIsSilentWithSoundOff()
	{
		StartScene();
		SoundManager.instance.SoundPlay(eSound.Hit1, 0.7f);
		// The first play uses copy 1, not copy 0, and takes the volume passed in.
		Assert.Equal(new[] { 0, 1 }, new[] { Music("hit1.mp3", 0).PlayCount, Music("hit1.mp3", 1).PlayCount });
		Assert.Equal(0.7f, Music("hit1.mp3", 1).Volume);
		SoundManager.instance.SoundPlay(eSound.Hit1);
		SoundManager.instance.SoundPlay(eSound.Hit1);
		// Two more plays go to copy 0 and then copy 1, leaving counts of 1 and 2.
		Assert.Equal(new[] { 1, 2 }, new[] { Music("hit1.mp3", 0).PlayCount, Music("hit1.mp3", 1).PlayCount });
		SoundManager.instance.SoundPlay(eSound.Door);
		Assert.Equal(1, Music("door.mp3").PlayCount);

		DM.mSoundFlag = false;
		// With sound off, a play request does nothing and the count stays at 1.
		SoundManager.instance.SoundPlay(eSound.Door);
		Assert.Equal(1, Music("door.mp3").PlayCount);
	}

	[Fact]
	public void PlayBGM_SwitchesTunesIgnoresTheSameOneAndStopsWithMusicOff()
	{
		StartScene();
		MusicState village = Music("village.mp3"), dungeon = Music("dungeon.mp3"), title = Music("title.mp3");
		Assert.True(village.IsPlaying);
		// Village is moved to 5000 first, so asking for the tune that is already playing can be
		// shown to neither restart it nor move it.
		ANAMusic.seekTo(Index(village), 5000);
		SoundManager.instance.PlayBGM(eSound.VillageBGM);
		Assert.Equal(1, village.PlayCount);
		Assert.Equal(5000, village.Position);

		// Dungeon is moved to 9000 before it starts, and starting it resets the position to 0.
		ANAMusic.seekTo(Index(dungeon), 9000);
		SoundManager.instance.PlayBGM(eSound.DungeonBGM, 0.3f);
		Assert.False(village.IsPlaying);
		Assert.True(dungeon.IsPlaying);
		Assert.Equal(0, dungeon.Position);
		Assert.Equal(0.3f, dungeon.Volume);

		SoundManager.instance.StopBGM();
		Assert.False(dungeon.IsPlaying);

		DM.mBGMFlag = false;
		// With music off, PlayBGM does not play the tune at all; once music is back on, the same
		// call plays it.
		SoundManager.instance.PlayBGM(eSound.TitleBGM);
		Assert.Equal(0, title.PlayCount);
		DM.mBGMFlag = true;
		SoundManager.instance.PlayBGM(eSound.TitleBGM);
		Assert.True(title.IsPlaying);
	}

	/// <summary>
	/// Tricky holds quotes, a backslash, &amp;, angle brackets, a newline and non-ASCII text.
	/// Slacked escapes only &amp;, &lt; and &gt;, which chat-webhook text must have escaped; quotes
	/// and backslashes stay as they are.
	/// </summary>
	const string Tricky = "say \"hi\" C:\\temp & <b>bold</b>\n한글";
	static string Slacked(string s) { return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;"); }

	// Sends through the game server stand-in and returns the JSON it received at path.
	static JsonElement Received(Func<Slack, WWW> send, string path, Func<GameServerHost, string> body = null)
	{
		using (GameServerHost server = new GameServerHost())
		{
			server.Start();
			// The address is saved first, and the finally block puts it back even when an assert
			// fails, so later tests are not sent to the closed server.
			string saved = WWW.ServerAddress;
			WWW.ServerAddress = server.Address;
			try
			{
				StartScene();
				// The nickname contains quotes and a < to check how the report escapes it.
				DM.mNickName = "nick \"<3\"";
				Slack slack = new Slack();
				slack.addParam("Where", "shop \\ 5");
				WWW www = send(slack);
				Assert.True(Engine.RunUntil(() => www.isDone, 30));
				Assert.Null(www.error);
				// Reports sent as a form use the body callback, because LastBodies is keyed by
				// path.
				string json = body != null ? body(server) : server.LastBodies[path];
				// Clone returns an element that does not depend on the parsed document.
				return JsonDocument.Parse(json).RootElement.Clone();
			}
			finally
			{
				WWW.ServerAddress = saved;
			}
		}
	}

	static string Attachment(JsonElement root, string key)
	{
		return root.GetProperty("attachments")[0].GetProperty(key).GetString();
	}

	[Theory]
	[InlineData(Slack.Channel.VOC, "VOC")]
	[InlineData(Slack.Channel.Log, "LOG")]
	[InlineData(Slack.Channel.Server, "SERVER")]
	[InlineData(Slack.Channel.Abusing, "ABUSING")]
	public void Push_SendsWellFormedJsonToTheChannelsWebhook(Slack.Channel channel, string hook)
	{
		// Each channel posts to its own webhook path, built from the upper-case channel name.
		JsonElement root = Received(s => s.Push(channel, Tricky), "/services/<" + hook + "_WEBHOOK_PATH>");
		Assert.Equal("stealer " + channel, root.GetProperty("username").GetString());
		Assert.Equal(Slacked(Tricky), Attachment(root, "title"));
		string text = Attachment(root, "text");
		// Added parameters appear as backquoted names; the backslash in the value passes through
		// unescaped.
		Assert.Contains("`[Where]` : shop \\ 5\n", text);
		Assert.Contains("`[NickName]` : nick \"&lt;3\"\n", text);
		Assert.Contains("`[UUID]` : " + DM.UniqueID, text);
	}

	[Fact]
	public void PushVoc_SendsTheJsonAndTheFileAsAForm()
	{
		// The byte 250 is above 127, so the data part is compared as raw bytes and not as text.
		byte[] file = { 1, 2, 3, 250 };
		byte[] got = null;
		JsonElement root = Received(s => s.PushVoc(Slack.Channel.VOC, Tricky, file), null, server =>
		{
			got = server.LastVocForm["data"];
			return Encoding.UTF8.GetString(server.LastVocForm["json"]);
		});
		Assert.Equal(file, got);
		Assert.Equal(Slacked(Tricky), Attachment(root, "title"));
		// The VOC report also lists a "Used Gem" line in its text.
		Assert.Contains("`[Used Gem]` : ", Attachment(root, "text"));
	}

	[Fact]
	public void PushAbusing_AlwaysGoesToTheAbusingWebhook()
	{
		// Although the Log channel is passed, the report goes to the abusing webhook path.
		JsonElement root = Received(s => s.PushAbusing(Slack.Channel.Log), "/services/<ABUSING_WEBHOOK_PATH>");
		Assert.Equal("Stealer Log", root.GetProperty("username").GetString());
		Assert.Equal(DM.UniqueID, root.GetProperty("text").GetString());
		// The abusing report puts the unique id in the top-level text and sends two attachments.
		Assert.Equal(2, root.GetProperty("attachments").GetArrayLength());
		Assert.Contains("`[NickName]` : nick \"&lt;3\"\n", Attachment(root, "text"));
	}

	[Fact]
	public void PushGetItem_ReportsTheDrawnItem()
	{
		JsonElement root = Received(s => s.PushGetItem(Slack.Channel.Log, "A&B", "Legend<1>", 42, Tricky, 300), "/services/<GAMBLE_WEBHOOK_PATH>");
		Assert.Equal("Stealer Gamble", root.GetProperty("username").GetString());
		string text = Attachment(root, "text");
		// The nickname passed in is escaped like any other value, replacing DM.mNickName in this
		// report.
		Assert.Contains("`[NickName]` : A&amp;B\n", text);
		Assert.Contains("`[Type]` : Legend&lt;1&gt;\n`[ItemIndex]` : 42\n`[ItemName]` : " + Slacked(Tricky) + "\n", text);
		// The consumed gem count passed in (300) appears as its own line.
		Assert.Contains("`[Consumed Gem]` : 300\n", text);
	}
}
