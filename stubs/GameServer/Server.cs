// The game-server stand-in: HTTP on 127.0.0.1, one POST a protocol, plain pages for the web views and files.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly Thread m_thread;
		readonly object m_gate = new object();
		readonly Store m_store;
		readonly Master m_master;
		readonly Random m_random = new Random();
		public readonly string Url;
		public Store Store { get { return m_store; } }	// the players, for tests to look at
		public Master Master { get { return m_master; } }	// the master data, for tests to change (maintenance, close)

		// Starts listening on 127.0.0.1:port; players are kept in statePath (none: in memory only).
		public static Server Start(int port, string statePath, string masterPath = null)
		{
			return new Server(port, statePath, masterPath ?? Path.Combine(AppContext.BaseDirectory, "master.json"));
		}

		Server(int port, string statePath, string masterPath)
		{
			m_master = Master.Load(masterPath);
			m_store = Store.Load(statePath);
			Url = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			m_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
		}

		// A player as the server holds it (tests look at what requests changed).
		public Player Player(int userId) { lock (m_gate) return m_store.Find(userId); }

		public void Dispose()
		{
			m_listener.Close();
		}

		void Loop()
		{
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = m_listener.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					lock (m_gate) {
						Answer(ctx);
					}
				} catch (Exception e) {
					Console.Error.WriteLine("GameServer: " + ctx.Request.Url + " " + e);
					Write(ctx, 500, "text/plain", e.Message);
				}
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			string name = path.Trim('/');
			if (path.Contains("/wv/") || path.Contains("/site/") || ctx.Request.HttpMethod == "GET" || name.Contains('/')) {
				Write(ctx, 200, "text/html; charset=utf-8", Page(path, ctx.Request));
				return;
			}
			MethodInfo handler = typeof(Api).GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (handler == null) {
				Write(ctx, 404, "text/plain", "no protocol " + name);
				return;
			}
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			int userId;
			int.TryParse(ctx.Request.QueryString["user_id"], out userId);
			Write(ctx, 200, "application/json", Handle(handler, userId, body, ctx.Request.QueryString["ticket"]));
		}

		// The in-process API: one protocol asked as user userId (0: none), answered as over HTTP.
		public string Call(string protocol, int userId, string body)
		{
			MethodInfo handler = typeof(Api).GetMethod(protocol, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			lock (m_gate) {
				return Handle(handler, userId, body);
			}
		}

		string Handle(MethodInfo handler, int userId, string body, string ticket = null)
		{
			string name = handler.Name;
			Api api = new Api(m_store, m_master, m_random, userId, Url.TrimEnd('/'));
			object[] args = new object[0];
			ParameterInfo[] ps = handler.GetParameters();
			if (ps.Length == 1) {
				object q = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject(body, ps[0].ParameterType);
				args = new object[] { q ?? Activator.CreateInstance(ps[0].ParameterType) };
			}
			object answer;
			if (!api.NeedsNoPlayer(name) && api.P == null) {
				answer = new ApiError(Api.E_NO_USER);
			} else if (!api.NeedsNoPlayer(name) && (m_master.maintenance == 1 || m_master.close == 1)) {
				answer = new ApiError(m_master.maintenance == 1 ? Api.E_MAINTENANCE : Api.E_CLOSED);
			} else if (ticket != null && api.P != null && ticket != api.P.auth_key) {
				answer = new ApiError(Api.E_TICKET);
			} else {
				string before = api.P == null ? null : JsonConvert.SerializeObject(api.P);
				try {
					answer = handler.Invoke(api, args);
				} catch (TargetInvocationException e) when (e.InnerException is ApiError) {
					answer = e.InnerException;
					if (before != null) m_store.players[m_store.players.IndexOf(api.P)] = JsonConvert.DeserializeObject<Player>(before);	// a refusal changes nothing
				}
			}
			string json = answer is ApiError err
				? "{\"_error_num\":" + err.Number + "}"
				: JsonConvert.SerializeObject(answer, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
			m_store.Save();
			return json;
		}

		// A web-view page or a downloaded file: a plain page naming what was asked for. The gasha and
		// item shop pages list their offers as links (the same page with gasha_id / item_id); asked with
		// one they draw or sell, and the page's script hands the game its calls (Unity.call, as the web
		// view passes them on): dataReload after a purchase or a draw, then the draw's gashaResult. A web-view page has its ×
		// (a tap hands the game closeWebView), and so does its backView(), which the app runs on the device's back key.
		string Page(string path, HttpListenerRequest req)
		{
			string text = "page " + path, script = "", close = path.Contains("/wv/")
				? "<a href=\"unity:closeWebView\">×</a>\n<script>function backView() { Unity.call(\"closeWebView\"); }</script>\n" : "";
			bool gasha = path.Contains("/wv/gasha/");
			if (gasha || path.Contains("/wv/shop/")) {
				int userId, id;
				int.TryParse(req.QueryString["user_id"], out userId);
				Api api = new Api(m_store, m_master, m_random, userId, Url.TrimEnd('/'));
				if (int.TryParse(req.QueryString[gasha ? "gasha_id" : "item_id"], out id) && api.P != null) {
					try {
						script = "<script>Unity.call(\"" + (gasha ? "dataReload\");Unity.call(\"" + api.DrawGasha(id, req.Url.GetLeftPart(UriPartial.Path)) : api.BuyItem(id)) + "\");</script>";
						text = "done";
					} catch (ApiError e) {
						text = "error " + e.Number + (e.Number == Api.E_COIN ? ": not enough coins" : "");
					}
					m_store.Save();
				} else {
					string self = req.Url.GetLeftPart(UriPartial.Path) + "?" + req.Url.Query.TrimStart('?') + (gasha ? "&gasha_id=" : "&item_id=");
					string[][] offers = gasha ? m_master.gasha.Select(g => new[] { g.gasha_id.ToString(), g.name + " " + g.price }).ToArray()
						: m_master.item.Select(i => new[] { i.item_mst_id.ToString(), i.name + " " + i.price }).ToArray();
					return "<html><body>" + close + string.Join("\n", offers.Select(o => "<a href=\"" + WebUtility.HtmlEncode(self + o[0]) + "\">"
						+ WebUtility.HtmlEncode(o[1]) + "</a>")) + "</body></html>";
				}
			}
			return "<html><body>" + close + "<pre>" + WebUtility.HtmlEncode(text) + "</pre>" + script + "</body></html>";
		}

		static void Write(HttpListenerContext ctx, int status, string type, string text)
		{
			try {
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			} catch (Exception) {
			}
		}
	}

	// A refusal: answered as {"_error_num": Number}.
	public class ApiError : Exception
	{
		public readonly int Number;
		public ApiError(int number) : base("error " + number) { Number = number; }
	}
}
