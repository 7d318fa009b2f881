/*
 * Drives the attendance reward cell and several visual effect components through the engine test
 * host, then checks what they show and what game state they change. Each test builds its own
 * objects with Engine.Spawn. The attendance tests also build a scene to get the DataManager, whose
 * claim count and last-claim date decide a cell's state. The effect tests first disable every
 * tween, so a tween that is later enabled with a zero factor proves the call under test restarted
 * it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HDPopup;
using LitJson;
using UnityEngine;
using Xunit;

// Attendance rewards (MissionRewardCell), the damage and particle effects and the max-view button.
public class EffectsTests
{
	/// <summary>
	/// xUnit creates a new instance for every test, so each test starts from a prefs file in the
	/// temp folder and from reset engine state.
	/// </summary>
	public EffectsTests()
	{
		PlayerPrefs.Reset(Path.Combine(Path.GetTempPath(), "effects-tests-prefs.json"));
		Engine.Reset();
	}

	static Transform Target()
	{
		return new GameObject("Target").transform;
	}

	static void Stop(params UITweener[] tweens)
	{
		foreach (UITweener t in tweens) t.enabled = false;
	}

	/// <summary>
	/// Meant for a tween already turned off by Stop: enabled again and a factor back at zero show
	/// it was replayed from the start.
	/// </summary>
	static void AssertRestarted(UITweener t)
	{
		Assert.True(t.enabled);
		Assert.Equal(0f, t.tweenFactor);
	}

	// ---- MissionRewardCell ----

	static MissionRewardCell Cell(DataManager dm, int count, DateTime lastGot, int index)
	{
		// The count and the last-claim date are set before Setting because the cell reads them to
		// choose its state; index is the cell's zero-based day.
		dm.mAttend7RewardGetCount = count;
		dm.mAttend7RewardLastGotDate = lastGot;
		MissionRewardCell cell = Engine.Spawn<MissionRewardCell>();
		cell.Setting(index);
		return cell;
	}

	// The reward a day gives, read from the game state (day 6: the sum over the seven attributes).
	static long Reward(DataManager dm, int day)
	{
		// Indices 3 and 6 both fall to the default and so share sGambleBest; the index 5 sum is
		// taken as long to match the other cases.
		switch (day)
		{
		case 0: return dm.mSpecialTicket.Value;
		case 1: return dm.sGambleNormal.Value;
		case 2: return dm.sGold.Value;
		case 4: return dm.sCash.Value;
		case 5: return dm.sAttributeStones.Sum(s => (long)s.Value);
		default: return dm.sGambleBest.Value;
		}
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void Setting_ShowsTheDayAndItsReward(int day)
	{
		DataManager dm = Scene.Build().DataController;
		MissionRewardCell cell = Cell(dm, 0, HDTime.Time.AddDays(-1), day);
		// The title uses the one-based day, so index 0 reads as day 1. The comment must contain
		// the formatted reward and must keep no unfilled format placeholder.
		Assert.Equal("출석 " + (day + 1) + "일째", cell.TitleLabel.text);
		Assert.Contains(string.Format(Common.numberFormat, Common.AttendRewardValue[day]), cell.CommentLabel.text);
		Assert.DoesNotContain("{", cell.CommentLabel.text);
	}

	/// <summary>
	/// A cell is claimable only when its index equals the claim count and the last claim was before
	/// today. An index below the count shows the claimed mark, and one above it waits. In case (1,
	/// 0, 1) the count matches but the last claim was today, so the cell waits.
	/// </summary>
	[Theory]
	[InlineData(0, -1, 0, true, false)]		// today's day, last claim yesterday: claimable
	[InlineData(1, -31, 1, true, false)]	// last claim a month ago
	[InlineData(3, -1, 0, false, true)]		// claimed on an earlier day
	[InlineData(0, -1, 2, false, false)]	// a later day
	[InlineData(1, 0, 1, false, false)]		// the next day waits until tomorrow
	public void Refresh_ShowsClaimableClaimedOrWaiting(int count, int lastGotDaysAgo, int index, bool claimable, bool claimed)
	{
		DataManager dm = Scene.Build().DataController;
		MissionRewardCell cell = Cell(dm, count, HDTime.Time.AddDays(lastGotDaysAgo), index);
		Assert.Equal(claimable, cell.GetButton.enabled);
		Assert.Equal(claimable ? "ui_store_9" : "ui_inven_5", cell.GetButtonSprite.spriteName);
		Assert.Equal(claimable ? "ui_store_9" : "ui_inven_5", cell.GetButton.normalSprite);
		Assert.Equal(claimed, cell.GetRewardMarkObject.activeSelf);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void ClickGetButton_GrantsTheDaysRewardOnceADay(int day)
	{
		DataManager dm = Scene.Build().DataController;
		// The count equals the day and the last claim was yesterday, which makes this cell the
		// claimable one.
		MissionRewardCell cell = Cell(dm, day, HDTime.Time.AddDays(-1), day);
		long before = Reward(dm, day);
		cell.ClickGetButton();

		// Index 5 grants the reward to each of the seven attribute stones, so their sum grows by
		// seven times the reward; a reward of 10 raises it by 70.
		Assert.Equal(before + Common.AttendRewardValue[day] * (day == 5 ? 7 : 1), Reward(dm, day));
		Assert.Equal(HDTime.Time.Date, dm.mAttend7RewardLastGotDate.Date);
		Assert.Equal(day + 1, dm.mAttend7RewardGetCount);
		Assert.True(cell.GetRewardMarkObject.activeSelf);
		Assert.False(cell.GetButton.enabled);
		// The claim must already be saved: the SaveData pref holds Base64 of UTF-8 JSON, and its
		// Attend7RewardGetCount must equal the new count.
		JsonData save = JsonMapper.ToObject(Encoding.UTF8.GetString(Convert.FromBase64String(PlayerPrefs.GetString("SaveData"))));
		Assert.Equal(day + 1, (int)save["Attend7RewardGetCount"]);
		Assert.StartsWith("출석 " + (day + 1) + "일째 보상으로", PopupManager.instance.vToastList.Last());

		// a second claim the same day, on this cell or on the next day's, is refused
		MissionRewardCell next = Engine.Spawn<MissionRewardCell>();
		next.Setting(day + 1);
		// Both claims are refused because the last-claim date is now today. The reward, the count
		// and the single toast must stay as the first claim left them.
		cell.ClickGetButton();
		next.ClickGetButton();
		Assert.Equal(before + Common.AttendRewardValue[day] * (day == 5 ? 7 : 1), Reward(dm, day));
		Assert.Equal(day + 1, dm.mAttend7RewardGetCount);
		Assert.Single(PopupManager.instance.vToastList);
		Assert.False(next.GetButton.enabled);
	}

	// ---- NormalDamageEffect ----

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DamageEffectPlay_FadesAndDriftsOrPulsesOnCritical(bool critical)
	{
		NormalDamageEffect fx = Engine.Spawn<NormalDamageEffect>();
		Stop(fx.mDamageLabelTA, fx.mDamageLabelTP, fx.mDamageLabelTS);
		Transform target = Target();
		// The effect is parented to the target, placed 120 units above it and scaled 1.5. A
		// critical hit pulses with the scale tween, and a normal hit drifts with the position
		// tween instead.
		fx.DamageEffectPlay(target, 1234567, critical);

		// The damage is shown with thousands separators.
		Assert.Equal("1,234,567", fx.mDamageLabel.text);
		Assert.True(fx.mDamageLabel.gameObject.activeSelf);
		AssertRestarted(fx.mDamageLabelTA);
		Assert.Equal(critical, fx.mDamageLabelTS.enabled);
		Assert.Equal(!critical, fx.mDamageLabelTP.enabled);
		Assert.Same(target, fx.mTrans.parent);
		Assert.Equal(new Vector3(0f, 120f, 0f), fx.mTrans.localPosition);
		Assert.Equal(Vector3.one * 1.5f, fx.mTrans.localScale);
	}

	[Fact]
	public void IMSIEffectPlay_FadesInPlaceWhenStillAndMovesAgainNextTime()
	{
		NormalDamageEffect fx = Engine.Spawn<NormalDamageEffect>();
		Stop(fx.mDamageLabelTA, fx.mDamageLabelTP, fx.mDamageLabelTS);
		// Passing false as the last argument keeps the position tween off, so the text fades where
		// it stands.
		fx.IMSIEffectPlay(Target(), "MISS", new Color(1f, 0f, 0f, 1f), false);
		Assert.Equal("MISS", fx.mDamageLabel.text);
		Assert.Equal(new Color(1f, 0f, 0f, 1f), fx.mDamageLabel.color);
		AssertRestarted(fx.mDamageLabelTA);
		Assert.False(fx.mDamageLabelTP.enabled);

		// Five frames pass before the second call. That call omits the last argument, and the test
		// expects the position tween to restart and the effect to move to the new target.
		Engine.RunFrames(5);
		Transform target = Target();
		fx.IMSIEffectPlay(target, "BLOCK", new Color(0f, 0f, 1f, 1f));
		Assert.Equal("BLOCK", fx.mDamageLabel.text);
		AssertRestarted(fx.mDamageLabelTA);
		AssertRestarted(fx.mDamageLabelTP);
		Assert.Same(target, fx.mTrans.parent);
		Assert.Equal(new Vector3(0f, 120f, 0f), fx.mTrans.localPosition);
	}

	// ---- MoveDamageEffect ----

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void MoveDamageEffect_DriftsAwayFromItsSideRisesAndHidesAfterItsLifetime(bool isLeft)
	{
		MoveDamageEffect fx = Engine.Spawn<MoveDamageEffect>();
		// Two runs on one instance check that an effect which has hidden itself can be played
		// again from the start.
		for (int run = 0; run < 2; run++)
		{
			fx.Play(Target(), "-99", new Color(1f, 0.92f, 0.016f, 1f), isLeft);
			Assert.True(fx.gameObject.activeSelf);
			Assert.Equal("-99", fx.mDamageLabel.text);
			Assert.Equal(new Color(1f, 0.92f, 0.016f, 1f), fx.mDamageLabel.color);
			AssertRestarted(fx.mDamageLabelTA);

			float start = Time.realtimeSinceStartup;
			var path = new System.Collections.Generic.List<Vector3>();
			// Frames run until the effect hides itself. The one-second guard ends a stuck loop,
			// and the activeSelf check below then fails.
			while (fx.gameObject.activeSelf && Time.realtimeSinceStartup - start < 1f)
			{
				Engine.Frame();
				path.Add(fx.mTrans.localPosition);
			}
			Assert.False(fx.gameObject.activeSelf);
			// The effect must hide itself after 0.6 to 0.7 seconds of real time.
			Assert.InRange(Time.realtimeSinceStartup - start, 0.6f, 0.7f);
			// x moves at a steady pace over the 0.6 s, 20 to 150 away from the hit side in all,
			// while y rises on a quarter sine to 250 above the start
			Vector3 end = path[path.Count - 1];
			// The last frame's x step divided by its frame time gives the steady x speed, and
			// times 0.6 s that is the whole sideways travel. The travel must be 20 to 150, toward
			// +x for a left hit and toward −x for a right hit.
			double xFull = (end.x - path[path.Count - 2].x) / Time.unscaledDeltaTime * 0.6;
			Assert.InRange(isLeft ? xFull : -xFull, 19.9, 150.1);
			Assert.InRange(end.y, 369.9f, 370.01f);
			// Each y must follow the quarter sine by its share of that travel, within 0.5. At half
			// the travel, y is 120 + 250·sin(π/4), about 296.8.
			foreach (Vector3 p in path)
				Assert.Equal(120.0 + 250.0 * Math.Sin(Math.PI / 2 * Math.Min(1.0, p.x / xFull)), p.y, 0.5);
		}
		// No frame of either run may have raised an engine exception.
		Assert.Empty(Engine.Exceptions);
	}

	// ---- ParticleLabelScript ----

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ParticleLabel_ShowsTheTextAndRestartsTheBurstAndEachTweenItHas(bool tweens)
	{
		ParticleLabelScript fx = Engine.Spawn<ParticleLabelScript>();
		// Setting takes a text key and shows the text the text manager returns for it, not the key
		// itself.
		fx.Setting("Common_Exit");
		Assert.Equal("나가기", fx.mLabel.text);

		UITweener[] all = { fx.mTweenAlpha, fx.mTweenPosition, fx.mTweenScale, fx.mTweenRotation };
		Stop(all);
		// Without tweens StartEffect must still run, and the stopped tweens it no longer
		// references must stay disabled.
		if (!tweens)
		{
			fx.mTweenAlpha = null; fx.mTweenPosition = null; fx.mTweenScale = null; fx.mTweenRotation = null;
		}
		// The object is made inactive and scaled by 3 so the asserts show that StartEffect
		// activates it and resets its scale to one.
		fx.gameObject.SetActive(false);
		fx.mTrans.localScale = Vector3.one * 3f;

		Transform target = Target();
		fx.StartEffect(target, new Vector3(5f, 6f, 0f));
		Assert.True(fx.gameObject.activeSelf);
		Assert.Same(target, fx.mTrans.parent);
		Assert.Equal(Vector3.one, fx.mTrans.localScale);
		Assert.Equal(new Vector3(5f, 6f, 0f), fx.mTrans.localPosition);
		Assert.True(fx.mParticle.isPlaying);
		foreach (UITweener t in all)
		{
			if (tweens) AssertRestarted(t);
			else Assert.False(t.enabled);
		}
	}

	// ---- MaxViewButtonScript ----

	[Fact]
	public void MaxViewButton_ShowsTheFullViewWhilePressed()
	{
		MaxViewButtonScript button = Engine.Spawn<MaxViewButtonScript>();
		// The popup's serialized references are filled first, since the button toggles view
		// objects held by the popup.
		Engine.FillSerializedFields(button.mCombiPopup);
		CombinationResultPopup popup = button.mCombiPopup;

		// SendMessage calls OnPress as the UI would on press and release. The full view shows only
		// while the button is held, and the normal view returns on release.
		button.SendMessage("OnPress", true);
		Assert.True(popup.MaxViewObject.activeSelf);
		Assert.False(popup.NormalViewObject.activeSelf);
		button.SendMessage("OnPress", false);
		Assert.False(popup.MaxViewObject.activeSelf);
		Assert.True(popup.NormalViewObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
