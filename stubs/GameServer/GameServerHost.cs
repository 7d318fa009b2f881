// Stand-in for the game's servers (api, sign-in rewards and coupons, rankings, logs, chat webhooks, VOC):
// an HttpListener on 127.0.0.1 answering each endpoint the game's requests use, computed from what was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
	public class GameServerHost : IDisposable
	{
		class RankRecord { public string Uuid, NickName; public int Dungeon, Floor, PartyLevel; }

		HttpListener listener;
		readonly object sync = new object();
		readonly Dictionary<string, int> actionCounts = new Dictionary<string, int>();
		readonly Dictionary<string, List<string>> pendingRewards = new Dictionary<string, List<string>>();
		readonly Dictionary<string, KeyValuePair<string, int>> coupons = new Dictionary<string, KeyValuePair<string, int>>();
		readonly HashSet<string> usedCoupons = new HashSet<string>();
		readonly Dictionary<string, List<string>> pendingGotcha = new Dictionary<string, List<string>>();
		readonly Dictionary<string, string> infos = new Dictionary<string, string>();
		readonly List<RankRecord> rankings = new List<RankRecord>();

		public int Port { get; private set; }
		public string Address { get { return "http://127.0.0.1:" + Port; } }
		/// <summary>Test setting: answers wait this long (a slow server, for time-outs).</summary>
		public int ResponseDelayMs;
		/// <summary>Last body received per path (unescaped, e.g. "/services/&lt;VOC_WEBHOOK_PATH&gt;").</summary>
		public readonly Dictionary<string, string> LastBodies = new Dictionary<string, string>();
		/// <summary>Requests received per path.</summary>
		public readonly Dictionary<string, int> Hits = new Dictionary<string, int>();
		/// <summary>Log entries received (GET message or POSTed body), in order.</summary>
		public readonly List<string> Logs = new List<string>();
		/// <summary>Fields of the last VOC form post ("json", "data", ...).</summary>
		public Dictionary<string, byte[]> LastVocForm = new Dictionary<string, byte[]>();

		/// <summary>Port 0 takes a free loopback port.</summary>
		public GameServerHost(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(Address + "/");
			listener.Start();
			Thread t = new Thread(Loop) { IsBackground = true, Name = "GameServerHost" };
			t.Start(listener);
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null)
				l.Close();
		}

		public void Dispose() { Stop(); }

		/// <summary>Queues a today reward for uuid: a coupon code that redeems for count of rewardType (HDDefine.RewardType name).</summary>
		public void AddAutoReward(string uuid, string coupon, string rewardType, int count)
		{
			lock (sync)
			{
				coupons[coupon] = new KeyValuePair<string, int>(rewardType, count);
				if (pendingRewards.ContainsKey(uuid) == false)
					pendingRewards[uuid] = new List<string>();
				pendingRewards[uuid].Add(coupon);
			}
		}

		public bool IsCouponUsed(string uuid, string coupon) { lock (sync) return usedCoupons.Contains(uuid + "|" + coupon); }

		void Loop(object state)
		{
			HttpListener l = (HttpListener)state;
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				HttpListenerRequest req = ctx.Request;
				byte[] raw;
				using (MemoryStream ms = new MemoryStream())
				{
					req.InputStream.CopyTo(ms);
					raw = ms.ToArray();
				}
				string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
				string body = Encoding.UTF8.GetString(raw);
				string answer;
				int status = 200;
				lock (sync)
				{
					Hits[path] = (Hits.ContainsKey(path) ? Hits[path] : 0) + 1;
					if (req.HttpMethod == "POST")
						LastBodies[path] = body;
					try { answer = Route(req, path, body, raw); }
					catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is KeyNotFoundException || e is ArgumentException)
					{
						Console.Error.WriteLine("game server: bad request to " + path + ": " + e.Message);
						answer = "{\"result\":-1}";
						status = 400;
					}
				}
				if (answer == null)
				{
					answer = "not found";
					status = 404;
				}
				if (ResponseDelayMs > 0)
					Thread.Sleep(ResponseDelayMs);
				byte[] outBytes = Encoding.UTF8.GetBytes(answer);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = answer.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = outBytes.Length;
				ctx.Response.OutputStream.Write(outBytes, 0, outBytes.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }  // client gone or server stopped
		}

		static string Result(int result) { return "{\"result\":" + result + "}"; }

		static string Str(JsonData j, string key)
		{
			return j.IsObject && j.Keys.Contains(key) && j[key] != null ? j[key].ToString() : "";
		}

		static int Int(JsonData j, string key) { return int.Parse(Str(j, key)); }

		string Route(HttpListenerRequest req, string path, string body, byte[] raw)
		{
			if (path.StartsWith("/services/"))
				return body.TrimStart().StartsWith("{") && JsonMapper.ToObject(body).IsObject ? "ok" : Result(-1);	// chat webhook: a JSON object (kept in LastBodies); ill-formed answers 400
			if (path.EndsWith("/voc/") || path.EndsWith("/voc"))
			{
				LastVocForm = ReadForm(req.ContentType, raw);
				return LastVocForm.ContainsKey("json") ? Result(0) : Result(-1);
			}
			if (path.EndsWith("/log"))
			{
				Logs.Add(req.HttpMethod == "GET" ? req.QueryString["message"] : body);
				return Result(0);
			}
			if (path.EndsWith("/ranking/dinfo") && req.HttpMethod == "GET")
			{
				string target = req.QueryString["target"] ?? "";
				return "{\"result\":0,\"info\":" + (infos.ContainsKey(target) ? infos[target] : "[]") + "}";
			}

			JsonData j = JsonMapper.ToObject(body);
			string uuid = Str(j, "uuid");
			if (path.EndsWith("/sign/hasautoreward"))
				return "{\"hasReward\":" + (pendingRewards.ContainsKey(uuid) && pendingRewards[uuid].Count > 0 ? 1 : 0) + "}";
			if (uuid == "")
				return Result(-1);

			if (path.EndsWith("/profiles/action"))
			{
				// 보낸 행동 수가 이전보다 작으면 되돌린 저장으로 본다
				int count = Int(j, "action_count");
				if (actionCounts.ContainsKey(uuid) && count < actionCounts[uuid])
					return Result(-2);
				actionCounts[uuid] = count;
				return Result(0);
			}
			if (path.EndsWith("/sign/autoreward"))
			{
				List<string> list = pendingRewards.ContainsKey(uuid) ? pendingRewards[uuid] : new List<string>();
				pendingRewards.Remove(uuid);
				return "{\"result\":0,\"rewards\":" + JsonMapper.ToJson(list.ToArray()) + "}";
			}
			if (path.EndsWith("/sign/coupon"))
			{
				string code = Str(j, "coupon");
				if (coupons.ContainsKey(code) == false)
					return Result(-1);
				if (usedCoupons.Add(uuid + "|" + code) == false)
					return Result(-2);
				JsonData reward = new JsonData();
				reward["type"] = coupons[code].Key;
				reward["count"] = coupons[code].Value;
				JsonData answer = new JsonData();
				answer["result"] = 0;
				answer["rewards"] = new JsonData();
				answer["rewards"].Add(reward);
				return answer.ToJson();
			}
			if (path.EndsWith("/gotcha/confirm/") || path.EndsWith("/gotcha/confirm"))
			{
				// 뽑기 등록 때 받은 무기만 확정된다
				string option = j["gotcha"]["option"].ToJson();
				if (pendingGotcha.ContainsKey(uuid) && pendingGotcha[uuid].Remove(option))
					return Result(0);
				return Result(-1);
			}
			if (path.EndsWith("/gotcha/") || path.EndsWith("/gotcha"))
			{
				JsonData list = j["gotcha"];
				if (list.IsArray == false || list.Count == 0)
					return Result(-1);
				if (pendingGotcha.ContainsKey(uuid) == false)
					pendingGotcha[uuid] = new List<string>();
				StringBuilder sb = new StringBuilder("{\"result\":0,\"gotcha\":[");
				for (int i = 0; i < list.Count; i++)
				{
					JsonData option = list[i]["option"];
					if (option.IsArray == false || option.Count < 7)
						return Result(-1);
					pendingGotcha[uuid].Add(option.ToJson());
					sb.Append(i == 0 ? "" : ",").Append("{\"idx\":").Append(Str(list[i], "idx") == "" ? "-1" : Str(list[i], "idx")).Append(",\"option\":").Append(option.ToJson()).Append("}");
				}
				return sb.Append("]}").ToString();
			}
			if (path.EndsWith("/ranking/dinfo"))
			{
				if (j.Keys.Contains("info") == false || j["info"].IsArray == false)
					return Result(-1);
				infos[uuid] = j["info"].ToJson();
				return Result(0);
			}
			if (path.EndsWith("/ranking/regist"))
			{
				int dungeon = Int(j, "dungeon");
				RankRecord r = rankings.FirstOrDefault(x => x.Uuid == uuid && x.Dungeon == dungeon);
				if (r == null)
					rankings.Add(r = new RankRecord { Uuid = uuid, Dungeon = dungeon });
				r.NickName = Str(j, "nickname");
				r.Floor = Math.Max(r.Floor, Int(j, "floor"));
				r.PartyLevel = Int(j, "partylevel");
				int rank = 1 + rankings.Count(x => x.Dungeon == dungeon && x.Floor > r.Floor);
				return "{\"result\":0,\"rank\":" + rank + "}";
			}
			if (path.EndsWith("/rankingnormal"))
			{
				// 등록된 던전 기록을 층수 순으로
				JsonData list = new JsonData();
				list.SetJsonType(JsonType.Array);
				foreach (RankRecord r in rankings.OrderByDescending(x => x.Floor).Take(100))
				{
					JsonData row = new JsonData();
					row["rank"] = list.Count + 1;
					row["uuid"] = r.Uuid;
					row["nickname"] = r.NickName;
					row["dungeon"] = r.Dungeon;
					row["floor"] = r.Floor;
					row["partylevel"] = r.PartyLevel;
					list.Add(row);
				}
				JsonData answer = new JsonData();
				answer["result"] = 0;
				answer["worldranking"] = list;
				return answer.ToJson();
			}
			return null;
		}

		/// <summary>Reads a multipart/form-data or url-encoded form into name -> bytes.</summary>
		static Dictionary<string, byte[]> ReadForm(string contentType, byte[] raw)
		{
			Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
			Encoding latin1 = Encoding.Latin1;
			string text = latin1.GetString(raw);
			int b = contentType == null ? -1 : contentType.IndexOf("boundary=");
			if (b < 0)
			{
				foreach (string pair in text.Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						form[Uri.UnescapeDataString(pair.Substring(0, eq).Replace('+', ' '))] = Encoding.UTF8.GetBytes(Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')));
				}
				return form;
			}
			string boundary = "--" + contentType.Substring(b + 9).Trim('"', ' ');
			foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
			{
				int head = part.IndexOf("\r\n\r\n");
				int name = part.IndexOf("name=\"");
				if (head < 0 || name < 0 || name > head)
					continue;
				name += 6;
				string content = part.Substring(head + 4);
				if (content.EndsWith("\r\n"))
					content = content.Substring(0, content.Length - 2);
				form[part.Substring(name, part.IndexOf('"', name) - name)] = latin1.GetBytes(content);
			}
			return form;
		}
	}
}
