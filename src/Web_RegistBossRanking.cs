/*
 * Submits a nickname and score to the ranking endpoint together with the shared account counters.
 * Callers set mNickName and nScore before Request runs. Receive decides success from which keys
 * the reply contains.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_RegistBossRanking : NetworkBase
{
    HDNetwork.NetworkCallBack callback;
    /// <summary>
    /// Sent as "score" exactly as set by the caller.
    /// </summary>
    public int nScore;
    /// <summary>
    /// Sent as "nickname"; the request itself applies no length or content checks.
    /// </summary>
    public string mNickName;

    public Web_RegistBossRanking(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return Common.rURL + "normal";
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

        writer.WritePropertyName("nickname");
        writer.Write(mNickName);

        writer.WritePropertyName("score");
        writer.Write(nScore);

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
    /// The callback reports true only when the response contains both "result" and "worldranking",
    /// and false otherwise.
    /// </summary>
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // Every callback call in this method is null-checked, so constructing with a null delegate
        // is allowed.
        if (nResultCode == -1)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        // Only key presence is tested below; the value of "result" is never read.
        JsonData jsonObject = JsonMapper.ToObject(strResult);

        //Result
        if (jsonObject.Keys.Contains("result") == false)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        //Ranking
        if (jsonObject.Keys.Contains("worldranking"))
        {
            // Presence of "worldranking" alone means success; its contents are not read here.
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
