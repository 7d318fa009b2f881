/*
 * Sends a confirmation for a single gacha item and reports through the callback whether the server
 * accepted it, without changing the local inventory. The constructor turns the gamble type into
 * the "type" keyword once, and Request reads it. Request writes the shared account counters and
 * one "gotcha" object, not an array. That object carries the caller-supplied index and the option
 * array in the same layout as the registration requests.
 */
using UnityEngine;
using System.Text;
using LitJson;
using HDStruct;


public class Web_GambleConfirm : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    UniversalObject mUO;
    string mType;
    /// <summary>
    /// Written as "idx" in place of the item's own UniversalIndex, so the caller chooses which
    /// index is confirmed.
    /// </summary>
    int mUniqueIndex;
    HDDefine.ItemGambleType mGambleType;
    int mLegendIndex;

    public Web_GambleConfirm(UniversalObject uo, int UniqueIndex, HDDefine.ItemGambleType gambleType, HDNetwork.NetworkCallBack del, int LegendIndex = 0)
    {
        mUO = uo;
        mGambleType = gambleType;
        callback = del;
        mUniqueIndex = UniqueIndex;

        mLegendIndex = LegendIndex;

        // Maps the gamble type to a keyword: Gamble3 and Best share one keyword, and Mix depends
        // on the item's grade. Legend uses the legend index as a decimal string, so the default
        // LegendIndex of 0 sends "0". Any type not listed leaves mType null.
        switch(mGambleType)
        {
            case HDDefine.ItemGambleType.Define5:
                mType = Common.GambleDefineKeyword[0]; break;
            case HDDefine.ItemGambleType.Define6:
                mType = Common.GambleDefineKeyword[1]; break;
            case HDDefine.ItemGambleType.Gamble3:
            case HDDefine.ItemGambleType.Best:
                mType = Common.GambleBestKeyword; break;
            case HDDefine.ItemGambleType.Mix:
                // Grade 5 selects the Mix5 keyword; every other grade, not just 6, selects Mix6.
                if(mUO.stat.sGrade.Value == 5)
                    mType = Common.Mix5Keyword;
                else
                    mType = Common.Mix6Keyword;
                break;
            case HDDefine.ItemGambleType.Legend:
                mType = mLegendIndex.ToString(); break;
        }
    }

    public override string GetURL()
    {
        // Confirmation uses the "confirm/" sub-path of the gacha endpoint, while registration
        // posts to "gotcha/" itself.
        return Common.commonURL + "gotcha/confirm/";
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

        writer.WritePropertyName("locale");
        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        writer.WritePropertyName("type");
        writer.Write(mType);

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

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

        // Here "gotcha" holds a single object, whereas both registration requests wrap their items
        // in an array.
        writer.WritePropertyName("gotcha");

        {
            writer.WriteObjectStart();

            writer.WritePropertyName("idx");
            writer.Write(mUniqueIndex);

            writer.WritePropertyName("option");
            writer.WriteArrayStart();

            writer.Write(mUO.ItemInfoIndex);

            writer.Write(mUO.stat.sMinAtt.Value);
            writer.Write(mUO.stat.sMaxAtt.Value);

            // Floats are sent as ×1000 integers, matching the scaling the registration replies are
            // decoded with.
            writer.Write((int)(mUO.stat.sAttSpeed.Value * 1000));
            writer.Write((int)(mUO.stat.sCriticalPercent.Value * 1000));
            writer.Write(mUO.stat.sCriticalDamage.Value);
            writer.Write(mUO.stat.sDurability.Value);

            for (int j = 0; j < mUO.vSkill.Count; j++)
            {
                writer.Write(mUO.vSkill[j].nSkillIndex);
                writer.Write(mUO.vSkill[j].mSkillInfo.mIndex);
                writer.Write((int)(mUO.vSkill[j].mAbility * 1000));
            }

            writer.WriteArrayEnd();
            // Closes the "gotcha" object; the next call closes the outer request object.
            writer.WriteObjectEnd();

            writer.WriteObjectEnd();
        }

        return jsonObjectString.ToString();
    }
    
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // On -1 the callback is invoked without a null check, unlike the later branches.
        if (nResultCode == -1)
        {
            callback(false);
            return;
        }
        
        JsonData jsonObject = JsonMapper.ToObject(strResult);

        //Result
        if (jsonObject.Keys.Contains("result") == false)
        {
            callback(false);
            return;
        }

        int nResult = int.Parse(jsonObject["result"].ToString());

        // Only the result code matters here, and any "gotcha" data in the reply is ignored.
        if (nResult == 0)
        {
            if (callback != null)
            {
                callback(true);
            }
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
