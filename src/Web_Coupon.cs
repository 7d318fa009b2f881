/*
 * Network request that redeems a coupon. Request builds a JSON body holding the app identity, the
 * device id, the coupon text and the player's currency counters; Receive applies the server's
 * answer. On success it grants the listed rewards, clears the today-reward button when needed,
 * saves, and calls back with true. Every failure calls back with false.
 */
using System;
using UnityEngine;
using System.Text;
using LitJson;

/// <summary>
/// Redeems one coupon code and grants the rewards the server answers ({"type": RewardType name, "count": n}).
/// </summary>
public class Web_Coupon : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    /// <summary>
    /// Request reads this field, so it must be assigned before the body is built.
    /// </summary>
    public string couponText;
    // 오늘의 보상으로 받은 쿠폰이면 받은 뒤 보상 버튼을 끈다
    public bool mTodayRewardFlag;

    public Web_Coupon(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return HDNetwork.NetworkManager.instance.DefaultURL + "sign/coupon";
    }

    /// <summary>
    /// The body also carries action_count and the cash totals, the same counters that
    /// Web_RegistRanking sends.
    /// </summary>
    public override string Request()
    {
        StringBuilder jsonObjectString = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsonObjectString);
        writer.WriteObjectStart();

        writer.WritePropertyName("app");
        writer.Write("stealer");

        writer.WritePropertyName("os");
        writer.Write("and");

        writer.WritePropertyName("AppVersion");
        writer.Write(Common.Version);

        writer.WritePropertyName("uuid");
        writer.Write(Util.instance.GetUniqueID());

        writer.WritePropertyName("coupon");
        writer.Write(couponText);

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

        writer.WriteObjectEnd();

        return jsonObjectString.ToString();
    }

    /// <summary>
    /// A network error shows a popup. A result other than 0 (unknown or used coupon) grants nothing.
    /// </summary>
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // -1 marks a network failure. Only this case shows a popup before calling back with false.
        if (nResultCode == -1)
        {
            HDPopup.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
            if (callback != null)
                callback(false);
            return;
        }

        JsonData jsonObject = JsonMapper.ToObject(strResult);

        // A missing result key fails the same way as a non-zero value: nothing is granted or
        // saved.
        if (jsonObject.Keys.Contains("result") == false || int.Parse(jsonObject["result"].ToString()) != 0)
        {
            if (callback != null)
                callback(false);
            return;
        }

        // A success without a rewards key still runs the flag reset, the save and the true
        // callback.
        if (jsonObject.Keys.Contains("rewards"))
        {
            JsonData rewards = jsonObject["rewards"];
            for (int i = 0; i < rewards.Count; i++)
            {
                // The type text must match a RewardType member name. For example,
                // {"type":"Gold","count":500} ends in addGold(500).
                HDDefine.RewardType type = (HDDefine.RewardType)Enum.Parse(typeof(HDDefine.RewardType), rewards[i]["type"].ToString());
                int nCount = int.Parse(rewards[i]["count"].ToString());
                // Only Cash, Gold and Define5Ticket grant anything; any other parsed type is
                // passed over.
                switch (type)
                {
                    case HDDefine.RewardType.Cash:
                        DataManager.instance.addCash(nCount);
                        break;
                    case HDDefine.RewardType.Gold:
                        DataManager.instance.addGold(nCount);
                        break;
                    case HDDefine.RewardType.Define5Ticket:
                        DataManager.instance.addGambleTicket(HDDefine.ItemGambleType.Define5, nCount);
                        break;
                }
            }
        }

        // This runs only after the rewards are granted, so a failed redeem leaves the today-reward
        // button showing.
        if (mTodayRewardFlag)
        {
            DataManager.instance.mTodayRewardFlag = false;
            DataManager.instance.GM.TodayRewardButtonObject.SetActive(false);
        }

        // The save comes after every change above, so the granted currency and the cleared flag
        // are written together before the caller learns of success.
        DataManager.instance.SaveDataFile();

        if (callback != null)
            callback(true);
    }
}
