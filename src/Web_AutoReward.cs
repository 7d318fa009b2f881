/*
 * Asks the sign/hasautoreward endpoint whether a reward is waiting for this device, sending fixed
 * app and os tags with the version, unique ID, integrity code and logger. Receive ignores
 * timeouts; otherwise it reads hasReward into DataManager's today-reward flag and shows or hides
 * the reward button to match. A value of 1 also sets the coupon popup flag.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_AutoReward : NetworkBase
{
    public int nScore = 0;
    public string couponText;

    private HDNetwork.NetworkCallBack callback = null;

    public Web_AutoReward(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return HDNetwork.NetworkManager.instance.DefaultURL + "sign/hasautoreward";
    }

    public override string Request()
    {
        StringBuilder JsonString = new StringBuilder();
        JsonWriter writer = new JsonWriter(JsonString);
        writer.WriteObjectStart();

        writer.WritePropertyName("app");
        writer.Write("stealer");

        writer.WritePropertyName("os");
        writer.Write("and");

        writer.WritePropertyName("AppVersion");
        writer.Write(Common.Version);

        writer.WritePropertyName("uuid");
        writer.Write(Util.instance.GetUniqueID());

        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());

        writer.WritePropertyName("logger");
        writer.Write(HDNative.NativeManager.Logger);

        writer.WriteObjectEnd();

        return JsonString.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // On timeout the flags and the button keep whatever state they already had.
        if (nResultCode == -1)
        {
            return;
        }

        JsonData j = JsonMapper.ToObject(strResult);

        // Only the value 1 counts as a reward; 0 or any other number takes the else branch.
        int result = int.Parse(j["hasReward"].ToString());

        if (result == 1)
        {
            DataManager.instance.mTodayRewardFlag = true;
            DataManager.instance.GM.TodayRewardButtonObject.SetActive(true);

            DataManager.instance.mCouponPopupTodayRewardUseFlag = true;
        }
        else
        {
            // The coupon popup flag is left unchanged here, so a true value set by an earlier
            // reply stays true.
            DataManager.instance.mTodayRewardFlag = false;
            DataManager.instance.GM.TodayRewardButtonObject.SetActive(false);
        }
    }
}
