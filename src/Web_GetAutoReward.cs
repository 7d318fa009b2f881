/*
 * Asks the server for automatic rewards and, for every reward string in the reply, starts a coupon
 * request that redeems it. Request writes fixed app and os values, the version and the shared
 * account counters. Receive shows a network-error popup on a failed call and otherwise walks the
 * "rewards" array.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_GetAutoReward : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    public int nScore;
    public string couponText;

    public Web_GetAutoReward(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        // Built on NetworkManager's DefaultURL, not on the Common base URLs the gacha and ranking
        // requests use.
        return HDNetwork.NetworkManager.instance.DefaultURL + "sign/autoreward";
    }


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

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("uuid");
        // The uuid comes from Util.GetUniqueID here, while most other requests read
        // DataManager.UniqueID.
        writer.Write(Util.instance.GetUniqueID());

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

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            // On -1 the user sees the localized network error popup, added in Overlap mode.
            HDPopup.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
            return;
        }

        JsonData jsonObject = JsonMapper.ToObject(strResult);

        // A missing "rewards" key or an empty array leads to no further requests.
        if (jsonObject.Keys.Contains("rewards"))
        {
            JsonData rewards = jsonObject["rewards"];
            int nCount = rewards.Count;
            if(nCount > 0)
            {
                for(int i = 0; i < nCount; i++)
                {
                    // Each element is converted with ToString and used directly as the coupon
                    // text.
                    string mText = rewards[i].ToString();

                    // One Web_Coupon is queued per reward, with a null callback and
                    // mTodayRewardFlag set, so n rewards produce n separate coupon requests.
                    Web_Coupon web = new Web_Coupon(null);
                    web.mTodayRewardFlag = true;
                    web.couponText = mText;
                    HDNetwork.NetworkManager.instance.Web_Request(web, false);
                }
            }
        }
    }
}
