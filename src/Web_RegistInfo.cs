/*
 * Uploads the player's per-dungeon ranking snapshot and reports whether the server answered OK.
 * Request writes the version, the locale, the gem counters (sent under two sets of names) and one
 * flat "info" integer array. That array starts with Common.RankNetworkVersion and then holds one
 * block per dungeon type. Receive clears DataManager's mRankingInfoRefresh flag whenever a reply
 * arrives, whatever its result.
 */
using UnityEngine;
using System.Text;
using LitJson;
using HDStruct;

public class Web_RegistInfo : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    /// <summary>
    /// Scratch reference reassigned for each dungeon inside Request; it holds no state between
    /// calls.
    /// </summary>
    RankingData mRankingData;


    public Web_RegistInfo(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return Common.rURL + "/dinfo";
    }

    public override string Request()
    {
        StringBuilder jsonObjectString = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsonObjectString);
      
        writer.WriteObjectStart();

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("appversion");
        writer.Write(Common.Version);

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("locale");
        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        //젬정보만 별도로 받기.
        DataManager.instance.SendRankinDataSetting();

        // SendRankinDataSetting runs before the gem values are read, so anything it updates in
        // DataManager is reflected in the values written here and below.
        writer.WritePropertyName("NowGem");
        writer.Write(DataManager.instance.sCash.Value);

        writer.WritePropertyName("ConsumedGem");
        writer.Write(DataManager.instance.sUseTotalMagicStone.Value);

        writer.WritePropertyName("GetGem");
        writer.Write(DataManager.instance.sGetTotalMagicStone.Value);


        // These repeat the NowGem, GetGem and ConsumedGem values under the names the other
        // requests use, and add the bought total.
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

        writer.WritePropertyName("info");
        writer.WriteArrayStart();


        // The version leads the array. Then, for each dungeon type from 0 up to but not including
        // ShadowDungeon_10f, come floor, party level and five slots of 11 integers. Each dungeon
        // therefore adds 2 + 55 = 57 values, so the array holds 1 + 57 × that enum's value
        // integers.
        writer.Write(Common.RankNetworkVersion);
        //16으로 해야됨. 기존꺼 하고 뮤탄트 새로운거
        for(int i = 0 ; i < (int)HDDefine.DungeonType.ShadowDungeon_10f ; i++)  //마지막은 무한대.
        {
            // The indexer expects every dungeon type below ShadowDungeon_10f to have an entry in
            // vRankingList.
            mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];

            writer.Write(mRankingData.nFloor.Value);
            writer.Write(mRankingData.nPartyLevel.Value);

            // Exactly five slots are written, so vUOs and vHeroInfo must each hold at least five
            // entries.
            for(int j = 0; j < 5; j++)
            {
                writer.Write(mRankingData.vUOs[j].ItemInfoIndex);
                writer.Write(mRankingData.vUOs[j].stat.sLevel.Value);

                writer.Write(mRankingData.vUOs[j].stat.sMinAtt.Value);
                writer.Write(mRankingData.vUOs[j].stat.sMaxAtt.Value);

                // Scaled by 1000 and truncated, like the gacha option arrays.
                writer.Write((int)(mRankingData.vUOs[j].stat.sAttSpeed.Value * 1000));
                writer.Write((int)(mRankingData.vUOs[j].stat.sCriticalPercent.Value * 1000));
                writer.Write(mRankingData.vUOs[j].stat.sCriticalDamage.Value);

                writer.Write(mRankingData.vUOs[j].stat.sReinforcement.Value);

                // Each slot's eight item values are followed by three hero values from the same
                // position j.
                writer.Write(mRankingData.vHeroInfo[j].nUseJobIndex);
                writer.Write(mRankingData.vHeroInfo[j].nReinforce);
                writer.Write(mRankingData.vHeroInfo[j].nLevel);

            }

        }

        writer.WriteArrayEnd();


        writer.WriteObjectEnd();

        return jsonObjectString.ToString();
    }
    
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        JsonData jsonObject = JsonMapper.ToObject(strResult);

        //Result
        int nResult = -1;
        // A missing "result" key leaves nResult at -1, which the callback below reports as failure
        // unless it equals NetworkProtocol.OK.
        if (jsonObject.Keys.Contains("result"))
        {
            nResult = int.Parse(jsonObject["result"].ToString());
        }

		// The flag is cleared after any parsed reply, success or not, but stays set when the call
		// itself failed with -1.
		DataManager.instance.mRankingInfoRefresh = false;

        if (callback != null)
        {
            // Success means the parsed result equals NetworkProtocol.OK.
            callback(nResult == (int)HDNetwork.NetworkProtocol.OK);
        }
    }
}
