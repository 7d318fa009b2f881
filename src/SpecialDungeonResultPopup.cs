/*
 * Shows the result of a special dungeon run (weekly attribute, gold, treasure, world map or dragon
 * raid), applies its clear bookkeeping and rewards to the shared DataManager, and then either
 * leaves for a map or view or starts another run. Setting must be called once after the popup is
 * created. It chooses the result panel from DM.mNowViewDungeon, spends tickets, updates records,
 * grants gold, stones, runes or hammers, and resolves the auto-start and auto-next flags.
 * UpdatePopup counts the auto wait down and calls JoinDungeon at zero, and ClickOkay either joins
 * again or leaves. Click2X spends cash to add the reward already computed in Setting a second
 * time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using HDDefine;
using HDStruct;
using HDPopup;

/// <summary>
/// Result popup for every special dungeon type. All game state it reads and writes lives on
/// DataManager (cached in DM). The popup's own fields only hold values that Setting computes and
/// that the click handlers or UpdatePopup need later.
/// </summary>
public class SpecialDungeonResultPopup : PopupBase {
    public HDLabel TitleLabel;
    public HDLabel MagicStoneLabel;
    /// <summary>
    /// Shows the floor that was cleared, the floor and level reached on a failed weekly run, or the
    /// level times 5 for the gold dungeon.
    /// </summary>
    public HDLabel mBestStageLabel;
    /// <summary>
    /// Shows RewardValue after Setting adds the gold or the village-building bonus to the base
    /// stone amount.
    /// </summary>
    public HDLabel mRewardLabel;
    public UISprite mAttributeSprite;
    /// <summary>
    /// Activated only for the gold dungeon, where it replaces the attribute-stone icon.
    /// </summary>
    public GameObject mGoldSprite;
    /// <summary>
    /// The four parents below are the result panels. Setting hides all of them first and then
    /// activates the ones that match the dungeon type.
    /// </summary>
    public GameObject mWeeklyParent;
    public GameObject mTreasureParent;
    public GameObject mWorldParent;
    public GameObject mDragonRaidParent;
    /// <summary>
    /// Animates while auto-start is active. Setting, ClickAutoStart, ClickAutoNext and every
    /// refusal path in JoinDungeon enable or disable it so that it shows only when its mode is on.
    /// </summary>
    public TweenRotation AutoStartTR;
    /// <summary>
    /// Animates while auto-next is active. It is switched together with AutoStartTR, so at most one
    /// of the two runs at a time.
    /// </summary>
    public TweenPosition AutoNextTP;
    /// <summary>
    /// Holds the countdown label. Setting shows it exactly when either auto flag is still set after
    /// the flags are resolved.
    /// </summary>
    public GameObject AutoTimeBackground;
    public HDLabel AutoTimeCountLabel;
    /// <summary>
    /// Activated for the gold dungeon and dragon raid. These are the two types for which
    /// ClickAutoNext returns without toggling anything.
    /// </summary>
    public GameObject NextBlockObject;

    public HDLabel mTreasureTitleLabel;
    /// <summary>
    /// Treasure product objects. Each treasure branch in Setting sets every one of them so that
    /// only the single outcome it rolled is visible.
    /// </summary>
    public GameObject EmptyProduct;
    public GameObject GoldProduct;
    public GameObject Star3Product;
    public GameObject Star4Product;
    public GameObject Star5Product;
    public GameObject Hammer3Product;
    public GameObject Hammer4Product;
    public GameObject Hammer5Product;

    public HDLabel GoldLabel;
    public GameObject CommentLabelObject;

    public HDLabel WorldTitleLabel;
    /// <summary>
    /// Three entries each, indexed 0 to 2 by the star loop in Setting. Entry i shows as earned when
    /// StarCount is greater than i.
    /// </summary>
    public UISprite[] BigStarSprites; 
    public HDLabel WorldGoldLabel;
    public GameObject WorldEmptyObject;
    public GameObject WorldRuneObject;
    public HDLabel WorldRuneLabel;
    public UISprite[] SmallStarSprites;
    /// <summary>
    /// Three per-condition labels, indexed like the star sprite arrays, set to the success or
    /// failed text for each star.
    /// </summary>
    public HDLabel[] WorldConditionResultLabels;
    /// <summary>
    /// Stored clear record for the current difficulty, world and stage. It is taken from
    /// DM.vWorldDungeonInfo and updated in place with the clear flag and the best star count.
    /// </summary>
    WorldDungeonClearInfo clearInfo;
    /// <summary>
    /// True only when this world run cleared its stage for the first time. In that case the reward
    /// section grants a rune unconditionally instead of rolling for one.
    /// </summary>
    public bool FirstClearFlag;
    /// <summary>
    /// Rune granted by the world reward section. SpriteSetting reads its type and reinforce value,
    /// so the rune must be assigned before that call.
    /// </summary>
    RuneItem mRuneItem;
    public UIWidget mRuneRect;
    public UISprite mRuneSprite;
    public GameObject mFirstClearObject;

    public HDLabel DragonRaidTitleLabel;
    public UISprite DragonRaidSprite;
    public HDLabel DragonRaidResultLabel;
    public GameObject DragonRaidEmptyObject;
    public GameObject DragonRaidRuneObject;
    public UIWidget mDragonRaidRuneRect;
    public UISprite mDragonRaidRuneSprite;
    public HDLabel DragonRaidRuneLabel;
    public UISlider DragonRaidHPSlider;
    public HDLabel DragonRaidHPLabel;
    public HDLabel DragonGoldLabel;
    /// <summary>
    /// Maximum dragon HP for the current difficulty, used as the divisor for the HP slider and as
    /// the right side of the HP label.
    /// </summary>
    long mHPMax;

    public HDLabel EnterLabel;

    /// <summary>
    /// Scratch list for the treasure star roll. It is cleared and refilled with one entry per
    /// percent point before each pick.
    /// </summary>
    private List<int> vGambleList;
    DataManager DM;
    private StringBuilder sb;
    /// <summary>
    /// Reward amount computed in Setting. It is the dungeon's stone value plus the gold or building
    /// bonus. Click2X grants this same amount again.
    /// </summary>
    private int RewardValue;
    public HDButton CloseButton;
    /// <summary>
    /// Seconds left before auto mode joins the next run. It is reset to Common.AutoPlayWaitTime
    /// whenever an auto mode turns on, and decremented each frame in UpdatePopup.
    /// </summary>
    private float mAutoWaitTime;
    /// <summary>
    /// Last whole second written to the countdown label, so the label text only changes when the
    /// rounded-up value changes.
    /// </summary>
    private int backupSec;
    /// <summary>
    /// Set once JoinDungeon starts. It stops UpdatePopup from calling JoinDungeon again on every
    /// later frame after the countdown has passed zero.
    /// </summary>
    private bool JoinFlag;
    /// <summary>
    /// Guards JoinDungeon against running twice, for example from the OK button and the countdown
    /// in the same moment. Every path that refuses the join resets it to false.
    /// </summary>
    private bool mClickFlag;
    /// <summary>
    /// Copy of DM.mSpecialDungeonMissionFailed taken in Setting before that flag is reset.
    /// ClickOkay and JoinDungeon use it to decide whether a stage or floor may advance.
    /// </summary>
    private bool isFailed;

    /// <summary>
    /// Collects the tween, panel and background references that the popup base uses for its
    /// animations. It also caches the DataManager singleton and creates the treasure gamble list,
    /// which later methods rely on already existing.
    /// </summary>
    protected override void InitializePopup() {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(PopupAnimationType.Scale2);
        
        // The close button is optional in the prefab, so its flag is only set when one is
        // assigned.
        if (CloseButton != null) {
            CloseButton.NoButtonFlag = true;
        }

        DM = DataManager.instance;
        vGambleList = new List<int>();
        
    }
    protected override void StartPopup() {
    }

    /// <summary>
    /// While this popup is enabled the bottom banner state is set to true, and DisablePopup sets it
    /// back to false. The null check skips both when no ads manager exists.
    /// </summary>
    protected override void EnablePopup() {
        if (AdsManager.Instance != null) {
            AdsManager.Instance.ChangeBottomBannerState(true);
        }
    }

    protected override void DisablePopup() {
        if (AdsManager.Instance != null) {
            AdsManager.Instance.ChangeBottomBannerState(false);
        }
    }

    /// <summary>
    /// Runs the auto countdown only while one of the auto flags is set. Example: with 4.98 s left,
    /// CeilToInt gives 5, and the label is rewritten only when this differs from backupSec. Once
    /// the time reaches 0 or below, JoinDungeon is called, and JoinFlag keeps it from being called
    /// again on later frames.
    /// </summary>
    protected override void UpdatePopup() {
        if (DM.mDungeonAutoStartFlag || DM.mDungeonAutoNextFlag) {
            mAutoWaitTime -= Time.deltaTime;


            int nowSec = Mathf.CeilToInt(mAutoWaitTime);
            if (nowSec != backupSec) {
                backupSec = Mathf.CeilToInt(mAutoWaitTime);
                AutoTimeCountLabel.ForceText(backupSec.ToString());
            }
            if (mAutoWaitTime <= 0f) {
                if (!JoinFlag) {
                    JoinDungeon();
                }
            }
        }
    }

    protected override void LateUpdatePopup() {
    }

    /// <summary>
    /// Builds the whole result in four passes, each keyed on the dungeon type: clear bookkeeping
    /// and ticket use, record reporting, reward granting, and auto-mode resolution. The order
    /// matters, because the record pass reads the failed flag before the reward and auto passes
    /// reset it, and the world reward pass reads StarCount and FirstClearFlag set in the first
    /// pass.
    /// </summary>
    public void Setting() {
        MagicStoneLabel.text = string.Format(Common.numberFormat,Common.SpecialDungeonReward2XCost);
        // The GoldDungeon entry is the only DungeonObject read here. Its level, stone, gold and
        // end-time values feed every branch below, so they are read from this entry whatever type
        // was played.
        DungeonObject DO = DataManager.instance.mDungeonObjectList[HDDefine.DungeonType.GoldDungeon];
        mClickFlag = false;
        // Marks that a dungeon result is on screen. ClickClosePopup clears this flag again.
        DataManager.instance.mIsDungeonResultFlag = true;
        FirstClearFlag = false;
        mWeeklyParent.SetActive(false);
        mTreasureParent.SetActive(false);
        mWorldParent.SetActive(false);
        mDragonRaidParent.SetActive(false);
        NextBlockObject.SetActive(false);

        int StarCount=0;
        // First pass: mark the clear and spend the run's tickets. For weekly, treasure and world
        // runs this happens only on success, and only when the balance covers the cost.
        switch (DM.mNowViewDungeon) {
            case HDDefine.DungeonType.FireDungeon:
            case HDDefine.DungeonType.WaterDungeon:
            case HDDefine.DungeonType.ThunderDungeon:
            case HDDefine.DungeonType.EarthDungeon:
            case HDDefine.DungeonType.DarkDungeon:
            case HDDefine.DungeonType.LightDungeon:
            case HDDefine.DungeonType.NoneDungeon:
                // On a successful weekly clear the stage is marked cleared and 5 special tickets
                // are deducted. This branch is where weekly runs pay their tickets, because the
                // weekly join path in JoinDungeon checks the balance but makes no UseTicket call.
                if (!DM.mSpecialDungeonMissionFailed) {
                    DM.WeeklyStageClear(DataManager.instance.mNowViewDungeon);
                    if (DM.mSpecialTicket.Value >= 5) {
                        DM.UseTicket(5, HDDefine.SelectDungeonType.SpecialDungeon);
                    }
                    mBestStageLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WeeklyResultPopupClearText"), DM.mWeeklySelectFloor));
                    
                } else {
                    // A failed weekly run shows the floor and the dungeon level reached, formatted
                    // as floor-level, for example "3-7".
                    mBestStageLabel.ForceText(string.Format("{0}-{1}", DM.mWeeklySelectFloor, DO.mDungeonData.sDungeonLevel.Value.ToString()));
                }
                mWeeklyParent.SetActive(true);
                mTreasureParent.SetActive(false);
                break;
            case HDDefine.DungeonType.TreasureDungeon:
                if (!DM.mSpecialDungeonMissionFailed) {
                    DM.TreasureStageClear();
                    if (DM.mTreasureDungeonTicket.Value >= 5) {
                        DM.UseTicket(5, HDDefine.SelectDungeonType.TreasureDungeon);
                    }
                }
                mWeeklyParent.SetActive(false);
                mTreasureParent.SetActive(true);
                break;
            case HDDefine.DungeonType.GoldDungeon:
                mWeeklyParent.SetActive(true);
                // Gold runs are never treated as failed: the flag is cleared here, so the later
                // passes grant the reward and keep auto mode on.
                DM.mSpecialDungeonMissionFailed = false;
                mBestStageLabel.ForceText(string.Format(Common.numberFormat, DO.mDungeonData.sDungeonLevel.Value * 5));
                break;
            case HDDefine.DungeonType.WorldDungeon:
                mWorldParent.SetActive(true);
                if (!DM.mSpecialDungeonMissionFailed) {
                    WorldMapInfoData WMI = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);
                    
                    if (DM.mWorldDungeonTicket.Value >= WMI.nNeedTicket) {
                        DM.UseTicket(WMI.nNeedTicket, HDDefine.SelectDungeonType.WorldDungeon);
                    }
                    clearInfo = DM.vWorldDungeonInfo[DM.mDifficultyType][DM.mWorldMapNowWorldIndex][DM.mWorldMapNowStageIndex];
                    
                    // The star count comes from how much of the run's time was left. Example: with
                    // thresholds [?, 30, 60] and 45 seconds left, 45 > 60 fails and 45 > 30
                    // passes, so StarCount is 2. A value at or below index 1 gives 1 star.
                    if (DO.SpecialDungeonEndTime > Common.WorldMapClearTime[2]) {
                        StarCount = 3;
                    } else if (DO.SpecialDungeonEndTime > Common.WorldMapClearTime[1]) {
                        StarCount = 2;
                    } else {
                        StarCount = 1;
                    }
                    // A repeat clear only ever raises the stored star count, so a worse run keeps
                    // the earlier best. A first clear stores the stars and sets FirstClearFlag for
                    // the rune reward.
                    if (clearInfo.bClearFlag) {
                        if (clearInfo.nStar < StarCount) clearInfo.nStar = StarCount;
                    } else {
                        clearInfo.bClearFlag = true;
                        clearInfo.nStar = StarCount;
                        FirstClearFlag = true;
                    }

                    DM.WorldTotalClearStarCountRefresh();
                }
                break;
            case HDDefine.DungeonType.DragonRaid:
                mDragonRaidParent.SetActive(true);
                NextBlockObject.SetActive(true);
                
                // The raid uses today's dragon attribute, skill and monster index for the chosen
                // difficulty. Every per-difficulty array here is indexed by the integer value of
                // mDifficultyType.
                DragonRaidTitleLabel.ForceText(getDragonName(DM.mTodayDragonAttributeType[(int)DM.mDifficultyType]));
                // The dragon's remaining HP after the fight is written back, so it carries over to
                // the next attempt.
                DM.sDragonsNowHp[(int)DM.mDifficultyType].Value = DO.mMonsterData.HP;
                
                DragonRaidMonData DRMD = DM.mDragonRaidData.GetData(DM.mDifficultyType, DM.mTodayDragonSkillType[(int)DM.mDifficultyType]);
                MonsterInfoData MID = DM.mMonsterData.GetData(DM.mTodayDragonMonsterIndex[(int)DM.mDifficultyType]);
                mHPMax = DM.sDragonsMaxHp[(int)DM.mDifficultyType].Value;
                DragonRaidHPLabel.ForceText(string.Format("{0:#,##0} / {1:#,##0}", DM.sDragonsNowHp[(int)DM.mDifficultyType].Value, mHPMax));
                // The slider fraction is current HP divided by max. Example: 250,000 of 1,000,000
                // gives 0.25. The cast to float avoids integer division, which would show 0.
                DragonRaidHPSlider.value = (float)DM.sDragonsNowHp[(int)DM.mDifficultyType].Value / mHPMax;
                // Success and failure both grant the difficulty's raid gold. Only success sets the
                // clear flag, grants a rune through DragonRaidBuyRuneItem, and counts the rune
                // toward the RuneReinforce and RuneGet achievements.
                if (!DM.mSpecialDungeonMissionFailed) {
                    DragonRaidSprite.spriteName = "ui_dragon_4";
                    DM.mDragonRaidClearFlag[(int)DM.mDifficultyType] = true;
                    DragonRaidResultLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonRaidSuccessText"));
                    DragonGoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardGoldText") , Common.DragonRaidRewardGold[(int)DM.mDifficultyType]));
                    DM.addGold(Common.DragonRaidRewardGold[(int)DM.mDifficultyType]);
                    DragonRaidEmptyObject.SetActive(false);
                    DragonRaidRuneObject.SetActive(true);
                    // The reward index is zero-based, so 1 is added for display and for the
                    // RuneReinforce achievement count.
                    DragonRaidRuneLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldRewardRuneText2") , DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                    DM.AddRuneItem(DM.DragonRaidBuyRuneItem());

                    DM.AddAchievementCountDirect(AchievementType.RuneReinforce, DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1);
                    DM.AddAchievementCount(AchievementType.RuneGet, 1);

                    // Must come after the rune is added, because it sizes the sprite from the
                    // raid's rune type and reward index for this difficulty.
                    DragonRaidRuneSetting();
                } else {
                    DragonRaidResultLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonRaidFailedText"));
                    DragonRaidSprite.spriteName = "ui_dragon_5";
                    DM.mDragonRaidClearFlag[(int)DM.mDifficultyType] = false;
                    DragonRaidEmptyObject.SetActive(true);
                    DragonRaidRuneObject.SetActive(false);
                    DragonGoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardGoldText"), Common.DragonRaidRewardGold[(int)DM.mDifficultyType]));
                    DM.addGold(Common.DragonRaidRewardGold[(int)DM.mDifficultyType]);
                }
                break;
            default:
                mBestStageLabel.ForceText(string.Format(Common.numberFormat, DO.mDungeonData.sDungeonLevel.Value));
                break;
        }
        EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
        // The failed state is saved here because later passes reset
        // DM.mSpecialDungeonMissionFailed, while ClickOkay and JoinDungeon still need it.
        isFailed = DM.mSpecialDungeonMissionFailed;
        RewardValue = 0;
        // The base reward for every type starts as the dungeon's stone value. Later cases add gold
        // or a percent bonus to it.
        RewardValue += DO.SpecialDungeonStone;
        TitleLabel.SetText(DO.mDungeonData.DungeonName);
        mGoldSprite.SetActive(false);
        mAttributeSprite.gameObject.SetActive(true);
        mAutoWaitTime = 0;
        JoinFlag = false;
        CommentLabelObject.SetActive(false);
        GoldLabel.gameObject.SetActive(false);


        // Second pass: report a new record through newRecord only on success, and only when the
        // new value beats the value stored in vSentdInfo for this dungeon. That entry is then
        // updated so the same value is not reported twice.
        switch (DataManager.instance.mNowViewDungeon) {
            case HDDefine.DungeonType.GoldDungeon:
                if (DO.mDungeonData.sDungeonBestLevel.Value < DO.mDungeonData.sDungeonLevel.Value) {
                    DO.mDungeonData.sDungeonBestLevel.Value = DO.mDungeonData.sDungeonLevel.Value;
                }

                // For the gold dungeon the recorded value is level times 5, while newRecord
                // receives the plain level. Example: level 12 is compared as 60.
                if (DO.mDungeonData.sDungeonLevel.Value * 5 > DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon]) {
                    if (!DM.mSpecialDungeonMissionFailed) {
                        DataManager.instance.newRecord(DataManager.instance.mNowViewDungeon, DO.mDungeonData.sDungeonLevel.Value, true);
                        DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon] = DO.mDungeonData.sDungeonLevel.Value * 5;
                    }
                }
                break;
            case HDDefine.DungeonType.TreasureDungeon:
                if (DM.mTreasureSelectFloor > DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon]) {
                    if (!DM.mSpecialDungeonMissionFailed) {
                        DataManager.instance.newRecord(DataManager.instance.mNowViewDungeon, DM.mTreasureSelectFloor, true);
                        DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon] = DM.mTreasureSelectFloor;
                    }
                }
                break;
            case HDDefine.DungeonType.WorldDungeon:
                // Flattens difficulty, world and stage into one increasing floor number, using the
                // Normal difficulty's world count and first-world stage count as sizes. Example:
                // with 10 worlds of 20 stages, difficulty 1, world 2, stage 4 gives 1*10*20 + 2*20
                // + 4 + 1 = 245.
                int SentFloor = ((int)DM.mDifficultyType * DM.mWorldMapData.GetWorldCount(HDDefine.WorldMapDifficultyType.Normal) * DM.mWorldMapData.GetStageCount(HDDefine.WorldMapDifficultyType.Normal, 0)) + (DM.mWorldMapNowWorldIndex * DM.mWorldMapData.GetStageCount(HDDefine.WorldMapDifficultyType.Normal, 0)) + DM.mWorldMapNowStageIndex + 1;
                if (!DM.mSpecialDungeonMissionFailed && SentFloor > DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon]) {
                    DataManager.instance.newRecord(DataManager.instance.mNowViewDungeon, SentFloor, true);
                    DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon] = SentFloor;
                }
                break;
            case HDDefine.DungeonType.DragonRaid:

                break;
            default:
                if (DM.mWeeklySelectFloor > DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon]) {
                    if (!DM.mSpecialDungeonMissionFailed) {
                        DataManager.instance.newRecord(DataManager.instance.mNowViewDungeon, DM.mWeeklySelectFloor, true);
                        DataManager.instance.vSentdInfo[DataManager.instance.mNowViewDungeon] = DM.mWeeklySelectFloor;
                    }
                }
                break;
        }


        // Third pass: grant the reward. Gold adds the dungeon's gold to RewardValue. Each
        // attribute dungeon adds the percent bonus from its village building, rounded up. Example:
        // 40 stones with a 7 bonus gives 40*7*0.01 = 2.8, which rounds up to 3, so 43 stones are
        // granted.
        switch (DataManager.instance.mNowViewDungeon) {
            case HDDefine.DungeonType.GoldDungeon:
                // In the gold dungeon the stone value and the gold are summed and granted as gold.
                RewardValue += DO.SpecialDungeonGold;
                DataManager.instance.addGold(RewardValue);
                mGoldSprite.SetActive(true);
                mAttributeSprite.gameObject.SetActive(false);
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                NextBlockObject.SetActive(true);
                break;
            case HDDefine.DungeonType.FireDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.FireDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Fire, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone1";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.WaterDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.WaterDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Water, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone2";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.ThunderDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.ThunderDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Thunder, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone3";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.EarthDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.EarthDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Earth, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone4";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.DarkDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.DarkDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Dark, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone5";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.LightDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.LightDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Light, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone6";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.NoneDungeon:
                RewardValue += Mathf.CeilToInt(RewardValue * DataManager.instance.GetBuildingAbilityValue(HDDefine.VillageAbilityType.NeurtalDungeonUp) * 0.01f);
                DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Neutral, RewardValue);
                mAttributeSprite.spriteName = "ui_attributestone7";
                mRewardLabel.ForceText(string.Format(Common.numberFormat, RewardValue));
                break;
            case HDDefine.DungeonType.WorldDungeon:
                WorldMapInfoData WMID = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);
                // World success: count the achievement, show the title with one-based world and
                // stage numbers, draw earned and missed stars from StarCount, then grant a rune
                // (always on a first clear, by chance otherwise) and random gold.
                if (!DM.mSpecialDungeonMissionFailed) {
                    DM.AddAchievementCount(HDDefine.AchievementType.WorldStageClear, 1);
                    WorldTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldResultPopup_TItleSuccessText"), DM.mWorldMapNowWorldIndex + 1, DM.mWorldMapNowStageIndex + 1));
                    
                    
                    for (int i = 0; i < 3; i++) {
                        if (StarCount > i) {
                            BigStarSprites[i].spriteName="ui_worldmap_35";
                            SmallStarSprites[i].spriteName="ui_worldmap_16";
                            WorldConditionResultLabels[i].ForceText(HDTextLanguage.TextManager.instance.GetText("WorldResultSuccessText"));
                        } else {
                            BigStarSprites[i].spriteName="ui_worldmap_36";
                            SmallStarSprites[i].spriteName="ui_worldmap_17";
                            WorldConditionResultLabels[i].ForceText(HDTextLanguage.TextManager.instance.GetText("WorldResultFailedText"));
                        }
                    }

                    if (FirstClearFlag) {
                        mFirstClearObject.SetActive(true);
                        WorldEmptyObject.SetActive(false);
                        WorldRuneObject.SetActive(true);
                        // GetGambleIndex picks a slot from the stage's rune percent list. The same
                        // slot selects the label's rune index and the BuyRuneItem argument.
                        int RuneIndex = DM.GetGambleIndex(WMID.vRunePerList);
                        WorldRuneLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldRewardRuneText2"), WMID.vRuneIndexList[RuneIndex]));
                        mRuneItem = DM.BuyRuneItem(RuneIndex, false);
                        DM.AddRuneItem(mRuneItem);
                        DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mRuneItem.nRuneReinforce.Value + 1);
                        DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
                        SpriteSetting();
                    } else {
                        mFirstClearObject.SetActive(false);
                        // Repeat clears roll for a rune. The stage's base percent is raised by
                        // each filled equip slot's job ability. Example: 10 plus two heroes at 5
                        // each gives 20, so Random.Range(0,100) < 20 succeeds in 20 of 100
                        // outcomes.
                        int Per = WMID.nTotalRunePer;
                        for (int i = 0; i < 5; i++) {
                            int EquipIndex = DO.mDungeonData.mUseEquipIndex[i];
                            // A slot counts only when an equip index is set and its equip object
                            // has a unit. The hero at the same position in the World deck supplies
                            // the ability value.
                            if (EquipIndex != -1 && DO.mDungeonEquipObjects[i].mUO != null) {
                                int UnitIndex = DM.vDeckStorage[HDDefine.DeckType.World].HeroIndexs[i];
                                Per += (int)DM.GetJobAbilityValue(UnitIndex, HeroJobAbilityType.WorldDungeonRuneGetPerUp, DungeonType.WorldDungeon);
                            }
                        }
                        if (UnityEngine.Random.Range(0,100) < Per) {
                            
                            WorldEmptyObject.SetActive(false);
                            WorldRuneObject.SetActive(true);
                            int RuneIndex = DM.GetGambleIndex(WMID.vRunePerList);
                            WorldRuneLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldRewardRuneText2"), WMID.vRuneIndexList[RuneIndex]));
                            mRuneItem = DM.BuyRuneItem(RuneIndex, false);
                            DM.AddRuneItem(mRuneItem);
                            DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mRuneItem.nRuneReinforce.Value + 1);
                            DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
                            SpriteSetting();
                        } else {
                            WorldEmptyObject.SetActive(true);
                            WorldRuneObject.SetActive(false);
                        }
                    }


                    // Unity's integer Random.Range excludes its maximum, so the gold falls between
                    // Min and Max minus 1.
                    int Gold = UnityEngine.Random.Range(WMID.nGold.Min.Value, WMID.nGold.Max.Value);
                    WorldGoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardGoldText") ,Gold));
                    DM.addGold(Gold);
                } else {

                    // A failed world run shows all three stars as missed and 0 gold, and grants
                    // nothing.
                    WorldTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldResultPopup_TItleFailedText"), DM.mWorldMapNowWorldIndex + 1, DM.mWorldMapNowStageIndex + 1));
                    for (int i = 0; i < 3; i++) {
                        BigStarSprites[i].spriteName = "ui_worldmap_36";
                        SmallStarSprites[i].spriteName = "ui_worldmap_17";
                        WorldConditionResultLabels[i].ForceText(HDTextLanguage.TextManager.instance.GetText("WorldResultFailedText"));
                    }
                    WorldGoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardGoldText"), 0));
                    WorldEmptyObject.SetActive(true);
                    WorldRuneObject.SetActive(false);
                }
                break;
            case HDDefine.DungeonType.TreasureDungeon:
                if (!DM.mSpecialDungeonMissionFailed) {
                    // Floors are one-based while the treasure data is zero-based, so floor 1 reads
                    // entry 0.
                    TreasureDungeonMonData TDMD = DM.mTreasureDungeonData.GetMonsterInfo(DM.mTreasureSelectFloor - 1, 0);
                    // The first roll decides gold against Common.TreasureGoldPercent out of 100.
                    // Otherwise a star grade is drawn and a second roll may turn it into a hammer
                    // of that grade.
                    int Gamble = UnityEngine.Random.Range(0, 100);
                    
                    if (Gamble < Common.TreasureGoldPercent) {
                        EmptyProduct.SetActive(false);
                        GoldProduct.SetActive(true);
                        Star3Product.SetActive(false);
                        Star4Product.SetActive(false);
                        Star5Product.SetActive(false);
                        GoldLabel.gameObject.SetActive(true);
                        Hammer3Product.SetActive(false);
                        Hammer4Product.SetActive(false);
                        Hammer5Product.SetActive(false);
                        mTreasureTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupTitleText"),DM.mTreasureSelectFloor));
                        GoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardGoldText") , TDMD.nRewardGold));
                        DataManager.instance.addGold(TDMD.nRewardGold);
                    } else {
                        mTreasureTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupTitleText"), DM.mTreasureSelectFloor));
                        EmptyProduct.SetActive(false);
                        GoldProduct.SetActive(false);
                        CommentLabelObject.SetActive(true);
                        GoldLabel.gameObject.SetActive(false);
                        vGambleList.Clear();
                        // Builds a weighted list with one entry per percent point. Example:
                        // 60/30/10 gives 100 entries, and a uniform index returns grade 0 with 60
                        // percent chance. The grades map to 3, 4 and 5 stars.
                        for (int i = 0; i < TDMD.nRewardStar3Percent; i++) {
                            vGambleList.Add(0);
                        }
                        for (int i = 0; i < TDMD.nRewardStar4Percent; i++) {
                            vGambleList.Add(1);
                        }
                        for (int i = 0; i < TDMD.nRewardStar5Percent; i++) {
                            vGambleList.Add(2);
                        }

                        int RandNum = UnityEngine.Random.Range(0, vGambleList.Count);
                        switch (vGambleList[RandNum]) {
                            case 0:
                                int Rand = UnityEngine.Random.Range(0, 100);
                                
                                // A roll below TreasureRewardHammerPercent swaps the star item for
                                // a 3-grade hammer and shows the comment text in the gold label.
                                // Otherwise the star count at gamble slot 2 is increased. Cases 1
                                // and 2 repeat this with hammer 4 or 5 and slots 3 or 4.
                                if (Rand < Common.TreasureRewardHammerPercent) {
                                    Star3Product.SetActive(false);
                                    Star4Product.SetActive(false);
                                    Star5Product.SetActive(false);

                                    CommentLabelObject.SetActive(false);
                                    Hammer3Product.SetActive(true);
                                    Hammer4Product.SetActive(false);
                                    Hammer5Product.SetActive(false);
                                    GoldLabel.gameObject.SetActive(true);
                                    GoldLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupComment"));
                                    DM.sReinforceHammer3.Value++;
                                } else {
                                    Star3Product.SetActive(true);
                                    Star4Product.SetActive(false);
                                    Star5Product.SetActive(false);
                                    Hammer3Product.SetActive(false);
                                    Hammer4Product.SetActive(false);
                                    Hammer5Product.SetActive(false);
                                    GoldLabel.gameObject.SetActive(false);
                                    DM.sGambleDefines[2].Value++;
                                }
                                break;
                            case 1:
                                int Rand2 = UnityEngine.Random.Range(0, 100);
                                
                                if (Rand2 < Common.TreasureRewardHammerPercent) {
                                    Star3Product.SetActive(false);
                                    Star4Product.SetActive(false);
                                    Star5Product.SetActive(false);
                                    CommentLabelObject.SetActive(false);
                                    Hammer3Product.SetActive(false);
                                    Hammer4Product.SetActive(true);
                                    Hammer5Product.SetActive(false);
                                    GoldLabel.gameObject.SetActive(true);
                                    GoldLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupComment"));
                                    DM.sReinforceHammer4.Value++;
                                } else {
                                    Star3Product.SetActive(false);
                                    Star4Product.SetActive(true);
                                    Star5Product.SetActive(false);
                                    Hammer3Product.SetActive(false);
                                    Hammer4Product.SetActive(false);
                                    Hammer5Product.SetActive(false);
                                    GoldLabel.gameObject.SetActive(false);
                                    DM.sGambleDefines[3].Value++;
                                }
                                break;
                            case 2:
                                int Rand3 = UnityEngine.Random.Range(0, 100);
                                
                                if (Rand3 < Common.TreasureRewardHammerPercent) {
                                    Star3Product.SetActive(false);
                                    Star4Product.SetActive(false);
                                    Star5Product.SetActive(false);
                                    CommentLabelObject.SetActive(false);
                                    Hammer3Product.SetActive(false);
                                    Hammer4Product.SetActive(false);
                                    Hammer5Product.SetActive(true);
                                    GoldLabel.gameObject.SetActive(true);
                                    GoldLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupComment"));
                                    DM.sReinforceHammer5.Value++;
                                } else {
                                    Star3Product.SetActive(false);
                                    Star4Product.SetActive(false);
                                    Star5Product.SetActive(true);
                                    Hammer3Product.SetActive(false);
                                    Hammer4Product.SetActive(false);
                                    Hammer5Product.SetActive(false);
                                    GoldLabel.gameObject.SetActive(false);
                                    DM.sGambleDefines[4].Value++;
                                }
                                break;
                        }
                    }
                } else {
                    // A failed treasure run shows only the empty product, and nothing is granted.
                    mTreasureTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("TreasureResultPopupCommentText"),DM.mTreasureSelectFloor));
                    EmptyProduct.SetActive(true);
                    GoldProduct.SetActive(false);
                    Star3Product.SetActive(false);
                    Star4Product.SetActive(false);
                    Star5Product.SetActive(false);
                    Hammer3Product.SetActive(false);
                    Hammer4Product.SetActive(false);
                    Hammer5Product.SetActive(false);
                    CommentLabelObject.SetActive(false);
                }
                break;
            case HDDefine.DungeonType.DragonRaid:
                // A cleared raid turns off both auto modes, because JoinDungeon refuses a raid
                // that is already cleared. The failed flag is reset whatever the outcome, so the
                // check below never stops auto mode after a failed raid.
                if (DM.mDragonRaidClearFlag[(int)DM.mDifficultyType]) {
                    DM.mDungeonAutoStartFlag = false;
                    DM.mDungeonAutoNextFlag = false;
                }
                DM.mSpecialDungeonMissionFailed = false;
                break;
        }

        // Fourth pass: for every type except the raid, a failed run cancels both auto modes and
        // clears the failed flag. The raid handled its own flags in the case above.
        if (DM.mNowViewDungeon != HDDefine.DungeonType.DragonRaid) {
            if (DM.mSpecialDungeonMissionFailed) {
                DM.mDungeonAutoStartFlag = false;
                DM.mDungeonAutoNextFlag = false;
                DM.mSpecialDungeonMissionFailed = false;
            }
        }

        // Auto-start takes precedence. When it is set, auto-next is cleared first, so the second
        // block falls into its else branch. Only one animation and one countdown can be active.
        if (DM.mDungeonAutoStartFlag) {
            mAutoWaitTime = Common.AutoPlayWaitTime;
            DM.mDungeonAutoNextFlag = false;
            AutoStartTR.enabled = true;
            AutoNextTP.enabled = false;
            AutoTimeCountLabel.ForceText("5");
        } else {
            AutoStartTR.enabled = false;
        }
        if (DM.mDungeonAutoNextFlag) {
            DM.mDungeonAutoStartFlag = false;
            mAutoWaitTime = Common.AutoPlayWaitTime;
            AutoStartTR.enabled = false;
            AutoNextTP.enabled = true;
            AutoTimeCountLabel.ForceText("5");
        } else {
            AutoNextTP.enabled = false;
        }
        // The OK button reads as the go text while a countdown is running, and as exit otherwise.
        AutoTimeBackground.SetActive(DM.mDungeonAutoStartFlag || DM.mDungeonAutoNextFlag);

        if (AutoTimeBackground.activeSelf) {
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DungeonCellGoText"));
        } else {
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
        }
    }
    /// <summary>
    /// While an auto mode is on, OK joins immediately instead of waiting for the countdown.
    /// Otherwise it restores the main UI and returns to the world map (for world and raid) or to
    /// the NormalDungeon1 view, then closes.
    /// </summary>
    public void ClickOkay() {
        if (DM.mDungeonAutoStartFlag || DM.mDungeonAutoNextFlag) {
            JoinDungeon();
        } else {
            // The dungeon just shown is stored before leaving.
            DM.mBackupDungeonType = DM.mNowViewDungeon;
            DungeonObject DO = DataManager.instance.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1];

            HDSceneManager.instance.loadingWallSetting(0);
            DataManager.instance.GM.GuideUIObject.SetActive(true);
            DataManager.instance.GM.MenuWidget.gameObject.SetActive(true);
            DataManager.instance.GM.MenuArrowWidget.gameObject.SetActive(true);
            DataManager.instance.GM.AssistUIObject.SetActive(true);
            DataManager.instance.GuideMissionRefresh();
            DataManager.instance.GM.SpecialDungeonBottomBlock.SetActive(false);

            switch (DM.mNowViewDungeon) {
                case HDDefine.DungeonType.WorldDungeon:
                    // After a successful clear of world index 9, stage 19, the code treats this as
                    // the end of a difficulty. It moves to the first stage of the next difficulty,
                    // or stays on that stage at Hell.
                    if (!isFailed && DM.mWorldMapNowWorldIndex >= 9 && DM.mWorldMapNowStageIndex >= 19) {
                        if (DM.mDifficultyType == WorldMapDifficultyType.Hell) {
                            DM.mWorldMapNowWorldIndex = 9;
                            DM.mWorldMapNowStageIndex = 19;
                        } else {
                            DM.mDifficultyType++;
                            DM.mWorldMapNowWorldIndex = 0;
                            DM.mWorldMapNowStageIndex = 0;
                        }
                    }
                    
                    DataManager.instance.GM.JoinWorldMap();
                    // The world and raid cases call JoinWorldMap and then set different return
                    // flags on GM.
                    DM.GM.ComebackWorldMap = true;
                    break;
                case HDDefine.DungeonType.DragonRaid:
                    DataManager.instance.GM.JoinWorldMap();
                    DM.GM.ComebackDragonRaid = true;
                    break;
                default:
                    HDSceneManager.instance.ChangeView(DO.LoadMethod, DO.FinishedMethod);
                    break;
            }
            ClickClosePopup();
        }
    }
    /// <summary>
    /// Spends SpecialDungeonReward2XCost cash and adds RewardValue once more, which doubles what
    /// Setting granted. Only the gold and attribute-stone types have a case here. Afterwards it
    /// leaves to the NormalDungeon1 view like ClickOkay. With too little cash it opens a select
    /// popup and stays open.
    /// </summary>
    public void Click2X() {

        if (Common.SpecialDungeonReward2XCost <= DataManager.instance.sCash.Value) {

            DataManager.instance.useCash(Common.SpecialDungeonReward2XCost);

            switch (DataManager.instance.mNowViewDungeon) {
                case HDDefine.DungeonType.GoldDungeon:
                    DataManager.instance.addGold(RewardValue);
                    break;
                case HDDefine.DungeonType.FireDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Fire, RewardValue);
                    break;
                case HDDefine.DungeonType.WaterDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Water, RewardValue);
                    break;
                case HDDefine.DungeonType.ThunderDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Thunder, RewardValue);
                    break;
                case HDDefine.DungeonType.EarthDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Earth, RewardValue);
                    break;
                case HDDefine.DungeonType.DarkDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Dark, RewardValue);
                    break;
                case HDDefine.DungeonType.LightDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Light, RewardValue);
                    break;
                case HDDefine.DungeonType.NoneDungeon:
                    DataManager.instance.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Neutral, RewardValue);
                    break;
            }

            
            DungeonObject DO = DataManager.instance.mDungeonObjectList[HDDefine.DungeonType.NormalDungeon1];

            HDSceneManager.instance.loadingWallSetting(0);
            DataManager.instance.GM.GuideUIObject.SetActive(true);
            DataManager.instance.GM.MenuWidget.gameObject.SetActive(true);
            DataManager.instance.GM.MenuArrowWidget.gameObject.SetActive(true);
            DataManager.instance.GM.AssistUIObject.SetActive(true);
            DataManager.instance.GuideMissionRefresh();
            DataManager.instance.GM.SpecialDungeonBottomBlock.SetActive(false);
            HDSceneManager.instance.ChangeView(DO.LoadMethod, DO.FinishedMethod);
            ClickClosePopup();
        } else {
            SelectPopup SP = HDPopup.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            SP.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false,DataManager.instance.MagicStoneLackGotoShop, null, true);
        }
    }
    /// <summary>
    /// Starts the next run of the current deck type. Every refusal (no weapon, too few tickets, all
    /// stages cleared, full rune inventory, raid already cleared) clears both auto flags, stops the
    /// animations and resets JoinFlag and mClickFlag, so the player can try again by hand.
    /// </summary>
    public void JoinDungeon() {
        if (mClickFlag) {
            return;
        }
        mClickFlag = true;

        bool CheckFlag = false;
        JoinFlag = true;
        // A run needs at least one of the deck's 5 item slots to hold an index other than -1.
        for (int i = 0; i < 5; i++) {
            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] != -1) {
                CheckFlag = true;
                break;
            }
        }
        if (!CheckFlag) {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonEmptyWeaponText"), false);
            AutoTimeBackground.SetActive(false);
            AutoTimeCountLabel.ForceText("5");
            DM.mDungeonAutoNextFlag = DM.mDungeonAutoStartFlag = false;
            AutoNextTP.enabled = AutoStartTR.enabled = false;
            JoinFlag = mClickFlag = false;
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
            return;
        }
        switch (DM.mDeckType) {
            case HDDefine.DeckType.Gold:

                // The gold dungeon is the only deck type here that spends its 5 tickets at join
                // time, before the new run is created.
                if (DM.mGoldDungeonTicket.Value >= 5) {
                    DM.UseTicket(5, HDDefine.SelectDungeonType.GoldDungeon);
                    // The experience is the 5 tickets spent × SpecialDungeonJoinExp.
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject gDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(gDO.LoadMethod, gDO.FinishedMethod);
                    ClickClosePopup();
                } else {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("GoldDungeonTicketLack"), false);

                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                }
                break;
            case HDDefine.DeckType.Week_Fire:
            case HDDefine.DeckType.Week_Water:
            case HDDefine.DeckType.Week_Thunder:
            case HDDefine.DeckType.Week_Earth:
            case HDDefine.DeckType.Week_Dark:
            case HDDefine.DeckType.Week_Light:
            case HDDefine.DeckType.Week_Neutral:
                // With auto-start on, the weekly run only checks tickets. Without it, an
                // all-cleared dungeon is refused before the ticket check. In both paths auto-next
                // after a success advances the floor by one before the join.
                if (DM.mDungeonAutoStartFlag) {
                    if (DM.mSpecialTicket.Value >= 5) {
                        if (DM.mDungeonAutoNextFlag && !isFailed) {
                            DataManager.instance.mWeeklySelectFloor++;
                        }
                        DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                        DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                        DungeonObject aDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);
                        HDSceneManager.instance.loadingWallSetting(0);
                        HDSceneManager.instance.ChangeView(aDO.LoadMethod, aDO.FinishedMethod);
                        ClickClosePopup();
                    } else {
                        PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonTicketLack"), false);
                        AutoTimeBackground.SetActive(false);
                        AutoTimeCountLabel.ForceText("5");
                        DM.mDungeonAutoNextFlag = false;
                        DM.mDungeonAutoStartFlag = false;
                        AutoNextTP.enabled = false;
                        AutoStartTR.enabled = false;
                        JoinFlag = false;
                        mClickFlag = false;
                        EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                    }
                } else if (DM.isAllClearWeeklyStage(DM.mNowViewDungeon)) {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("AllClearStageText"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                } else if (DM.mSpecialTicket.Value >= 5) {

                    if (DM.mDungeonAutoNextFlag && !isFailed) {
                        DataManager.instance.mWeeklySelectFloor++;
                    }
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject aDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(aDO.LoadMethod, aDO.FinishedMethod);
                    ClickClosePopup();
                } else {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonTicketLack"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                }
                break;
            case HDDefine.DeckType.Treasure:
                // Mirrors the weekly branch with treasure tickets and mTreasureSelectFloor.
                if (DM.mDungeonAutoStartFlag) {
                    if (DM.mTreasureDungeonTicket.Value >= 5) {
                        if (DM.mDungeonAutoNextFlag && !isFailed) {
                            DataManager.instance.mTreasureSelectFloor++;
                        }
                        DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                        DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                        DungeonObject DO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);

                        HDSceneManager.instance.loadingWallSetting(0);
                        HDSceneManager.instance.ChangeView(DO.LoadMethod, DO.FinishedMethod);
                        ClickClosePopup();
                    } else {
                        PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTicketLack"), false);
                        AutoTimeBackground.SetActive(false);
                        AutoTimeCountLabel.ForceText("5");
                        DM.mDungeonAutoNextFlag = false;
                        DM.mDungeonAutoStartFlag = false;
                        AutoNextTP.enabled = false;
                        AutoStartTR.enabled = false;
                        JoinFlag = false;
                        mClickFlag = false;
                        EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                    }
                } else if (DM.isAllClearTreasureStage() == true) {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("AllClearStageText"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                } else if (DM.mTreasureDungeonTicket.Value >= 5) {

                    if (DM.mDungeonAutoNextFlag && !isFailed) {
                        DataManager.instance.mTreasureSelectFloor++;
                    }
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject DO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(DO.LoadMethod, DO.FinishedMethod);
                    ClickClosePopup();
                } else {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTicketLack"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                }
                break;
            case HDDefine.DeckType.World:

                // World runs are refused first when the rune inventory check with argument 0
                // returns true.
                if (DM.isRuneInventoryFullAndAdvice(0)) {
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                } else if (DM.mDungeonAutoStartFlag) {
                    // The ticket cost and building experience use the stage shown now, read before
                    // auto-next moves to the next stage.
                    WorldMapInfoData WMI = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);
                    if (DM.mWorldDungeonTicket.Value >= WMI.nNeedTicket) {

                        if (DM.mDungeonAutoNextFlag && !isFailed) {
                            // Auto-next steps to the next stage. Stage 19 wraps to stage 0 of the
                            // next world, and world 9, stage 19 wraps to the next difficulty.
                            // Example: world 3, stage 19 becomes world 4, stage 0.
                            if (DM.mWorldMapNowWorldIndex >= 9 && DM.mWorldMapNowStageIndex >= 19) {
                                DM.mDifficultyType++;
                                DM.mWorldMapNowWorldIndex = 0;
                                DM.mWorldMapNowStageIndex = 0;
                            } else if (DM.mWorldMapNowStageIndex >= 19) {
                                DM.mWorldMapNowWorldIndex++;
                                DM.mWorldMapNowStageIndex = 0;
                            } else {
                                DataManager.instance.mWorldMapNowStageIndex++;
                            }

                            
                            
                        }
                        DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, WMI.nNeedTicket * Common.SpecialDungeonJoinExp);
                        DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                        DungeonObject WDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);
                        HDSceneManager.instance.loadingWallSetting(0);
                        HDSceneManager.instance.ChangeView(WDO.LoadMethod, WDO.FinishedMethod);
                        ClickClosePopup();
                    } else {
                        PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTicketLack"), false);
                        AutoTimeBackground.SetActive(false);
                        AutoTimeCountLabel.ForceText("5");
                        DM.mDungeonAutoNextFlag = false;
                        DM.mDungeonAutoStartFlag = false;
                        AutoNextTP.enabled = false;
                        AutoStartTR.enabled = false;
                        JoinFlag = false;
                        mClickFlag = false;
                        EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                    }
                } else if (DM.isAllClearWorldStage()) {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("AllClearStageText"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                } else {
                    WorldMapInfoData WMI = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);
                    if (DM.mWorldDungeonTicket.Value >= WMI.nNeedTicket) {

                        if (DM.mDungeonAutoNextFlag && !isFailed) {
                            if (DM.mWorldMapNowWorldIndex >= 9 && DM.mWorldMapNowStageIndex >= 19) {
                                DM.mDifficultyType++;
                                DM.mWorldMapNowWorldIndex = 0;
                                DM.mWorldMapNowStageIndex = 0;
                            } else if (DM.mWorldMapNowStageIndex >= 19) {
                                DM.mWorldMapNowWorldIndex++;
                                DM.mWorldMapNowStageIndex = 0;
                            } else {
                                DataManager.instance.mWorldMapNowStageIndex++;
                            }

                            
                        }
                        DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, WMI.nNeedTicket * Common.SpecialDungeonJoinExp);
                        DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                        DungeonObject WDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);
                        HDSceneManager.instance.loadingWallSetting(0);
                        HDSceneManager.instance.ChangeView(WDO.LoadMethod, WDO.FinishedMethod);
                        ClickClosePopup();
                    } else {
                        PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTicketLack"), false);
                        AutoTimeBackground.SetActive(false);
                        AutoTimeCountLabel.ForceText("5");
                        DM.mDungeonAutoNextFlag = false;
                        DM.mDungeonAutoStartFlag = false;
                        AutoNextTP.enabled = false;
                        AutoStartTR.enabled = false;
                        JoinFlag = false;
                        mClickFlag = false;
                        EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                    }
                }
                break;
            case HDDefine.DeckType.DragonRaid:
                if (DM.mDragonRaidClearFlag[(int)DM.mDifficultyType]) {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SDP_ClearRaidDungeonText"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
                } else if (DM.isRuneInventoryFullAndAdvice(0)) {
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                } else if (DM.mWorldDungeonTicket.Value >= Common.DragonRaidStartTicketCount + Common.DragonRaidAccTicketCount * DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]) {
                    DM.UseTicket(Common.DragonRaidStartTicketCount + Common.DragonRaidAccTicketCount * DM.mDragonTodayPlayCount[(int)DM.mDifficultyType], HDDefine.SelectDungeonType.WorldDungeon);
                    DungeonObject WDO = DataManager.instance.JoinSpecialDungeon(DM.mNowViewDungeon);
                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(WDO.LoadMethod, WDO.FinishedMethod);
                    DataManager.instance.FirstUpdateTicketFreeFlag = true;
                    DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]++;
                    ClickClosePopup();
                } else {
                    PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTicketLack"), false);
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                }
                break;
        }
    }
    /// <summary>
    /// Toggles auto-start. Turning it on clears auto-next, restarts the countdown and shows the
    /// timer. Turning it off hides the timer.
    /// </summary>
    public void ClickAutoStart() {
        DM.mDungeonAutoStartFlag = !DM.mDungeonAutoStartFlag;
        if (DM.mDungeonAutoStartFlag) {
            mAutoWaitTime = Common.AutoPlayWaitTime;
            DM.mDungeonAutoNextFlag = false;
            AutoStartTR.enabled = true;
            AutoNextTP.enabled = false;
            AutoTimeBackground.SetActive(true);
            AutoTimeCountLabel.ForceText("5");
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DungeonCellGoText"));
        } else {
            AutoStartTR.enabled = false;
            AutoTimeBackground.SetActive(false);
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
        }
    }
    /// <summary>
    /// Toggles auto-next, except for the gold dungeon and dragon raid, where it returns without
    /// changes. Turning it on clears auto-start, so the two modes stay exclusive.
    /// </summary>
    public void ClickAutoNext() {
        if (DM.mNowViewDungeon == HDDefine.DungeonType.GoldDungeon || DM.mNowViewDungeon == HDDefine.DungeonType.DragonRaid) {
            return;
        }
        DM.mDungeonAutoNextFlag = !DM.mDungeonAutoNextFlag;
        if (DM.mDungeonAutoNextFlag) {
            DM.mDungeonAutoStartFlag = false;
            mAutoWaitTime = Common.AutoPlayWaitTime;
            AutoStartTR.enabled = false;
            AutoNextTP.enabled = true;
            AutoTimeBackground.SetActive(true);
            AutoTimeCountLabel.ForceText("5");
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DungeonCellGoText"));
        } else {
            AutoNextTP.enabled = false;
            AutoTimeBackground.SetActive(false);
            EnterLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Exit"));
        }
    }
    /// <summary>
    /// Clears the result-showing flag set in Setting before the popup closes. All leave and join
    /// paths close through this method.
    /// </summary>
    public void ClickClosePopup() {

        DataManager.instance.mIsDungeonResultFlag = false;
        ClosePopup();
    }
    /// <summary>
    /// Sizes the world rune sprite to fit its frame. MakePixelPerfect first restores the native
    /// size, then both sides are scaled by frame width over native width minus a per-shape gap.
    /// Example: frame 80, native 100, Rectangle gap 0.1 gives 0.8 - 0.1 = 0.7, so the width becomes
    /// 70.
    /// </summary>
    void SpriteSetting() {
        mRuneSprite.spriteName = DM.GetRuneSpriteName(mRuneItem.eRuneType, mRuneItem.nRuneReinforce.Value);
        mRuneSprite.MakePixelPerfect();
        float gap = 0f;
        switch (mRuneItem.eRuneType) {
            case HDDefine.RuneType.Rectangle:
                gap = 0.1f;
                break;
            case HDDefine.RuneType.Pentagon:
                gap = 0.07f;
                break;
            case HDDefine.RuneType.Hexagon:
                gap = 0f;
                break;
            default:
                gap = 0f;
                break;
        }
        float DiffRate = (float)mRuneRect.width / (float)mRuneSprite.width - gap;
        mRuneSprite.width = (int)(mRuneSprite.width * DiffRate);
        mRuneSprite.height = (int)(mRuneSprite.height * DiffRate);
    }
    /// <summary>
    /// Same fitting for the raid rune, with larger gap values subtracted from the ratio. Example:
    /// frame 200, native 100, Rectangle gap 1.1 gives 2.0 - 1.1 = 0.9, so the width becomes 90.
    /// </summary>
    void DragonRaidRuneSetting() {
        mDragonRaidRuneSprite.spriteName = DM.GetRuneSpriteName(DM.mDragonRaidRuneType[(int)DM.mDifficultyType], DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType]);
        mDragonRaidRuneSprite.MakePixelPerfect();
        float gap = 0f;
        switch (DM.mDragonRaidRuneType[(int)DM.mDifficultyType]) {
            case HDDefine.RuneType.Rectangle:
                gap = 1.1f;
                break;
            case HDDefine.RuneType.Pentagon:
                gap = 1.07f;
                break;
            case HDDefine.RuneType.Hexagon:
                gap = 0.95f;
                break;
            default:
                gap = 1f;
                break;
        }
        float DiffRate = (float)mDragonRaidRuneRect.width / (float)mDragonRaidRuneSprite.width - gap;
        mDragonRaidRuneSprite.width = (int)(mDragonRaidRuneSprite.width * DiffRate);
        mDragonRaidRuneSprite.height = (int)(mDragonRaidRuneSprite.height * DiffRate);
    }

    /// <summary>
    /// Maps the dragon's attribute to its localized name. Any attribute without its own case falls
    /// back to the fire dragon text.
    /// </summary>
    string getDragonName(HDDefine.AttributeType aType) {
        switch (aType) {
            case HDDefine.AttributeType.Fire:
                return HDTextLanguage.TextManager.instance.GetText("FireDragonText");
            case HDDefine.AttributeType.Water:
                return HDTextLanguage.TextManager.instance.GetText("WaterDragonText");
            case HDDefine.AttributeType.Thunder:
                return HDTextLanguage.TextManager.instance.GetText("ThunderDragonText");
            case HDDefine.AttributeType.Earth:
                return HDTextLanguage.TextManager.instance.GetText("EarthDragonText");
            case HDDefine.AttributeType.Dark:
                return HDTextLanguage.TextManager.instance.GetText("DarkDragonText");
            case HDDefine.AttributeType.Light:
                return HDTextLanguage.TextManager.instance.GetText("LightDragonText");
            case HDDefine.AttributeType.Neutral:
                return HDTextLanguage.TextManager.instance.GetText("NeutralDragonText");
            default:
                return HDTextLanguage.TextManager.instance.GetText("FireDragonText");
        }
    }
}
