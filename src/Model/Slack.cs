/*
 * Builds reports of the player's current state and sends them as Unity WWW POST requests, mostly
 * to Slack incoming webhooks, with one method posting a form to a separate endpoint. Callers may
 * first store extra key/value pairs through addParam; every Push method writes those pairs first,
 * then reads the shared DataManager instance and other static sources and appends one
 * backtick-labelled line per value. The joined text passes through EscapeJson once and is placed
 * by hand into a JSON payload with a username and an attachments array. The started WWW request is
 * returned without waiting, so the caller must yield on it or poll it for completion and errors.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Holds no network state of its own; the only state shared between calls is the parameter
    /// dictionary, so one instance can send several reports carrying the same extra pairs.
    /// </summary>
    public class Slack
    {
        /// <summary>
        /// In Push the channel chooses the webhook URL; in Push, PushVoc and PushAbusing its name
        /// is also appended to the username and fallback labels, e.g. Channel.Log gives "stealer
        /// Log". PushAbusing sends to the abusing webhook whatever channel is passed.
        /// </summary>
        public enum Channel
        {
            VOC, Log, Abusing, Server
        }

        /// <summary>
        /// Extra lines that lead every report; the shown code never clears them, so they repeat on
        /// each later push from the same instance.
        /// </summary>
        Dictionary<string, string> m_param;

        /// <summary>
        /// Push picks among these four by channel, and PushAbusing reads ABUSINGUrl directly.
        /// </summary>
        readonly string VOCUrl = "https://hooks.slack.com/services/<VOC_WEBHOOK_PATH>";
        readonly string LOGUrl = "https://hooks.slack.com/services/<LOG_WEBHOOK_PATH>";
        readonly string ABUSINGUrl = "https://hooks.slack.com/services/<ABUSING_WEBHOOK_PATH>";
        readonly string serverURL = "https://hooks.slack.com/services/<SERVER_WEBHOOK_PATH>";

        public Slack()
        {
            m_param = new Dictionary<string, string>();
        }

        public void addParam(string key, string value)
        {
            // Dictionary.Add throws ArgumentException when the key is already present and
            // ArgumentNullException for a null key, so each key can be added only once per
            // instance.
            m_param.Add(key, value);
        }

        /// <summary>
        /// Makes a string fit inside a JSON string literal that Slack shows as message text. A null
        /// input returns an empty string, so optional values never throw here.
        /// </summary>
        private static string EscapeJson(string value)
        {
            if (value == null)
                return string.Empty;

            // The input length is only the starting capacity; escapes make the output longer, and
            // the builder grows as needed.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Quote and backslash must be escaped first of all, or the value would end the
                    // surrounding JSON string early.
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    // Slack treats &, < and > in message text as markup, so they are sent as HTML
                    // entities; the entities are plain characters, so the JSON stays valid.
                    case '&': sb.Append("&amp;"); break;
                    case '<': sb.Append("&lt;"); break;
                    case '>': sb.Append("&gt;"); break;
                    default:
                        if (c < ' ')
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the general report, with Message as the attachment title, and posts it as raw
        /// JSON to the webhook chosen by channel.
        /// </summary>
        public WWW Push(Channel channel, string Message)
        {
            StringBuilder PreText = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in m_param)
            {
                // Stored pairs come first, in the dictionary's enumeration order, each as "`[key]`
                // : value" on its own line.
                PreText.AppendFormat("`[{0}]` : {1}\n", pair.Key, pair.Value);
            }

            // Writes a fixed Stage value of 0, not a value read from game state.
            PreText.AppendFormat("`[{0}]` : {1}\n", "Stage", 0);

            // The stored value is cast to int, dropping any fraction, then shown as quotient and
            // remainder by 60 with no zero padding; 125 gives "2:5" and 3600 gives "60:0".
            int playtime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            PreText.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playtime / 60, playtime % 60);

            PreText.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            PreText.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);

            PreText.AppendFormat("`[{0}]` : {1}\n", "os", "and");

            PreText.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            PreText.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            PreText.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            PreText.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            PreText.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());

            // The NickName line is left out entirely when the nickname is null or empty.
            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                PreText.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }

            PreText.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            PreText.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            PreText.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            PreText.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);

            PreText.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());
            PreText.AppendFormat("`[Log]` : {0}\n", HDNative.NativeManager.Logger);

            // All lines are escaped together once, after building, so every stored pair and game
            // value is escaped exactly one time before it enters the JSON.
            string sPreText = EscapeJson(PreText.ToString());

            StringBuilder responseSb = new StringBuilder();
            responseSb.Append("[{");
            // The array is built by hand; each field but the last ends with a comma, and the
            // closing "}]" follows mrkdwn_in.
            responseSb.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealer", channel.ToString());
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "text", sPreText);
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "title", EscapeJson(Message));
            // Listing "text" in mrkdwn_in makes Slack render the backtick labels in the text field
            // as inline code.
            responseSb.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");

            responseSb.Append("}]");

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealer", channel.ToString());
            sb.AppendFormat("\"{0}\":{1}", "attachments", responseSb.ToString());
            sb.Append("}");

            string json = sb.ToString();

            Dictionary<string, string> headerData = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            // The JSON is sent as UTF-8 bytes with a matching content type; passing a body to WWW
            // makes the request a POST.
            byte[] requestData = encoding.GetBytes(json);
            headerData.Add("Content-Type", "application/json; charset=utf-8");

            // The switch covers all four enum members, so url stays empty only for a value cast
            // from an integer outside the enum.
            string url = string.Empty;
            // Chooses the webhook for the channel.
            switch (channel)
            {
                case Channel.VOC:
                    url = VOCUrl;
                    break;
                case Channel.Log:
                    url = LOGUrl;
                    break;
                case Channel.Server:
                    url = serverURL;
                    break;
                case Channel.Abusing:
                    url = ABUSINGUrl;
                    break;
            }
            // The request starts as soon as the WWW object is constructed.
            WWW www = new WWW(url, requestData, headerData);
            return www;
        }

        /// <summary>
        /// Builds nearly the same report as Push, without the Stage and AbusingCount lines and with
        /// an extra Used Gem total. Instead of posting to a webhook, it sends a multipart form to a
        /// separate endpoint, with the payload JSON in the "json" field and the caller's bytes in
        /// "data". The channel only changes the text labels.
        /// </summary>
        public WWW PushVoc(Channel channel, string Message, byte[] data)
        {
            StringBuilder PreText = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in m_param)
            {
                PreText.AppendFormat("`[{0}]` : {1}\n", pair.Key, pair.Value);
            }

            int playtime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            PreText.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playtime / 60, playtime % 60);

            PreText.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            PreText.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);


            PreText.AppendFormat("`[{0}]` : {1}\n", "os", "and");

            PreText.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            PreText.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            PreText.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            PreText.AppendFormat("`[Used Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            PreText.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            PreText.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());

            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                PreText.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }

            PreText.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            PreText.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            PreText.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);


            PreText.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());

            PreText.AppendFormat("`[Log]` : {0}\n", HDNative.NativeManager.Logger);

            string sPreText = EscapeJson(PreText.ToString());

            StringBuilder responseSb = new StringBuilder();
            responseSb.Append("[{");
            responseSb.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealer", channel.ToString());
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "text", sPreText);
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "title", EscapeJson(Message));
            responseSb.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");

            responseSb.Append("}]");

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealer", channel.ToString());
            sb.AppendFormat("\"{0}\":{1}", "attachments", responseSb.ToString());
            sb.Append("}");

            // Adding binary data makes WWWForm build a multipart body, so the JSON goes as a form
            // field and not as the raw request body.
            WWWForm form = new WWWForm();
            form.AddField("json", sb.ToString());
            form.AddBinaryData("data", data);

            WWW www = new WWW("https://voc-api.example/dev/voc/", form);
            return www;
        }

        /// <summary>
        /// Sends an abuse report with no title and no caller message. It always posts to the
        /// abusing webhook, and it adds a top-level text field holding the player's unique ID as
        /// well as the attachment.
        /// </summary>
        public WWW PushAbusing(Channel channel)
        {
            StringBuilder PreText = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in m_param)
            {
                PreText.AppendFormat("`[{0}]` : {1}\n", pair.Key, pair.Value);
            }

            int playtime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            PreText.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playtime / 60, playtime % 60);

            PreText.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            PreText.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);


            PreText.AppendFormat("`[{0}]` : {1}\n", "os", "and");

            PreText.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            PreText.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            PreText.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            // The stored total of spent gems appears here as Consumed Gem, where PushVoc and
            // PushGetItem call it Used Gem.
            PreText.AppendFormat("`[Consumed Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            PreText.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            PreText.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());

            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                PreText.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }

            PreText.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            PreText.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            PreText.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            PreText.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);


            PreText.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());

            PreText.AppendFormat("`[Log]` : {0}\n", HDNative.NativeManager.Logger);

            string sPreText = EscapeJson(PreText.ToString());

            StringBuilder responseSb = new StringBuilder();
            responseSb.Append("[{");
            responseSb.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "Stealer", channel.ToString());
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "text", sPreText);
            responseSb.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");

            responseSb.Append("}, {");
            responseSb.Append("}]");

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "Stealer", channel.ToString());
            sb.AppendFormat("\"{0}\":{1},", "attachments", responseSb.ToString());
            // The unique ID is turned into a string and escaped, because it sits inside a JSON
            // string literal like the other values.
            sb.AppendFormat("\"text\":\"{0}\"", EscapeJson(string.Format("{0}", DataManager.instance.UniqueID)));
            sb.Append("}");

            string json = sb.ToString();

            Dictionary<string, string> headerData = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] requestData = encoding.GetBytes(json);
            headerData.Add("Content-Type", "application/json; charset=utf-8");

            string url = ABUSINGUrl;

            WWW www = new WWW(url, requestData, headerData);
            return www;
        }

        /// <summary>
        /// Reports an item a player obtained, listing the item's type, index and name and the gem
        /// cost of this action under Consumed Gem, next to the stored Used Gem total. The username
        /// and fallback carry the fixed label "Gamble", and the report is posted to a webhook of
        /// its own, not to one of the four fields.
        /// </summary>
        public WWW PushGetItem(Channel channel, string Name, string type, int Itemindex, string ItemName, int usingCost)
        {
            StringBuilder PreText = new StringBuilder();

            foreach (KeyValuePair<string, string> pair in m_param)
            {
                PreText.AppendFormat("`[{0}]` : {1}\n", pair.Key, pair.Value);
            }

            int playtime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            PreText.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playtime / 60, playtime % 60);

            PreText.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            PreText.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);


            PreText.AppendFormat("`[{0}]` : {1}\n", "os", "and");

            PreText.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            PreText.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            PreText.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            PreText.AppendFormat("`[Used Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            // usingCost is the cost of this one action as passed by the caller; the line above it
            // shows the stored running total.
            PreText.AppendFormat("`[Consumed Gem]` : {0}\n", usingCost);


            PreText.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            PreText.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());

            PreText.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            PreText.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            PreText.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            PreText.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);

            // Here the nickname comes from the Name argument and is always written, even when
            // empty, unlike the stored nickname in the other methods.
            PreText.AppendFormat("`[NickName]` : {0}\n", Name);

            PreText.AppendFormat("`[Type]` : {0}\n", type);
            PreText.AppendFormat("`[ItemIndex]` : {0}\n", Itemindex);
            PreText.AppendFormat("`[ItemName]` : {0}\n", ItemName);

            PreText.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());

            PreText.AppendFormat("`[Log]` : {0}\n", HDNative.NativeManager.Logger);

            // Name, type and ItemName come from the caller and are escaped only here, as part of
            // the whole text.
            string sPreText = EscapeJson(PreText.ToString());

            StringBuilder responseSb = new StringBuilder();
            responseSb.Append("[{");
            responseSb.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "Stealer", "Gamble");
            responseSb.AppendFormat("\"{0}\":\"{1}\",", "text", sPreText);
            responseSb.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");

            responseSb.Append("}, {");
            responseSb.Append("}]");

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "Stealer", "Gamble");
            sb.AppendFormat("\"{0}\":{1},", "attachments", responseSb.ToString());
            // As in PushAbusing, the top-level text repeats the unique ID so it shows outside the
            // attachment.
            sb.AppendFormat("\"text\":\"{0}\"", EscapeJson(string.Format("{0}", DataManager.instance.UniqueID)));
            sb.Append("}");

            string json = sb.ToString();

            Dictionary<string, string> headerData = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] requestData = encoding.GetBytes(json);
            headerData.Add("Content-Type", "application/json; charset=utf-8");

            string url = "https://hooks.slack.com/services/<GAMBLE_WEBHOOK_PATH>";

            WWW www = new WWW(url, requestData, headerData);
            return www;
        }
    }
}
