/*
 * Network request that registers the player's ranking for one dungeon. Setting picks the dungeon.
 * Request then reads that dungeon's RankingData and writes the nickname, floor, party level,
 * currency counters and a flat array of the five party slots. Receive reports the outcome as a
 * single bool. Setting must come before Request, because nothing else assigns the dungeon.
 */
using UnityEngine;
using System.Text;
using LitJson;
using HDStruct;

/// <summary>
/// Sends one dungeon's ranking entry from DataManager.vRankingList: floor, party level and the five
/// weapon/hero slots in the layout Web_RegistInfo uses per dungeon.
/// </summary>
public class Web_RegistRanking : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    /// <summary>
    /// Holds the enum's default value until Setting is called.
    /// </summary>
    HDDefine.DungeonType mDungeonType;

    public Web_RegistRanking(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public void Setting(HDDefine.DungeonType dType)
    {
        mDungeonType = dType;
    }

    public override string GetURL()
    {
        return Common.rURL + "/regist";
    }

    public override string Request()
    {
        // This is read when the body is built, so it reflects the ranking data at send time, not
        // at the time Setting was called.
        RankingData mRankingData = DataManager.instance.vRankingList[mDungeonType];

        StringBuilder jsonObjectString = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsonObjectString);
        writer.WriteObjectStart();

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("appversion");
        writer.Write(Common.Version);

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("nickname");
        writer.Write(DataManager.instance.mNickName);

        writer.WritePropertyName("dungeon");
        writer.Write((int)mDungeonType);

        writer.WritePropertyName("floor");
        writer.Write(mRankingData.nFloor.Value);

        writer.WritePropertyName("partylevel");
        writer.Write(mRankingData.nPartyLevel.Value);

        writer.WritePropertyName("nowcash");
        writer.Write(DataManager.instance.sCash.Value);

        writer.WritePropertyName("getcash");
        writer.Write(DataManager.instance.sGetTotalMagicStone.Value);

        writer.WritePropertyName("usedcash");
        writer.Write(DataManager.instance.sUseTotalMagicStone.Value);

        writer.WritePropertyName("buycash");
        writer.Write(DataManager.instance.sBuyTotalMagicStone.Value);

        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());

        writer.WritePropertyName("logger");
        writer.Write(HDNative.NativeManager.Logger);

        // 슬롯마다 11개 값 (무기 8, 영웅 3)
        writer.WritePropertyName("info");
        writer.WriteArrayStart();
        // The array has no per-slot nesting: slot j fills positions 11j to 11j+10, 55 values in
        // all. The order of the writes below therefore defines what each position means.
        for (int j = 0; j < 5; j++)
        {
            writer.Write(mRankingData.vUOs[j].ItemInfoIndex);
            writer.Write(mRankingData.vUOs[j].stat.sLevel.Value);
            writer.Write(mRankingData.vUOs[j].stat.sMinAtt.Value);
            writer.Write(mRankingData.vUOs[j].stat.sMaxAtt.Value);
            // Fractional stats are sent as thousandths, cut toward zero. For example, an attack
            // speed of 1.25 becomes 1250 and 0.1234 becomes 123.
            writer.Write((int)(mRankingData.vUOs[j].stat.sAttSpeed.Value * 1000));
            writer.Write((int)(mRankingData.vUOs[j].stat.sCriticalPercent.Value * 1000));
            writer.Write(mRankingData.vUOs[j].stat.sCriticalDamage.Value);
            writer.Write(mRankingData.vUOs[j].stat.sReinforcement.Value);

            // The hero data for slot j comes from vHeroInfo at the same index as that slot's
            // weapon in vUOs.
            writer.Write(mRankingData.vHeroInfo[j].nUseJobIndex);
            writer.Write(mRankingData.vHeroInfo[j].nReinforce);
            writer.Write(mRankingData.vHeroInfo[j].nLevel);
        }
        writer.WriteArrayEnd();

        writer.WriteObjectEnd();

        return jsonObjectString.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        bool bSuccess = false;
        // Success needs a response other than a network failure (-1) and a result key equal to 0.
        // Unlike Web_Coupon, no popup is shown in either case.
        if (nResultCode != -1)
        {
            JsonData jsonObject = JsonMapper.ToObject(strResult);
            bSuccess = jsonObject.Keys.Contains("result") && int.Parse(jsonObject["result"].ToString()) == 0;
        }

        // The callback gets one bool for every outcome, so a caller cannot tell a network error
        // from a refused entry.
        if (callback != null)
        {
            callback(bSuccess);
        }
    }
}
