/*
 * Registers a single item with the gacha endpoint and, on success, adds every item in the server's
 * reply to the player's inventory. The constructor turns the gamble type into the "type" keyword,
 * Request wraps the one item in a one-element "gotcha" array, and Receive rebuilds each returned
 * row into a new UniversalObject. Option arrays in both directions share one layout: item info
 * index, min and max attack, two ×1000 floats, critical damage, durability, then three integers
 * per skill slot. Each created item consumes and advances DataManager's unique item index.
 */
using UnityEngine;
using System.Text;
using LitJson;
using HDStruct;


public class Web_GambleRegists : NetworkBase
{
	HDNetwork.NetworkCallBack callback;
	/// <summary>
	/// The item whose stats are sent; for the Mix type its grade also chooses the keyword.
	/// </summary>
	UniversalObject mUO;
	string mType;
	HDDefine.ItemGambleType mGambleType;
	int mLegendIndex;

	public Web_GambleRegists(UniversalObject uo, HDDefine.ItemGambleType gambleType, HDNetwork.NetworkCallBack del, int LegendIndex = 0)
	{
		mUO = uo;
		mGambleType = gambleType;

		mLegendIndex= LegendIndex;

		// Types absent from this switch leave mType null, and Request still writes that null as
		// "type".
		switch(mGambleType)
		{
		case HDDefine.ItemGambleType.Define5:	mType = Common.GambleDefineKeyword[0]; break;
		case HDDefine.ItemGambleType.Define6:	mType = Common.GambleDefineKeyword[1]; break;
		case HDDefine.ItemGambleType.Gamble3:
		case HDDefine.ItemGambleType.Best:		mType = Common.GambleBestKeyword; break;
		// The legend index is sent as its decimal string, so the default argument produces "0".
		case HDDefine.ItemGambleType.Legend:	mType = mLegendIndex.ToString(); break;

		case HDDefine.ItemGambleType.Mix:
			// Grade 5 picks the Mix5 keyword and any other grade picks Mix6.
			if(mUO.stat.sGrade.Value == 5)
				mType = Common.Mix5Keyword;
			else
				mType = Common.Mix6Keyword;
			break;
		}
		// The callback is only read by Receive, so setting it last in the constructor makes no
		// difference to behavior.
		callback = del;
	}

    public override string GetURL()
    {
        return Common.commonURL + "gotcha/";
    }

    public override string Request()
    {
        StringBuilder jsonObjectString = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsonObjectString);
        writer.WriteObjectStart();

        writer.WritePropertyName("appversion");
        writer.Write(Common.Version);

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("locale");
        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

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

        writer.WritePropertyName("type");
        writer.Write(mType);

        writer.WritePropertyName("gotcha");
        // A one-element array gives this body the same shape as the batch request sent to the same
        // endpoint.
        writer.WriteArrayStart();	//gotcha
        {
            writer.WriteObjectStart();

            writer.WritePropertyName("idx");
            // Unlike Web_GambleConfirm, the index sent is the item's own UniversalIndex.
            writer.Write(mUO.UniversalIndex);

            writer.WritePropertyName("option");
            writer.WriteArrayStart();

            writer.Write(mUO.ItemInfoIndex);

            writer.Write(mUO.stat.sMinAtt.Value);
            writer.Write(mUO.stat.sMaxAtt.Value);

            // Scaled by 1000 and truncated: a critical chance of 0.1575 is sent as 157, which
            // decodes back to 0.157.
            writer.Write((int)(mUO.stat.sAttSpeed.Value * 1000));
            writer.Write((int)(mUO.stat.sCriticalPercent.Value * 1000));
            writer.Write(mUO.stat.sCriticalDamage.Value);
            writer.Write(mUO.stat.sDurability.Value);

            // Three values per slot, so an item with seven slots produces 7 + 21 = 28 values in
            // total.
            for (int j = 0; j < mUO.vSkill.Count; j++)
            {
                writer.Write(mUO.vSkill[j].nSkillIndex);
                writer.Write(mUO.vSkill[j].mSkillInfo.mIndex);
                writer.Write((int)(mUO.vSkill[j].mAbility * 1000));
            }

            writer.WriteArrayEnd();

            writer.WriteObjectEnd();
        }

        writer.WriteArrayEnd();	//gotcha

        writer.WriteObjectEnd();

        return jsonObjectString.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // A -1 result code skips parsing and reports failure.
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

        // A non-zero result reports false and leaves the inventory untouched.
        int nResult = int.Parse(jsonObject["result"].ToString());

        if (nResult == 0)
        {

            //가챠템 받아오기.
            if (jsonObject.Keys.Contains("gotcha"))
            {
                // A reply without "gotcha" still reports true, with no items added.
                JsonData jarry = jsonObject["gotcha"];
                int nRow = jarry.Count;

                for (int i = 0; i < nRow; i++)
                {
                    JsonData idata = jarry[i]["option"];

                    // idata[0] names the weapon table row that the grade, tier, sprite, name,
                    // group and costs below are copied from.
                    int nItemIndex = int.Parse(idata[0].ToString());
                    WeaponInfo mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(nItemIndex);

                    // Supplies the experience needed to leave level 1 for this grade.
                    WeaponLevelInfo mWeaponeLevelInfo = DataManager.instance.mWeaponeLevelData.GetWeaponInfo(mWeaponInfo.mGrade, 1);

                    int nMinATK = int.Parse(idata[1].ToString());
                    int nMaxATK = int.Parse(idata[2].ToString());
                    // Reverses the ×1000 scaling, e.g. 1500 becomes 1.5.
                    float fAttSpeed = int.Parse(idata[3].ToString()) * 0.001f;
                    float fCriticalPoint = int.Parse(idata[4].ToString()) * 0.001f;
                    int nCriticalDamage = int.Parse(idata[5].ToString());
                    int nDurability = int.Parse(idata[6].ToString());

                    UniversalObject mUO = new UniversalObject();
                    mUO.ItemInfoIndex = mWeaponInfo.mIndex;
                    mUO.UniversalIndex = DataManager.instance.mUniqueItemIndex;
                    mUO.SpriteName = mWeaponInfo.mSpriteName;
                    mUO.UniversalName = mWeaponInfo.mName;
                    // Grade is kept 1-based, so the Common tables are indexed with grade - 1. A
                    // grade enum value of 5 becomes sGrade 6, which reads element 5 of each table.
                    mUO.stat.sGrade.Value = (int)mWeaponInfo.mGrade + 1;
                    mUO.stat.sTier.Value = mWeaponInfo.mTier;
                    mUO.stat.sMinAtt.Value = nMinATK;
                    mUO.stat.sMaxAtt.Value = nMaxATK;
                    mUO.stat.sAttSpeed.Value = fAttSpeed;
                    mUO.stat.sCriticalDamage.Value = nCriticalDamage;
                    mUO.stat.sCriticalPercent.Value = fCriticalPoint;
                    // Both durability values get the returned number, so the item arrives fully
                    // repaired.
                    mUO.stat.sDurabilityMax.Value = mUO.stat.sDurability.Value = nDurability;

                    mUO.stat.sLevel.Value = 1;
                    // Each new item starts at level 1 with zero experience and zero reinforcement,
                    // with its caps taken from the grade tables.
                    mUO.stat.sMaxLevel.Value = Common.MaxLevel[mUO.stat.sGrade.Value - 1];
                    mUO.stat.sExp.Value = 0;
                    mUO.stat.sExpMax.Value = mWeaponeLevelInfo.mExp;
                    mUO.stat.sReinforcement.Value = 0;
                    mUO.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mUO.stat.sGrade.Value - 1];
                    mUO.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mUO.stat.sGrade.Value - 1];
                    mUO.stat.mAttributeType = mWeaponInfo.mAttributeType;
                    mUO.stat.sSellCost.Value = mWeaponInfo.mSellCost;
                    mUO.stat.sAttributeStoneMin.Value = mWeaponInfo.mAttributeStone.Min;
                    mUO.stat.sAttributeStoneMax.Value = mWeaponInfo.mAttributeStone.Max;
                    mUO.stat.mLegendFlag = mWeaponInfo.mLegendFlag;

                    // Exactly seven slots are created because the loop below fills vSkill[0] to
                    // vSkill[6] by position.
                    for (int j = 0; j < 7; j++)
                    {
                        mUO.vSkill.Add(new SkillItem());
                    }

                    // The index was assigned to this item above; incrementing it now gives each
                    // row in one reply a distinct value.
                    DataManager.instance.mUniqueItemIndex += 1;
                    DataManager.instance.AddItem(mUO);

                    // The per-group acquisition counter rises by one per received item.
                    DataManager.instance.vWeaponUseInfo[mWeaponInfo.mGroup].nGetCount += 1;

                    // Slot j occupies option positions 7 + 3j to 9 + 3j; for example, slot 4 uses
                    // 19, 20 and 21.
                    for (int j = 0; j < 7; j++)
                    {
                        mUO.vSkill[j].nSkillIndex = int.Parse(idata[7 + j * 3].ToString());
                        mUO.vSkill[j].mSkillInfo.mIndex = int.Parse(idata[8 + j * 3].ToString());

                        // A skill index of -1 leaves the slot empty, with zero ability and level,
                        // and its ability value is not parsed.
                        if (mUO.vSkill[j].nSkillIndex == -1)
                        {
                            mUO.vSkill[j].mAbility = 0;
                            mUO.vSkill[j].mLevel = 0;
                        }
                        else
                        {
                            // Use type 0 is for slot 0 and use type 1 for all other slots. The
                            // looked-up info replaces the object whose mIndex was just written.
                            SkillInfo mSkillInfo = DataManager.instance.mSkillData.GetData((HDDefine.Grade)mUO.stat.sGrade.Value - 1, mUO.stat.sTier.Value, (HDDefine.SkillUseType)((j == 0) ? 0 : 1), mUO.vSkill[j].nSkillIndex);

                            mUO.vSkill[j].mSkillInfo = mSkillInfo;
                            mUO.vSkill[j].mAbility = int.Parse(idata[9 + j * 3].ToString()) * 0.001f;
                            mUO.vSkill[j].mLevel = 1;
                        }
					}

					// Runs after all stats and skill slots are set, so it sees the final values.
					mUO.InitAbility();
				}   
			}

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
