// Stands in for the game's server and the "Sing" platform server: a plain HTTP listener on
// 127.0.0.1 (port given by the host; 0 picks a free one). It holds one account (account.json,
// shipped beside it) and answers the game's packets {"type":"req","cmd":..,"param":{..}} with
// {"type":"res","cmd":..,"err":null|"<code>","evt":[{"cmd":..,"param":{..}}, ..]}:
// the platform login (with the account's notices) and the game login with the account (and its hot times pushed after it), every other request with success and
// the account parts it concerns (no game rules are computed, but a core enchant's draw). Purchase verification (iapPurchase)
// is always refused. A test may set the reply to a request with SetReply.
// The arena socket (/arena) and chat (/chat) are WebSocket channels on the same listener.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class StandInServer : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly ConcurrentDictionary<string, string> m_Replies = new ConcurrentDictionary<string, string>();
		private readonly object m_Lock = new object();
		private readonly JsonObject m_Document;

		private readonly int m_Port;
		public string Url => "http://127.0.0.1:" + m_Port + "/";

		public StandInServer(int port)
		{
			m_Port = port != 0 ? port : FreePort();
			m_Document = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "account.json"))).AsObject();
			m_Listener.Prefixes.Add(Url);
		}

		// The account as the game sees it (AccountDataStore field name -> value).
		public JsonObject Account => m_Document["account"].AsObject();

		// The packets received, in order (for a test to check what the game sent).
		public readonly ConcurrentQueue<JsonObject> Received = new ConcurrentQueue<JsonObject>();

		// Replaces the reply to a command with the given response body (a JSON text).
		public void SetReply(string cmd, string json)
		{
			m_Replies[cmd] = json;
		}

		public void Start()
		{
			m_Listener.Start();
			Task.Run(AcceptLoop);
		}

		public void Dispose()
		{
			m_Listener.Close();
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private async Task AcceptLoop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		private async Task Handle(HttpListenerContext context)
		{
			try
			{
				if (context.Request.IsWebSocketRequest)
				{
					await HandleSocket(context);
					return;
				}

				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = await reader.ReadToEndAsync();

				string reply = Answer(body);
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}

		// One packet in, one response body out.
		private string Answer(string body)
		{
			JsonObject packet = JsonNode.Parse(body).AsObject();
			string cmd = (string)packet["cmd"] ?? "";
			JsonObject param = packet["param"] as JsonObject ?? new JsonObject();
			Received.Enqueue(packet);

			if (m_Replies.TryGetValue(cmd, out string custom))
				return custom;

			lock (m_Lock)
			{
				switch (cmd)
				{
					// platform ("Sing") server
					case "singLogin": return SingLogin(param);
					case "setAlarm": return SetAlarm(param);
					case "iapList": return Response(cmd, null, new JsonArray(Evt("iapList", new JsonObject { ["list"] = new JsonArray() })));
					case "iapPurchase": return Response(cmd, "Error: Invalid Receipt", new JsonArray());
					case "iapFinish": return Response(cmd, null, new JsonArray());

					// game server
					case "login": return Login();
					case "clientData":
						Account["clientData"] = param["clientData"]?.DeepClone() ?? new JsonObject();
						return Update(cmd, new[] { "clientData" });
					case "signUpGuild": return SignUpGuild(cmd, param);
					case "acceptMember":
					case "denyMemberReq": return AnswerJoinRequest(cmd, (string)param["idReq"]);
					case "gatherAssign":
						GatherAssign(param);
						break;
					case "succEp":
						Card(param)["clear"] = true;	// the card is taken
						break;
					case "extraBossCountReset":
						foreach (var area in Account["areas"].AsObject())
							area.Value["exboss"] = new JsonObject { ["point"] = 0, ["clear"] = 0 };
						break;
					case "enchantCore":
						return Update(cmd, Parts(cmd), Evt("coreEnchantResult", new JsonObject { ["list"] = EnchantCore(param) }));
				}
				if (cmd.Contains("WorkRoom"))
					FinishWorkRoomSlots();
				return Update(cmd, Parts(cmd));
			}
		}

		// A running work room slot (status 2) whose end time has passed is done (3), as the game's server answers.
		private void FinishWorkRoomSlots()
		{
			foreach (var slot in Account["baseData"]["workRoom"].AsObject())
			{
				if ((int?)slot.Value["status"] == 2 && (long?)slot.Value["endTime"] <= Now)
					slot.Value["status"] = 3;
			}
		}

		// One result a material core, in the request's order: a success drawn at the data set's CoreEnchantRate of the grade
		// difference (the base's evo less the material's, the chance the client shows) raises the base core's enchant and its
		// stats' levels, a failure adds the rate's bonus; each costs the CoreCost row of the enchant it tries, at the base core's
		// evo and rank as the client prices it (SettingWorld's CoreEnchantCostEvoFactor, CoreEnchantCostRankFactor), taken from
		// the account's gold (the rows' cost item). The material cores are gone.
		private JsonArray EnchantCore(JsonObject param)
		{
			JsonObject inventory = Account["core"]["inventory"].AsObject();
			JsonNode core = inventory[param["idCore"].ToString()];
			JsonNode user = Account["user"];
			int enchant = (int)core["enchant"];
			double price = Math.Pow((int)core["evo"], Number(Data("SettingWorld", "CoreEnchantCostEvoFactor")["Value"]))
				* (1 + Number(Data("SettingWorld", "CoreEnchantCostRankFactor")["Value"]) * ((int)core["rank"] - 1));
			var results = new JsonArray();
			foreach (JsonNode idMaterial in param["idMaterialCores"].AsArray())
			{
				JsonNode rate = Data("CoreEnchantRate", (int)core["evo"] - (int)inventory[idMaterial.ToString()]["evo"]);
				JsonNode cost = Data("CoreCost", ++enchant);
				int costValue = (int)(Number(cost?["CoreEnchantCostItemVal"]) * price);
				user["gold"] = (int)user["gold"] - costValue;
				user["tGold"] = (int)user["tGold"] - costValue;
				bool success = Random.Shared.NextDouble() < Number(rate?["SuccessRate"]);
				if (success)
				{
					core["enchant"] = (int)core["enchant"] + 1;
					foreach (var stat in core["option"].AsObject())
						stat.Value["lv"] = (int)stat.Value["lv"] + 1;
				}
				else
					core["enchantBonusRate"] = (double)core["enchantBonusRate"] + Number(rate?["BonusRate"]);
				results.Add(new JsonObject { ["flag"] = success ? 1 : 0, ["costItemID"] = (int)Number(cost?["CoreEnchantCostItemID"]), ["costItemVal"] = costValue });
				inventory[idMaterial.ToString()] = null;
			}
			return results;
		}

		// The game's data set, shipped beside the program (StreamingAssets/dt): a row of a table by its key.
		private static readonly Lazy<JsonObject> s_Data = new Lazy<JsonObject>(() =>
			JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "dt", "dtdatas.json"))).AsObject());

		private static JsonNode Data(string table, object key)
		{
			return s_Data.Value[table]?[key.ToString()];
		}

		private static double Number(JsonNode value)
		{
			return value == null ? 0 : double.Parse((string)value);
		}

		// The area's card that a request names.
		private JsonNode Card(JsonObject param)
		{
			return Account["areas"][param["idSearch"].ToString()]["eps"][param["epNum"].ToString()];
		}

		// The hero goes out on the gather card (its assign, listed in the account's gather), and the card is done with that hero.
		private void GatherAssign(JsonObject param)
		{
			JsonNode card = Card(param);
			card["clear"] = true;
			card["idHero"] = param["idHero"].DeepClone();
			(Account["gather"] ??= new JsonObject())[param["idHero"].ToString()] = 1;
			Account["heroes"][param["idHero"].ToString()]["assign"] = new JsonObject
			{
				["idAssign"] = card["value"].DeepClone(),
				["epType"] = card["category"].DeepClone(),
				["time"] = Now,
			};
		}

		private static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		private static JsonObject Evt(string cmd, JsonObject param)
		{
			return new JsonObject { ["cmd"] = cmd, ["param"] = param };
		}

		private static string Response(string cmd, string err, JsonArray evts)
		{
			var res = new JsonObject { ["type"] = "res", ["cmd"] = cmd, ["err"] = err, ["evt"] = evts };
			return res.ToJsonString();
		}

		private string SingLogin(JsonObject param)
		{
			JsonObject sing = m_Document["sing"].AsObject();
			var evts = new JsonArray(
				Evt("singLogin", new JsonObject
				{
					["type"] = (string)param["type"] ?? "guest",
					["uidSing"] = sing["uidSing"].DeepClone(),
					["passCode"] = sing["passCode"].DeepClone(),
					["token"] = sing["token"].DeepClone(),
				}),
				Evt("alarm", Account["sing"].DeepClone().AsObject()),
				Evt("noticeList", new JsonObject { ["list"] = m_Document["notices"]?.DeepClone() ?? new JsonArray() }));
			return Response("singLogin", null, evts);
		}

		private string SetAlarm(JsonObject param)
		{
			JsonObject sing = Account["sing"].AsObject();
			sing["alarm"] = param["alarm"]?.DeepClone();
			sing["alarmNight"] = param["alarmNight"]?.DeepClone();
			return Response("setAlarm", null, new JsonArray(Evt("alarm", sing.DeepClone().AsObject())));
		}

		// A join request to the account's guild, kept in its reqUser and sent to the guild's chat. It comes
		// from the account's player, or from another player's client (a test) that names itself in the param.
		private string SignUpGuild(string cmd, JsonObject param)
		{
			JsonObject guild = Account["guildData"].AsObject();
			JsonObject user = Account["user"].AsObject();
			string uidUser = (param["uidUser"] ?? m_Document["uidUser"]).ToString();
			var request = new JsonObject
			{
				["_id"] = "req" + Now,
				["uidUser"] = long.Parse(uidUser),
				["nickname"] = (param["nickname"] ?? user["nickname"]).DeepClone(),
				["level"] = (param["level"] ?? user["level"]).DeepClone(),
				["gid"] = param["gid"]?.DeepClone(),
				["msg"] = param["msg"]?.DeepClone(),
				["actionTime"] = Now,
			};
			if ((string)param["gid"] == (string)guild["_id"])
			{
				guild["reqUser"][uidUser] = request;
				_ = PushGuildChat((string)guild["_id"], "REQ_JOIN", "REQUEST_SIGNUP", new JsonObject
				{
					["reqId"] = request["_id"].DeepClone(),
					["uidUser"] = uidUser,
					["target"] = request["nickname"].DeepClone(),
					["targetLv"] = request["level"].DeepClone(),
					["msg"] = request["msg"].DeepClone(),
				});
			}
			return Update(cmd, Parts(cmd));
		}

		// The account's player accepts (the requester becomes a member) or denies a join request; the guild's chat is told.
		private string AnswerJoinRequest(string cmd, string idReq)
		{
			JsonObject guild = Account["guildData"].AsObject();
			JsonObject requests = guild["reqUser"].AsObject();
			string uidUser = requests.Select(pair => pair.Key).FirstOrDefault(key => (string)requests[key]["_id"] == idReq);
			if (uidUser != null)
			{
				JsonObject request = requests[uidUser].AsObject();
				requests.Remove(uidUser);
				bool accept = cmd == "acceptMember";
				if (accept)
				{
					guild["member"][uidUser] = new JsonObject
					{
						["uidUser"] = request["uidUser"].DeepClone(),
						["nickname"] = request["nickname"].DeepClone(),
						["level"] = request["level"].DeepClone(),
						["authority"] = 3,
						["joinDate"] = Now,
					};
				}
				JsonObject user = Account["user"].AsObject();
				_ = PushGuildChat((string)guild["_id"], "SYSTEM_MSG", accept ? "ACCEPT_SIGNUP" : "DENY_SIGNUP", new JsonObject
				{
					["reqId"] = idReq,
					["doer"] = user["nickname"].DeepClone(),
					["doerLv"] = user["level"].DeepClone(),
					["target"] = request["nickname"].DeepClone(),
					["targetLv"] = request["level"].DeepClone(),
				});
			}
			return Update(cmd, Parts(cmd));
		}

		private string Login()
		{
			var evts = new JsonArray(
				Evt("time", new JsonObject { ["time"] = Now }),
				Evt("login", new JsonObject
				{
					["uidUser"] = m_Document["uidUser"].DeepClone(),
					["csCode"] = m_Document["csCode"].DeepClone(),
					["isSignup"] = false,
					["account"] = Account.DeepClone(),
				}));
			foreach (JsonNode hotTime in m_Document["hotTimes"]?.AsArray() ?? new JsonArray())
				evts.Add(Evt("generateBuffEvent", hotTime.DeepClone().AsObject()));
			return Response("login", null, evts);
		}

		// Success with the account parts the request concerns, and the pushes some requests answer with.
		private string Update(string cmd, string[] parts, params JsonObject[] pushes)
		{
			var update = new JsonObject();
			foreach (string part in parts)
			{
				if (Account.TryGetPropertyValue(part, out JsonNode value))
					update[part] = value?.DeepClone();
			}

			var evts = new JsonArray(Evt("time", new JsonObject { ["time"] = Now }));
			if (update.Count > 0)
				evts.Add(Evt("update", update));
			foreach (JsonObject push in pushes)
				evts.Add(push);

			switch (cmd)
			{
				case "pvpHeroDeckInfo":
				case "arenaDeckInfo":
				case "duelDeckInfo":
					{
						// deckType: the game's DECK_TYPE (PVP 4, ARENA 5, DUEL 8); a PVP deck comes as attack and defense decks
						JsonObject deckInfo = m_Document["deckInfo"].DeepClone().AsObject();
						deckInfo["deckType"] = cmd == "pvpHeroDeckInfo" ? 4 : cmd == "arenaDeckInfo" ? 5 : 8;
						if (cmd == "pvpHeroDeckInfo")
						{
							deckInfo["attackDeck"] = deckInfo["deck"].DeepClone();
							deckInfo["defenseDeck"] = deckInfo["deck"].DeepClone();
						}
						evts.Add(Evt("deckInfo", deckInfo));
						break;
					}
				case "extraBossCountReset":
					// the counts are reset daily: the next reset is the next day's start (server time, UTC)
					evts.Add(Evt("extraBossResetTime", new JsonObject { ["time"] = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeMilliseconds() }));
					break;
				case "inscriptionEnchant":
					evts.Add(Evt("inscriptionEnchantResult", new JsonObject { ["success"] = true }));
					break;
				case "requestRevengeRaid":
					if (Account["baseData"]?["revengeRaid"] is JsonObject revengeRaid)
						evts.Add(Evt("revengeRaid", revengeRaid.DeepClone().AsObject()));
					break;
			}

			return Response(cmd, null, evts);
		}
	}
}
