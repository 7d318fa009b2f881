/*
 * Runs the deck check popup shown before a special dungeon run. Setting reads the deck kept in
 * DataManager for the chosen deck type, fills five hero and weapon slots, and switches the title,
 * bottom panel and ticket icon for gold, weekly attribute, treasure, world or dragon raid runs.
 * The slot buttons store a slot number in DataManager and open a job or item selection popup, and
 * Refresh redraws the slots. JoinDungeon needs at least one weapon and enough tickets, then starts
 * the dungeon view and closes the popup; otherwise it shows a toast and resets. The auto start and
 * auto next toggles keep their flags in DataManager and start a countdown that UpdatePopup runs
 * down each frame until it calls JoinDungeon once.
 */
using UnityEngine;
using HDStruct;

public class SelectDeckPopup : HDPopup.PopupBase
{
    public delegate void ButtonDelegate();
    public ButtonDelegate mYesDelegate;

    #region variable

    // Label.
    public HDLabel TitleLabel;

    /// <summary>
    /// Per-slot arrays indexed 0 to 4. The slot loops in Setting and Refresh index every one of
    /// them for five slots, so each array needs at least five entries in the inspector.
    /// </summary>
    public GameObject[] HeroPlusSprites;
    public GameObject[] WeaponPlusSprites;

    public HDLabel[] HeroNameLabels;
    public UISprite[] HeroSprites;
    public UIButton[] HeroButtons;
    public UISprite[] HeroStarSprites;
    public InventoryObject[] UseWeaponObjects;

    /// <summary>
    /// Setting hides all four bottom panels and then the deck type switch shows at most one of
    /// them. Dragon raid shows none of these and uses DragonRaidParent instead.
    /// </summary>
    public GameObject BottomGoldDungeon;
    public GameObject BottomWeeklyDungeon;
    public GameObject BottomTreasureDungeon;
    public GameObject BottomWorldDungeon;

    public UISprite WeeklyRewardAttributeStoneSprite;
    public HDLabel WeeklyRewardCountLabel;

    /// <summary>
    /// Dungeon type given to Setting. JoinDungeon passes it to JoinSpecialDungeon, and
    /// ClickAutoNext refuses to toggle when it is GoldDungeon. The deck type is kept on DataManager
    /// instead.
    /// </summary>
    public HDDefine.DungeonType mDungeonType;

    /// <summary>
    /// Tweens on the auto start and auto next controls. Each one is enabled only while its own auto
    /// mode is on, and every reset path in this class disables both.
    /// </summary>
    public TweenRotation AutoStartTR;
    public TweenPosition AutoNextTP;
    public GameObject AutoTimeBackground;
    public HDLabel AutoTimeCountLabel;


    /// <summary>
    /// Setting hides all four ticket icons, and each deck type case shows one. Dragon raid shows
    /// the world ticket icon, which matches JoinDungeon charging its cost in world dungeon tickets.
    /// </summary>
    public GameObject GoldTicketSprite;
    public GameObject WeeklyTicketSprite;
    public GameObject TreasureTicketSprite;
    public GameObject WorldTicketSprite;

    /// <summary>
    /// Shown only in the dragon raid case of Setting and hidden for every other deck type.
    /// </summary>
    public GameObject NextBlockObject;

    /// <summary>
    /// Three treasure lock overlays and their labels, paired by position with
    /// Common.TreasureOpenStage[0], [1] and [2] in Setting.
    /// </summary>
    public GameObject[] TreasureLockObject;
    public HDLabel[] TreasureLockLabel;

    public HDLabel WorldProductGoldLabel;
    public HDLabel WorldProductRuneLabel;
    /// <summary>
    /// Cost text written with a leading minus sign. Setting writes -5 as the default, and the world
    /// and dragon raid cases replace it with their own cost.
    /// </summary>
    public UILabel TicketCountLabel;

    public GameObject DragonRaidParent;
    public UISprite DragonRaidRuneSprite;
    /// <summary>
    /// Only its width is read, in SpriteSetting.
    /// </summary>
    public UIWidget mDragonRiadRuneRect;
    public HDLabel DragonRaidRuneLevelLabel;
    public UISprite DragonRaidAttributeSprite;
    public HDLabel DragonRaidSkillLabel;
    public HDLabel DragonRaidHPLabel;
    public UISlider DragonRaidSlider;
    /// <summary>
    /// Maximum HP of today's dragon for the current difficulty. Setting caches it and uses it as
    /// the divisor for the HP slider.
    /// </summary>
    long mHPMax;

    /// <summary>
    /// Join guard. JoinDungeon sets it when a join starts and clears it only on the paths that give
    /// up the join. This stops a repeated button press, or the countdown running out, from starting
    /// two runs. Setting clears it for a fresh popup.
    /// </summary>
    bool mClickFlag;

    #endregion

    /// <summary>
    /// DataManager instance cached by InitializePopup. Every other method reads through it, so
    /// InitializePopup must have run before Setting or any click handler is called.
    /// </summary>
    DataManager DM;
    
    public HDButton CloseButton;

    /// <summary>
    /// Fills the base popup fields: the tweens found among the children, the alpha tweens of the
    /// two background sprites, the panel and the child named BackgroundPanel. It then picks the
    /// Scale2 appear animation. If no child is named BackgroundPanel, Find returns null and the
    /// .gameObject access throws.
    /// </summary>
    protected override void InitializePopup()
    {
        // Base Initialize.
        m_MeObject = this.gameObject;

        // Get Components.
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2); 


        // Check and Add Some.
        if( CloseButton != null ) 
        {
            // The close button is flagged as a no button, but only when the inspector reference is
            // set.
            CloseButton.NoButtonFlag = true;
        }

        DM = DataManager.instance;
    }
    /// <summary>
    /// These lifecycle hooks do nothing here. All setup happens in InitializePopup and Setting.
    /// </summary>
    protected override void StartPopup() {}
    protected override void EnablePopup() {}
    protected override void DisablePopup() {}
    /// <summary>
    /// Seconds left on the auto countdown. Only ClickAutoStart and ClickAutoNext set it, from
    /// Common.AutoPlayWaitTime.
    /// </summary>
    float mAutoWaitTime;
    /// <summary>
    /// The last whole second written to AutoTimeCountLabel, kept so the label is rewritten only
    /// when that second changes.
    /// </summary>
    int backupSec;
    /// <summary>
    /// Set by JoinDungeon, so UpdatePopup triggers at most one join per countdown. Every refusal
    /// path in JoinDungeon lowers it again.
    /// </summary>
    bool JoinFlag;

    /// <summary>
    /// Counts down only while an auto flag in DataManager is on. If either flag is turned on
    /// elsewhere, this popup counts down from whatever is left in mAutoWaitTime.
    /// </summary>
    protected override void UpdatePopup()
    {
        if (DM.mDungeonAutoStartFlag || DM.mDungeonAutoNextFlag)
        {
            mAutoWaitTime -= Time.deltaTime;

            // The label changes only when the rounded-up second changes. With a 5 second wait,
            // after 0.3 s the time is 4.7, which still rounds up to 5. At 3.95 it rounds up to 4,
            // so the label is written about once per second, not every frame.
            if (Mathf.CeilToInt(mAutoWaitTime) != backupSec)
            {
                backupSec = Mathf.CeilToInt(mAutoWaitTime);
                AutoTimeCountLabel.ForceText(backupSec.ToString());
            }

            // After reaching zero the time keeps going negative while the flags stay on, so
            // JoinFlag is what stops a call on every frame. If the join is refused, JoinDungeon
            // clears both auto flags, and the outer check then stops the countdown.
            if (mAutoWaitTime <= 0.0f)
            {
                if (!JoinFlag)
                    JoinDungeon();
            } 
        }
    }
    protected override void LateUpdatePopup() {}

    /// <summary>
    /// Prepares the popup for one deck type and dungeon type. It resets the auto state and the
    /// guards, redraws the five slots, and then sets the per-deck title, bottom panel, ticket icon
    /// and cost.
    /// </summary>
    public void Setting(HDDefine.DeckType deckType, HDDefine.DungeonType dType)
    {
        // Init Data
        DM.JobInitialize();
        AutoTimeBackground.SetActive(false);
        DM.mDungeonAutoStartFlag = false;
        DM.mDungeonAutoNextFlag = false;
        AutoTimeCountLabel.ForceText("5");
        AutoStartTR.enabled = false;
        AutoNextTP.enabled = false;

        // The deck type goes to DataManager because the slot loops, Refresh and JoinDungeon all
        // read the deck as DM.vDeckStorage[DM.mDeckType].
        DM.mDeckType = deckType;
        mDungeonType = dType;

        mClickFlag = false;
        JoinFlag = false;

        NextBlockObject.SetActive(false);

        GoldTicketSprite.SetActive(false);
        WeeklyTicketSprite.SetActive(false);
        TreasureTicketSprite.SetActive(false);
        WorldTicketSprite.SetActive(false);

        // Default cost for the deck types charged a flat 5 tickets in JoinDungeon. The world and
        // dragon raid cases below overwrite it.
        TicketCountLabel.text = "-5";
        
        // A hero index of 0 marks an empty hero slot and shows its plus sprite. An item index of
        // -1 marks an empty weapon slot.
        for (int i = 0; i < 5; i++)
        {
            // GetHeroJobSpriteName runs before the reads on the lines below. When the stored index
            // is out of range, it rewrites that slot to 0 in DataManager, so getStar and the
            // plus-sprite check then read 0.
            HeroSprites[i].spriteName = GetHeroJobSpriteName(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);
            HeroButtons[i].normalSprite = GetHeroJobSpriteName(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);

            HeroStarSprites[i].spriteName = getStar(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);
            HeroPlusSprites[i].SetActive(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] == 0);

            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] == -1)
            {
                UseWeaponObjects[i].Empty();
                UseWeaponObjects[i].LockObject.SetActive(false);

                WeaponPlusSprites[i].SetActive(true);
            }
            else
            {
                // An item index that no longer finds an inventory item is set back to -1 in the
                // shared deck storage. The deck itself then drops the weapon, and the weapon check
                // in JoinDungeon treats the slot as empty.
                if (DM.GetInventoryItem(DM.vDeckStorage[DM.mDeckType].ItemIndexs[i]) != null)
                {
                    UseWeaponObjects[i].InventorySetting(DM.vDeckStorage[DM.mDeckType].ItemIndexs[i]);
                    UseWeaponObjects[i].LockObject.SetActive(false);

                    WeaponPlusSprites[i].SetActive(false);
                }
                else
                {
                    DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] = -1;
                    UseWeaponObjects[i].Empty();
                    UseWeaponObjects[i].LockObject.SetActive(false);

                    WeaponPlusSprites[i].SetActive(true);
                }
            }
        }

        BottomGoldDungeon.SetActive(false);
        BottomWeeklyDungeon.SetActive(false);
        BottomTreasureDungeon.SetActive(false);
        BottomWorldDungeon.SetActive(false);

        DragonRaidParent.SetActive(false);

        // Each case picks the title and the panels. The default "-5" cost stays for gold, weekly
        // and treasure decks.
        switch (DM.mDeckType)
        {
            case HDDefine.DeckType.Gold:
                TitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("GoldDungeonTitleText"));

                GoldTicketSprite.SetActive(true);

                BottomGoldDungeon.SetActive(true);
                break;
            case HDDefine.DeckType.Week_Fire:
                // The weekly cases differ only in the title key, the stone sprite and the dungeon
                // type asked for. The title shows the 1-based floor, while GetRewardCount takes it
                // 0-based, so floor 3 reads reward entry 2.
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("FireDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone1";
                // mm is declared in this case and reused by the later weekly cases. C# allows this
                // because all sections of one switch share a single scope.
                MiniMax mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.FireDungeon, DM.mWeeklySelectFloor - 1);
                // The reward text is the minimum followed by a tilde, then the maximum passed
                // through the Common_Count format. A 2 to 4 range gives "2~" followed by the
                // formatted 4.
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Water:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("WaterDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone2";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.WaterDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Thunder:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("ThunderDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone3";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.ThunderDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Earth:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("EarthDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone4";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.EarthDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Dark:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("DarkDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone5";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.DarkDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Light:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("LightDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone6";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.LightDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Week_Neutral:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("NoneDungeonTitleText"), DM.mWeeklySelectFloor));
                BottomWeeklyDungeon.SetActive(true);
                WeeklyRewardAttributeStoneSprite.spriteName = "ui_attributestone7";
                mm = DM.mWeeklyDungeonData.GetRewardCount(HDDefine.DungeonType.NoneDungeon, DM.mWeeklySelectFloor - 1);
                WeeklyRewardCountLabel.ForceText(string.Format("{0}~", mm.Min) + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), mm.Max));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(true);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                break;
            case HDDefine.DeckType.Treasure:
                TitleLabel.ForceText(string.Format("{0} {1}", HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTitleText"), DM.mTreasureSelectFloor));
                BottomTreasureDungeon.SetActive(true);

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(false);
                WorldTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(true);

                // Each lock stays visible while the selected floor is below its opening stage and
                // hides at or above it. For example, with opening stages 10, 20 and 30 and floor
                // 25, the first two locks hide and the third stays shown.
                TreasureLockObject[0].SetActive( !(DM.mTreasureSelectFloor >= Common.TreasureOpenStage[0]) );
                TreasureLockObject[1].SetActive( !(DM.mTreasureSelectFloor >= Common.TreasureOpenStage[1]) );
                TreasureLockObject[2].SetActive( !(DM.mTreasureSelectFloor >= Common.TreasureOpenStage[2]) );

                TreasureLockLabel[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText(""), Common.TreasureOpenStage[0]) );
                TreasureLockLabel[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText(""), Common.TreasureOpenStage[1]) );
                TreasureLockLabel[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText(""), Common.TreasureOpenStage[2]) );
                break;
            case HDDefine.DeckType.World:
                TitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTitleText"));
                BottomWorldDungeon.SetActive(true);

                // Stage data is looked up by difficulty, world index and stage index. JoinDungeon
                // repeats the same lookup to charge pData.nNeedTicket, so the cost shown here
                // matches the amount checked there.
                WorldMapInfoData pData = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);
                WorldProductGoldLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldRewardGoldText"), pData.nGold.Min.Value, pData.nGold.Max.Value));
                int lastRuneIndex = 0;
                // Walks rune chances in order and stops at the first zero chance. lastRuneIndex ends as the
                // rune index of the last nonzero entry, and stays 0 if the first chance is already
                // zero.
                for (int i = 0; i < pData.vRunePerList.Length; i++)
                {
                    if (pData.vRunePerList[i] != 0)
                    {
                        lastRuneIndex = pData.vRuneIndexList[i];
                    }
                    else
                    {
                        break;
                    }
                }
                TicketCountLabel.text = string.Format("-{0}", pData.nNeedTicket);
                // The rune range runs from the first listed rune index to lastRuneIndex. With
                // chances {30, 20, 0, 10} and indexes {4, 5, 6, 7}, the loop stops at the zero and
                // the label shows 4 and 5. The entry after the zero is never reached.
                WorldProductRuneLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("WorldRewardRuneText"), pData.vRuneIndexList[0], lastRuneIndex));

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                WorldTicketSprite.SetActive(true);
                break;
            case HDDefine.DeckType.DragonRaid:
                // Dragon raid state is kept per difficulty in arrays on DataManager, each indexed
                // by the integer value of mDifficultyType.
                TitleLabel.ForceText(getDragonName(DM.mTodayDragonAttributeType[(int)DM.mDifficultyType]));
                DragonRaidParent.SetActive(true);

                GoldTicketSprite.SetActive(false);
                WeeklyTicketSprite.SetActive(false);
                TreasureTicketSprite.SetActive(false);
                WorldTicketSprite.SetActive(true);

                NextBlockObject.SetActive(true);
                // These three helpers read today's dragon data for the current difficulty and fill
                // the rune, attribute and skill parts of the raid panel.
                SpriteSetting();
                DragonAttributeSetting();
                DragonSkillSetting();

                DragonRaidMonData data = DM.mDragonRaidData.GetData(DM.mDifficultyType, DM.mTodayDragonSkillType[(int)DM.mDifficultyType]);
                MonsterInfoData dragon = DM.mMonsterData.GetData(DM.mTodayDragonMonsterIndex[(int)DM.mDifficultyType]);

                // The slider value is current HP over maximum HP as floats, so 250,000 of
                // 1,000,000 gives 0.25. The label groups digits, as in "250,000 / 1,000,000".
                mHPMax = DM.sDragonsMaxHp[(int)DM.mDifficultyType].Value;
                DragonRaidHPLabel.ForceText(string.Format("{0:#,##0} / {1:#,##0}", DM.sDragonsNowHp[(int)DM.mDifficultyType].Value, mHPMax));
                DragonRaidSlider.value = (float)DM.sDragonsNowHp[(int)DM.mDifficultyType].Value / (float)mHPMax;

                // The cost grows with today's plays: the start count plus the step times the
                // number of plays. With a start of 5, a step of 2 and 3 plays, it shows -11.
                // JoinDungeon charges the same amount and then adds one play.
                TicketCountLabel.text = string.Format("-{0}", Common.DragonRaidStartTicketCount + Common.DragonRaidAccTicketCount * DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]);
                break;
        }
    }




    /// <summary>
    /// Redraws only the five slots, using the same rules as Setting. The title, bottom panel and
    /// auto state are left alone. Like Setting, it writes -1 back into DataManager for item indexes
    /// that no longer find an inventory item.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < 5; i++)
        {
            HeroSprites[i].spriteName = GetHeroJobSpriteName(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);
            HeroButtons[i].normalSprite = GetHeroJobSpriteName(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);

            HeroStarSprites[i].spriteName = getStar(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i]);
            HeroPlusSprites[i].SetActive(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] == 0);

            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] == -1)
            {
                UseWeaponObjects[i].Empty();
                UseWeaponObjects[i].LockObject.SetActive(false);

                WeaponPlusSprites[i].SetActive(true);
            }
            else
            {
                if (DM.GetInventoryItem(DM.vDeckStorage[DM.mDeckType].ItemIndexs[i]) != null)
                {
                    UseWeaponObjects[i].InventorySetting(DM.vDeckStorage[DM.mDeckType].ItemIndexs[i]);
                    UseWeaponObjects[i].LockObject.SetActive(false);

                    WeaponPlusSprites[i].SetActive(false);
                }
                else
                {
                    DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] = -1;
                    UseWeaponObjects[i].Empty();
                    UseWeaponObjects[i].LockObject.SetActive(false);

                    WeaponPlusSprites[i].SetActive(true);
                }
            }
        }
    }



    /// <summary>
    /// Turns a hero job index into a sprite name by index range. Index 0 is the empty slot, 1 to 23
    /// depend on the sprite index and the reinforce level, and 24 and up depend on the sprite index
    /// only.
    /// </summary>
    private string GetHeroJobSpriteName(int index)
    {
        if (DM.vHeroJobList.Count <= index)
        {
            // IndexOf finds the first deck slot that holds this index. That slot is reset to 0 in
            // DataManager, so the deck no longer points at a job the list does not have.
            DM.vDeckStorage[DM.mDeckType].HeroIndexs[System.Array.IndexOf(DM.vDeckStorage[DM.mDeckType].HeroIndexs, index)] = 0;
            index = 0;
        }

        HDStruct.HeroJobInfo p = DataManager.instance.vHeroJobList[index];
        HDStruct.HeroJobLocalData l = DataManager.instance.mHeroJobData.GetData(index);

        string spriteName;

        // Index 0 always gives "1", and no sprite data is used for it.
        if (index == 0)
        {
            spriteName = "1";
        }
        else if (index < 24)
        {
            // The name is 21 + (sprite index - 1) * 5 + reinforce. For example, sprite index 3
            // with reinforce 2 gives 21 + 10 + 2 = "33".
            spriteName = ((21 + ((l.nHeroSpriteIndex - 1) * 5) + p.nReinforce)).ToString();
        }
        else
        {
            // From index 24 up the reinforce level is ignored. 4 * 29 is 116, so sprite index 2
            // gives "118".
            spriteName = (4 * 29 + l.nHeroSpriteIndex).ToString();
        }

        return spriteName;
    }

    /// <summary>
    /// Maps reinforce 0 to 4 to star1 to star5, and any other reinforce value falls back to star1.
    /// The index is used as given, with no range check here.
    /// </summary>
    private string getStar(int index)
    {
        HDStruct.HeroJobInfo p = DataManager.instance.vHeroJobList[index];
        switch (p.nReinforce)
        {
            case 0:
                return "star1";

            case 1:
                return "star2";

            case 2:
                return "star3";

            case 3:
                return "star4";

            case 4:
                return "star5";

            default:
                return "star1";
        }
    }

    public void ClickYesButton()
    {
        // Ignores repeat presses. JoinDungeon sets the flag it shares with the countdown and
        // joins.
        if (mClickFlag)
            return;

        JoinDungeon();
    }

    private void DeleteMethod()
    {
        ClosePopup();
    }
    

    /// <summary>
    /// Hero slot buttons 1 to 5 map to 0-based slot orders 0 to 4.
    /// </summary>
    public void ClickSelectHero1()
    {
        SelectHeroProcess(0);
    }
    public void ClickSelectHero2()
    {
        SelectHeroProcess(1);
    }
    public void ClickSelectHero3()
    {
        SelectHeroProcess(2);
    }
    public void ClickSelectHero4()
    {
        SelectHeroProcess(3);
    }
    public void ClickSelectHero5()
    {
        SelectHeroProcess(4);
    }


    /// <summary>
    /// The chosen slot is stored in DataManager.mSelectHeroOrder before the job popup is created
    /// and set up.
    /// </summary>
    void SelectHeroProcess(int index)
    {
        DM.mSelectHeroOrder = index;

        SelectJobPopup pp = HDPopup.PopupManager.instance.CreatePopup<SelectJobPopup>(HDDefine.PopupType.SelectJobPopup);
        pp.Setting();
    }

    /// <summary>
    /// Weapon slot buttons 1 to 5 map to 0-based slot orders 0 to 4.
    /// </summary>
    public void ClickSelectWeapon1()
    {
        SelectWeaponProcess(0);
    }
    public void ClickSelectWeapon2()
    {
        SelectWeaponProcess(1);
    }
    public void ClickSelectWeapon3()
    {
        SelectWeaponProcess(2);
    }
    public void ClickSelectWeapon4()
    {
        SelectWeaponProcess(3);
    }
    public void ClickSelectWeapon5()
    {
        SelectWeaponProcess(4);
    }

    /// <summary>
    /// Same pattern as SelectHeroProcess, but for weapons. The slot goes to
    /// DataManager.mSelectItemOrder, then the item popup is set up with grade limit None and true.
    /// </summary>
    void SelectWeaponProcess(int index)
    {
        DM.mSelectItemOrder = index;

        SelectItemPopup pp = HDPopup.PopupManager.instance.CreatePopup<SelectItemPopup>(HDDefine.PopupType.SelectItemPopup);
        pp.Setting(HDDefine.LimitGradeType.None, true);
    }
    /// <summary>
    /// Starts the run for the current deck type once the deck and ticket checks pass. On success
    /// both guards stay raised while the view changes and the popup closes. On refusal, a toast is
    /// shown (except on the rune inventory path) and the auto state and guards are reset.
    /// </summary>
    public void JoinDungeon()
    {
        if (mClickFlag)
            return;

        mClickFlag = true;

        // mBackupDungeonType is set to NormalDungeon1 before any check, so it is overwritten even
        // when the join is refused below.
        DM.JobInitialize();
        DM.mBackupDungeonType = HDDefine.DungeonType.NormalDungeon1;

        bool hasWeapon = false;
        // JoinFlag is raised before any check, so the countdown cannot call this method again
        // while it runs. Each refusal path below lowers it again.
        JoinFlag = true;

        // hasWeapon becomes true as soon as any slot has a weapon. So true here means at least one
        // weapon is equipped.
        for( int i=0; i < 5;i++)
        {
            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] != -1 )
            {
                hasWeapon = true;
                break;
            }
        }

        // A run needs at least one weapon in the deck. The auto modes stop and the click and join
        // guards are released so the player can fix the deck and try again.
        if( hasWeapon == false)
        {
            //inventory empty
            HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonEmptyWeaponText"), false);
            AutoTimeBackground.SetActive(false);
            AutoTimeCountLabel.ForceText("5");
            DM.mDungeonAutoNextFlag = false;
            DM.mDungeonAutoStartFlag = false;
            AutoNextTP.enabled = false;
            AutoStartTR.enabled = false;
            JoinFlag = false;
            mClickFlag = false;
            return;
        }


        // Each branch either spends tickets and launches, or shows a toast and runs the same reset
        // as the weapon check. The launch always runs in this order: join, loading wall, view
        // change, close.
        switch (DM.mDeckType)
        {
            case HDDefine.DeckType.Gold:
                
                // Gold runs cost a flat 5 gold tickets, spent through UseTicket before the join.
                // The building experience given is 5 times the join experience per ticket.
                if( DM.mGoldDungeonTicket.Value >= 5 )
                {
                    DM.UseTicket(5, HDDefine.SelectDungeonType.GoldDungeon);
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject dungeonObject = DataManager.instance.JoinSpecialDungeon(mDungeonType);

                    // The loading wall is set first, then the view change starts with the
                    // dungeon's load and finish callbacks, and only then does the popup close.
                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(dungeonObject.LoadMethod, dungeonObject.FinishedMethod);
                    DataManager.instance.FirstUpdateTicketFreeFlag = true;
                    ClosePopup();
                }
                else
                {
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("GoldDungeonTicketLack"), false);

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
            case HDDefine.DeckType.Week_Fire:
            case HDDefine.DeckType.Week_Water:
            case HDDefine.DeckType.Week_Thunder:
            case HDDefine.DeckType.Week_Earth:
            case HDDefine.DeckType.Week_Dark:
            case HDDefine.DeckType.Week_Light:
            case HDDefine.DeckType.Week_Neutral:
                // All seven weekly attribute decks share this branch and the mSpecialTicket pool.
                // Which dungeon is joined depends on the mDungeonType given to Setting.
                if (DM.mSpecialTicket.Value >= 5)
                {
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);

                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject dungeonObject = DataManager.instance.JoinSpecialDungeon(mDungeonType);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(dungeonObject.LoadMethod, dungeonObject.FinishedMethod);
                    ClosePopup();
                }
                else
                {
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonTicketLack"), false);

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
            case HDDefine.DeckType.Treasure:
                // Treasure runs need 5 treasure dungeon tickets and give the same building
                // experience as gold runs.
                if (DM.mTreasureDungeonTicket.Value >= 5)
                {
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, 5 * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject dungeonObject = DataManager.instance.JoinSpecialDungeon(mDungeonType);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(dungeonObject.LoadMethod, dungeonObject.FinishedMethod);
                    DataManager.instance.FirstUpdateTicketFreeFlag = true;
                    ClosePopup();
                }
                else
                {
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("TreasureDungeonTicketLack"), false);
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
            case HDDefine.DeckType.World:
                // A full rune inventory refuses the run before any ticket check. This branch
                // raises no toast of its own; it only resets the auto state and the guards.
                if (DM.isRuneInventoryFullAndAdvice(0))
                {
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    return;
                }

                WorldMapInfoData pData = DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex);

                // The cost comes from the stage data, as does the label in Setting. The building
                // experience scales with it, so a cost of 3 gives 3 times the join experience per
                // ticket.
                if (DM.mWorldDungeonTicket.Value >= pData.nNeedTicket)
                {
                    DM.BuidingExpUp(HDDefine.BuildingType.AttributeLab, pData.nNeedTicket * Common.SpecialDungeonJoinExp);
                    DM.addDailyMission(HDDefine.DailyMissionType.SpecialDungeon, 1);
                    DungeonObject dungeonObject = DataManager.instance.JoinSpecialDungeon(mDungeonType);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(dungeonObject.LoadMethod, dungeonObject.FinishedMethod);
                    DataManager.instance.FirstUpdateTicketFreeFlag = true;
                    ClosePopup();
                }
                else
                {
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTicketLack"), false);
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
            case HDDefine.DeckType.DragonRaid:

                // A raid already cleared for this difficulty is refused first, with its own toast,
                // before the rune inventory check.
                if(DM.mDragonRaidClearFlag[(int)DM.mDifficultyType])
                {
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SDP_ClearRaidDungeonText"), false);
                    return;
                }
                
                if (DM.isRuneInventoryFullAndAdvice(0))
                {
                    AutoTimeBackground.SetActive(false);
                    AutoTimeCountLabel.ForceText("5");
                    DM.mDungeonAutoNextFlag = false;
                    DM.mDungeonAutoStartFlag = false;
                    AutoNextTP.enabled = false;
                    AutoStartTR.enabled = false;
                    JoinFlag = false;
                    mClickFlag = false;
                    return;
                }

                // The raid cost is paid in world dungeon tickets. The play count for this
                // difficulty goes up only after a successful join, so the next cost is one step
                // higher, as the next Setting label shows.
                if (DM.mWorldDungeonTicket.Value >= Common.DragonRaidStartTicketCount + (Common.DragonRaidAccTicketCount * DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]))
                {
                    DM.UseTicket(Common.DragonRaidStartTicketCount + (Common.DragonRaidAccTicketCount * DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]), HDDefine.SelectDungeonType.WorldDungeon);
                    DungeonObject dungeonObject = DataManager.instance.JoinSpecialDungeon(mDungeonType);

                    HDSceneManager.instance.loadingWallSetting(0);
                    HDSceneManager.instance.ChangeView(dungeonObject.LoadMethod, dungeonObject.FinishedMethod);
                    DataManager.instance.FirstUpdateTicketFreeFlag = true;
                    DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]++;
                    ClosePopup();
                }
                else
                {
                    HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WorldDungeonTicketLack"), false);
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
    /// Toggles auto start. It needs at least one weapon in the deck, the same rule as JoinDungeon.
    /// With no weapon it shows a toast and lowers both guards without changing either auto flag.
    /// </summary>
    public void ClickAutoStart()
    {
        bool hasWeapon = false;
        for (int i = 0; i < 5; i++)
        {
            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] != -1)
            {
                hasWeapon = true;
                break;
            }
        }

        if (hasWeapon == false)
        {
            //inventory empty
            HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonEmptyWeaponText"), false);
            JoinFlag = false;
            mClickFlag = false;
            return;
        }

        // Turning auto start on switches auto next off, so only one auto mode runs at a time.
        // Turning it off leaves auto next as it is.
        DM.mDungeonAutoStartFlag = !DM.mDungeonAutoStartFlag;

        if( DM.mDungeonAutoStartFlag == true )
        {
            //자동 시작 커짐
            mAutoWaitTime = Common.AutoPlayWaitTime;
            // The countdown restarts at Common.AutoPlayWaitTime. The label is preset to 5, and
            // UpdatePopup rewrites it as soon as the rounded-up time differs from backupSec.
            DM.mDungeonAutoNextFlag = false;
            AutoStartTR.enabled = true;
            AutoNextTP.enabled = false;
            AutoTimeBackground.SetActive(true);
            AutoTimeCountLabel.ForceText("5");
        }
        else
        {
            //자동 시작 작아짐
            AutoStartTR.enabled = false;
            AutoTimeBackground.SetActive(false);
        }
    }
    
    /// <summary>
    /// Toggles auto next. It returns at once for GoldDungeon and otherwise mirrors ClickAutoStart,
    /// with the two flags and the two tweens swapped.
    /// </summary>
    public void ClickAutoNext()
    {
        if( mDungeonType == HDDefine.DungeonType.GoldDungeon )
        {
            return;
        }

        bool hasWeapon = false;
        for (int i = 0; i < 5; i++)
        {
            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] != -1)
            {
                hasWeapon = true;
                break;
            }
        }

        if (hasWeapon == false)
        {
            //inventory empty
            HDPopup.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialDungeonEmptyWeaponText"), false);
            JoinFlag = false;
            mClickFlag = false;
            return;
        }

        // Turning auto next on clears auto start below, so the two modes stay exclusive in both
        // directions.
        DM.mDungeonAutoNextFlag = !DM.mDungeonAutoNextFlag;

        if (DM.mDungeonAutoNextFlag == true)
        {
            DM.mDungeonAutoStartFlag = false;
            mAutoWaitTime = Common.AutoPlayWaitTime;
            AutoStartTR.enabled = false;
            AutoNextTP.enabled = true;
            AutoTimeBackground.SetActive(true);
            AutoTimeCountLabel.ForceText("5");
        }
        else
        {
            AutoNextTP.enabled = false;
            AutoTimeBackground.SetActive(false);
        }
    }



    /// <summary>
    /// Maps the dragon's attribute to a localized name. Any attribute not listed falls back to the
    /// fire dragon text.
    /// </summary>
    string getDragonName(HDDefine.AttributeType aType)
    {
        switch (aType)
        {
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
    /// <summary>
    /// Sets the reward rune sprite and its level text from the rune type and reward index for the
    /// current difficulty, then scales the sprite by a per-shape factor.
    /// </summary>
    void SpriteSetting()
    {
        DragonRaidRuneSprite.spriteName = DM.GetRuneSpriteName(DM.mDragonRaidRuneType[(int)DM.mDifficultyType], DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType]);
        // NGUI's MakePixelPerfect sizes the sprite to its atlas pixel size, so the scale below
        // starts from that size and not from a size left by an earlier call.
        DragonRaidRuneSprite.MakePixelPerfect();

        float percent = 0.0f;

        switch (DM.mDragonRaidRuneType[(int)DM.mDifficultyType])
        {
            case HDDefine.RuneType.Triangle:
                // The level text shows the reward index plus one, so index 0 shows as level 1.
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_TriangleText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.5f;
                break;
            case HDDefine.RuneType.Rectangle:
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_RectangleText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.6f;
                break;
            case HDDefine.RuneType.Pentagon:
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_PentagonText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.57f;
                break;
            case HDDefine.RuneType.Hexagon:
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_HexagonText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.45f;
                break;
            case HDDefine.RuneType.Circle:
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_CircleText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.5f;
                break;
            case HDDefine.RuneType.Star:
                DragonRaidRuneLevelLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_StarText"), DM.mDragonRaidRewardIndex[(int)DM.mDifficultyType] + 1));
                percent = 0.5f;
                break;
        }

        // A width divided by itself is 1 for any nonzero width, so d is 1 plus the per-shape
        // percent. A triangle rune gets 1.5, so a 100 by 80 sprite becomes 150 by 120, and the int
        // cast drops any fraction. An unlisted rune type keeps percent 0 and its size.
        float d = (((float)mDragonRiadRuneRect.width / (float)mDragonRiadRuneRect.width) + percent);

        DragonRaidRuneSprite.width = (int)(DragonRaidRuneSprite.width * d);
        DragonRaidRuneSprite.height = (int)(DragonRaidRuneSprite.height * d);
    }

    /// <summary>
    /// Chooses the attribute icon for today's dragon. An attribute not listed here leaves the
    /// previous sprite name in place.
    /// </summary>
    void DragonAttributeSetting()
    {
        switch (DM.mTodayDragonAttributeType[(int)DM.mDifficultyType])
        {
            case HDDefine.AttributeType.Fire:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_1";
                break;
            case HDDefine.AttributeType.Water:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_2";
                break;
            case HDDefine.AttributeType.Thunder:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_3";
                break;
            case HDDefine.AttributeType.Earth:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_4";
                break;
            case HDDefine.AttributeType.Dark:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_5";
                break;
            case HDDefine.AttributeType.Light:
                DragonRaidAttributeSprite.spriteName = "ui_attribute_6";
                break;
            case HDDefine.AttributeType.Neutral:
                DragonRaidAttributeSprite.spriteName = "ui_dungeon_29";
                break;
        }
    }

    /// <summary>
    /// Fills the skill label from today's dragon skill type for the current difficulty. A skill
    /// type not listed here leaves the previous text.
    /// </summary>
    void DragonSkillSetting()
    {
        switch(DM.mTodayDragonSkillType[(int)DM.mDifficultyType])
        {
            case HDDefine.DragonSkillType.None:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText"));
                break;
            case HDDefine.DragonSkillType.DexUp:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType1Text"));
                break;
            case HDDefine.DragonSkillType.DefUp:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType2Text"));
                break;
            case HDDefine.DragonSkillType.HpUp:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType3Text"));
                break;
            case HDDefine.DragonSkillType.DoubleTriple:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType4Text"));
                break;
            case HDDefine.DragonSkillType.ImpossibleAttack:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType5Text"));
                break;
            case HDDefine.DragonSkillType.ImpossibleSkill:
                DragonRaidSkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("DragonSkillType6Text"));
                break;
            case HDDefine.DragonSkillType.AttributeInvincibility:
                // Attribute invincibility fills the DragonSkillType7Text format with the localized
                // name of the attribute stored for this difficulty in mDragonInvincibilityType. An
                // attribute not listed leaves the label unchanged.
                switch (DM.mDragonInvincibilityType[(int)DM.mDifficultyType])
                {
                    case HDDefine.AttributeType.Fire:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire")));
                        break;
                    case HDDefine.AttributeType.Water:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater")));
                        break;
                    case HDDefine.AttributeType.Thunder:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder")));
                        break;
                    case HDDefine.AttributeType.Earth:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth")));
                        break;
                    case HDDefine.AttributeType.Dark:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark")));
                        break;
                    case HDDefine.AttributeType.Light:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight")));
                        break;
                    case HDDefine.AttributeType.Neutral:
                        DragonRaidSkillLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DragonSkillType7Text"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeutral")));
                        break;
                }
                break;
        }
    
    }

   
}
