/*
 * Posts a log record containing fixed app and os values, the version, the action count, an
 * optional uuid, the cloud access id and the account's cash counters. Receive ignores the reply on
 * every path.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_Log : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    public int nScore;

    public Web_Log(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return "https://log.example/prod/log";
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

        writer.WritePropertyName("appversion");
        writer.Write(Common.Version);

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        // The uuid property is written only when DataManager.UniqueID is non-empty, but the value
        // written comes from Util.GetUniqueID, so the check and the value use different sources.
        if(string.IsNullOrEmpty(DataManager.instance.UniqueID) == false)
        {
            writer.WritePropertyName("uuid");
            writer.Write(Util.instance.GetUniqueID());
        }

        // Written on every call, whatever the cloud access id is.
        writer.WritePropertyName("CloudID");
        writer.Write(HDModel.CloudSaveManager.GetAccessId());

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

        // ClearWave is always sent as 0.
        writer.WritePropertyName("ClearWave");
        writer.Write(0);

        writer.WriteObjectEnd();

        return jsonObjectString.ToString();
    }
    
    /// <summary>
    /// Neither a failed nor a successful reply changes any state, and the callback is never
    /// invoked.
    /// </summary>
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            return;
        }
    }
}
