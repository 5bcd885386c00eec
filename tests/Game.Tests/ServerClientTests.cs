using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using UnityEngine;
using Xunit;

// GssSiteServer.Connect against a server on 127.0.0.1 that answers every request with one fixed body.
public class ServerClientTests
{
	class OneAnswerServer : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly string m_answer;
		public string Url;
		public string Path, Body;

		public OneAnswerServer(string answer)
		{
			m_answer = answer;
			Url = "http://127.0.0.1:" + FreePort() + "/";
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			m_listener.BeginGetContext(Answer, null);
		}

		void Answer(IAsyncResult ar)
		{
			HttpListenerContext ctx = m_listener.EndGetContext(ar);
			Path = ctx.Request.Url.AbsolutePath;
			Body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			byte[] bytes = Encoding.UTF8.GetBytes(m_answer);
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		public void Dispose() { m_listener.Close(); }
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static GssProtocolBase Send(string url, object request)
	{
		EngineHost.Reset();
		GssSiteServer.SetURL(url);
		GssProtocolBase answer = null;
		GssSiteServer.Connect<user_entry_R>(request, (GssProtocolBase cR) => { answer = cR; });
		for (int i = 0; i < 10 && answer == null; i++) {
			EngineHost.RunFrames(1);
		}
		return answer;
	}

	[Fact]
	public void ConnectPostsTheRequestAndParsesTheAnswer()
	{
		using (OneAnswerServer server = new OneAnswerServer("{\"result\":1,\"user_id\":42,\"security_id\":\"abc\"}")) {
			user_entry_Q req = new user_entry_Q();
			req.nick_name = "Tester";
			GssProtocolBase answer = Send(server.Url, req);

			Assert.Equal(GameConnectError.NONE, answer._error);
			user_entry_R res = Assert.IsType<user_entry_R>(answer);
			Assert.Equal(42, res.user_id);
			Assert.Equal("abc", res.security_id);
			Assert.Equal("/user_entry", server.Path);
			Assert.Contains("\"nick_name\":\"Tester\"", server.Body);
		}
	}

	[Fact]
	public void ServerErrorComesBackAsProtocolError()
	{
		using (OneAnswerServer server = new OneAnswerServer("{\"_error_num\":3552}")) {
			GssProtocolBase answer = Send(server.Url, new user_entry_Q());

			Assert.Equal(GameConnectError.GameProtocolError, answer._error);
			Assert.Equal(3552, Assert.IsType<GssProtocolError>(answer)._error_num);
		}
	}

	[Fact]
	public void UnreachableServerComesBackAsNetworkError()
	{
		GssProtocolBase answer = Send("http://127.0.0.1:" + FreePort() + "/", new user_entry_Q());

		Assert.Equal(GameConnectError.NetworkError, Assert.IsType<GssProtocolError>(answer)._error);
	}
}
