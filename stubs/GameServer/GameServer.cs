// Stand-in for the game's server: an HTTP server on 127.0.0.1 at a port chosen when it starts.
// POST /api/NAME with a JSON body is answered by GameServerPlayer as JSON; any other GET is a file
// under the data folder (the version info and the CSV master data). The player is kept in
// player.json in the player folder, written after each call.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

public sealed class GameServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	Thread thread;
	public readonly string DataDir;
	public readonly GameServerPlayer Player;
	public int Port { get; private set; }
	public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

	public GameServer(string dataDir, string playerDir)
	{
		DataDir = Path.GetFullPath(dataDir);
		Player = new GameServerPlayer(DataDir, playerDir);
	}

	public void Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add(BaseUrl);
		Player.url = BaseUrl;
		listener.Start();
		thread = new Thread(Loop) { IsBackground = true };
		thread.Start();
	}

	public void Stop()
	{
		if (listener.IsListening) {
			listener.Stop();
		}
		listener.Close();
	}

	public void Dispose()
	{
		Stop();
	}

	void Loop()
	{
		while (listener.IsListening) {
			HttpListenerContext ctx;
			try {
				ctx = listener.GetContext();
			} catch (Exception) {
				return;
			}
			try {
				Answer(ctx);
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + ctx.Request.Url.AbsolutePath + ": " + e.Message);
				ctx.Response.Abort();
			}
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
		byte[] body = null;
		if (path.StartsWith("/api/")) {
			string text;
			using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) {
				text = r.ReadToEnd();
			}
			JsonData req = JsonMapper.ToObject(text.Length > 0 ? text : "{}");
			JsonData res;
			lock (Player) {
				res = Player.Handle(path.Substring(5), req);
				Player.Save();
			}
			if (res != null) {
				body = Encoding.UTF8.GetBytes(res.ToJson());
				ctx.Response.ContentType = "application/json";
			}
		} else {
			string file = Path.GetFullPath(Path.Combine(DataDir, path.TrimStart('/')));
			if (file.StartsWith(DataDir + Path.DirectorySeparatorChar) && File.Exists(file)) {
				body = File.ReadAllBytes(file);
			}
		}
		if (body == null) {
			ctx.Response.StatusCode = 404;
			body = new byte[0];
		}
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}
}
