// Stand-in for the game's sync server: player ids (F-CODE), Facebook ids and queued gift items over plain HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class SyncServer
{
	public class Item { public string itemStr { get; set; } public string itemFrom { get; set; } }
	public class Player { public string fb { get; set; } public List<Item> items { get; set; } = new List<Item>(); }

	readonly string stateFile;
	Dictionary<string, Player> players = new Dictionary<string, Player>();
	HttpListener listener;

	public SyncServer(string stateFile = null)
	{
		this.stateFile = stateFile;
		if (stateFile != null && File.Exists(stateFile))
			players = JsonSerializer.Deserialize<Dictionary<string, Player>>(File.ReadAllText(stateFile));
	}

	public int Start(int port)
	{
		if (port == 0) {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		return port;
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening) {
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); } catch (Exception) { return; }
			int status;
			string body;
			lock (players) status = Handle(ctx.Request, out body);
			Console.WriteLine("[sync] " + ctx.Request.Url.PathAndQuery + " -> " + status + " " + body);
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	int Handle(HttpListenerRequest req, out string body)
	{
		string path = req.Url.AbsolutePath;
		string id = req.QueryString["id"];
		if (path == "/register") {
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			do id = new string(Enumerable.Range(0, 8).Select(i => chars[Random.Shared.Next(chars.Length)]).ToArray());
			while (players.ContainsKey(id));
			players[id] = new Player();
			body = id;
		} else if (path != "/fb" && path != "/items" && path != "/send") {
			body = "not found";
			return 404;
		} else if (id == null || !players.ContainsKey(id)) {
			body = "unknown id";
			return 404;
		} else if (path == "/fb") {
			players[id].fb = req.QueryString["fb"];
			body = "OK";
		} else if (path == "/items") {
			body = JsonSerializer.Serialize(players[id].items);
			players[id].items.Clear();
		} else {
			players[id].items.Add(new Item { itemStr = req.QueryString["item"], itemFrom = req.QueryString["from"] });
			body = "OK";
		}
		if (stateFile != null)
			File.WriteAllText(stateFile, JsonSerializer.Serialize(players));
		return 200;
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		int port = 8470;
		string state = null;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			if (args[i] == "--state") state = args[i + 1];
		}
		var server = new SyncServer(state);
		port = server.Start(port);
		Console.WriteLine("Sync server on http://127.0.0.1:" + port + "/");
		// Runs until Ctrl+C or a termination signal, also in the background with no input.
		var done = new ManualResetEventSlim();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
		done.Wait();
		server.Stop();
	}
}
