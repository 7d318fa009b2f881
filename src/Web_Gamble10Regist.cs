/*
 * Builds a batch gacha registration request from a queued list of items and, when the server
 * reports success, turns each returned item row into a new weapon in the player's inventory.
 * Callers construct it with a type string and a callback and queue items with addObject; Request
 * then writes the shared account counters and one "gotcha" entry per queued item. Receive parses
 * the reply and builds a fresh UniversalObject for each returned row. Each new item takes
 * DataManager's running unique item index, which is then advanced. The option array that Request
 * writes and the one Receive reads share one layout: item info index, min and max attack, two
 * floats scaled by 1000, critical damage, durability, then three integers per skill slot.
 */
using UnityEngine;
using System.Text;
using LitJson;
using System.Collections.Generic;
using HDStruct;

public class Web_Gamble10Regist : NetworkBase
{
	/// <summary>
	/// Receive calls this with true only when the parsed "result" equals 0, and with false on a -1
	/// result code, a missing "result" key or any other result value.
	/// </summary>
	HDNetwork.NetworkCallBack callback;
	/// <summary>
	/// Items queued by addObject, written by Request in insertion order; an empty list produces an
	/// empty "gotcha" array, and an item added twice is written twice.
	/// </summary>
	List<UniversalObject> mUOList;
    /// <summary>
    /// Sent unchanged as the "type" property, so the caller decides which chest keyword the server
    /// sees.
    /// </summary>
    string mType;

    public Web_Gamble10Regist(string Type, HDNetwork.NetworkCallBack del)
	{
		mUOList = new List<UniversalObject>();
        mType = Type;

        callback = del;
	}

	/// <summary>
	/// Only items added before Request runs are serialized, because Request reads the list when it
	/// builds the body.
	/// </summary>
	public void addObject(UniversalObject uo)
	{
		mUOList.Add(uo);
	}

    public override string GetURL()
    {
        // Same endpoint as Web_GambleRegists, which sends a one-element "gotcha" array in the same
        // shape as this batch body.
        return Common.commonURL + "gotcha/";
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

        // Falls back to "KR" when the country code is null or empty, so the locale property is
        // never omitted.
        writer.WritePropertyName("locale");
        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        //보물상자 타입
        writer.WritePropertyName("type");
        writer.Write(mType);

        writer.WritePropertyName("gotcha");
        writer.WriteArrayStart();	//gotcha

        for(int i = 0; i <  mUOList.Count; i++)
		{
			writer.WriteObjectStart();

			writer.WritePropertyName("idx");
			// Each entry carries the item's own UniversalIndex as "idx", followed by its packed
			// option array.
			writer.Write(mUOList[i].UniversalIndex);

			writer.WritePropertyName("option");
			writer.WriteArrayStart();

			writer.Write(mUOList[i].ItemInfoIndex);

			writer.Write(mUOList[i].stat.sMinAtt.Value);
			writer.Write(mUOList[i].stat.sMaxAtt.Value);

			// Float stats are multiplied by 1000 and truncated to int so the array holds only
			// integers. For example, an attack speed of 1.2345 is sent as 1234, and Receive's
			// 0.001f factor turns it back into 1.234, so digits past the third decimal are lost.
			writer.Write((int)(mUOList[i].stat.sAttSpeed.Value * 1000));
			writer.Write((int)(mUOList[i].stat.sCriticalPercent.Value * 1000));
			writer.Write(mUOList[i].stat.sCriticalDamage.Value);
            writer.Write(mUOList[i].stat.sDurability.Value);

            // Three integers per skill slot (skill index, skill info index, ability × 1000), so an
            // item with 7 skills yields an option array of 7 + 3 × 7 = 28 values.
            for (int j = 0; j < mUOList[i].vSkill.Count; j++)
            {
                writer.Write(mUOList[i].vSkill[j].nSkillIndex);
                writer.Write(mUOList[i].vSkill[j].mSkillInfo.mIndex);
                writer.Write((int)(mUOList[i].vSkill[j].mAbility * 1000));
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
        // A -1 result code is treated as a failed call, and the body is not parsed.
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

        // The value is read through ToString and int.Parse, so a non-numeric "result" throws here
        // instead of reporting false.
        int nResult = int.Parse(jsonObject["result"].ToString());

        if (nResult == 0)
        {
            //가챠템 받아오기.
            if (jsonObject.Keys.Contains("gotcha"))
            {
                // When "gotcha" is absent, nothing is added to the inventory but the callback
                // still receives true.
                JsonData jarry = jsonObject["gotcha"];

                int nRow = jarry.Count;

                for (int i = 0; i < nRow; i++)
                {
                    JsonData idata = jarry[i]["option"];

                    // idata[0] is the weapon table index; the looked-up WeaponInfo supplies grade,
                    // tier, names, group and the other table values used below.
                    int nItemIndex = int.Parse(idata[0].ToString());
                    WeaponInfo mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(nItemIndex);

                    // The level-1 entry for this grade supplies the experience needed for the
                    // first level-up.
                    WeaponLevelInfo mWeaponeLevelInfo = DataManager.instance.mWeaponeLevelData.GetWeaponInfo(mWeaponInfo.mGrade, 1);

                    int nMinATK = int.Parse(idata[1].ToString());
                    int nMaxATK = int.Parse(idata[2].ToString());
                    // The 0.001f factor reverses the ×1000 scaling, e.g. a sent 250 becomes 0.25.
                    float fAttSpeed = int.Parse(idata[3].ToString()) * 0.001f;
                    float fCriticalPoint = int.Parse(idata[4].ToString()) * 0.001f;
                    int nCriticalDamage = int.Parse(idata[5].ToString());
                    int nDurability = int.Parse(idata[6].ToString());

                    UniversalObject mUO = new UniversalObject();
                    mUO.ItemInfoIndex = mWeaponInfo.mIndex;
                    mUO.UniversalIndex = DataManager.instance.mUniqueItemIndex;
                    mUO.SpriteName = mWeaponInfo.mSpriteName;
                    mUO.UniversalName = mWeaponInfo.mName;
                    // Grade is stored 1-based (enum value + 1), and the Common tables below are
                    // indexed with grade - 1. A weapon whose mGrade has enum value 4 gets sGrade 5
                    // and reads element 4 of MaxLevel, MaxReinforceValue and
                    // ReinforceAbilityValue.
                    mUO.stat.sGrade.Value = (int)mWeaponInfo.mGrade + 1;
                    mUO.stat.sTier.Value = mWeaponInfo.mTier;
                    mUO.stat.sMinAtt.Value = nMinATK;
                    mUO.stat.sMaxAtt.Value = nMaxATK;
                    mUO.stat.sAttSpeed.Value = fAttSpeed;
                    mUO.stat.sCriticalDamage.Value = nCriticalDamage;
                    mUO.stat.sCriticalPercent.Value = fCriticalPoint;
                    // Current and maximum durability both take the returned value, so every
                    // received item starts at full durability.
                    mUO.stat.sDurabilityMax.Value = mUO.stat.sDurability.Value = nDurability;

                    mUO.stat.sLevel.Value = 1;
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

                    // The seven empty slots must exist before the skill loop below, which indexes
                    // vSkill[0] to vSkill[6] directly.
                    for (int j = 0; j < 7; j++)
                    {
                        mUO.vSkill.Add(new SkillItem());
                    }

                    // The index was assigned to this item above and is bumped now, so the next row
                    // in the same reply gets the next value.
                    DataManager.instance.mUniqueItemIndex += 1;
                    DataManager.instance.AddItem(mUO);

                    // The acquisition count is kept per weapon group and increases by one for
                    // every received item, including duplicates of the same weapon.
                    DataManager.instance.vWeaponUseInfo[mWeaponInfo.mGroup].nGetCount += 1;

                    for (int j = 0; j < 7; j++)
                    {
                        // Slot j reads indexes 7 + 3j, 8 + 3j and 9 + 3j of the option array. For
                        // example, slot 2 reads 13, 14 and 15, and slot 6 reads up to 27.
                        mUO.vSkill[j].nSkillIndex = int.Parse(idata[7 + j * 3].ToString());
                        mUO.vSkill[j].mSkillInfo.mIndex = int.Parse(idata[8 + j * 3].ToString());

                        // A skill index of -1 marks an empty slot: ability and level are zeroed,
                        // and the ability value at 9 + 3j is not read.
                        if (mUO.vSkill[j].nSkillIndex == -1)
                        {
                            mUO.vSkill[j].mAbility = 0;
                            mUO.vSkill[j].mLevel = 0;
                        }
                        else
                        {
                            // Slot 0 is looked up with use type 0 and every other slot with use
                            // type 1, and the grade is converted back to its 0-based enum.
                            // Assigning the result on the next line replaces the skill info object
                            // whose mIndex was set above.
                            SkillInfo mSkillInfo = DataManager.instance.mSkillData.GetData((HDDefine.Grade)mUO.stat.sGrade.Value - 1, mUO.stat.sTier.Value, (HDDefine.SkillUseType)((j == 0) ? 0 : 1), mUO.vSkill[j].nSkillIndex);

                            mUO.vSkill[j].mSkillInfo = mSkillInfo;
                            mUO.vSkill[j].mAbility = int.Parse(idata[9 + j * 3].ToString()) * 0.001f;
                            mUO.vSkill[j].mLevel = 1;
                        }
			        }

                    // Called only after every stat and skill slot is filled, since those are the
                    // inputs it works from.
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
