// The start: does Unity's part and no more. It builds the objects the scene would hold and the code
// looks up by name, puts GSYS and gameSystem on the host object, starts the game server stand-in and
// points GSYS's base URLs at it, then runs frames from an input file (see Scene.Step).
using System;
using System.IO;
using UnityEngine;

public sealed class Scene : IDisposable
{
	public readonly GameServer server;
	public readonly GameObject host;
	public readonly gameSystem game;

	// root: the project's folder (Resources/ and stubs/GameServer/data/ are read from it);
	// dataPath: where the game saves (persistentDataPath and PlayerPrefs); the server keeps its player
	// in its folder "server" there.
	public Scene(string root, string dataPath)
	{
		Host.Reset();
		Host.ResourcesRoot = Path.Combine(root, "Resources");
		Host.SetDataPath(dataPath);
		server = new GameServer(Path.Combine(root, "stubs", "GameServer", "data"), Path.Combine(dataPath, "server"));
		server.Start();
		GSYS.base_url = server.BaseUrl;
		GSYS.base_download_urlw = server.BaseUrl + "assets/";
		GSYS.base_download_csv_urlw = server.BaseUrl + "csv/";
		Msg.MSG.COMMON_EVGACYA_MASTER = server.BaseUrl + "evgacha/";	// the event gacha points' icons, on this server too
		GSYS.error_window = null;	// a new process holds none: an earlier scene's keeps that scene's canvas, out of reach of taps

		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		new GameObject("Directional light").AddComponent<Light>();
		new GameObject("Notification").AddComponent<CZLocalNotification>();
		new GameObject("TouchParticle").AddComponent<Env.ParticleScript>();
		// The error window's camera draws only the ErrorWin layer (CErrorWindow.OpenAsk puts its window
		// there), over the game's draw cameras (depth layer x 10, up to 310). Its canvas is drawn by it
		// (the constructor binds them), 100 in front of it, its middle the screen's, a unit a pixel.
		Camera errCam = new GameObject("ErrWinCamera").AddComponent<Camera>();
		errCam.orthographic = true;
		errCam.orthographicSize = Screen.height / 2;
		errCam.cullingMask = 1 << LayerMask.NameToLayer("ErrorWin");
		errCam.clearFlags = CameraClearFlags.Depth;
		errCam.depth = 320;
		GameObject errCanvas = new GameObject("ErrWinCanvas");
		errCanvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		errCanvas.transform.position = new Vector3(0, 0, 100);
		// The bottom belt's camera sees only its canvas (UI), none of the game's draw layers, which it
		// would cover once the battle puts it back at its depth (24, CZTaskBtlUI).
		new GameObject("BtmCamera").AddComponent<Camera>().cullingMask = 0;
		GameObject btm = new GameObject("BtmCanvas");
		btm.AddComponent<Canvas>();
		GameObject home = new GameObject("BtnHome");
		home.transform.SetParent(btm.transform, false);
		home.AddComponent<UnityEngine.UI.Image>();
		home.AddComponent<UnityEngine.UI.Button>();
		new GameObject("BottomBelt").AddComponent<UnityEngine.UI.Image>();
		new GameObject("BottomText").AddComponent<CZBottomText>();
		GameObject l2d = new GameObject("Live2DCamera");
		l2d.AddComponent<Camera>();
		GameObject l2dObj = new GameObject("Live2DObj");
		l2dObj.transform.SetParent(l2d.transform, false);
		l2dObj.AddComponent<LAppModelProxy>();
		l2d.AddComponent<CZL2DCamera>();
		GameObject ss = new GameObject("CameraSS2D");
		ss.AddComponent<Camera>();
		new GameObject("View").transform.SetParent(ss.transform, false);
		GameObject movie = new GameObject("MovieCamera");
		movie.AddComponent<Camera>();
		GameObject video = new GameObject("Video");
		video.transform.SetParent(movie.transform, false);
		video.AddComponent<MediaPlayerCtrl>();
		movie.AddComponent<MoviePlayer>();

		host = new GameObject("GameSystem");
		host.AddComponent<Camera>();
		host.AddComponent<PhotonView>();
		host.AddComponent<GoogleIABEventListener>();
		host.AddComponent<GSYS>();
		game = host.AddComponent<gameSystem>();
		Renvitor.Wk.sys_object = host;
		Renvitor.Wk.base_camera = cam;
		Renvitor.Wk.main_camear = cam.GetComponent<Camera>();
		Renvitor.Wk.base_light = GameObject.Find("Directional light");
	}

	// One line of an input file: tap X Y [TEXT] | drag X1 Y1 X2 Y2 [N] | key NAME | type TEXT |
	// wait N [TEXT] | screen. Coordinates are screen pixels as the screen listing prints them (origin
	// bottom-left). For what another program does: wait N TEXT waits at most N frames, until TEXT is
	// visible; tap X Y TEXT taps only while TEXT is not.
	public void Step(string line, TextWriter output)
	{
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		switch (w[0])
		{
			case "tap" when w.Length > 3 && Shows(string.Join(" ", w, 3, w.Length - 3)): break;
			case "tap": Host.Tap(F(w[1]), F(w[2])); Host.Frames(2); break;
			case "drag": int n = w.Length > 5 ? int.Parse(w[5]) : 10; Host.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]), n); Host.Frames(n + 2); break;
			case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Host.Frames(2); break;
			case "type": Host.Type(line.Trim().Substring(4).TrimStart()); Host.Frames(2); break;
			case "wait" when w.Length > 2:
				for (int f = int.Parse(w[1]); f > 0 && !Shows(string.Join(" ", w, 2, w.Length - 2)); f -= 10) Host.Frames(10);
				break;
			case "wait": Host.Frames(int.Parse(w[1])); break;
			case "screen": PrintScreen(output); break;
			default: throw new FormatException("unknown step: " + line);
		}
	}

	public void PrintScreen(TextWriter output)
	{
		output.WriteLine("--- screen at frame " + Time.frameCount + " ---");
		foreach (string s in Host.Screen()) output.WriteLine(s);
	}

	static bool Shows(string text) => Array.Exists(Host.Screen(), l => l.Contains("text=\"" + text + "\""));

	static float F(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

	public void Dispose() => server.Stop();
}

static class Program
{
	static int Main(string[] args)
	{
		string input = null, data = null;
		int frames = 300;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--input") input = args[++i];
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--rooms") PhotonNetwork.roomsFolder = args[++i];
			else { Console.Error.WriteLine("usage: dotnet run --project run -- [--input FILE] [--frames N] [--data DIR] [--rooms DIR]"); return 2; }
		}
		string root = FindRoot();
		using (Scene scene = new Scene(root, data ?? Path.Combine(root, "run", "save")))
		{
			if (input == null)
			{
				Host.Frames(frames);
				scene.PrintScreen(Console.Out);
			}
			else
			{
				foreach (string line in File.ReadAllLines(input)) scene.Step(line, Console.Out);
			}
		}
		// Errors the game logged (a missing art bundle, say) are printed; an exception fails the run.
		foreach (string e in Host.Errors) Console.Error.WriteLine(e);
		return Host.Errors.Exists(e => e.Contains("Exception")) ? 1 : 0;
	}

	// The folder holding Game.csproj, from the working folder up.
	static string FindRoot()
	{
		for (string d = Directory.GetCurrentDirectory(); d != null; d = Path.GetDirectoryName(d))
			if (File.Exists(Path.Combine(d, "Game.csproj"))) return d;
		throw new DirectoryNotFoundException("run it inside the project (no Game.csproj above " + Directory.GetCurrentDirectory() + ")");
	}
}
