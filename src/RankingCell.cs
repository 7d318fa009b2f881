/*
 * Shows one row of a top ranking list and, on request, opens the detailed view of that ranker.
 * Setting fills in the rank number, nickname, score and a background that marks the player's own
 * row. ClickInfoView opens RankingInfoPopup from a ranker already cached in DataManager, or else
 * blocks touch and sends a web request whose reply goes to UserInfoNetworkCallback. The callback
 * reads the reply's info array in order through GetIntData, which walks a cursor over jData. It
 * then builds a RankerPool, caches it with addRanker so the next tap needs no request, and opens
 * the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using HDStruct;
using HDDefine;
using HDNetwork;
using HDNative;
using HDPopup;
using LitJson;

using System;

public class RankingCell : MonoBehaviour {

    public Transform CellTrans;

    public UISprite mBackgroundSprite;
    public HDLabel mTitleLabel;
    public HDLabel mScoreLabel;
    public GameObject mViewButtonObject;

    /// <summary>
    /// Row data from Setting. ClickInfoView and the callback read its UUID and nickname, so Setting
    /// must have been given non-null data before a tap.
    /// </summary>
    public TopRankingCellData mData;
    DungeonType mDungeonType;
    
    /// <summary>
    /// Cursor into jData for GetIntData; it is reset to 0 on each reply before parsing.
    /// </summary>
    int PasingCount;

    /// <summary>
    /// The reply's info array being parsed; set only by the callback.
    /// </summary>
    JsonData jData;

    public int mCellIndex;

    /// <summary>
    /// When rankingCellData is null, only the index, data and dungeon type are stored, and the
    /// labels keep their earlier text.
    /// </summary>
    public void Setting(int CellIndex, DungeonType dType , TopRankingCellData rankingCellData, bool me)
    {
        mCellIndex = CellIndex;
        mData = rankingCellData;
        mDungeonType = dType;
        if (mData != null)
        {
            // The rank shown is one-based: cell index 0 displays 1.
            mTitleLabel.SetText((CellIndex + 1).ToString(), mData.strNickName);
            mScoreLabel.SetText(mData.nScore.ToString());

            // The player's own row gets a different background sprite from the other rows.
            if (me)
            {
                mBackgroundSprite.spriteName = "ui_history_1";
            }
            else
            {
                mBackgroundSprite.spriteName = "ui_inven_2";
            }
        }


    }

    public void ClickInfoView() // 상세 정보
    {

        // A ranker fetched earlier is reused from DataManager, so no request is sent.
        if (DataManager.instance.GetRanker( mData.strUUID ) != null)   // 이미 있으니 열어주자 .
        {
            RankingInfoPopup rankerInfo = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
            rankerInfo.Setting(DataManager.instance.GetRanker(mData.strUUID) , mDungeonType);
        }
        else                    // 요청
        {
            // Touch stays blocked until UserInfoNetworkCallback runs, which releases it first on
            // every outcome.
            DataManager.instance.TouchBlock(true, true);
            string url = Common.rURL + "/dinfo"
                + "?&uuid=" + DataManager.instance.UniqueID
                + "&locale=" + DataManager.instance.mCountryCode
                + "&target=" + mData.strUUID
                + "&appversion=" + Common.Version
                + "&action_count=" + DataManager.instance.sActionCount.Value
                + "&nowcash=" + DataManager.instance.sCash.Value
                + "&getcash=" + DataManager.instance.sGetTotalMagicStone.Value
                + "&usedcash=" + DataManager.instance.sUseTotalMagicStone.Value
                + "&buycash=" + DataManager.instance.sBuyTotalMagicStone.Value
                + "&code=" + Model.HDAppCheck.GetCode()
                + "&logger=" + NativeManager.Logger;



            NetworkManager.instance.DirectWeb_Request(url, UserInfoNetworkCallback);
            
        }


    }


    /// <summary>
    /// Reads the next element of jData as an integer and advances the cursor by one. The values
    /// carry no keys, so the order of calls must match the order the server writes them. A
    /// non-integer element makes int.Parse throw.
    /// </summary>
    int GetIntData()
    {
        int value = int.Parse(jData[PasingCount].ToString());
        PasingCount += 1;

        return value;
    }


    

    void UserInfoNetworkCallback(HDNetworkCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);

        // A failed request, or a reply without a result field, shows a toast and stops.
        if (netCode != HDNetworkCode.Success)
        {
            PopupManager.instance.CreateToast("Network Error", false);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(strResult);

        if (jsonData.Keys.Contains("result") == false)
        {
            PopupManager.instance.CreateToast("Network Error", false);
            return;
        }
        int result = int.Parse(jsonData["result"].ToString());

        PasingCount = 0;

        // Any other result code, or a reply without info, ends here with no popup or message.
        if (result == (int)NetworkProtocol.OK && jsonData.Keys.Contains("info"))
        {
            JsonData info = jsonData["info"];

            RankerPool rp = new RankerPool();
            rp.vRankingList = new Dictionary<DungeonType, RankingData>();
            // The UUID and nickname come from this row, not from the reply.
            rp.strUUID = mData.strUUID;

            rp.strNickName = mData.strNickName;

            // An empty info array shows a toast, and nothing is cached.
            if (info.Count == 0)
            {
                PopupManager.instance.CreateToast("Not User Infomation", false);
                return;
            }

            jData = info;

            // The first element selects the layout. Cases 1 and 2 read records for dungeon types 0
            // up to LegendForest_5f exclusive, and case 3 up to ShadowDungeon_10f exclusive. Any
            // other value builds nothing and opens no popup.
            switch (GetIntData())
            {
                case 1:
                    // Each dungeon record reads 2 integers (floor and party level), then 11 per
                    // hero slot for 5 slots, 57 in all. With 3 dungeons the array must hold 1 + 3
                    // * 57 = 172 values.
                    for(int i=0; i<(int)DungeonType.LegendForest_5f; i++)
                    {
                        RankingData rd = new RankingData();
                        rd.vUOs = new UniversalObject[5];
                        rd.vHeroInfo = new HeroInfo[5];
                        for (int j=0; j<5; j++)
                        {
                            rd.vUOs[j] = new UniversalObject();
                            rd.vHeroInfo[j] = new HeroInfo();
                        }
                        rd.nFloor = new SecValueInt32();
                        rd.nPartyLevel = new SecValueInt32();
                        
                        rd.nFloor.Value = GetIntData();
                        rd.nPartyLevel.Value = GetIntData();
                       
                        for (int j = 0; j < 5; j++)
                        {
                            rd.vUOs[j].ItemInfoIndex = GetIntData();
                            rd.vUOs[j].stat.sLevel.Value = GetIntData();
                            rd.vUOs[j].stat.sMinAtt.Value = GetIntData();
                            rd.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                            // Attack speed and critical chance arrive as thousandths, so 1500
                            // becomes 1.5.
                            rd.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                            rd.vUOs[j].stat.sReinforcement.Value = GetIntData();

                            rd.vHeroInfo[j].nUseJobIndex = GetIntData();
                            rd.vHeroInfo[j].nReinforce = GetIntData();
                            rd.vHeroInfo[j].nLevel = GetIntData();

                           

                        }

                        // Keys are the loop index cast to DungeonType, each added once to a fresh
                        // dictionary.
                        rp.vRankingList.Add( (DungeonType)i, rd);

                    }

                    // Cached so that a later ClickInfoView on this ranker opens the popup without
                    // a request.
                    DataManager.instance.addRanker(rp);

                    RankingInfoPopup ri = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                    ri.Setting(rp, mDungeonType);
                    break;
                case 2:
                    // Uses the same per-dungeon layout and dungeon range as case 1.
                    for (int i = 0; i < (int)DungeonType.LegendForest_5f; i++)
                    {
                        RankingData rd = new RankingData();
                        rd.vUOs = new UniversalObject[5];
                        rd.vHeroInfo = new HeroInfo[5];
                        for (int j = 0; j < 5; j++)
                        {
                            rd.vUOs[j] = new UniversalObject();
                            rd.vHeroInfo[j] = new HeroInfo();
                        }

                        rd.nFloor = new SecValueInt32();
                        rd.nPartyLevel = new SecValueInt32();

                        rd.nFloor.Value = GetIntData();
                        rd.nPartyLevel.Value = GetIntData();

                        for (int j = 0; j < 5; j++)
                        {
                            rd.vUOs[j].ItemInfoIndex = GetIntData();
                            rd.vUOs[j].stat.sLevel.Value = GetIntData();
                            rd.vUOs[j].stat.sMinAtt.Value = GetIntData();
                            rd.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                            rd.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                            rd.vUOs[j].stat.sReinforcement.Value = GetIntData();

                            rd.vHeroInfo[j].nUseJobIndex = GetIntData();
                            rd.vHeroInfo[j].nReinforce = GetIntData();
                            rd.vHeroInfo[j].nLevel = GetIntData();

                        }

                        rp.vRankingList.Add((DungeonType)i, rd);

                    }

                    DataManager.instance.addRanker(rp);

                    RankingInfoPopup rip = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                    rip.Setting(rp, mDungeonType);
                    break;
                case 3:
                    // Uses the same record layout as the other cases, but covers dungeon types
                    // below ShadowDungeon_10f.
                    for (int i = 0; i < (int)DungeonType.ShadowDungeon_10f; i++)
                    {
                        RankingData rd = new RankingData();
                        rd.vUOs = new UniversalObject[5];
                        rd.vHeroInfo = new HeroInfo[5];
                        for (int j = 0; j < 5; j++)
                        {
                            rd.vUOs[j] = new UniversalObject();
                            rd.vHeroInfo[j] = new HeroInfo();
                        }

                        rd.nFloor = new SecValueInt32();
                        rd.nPartyLevel = new SecValueInt32();

                        rd.nFloor.Value = GetIntData();
                        rd.nPartyLevel.Value = GetIntData();

                        for (int j = 0; j < 5; j++)
                        {
                            rd.vUOs[j].ItemInfoIndex = GetIntData();
                            rd.vUOs[j].stat.sLevel.Value = GetIntData();
                            rd.vUOs[j].stat.sMinAtt.Value = GetIntData();
                            rd.vUOs[j].stat.sMaxAtt.Value = GetIntData();
                            rd.vUOs[j].stat.sAttSpeed.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalPercent.Value = GetIntData() * 0.001f;
                            rd.vUOs[j].stat.sCriticalDamage.Value = GetIntData();
                            rd.vUOs[j].stat.sReinforcement.Value = GetIntData();

                            rd.vHeroInfo[j].nUseJobIndex = GetIntData();
                            rd.vHeroInfo[j].nReinforce = GetIntData();
                            rd.vHeroInfo[j].nLevel = GetIntData();
                        }

                        rp.vRankingList.Add((DungeonType)i, rd);

                    }

                    DataManager.instance.addRanker(rp);

                    RankingInfoPopup rii = PopupManager.instance.CreatePopup<RankingInfoPopup>(PopupType.RankingInfoPopup);
                    rii.Setting(rp, mDungeonType);
                    break;
            }
        }
    }

}
