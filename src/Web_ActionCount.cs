/*
 * Builds a JSON report of this device's action count, play time and currency totals, read from
 * DataManager, for the profiles/action endpoint under Common.commonURL. An integrity code and a
 * logger value go at the end of the body. Receive treats result code -1 as a timeout and reports
 * false through the callback given at construction; otherwise it parses the reply's result field.
 */
using System;
using UnityEngine;
using System.Text;
using LitJson;

public class Web_ActionCount : NetworkBase {
 
    public int nScore = 0;
 
    /// <summary>
    /// Set by the constructor and may be null, which Receive checks before calling it.
    /// </summary>
    private HDNetwork.NetworkCallBack callback = null;
 
    // 생성자 통신/처리 완료 후 처리할 함수
    public Web_ActionCount(HDNetwork.NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        return Common.commonURL + "profiles/action";
    }

    public override string Request()
    {
        StringBuilder JsonString = new StringBuilder();
        JsonWriter writer = new JsonWriter(JsonString);
        // Every property written below must sit between this start and the matching
        // WriteObjectEnd, or the body is not a closed JSON object.
        writer.WriteObjectStart();

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("appversion");
        writer.Write(Common.Version);

        // 필드추가 
        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        // 필드추가 
        writer.WritePropertyName("token");
        writer.Write(DataManager.instance.mServerConfirmToken);

        // 필드추가 
        writer.WritePropertyName("playtime");
        // The cast makes play time a JSON integer; any fractional part is dropped, so 123.9 would
        // be sent as 123.
        writer.Write((int)DataManager.instance.sTotalPlayLongTime.Value);

        // 필드추가 
        writer.WritePropertyName("nowcash");
        writer.Write(DataManager.instance.sCash.Value);

        // 필드추가 
        writer.WritePropertyName("getcash");
        writer.Write(DataManager.instance.sGetTotalMagicStone.Value);

        // 필드추가 
        writer.WritePropertyName("usedcash");
        writer.Write(DataManager.instance.sUseTotalMagicStone.Value);

        // 필드추가 
        writer.WritePropertyName("buycash");
        writer.Write(DataManager.instance.sBuyTotalMagicStone.Value);

        // api 무결성 정보
        writer.WritePropertyName("code");
        // The code and logger values come from HDAppCheck and NativeManager and are added after
        // all profile fields.
        writer.Write(Model.HDAppCheck.GetCode());

        writer.WritePropertyName("logger");
        writer.Write(HDNative.NativeManager.Logger);

        writer.WriteObjectEnd();

        return JsonString.ToString();
    }

    // 성공/실패 결과에 따른 처리
    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // timeout 실패..
        if (nResultCode == -1)
        {
            if (callback != null)
                callback(false);

            return;
        }

        // Malformed JSON, a missing result key or a non-numeric result throws here or on the next
        // line, because nothing catches it.
        JsonData j = JsonMapper.ToObject(strResult);

        int result = int.Parse(j["result"].ToString());

        switch (result)
        {
            case 0 :
                break;

            case -1:
                break;

            case -2:
                break;

            case -4:
                break;
        }
    }
}
