/*
 * Runs the scripts that live on art prefabs or debug scenes in isolation. Each test builds the
 * objects and fields a prefab would hold, sometimes writes files into a temporary Resources
 * folder, then advances frames and checks positions, layers, camera values or destruction. The
 * constructor resets the host and fixes the frame rate at 30, so frame counts map to seconds.
 * Dispose puts the Resources root back and fails the test if the host logged any error.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scripts that sit on art prefabs or a debug scene, which nothing in the running program makes: each
// test does the host's part (the object and the fields its prefab or scene holds) and runs frames.
[Collection("engine")]
public class PrefabScriptsTests : IDisposable
{
	/// <summary>
	/// Saved at construction so Dispose can restore any root that ShipResources replaces.
	/// </summary>
	readonly string resources = Host.ResourcesRoot;

	/// <summary>
	/// At 30 fps, 15 frames are 0.5 s, which the timing tests rely on.
	/// </summary>
	public PrefabScriptsTests() { Host.Reset(); Application.targetFrameRate = 30; }

	public void Dispose() { Host.ResourcesRoot = resources; Assert.Empty(Host.Errors); }

	// The game system the effects read; not started, since booting the game is the jobs' part.
	static gameSystem Game()
	{
		gameSystem g = new GameObject("GameSystem").AddComponent<gameSystem>();
		// Disabled so its own update never runs, leaving only the fields the effects read.
		g.enabled = false;
		return g;
	}

	// A Resources folder holding the given files (the art the host would ship).
	static void ShipResources(params (string path, byte[] data)[] files)
	{
		Host.ResourcesRoot = Path.Combine(Path.GetTempPath(), "game-test-res-" + Environment.ProcessId);
		// Each call replaces the whole folder, so only the files passed to this call exist.
		if (Directory.Exists(Host.ResourcesRoot)) Directory.Delete(Host.ResourcesRoot, true);
		foreach (var (path, data) in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Host.ResourcesRoot, path)));
			File.WriteAllBytes(Path.Combine(Host.ResourcesRoot, path), data);
		}
	}

	static GameObject Player(string part, Vector3 at)
	{
		// The parent stands for the acting player and the child is the named part, placed in world
		// space.
		GameObject ply = new GameObject("ply");
		GameObject p = new GameObject(part);
		p.transform.parent = ply.transform;
		p.transform.position = at;
		return ply;
	}

	[Fact]
	public void star_takes_the_end_camera_layer_and_goes_when_its_particle_ends()
	{
		Game().end_cam_layer = 5;
		GameObject fx = new GameObject("star");
		// A one-second particle lasts 30 frames, so the effect is still alive at frame 20 and gone
		// by frame 35.
		fx.AddComponent<ParticleSystem>().duration = 1f;
		fx.AddComponent<star>();
		Host.Frames(20);
		Assert.Equal(5, fx.layer);
		// A destroyed Unity object compares as false.
		Assert.True(fx);
		Host.Frames(15);
		Assert.False(fx);
	}

	[Fact]
	public void parts_stalker_follows_the_named_part_of_the_acting_player()
	{
		gameSystem g = Game();
		g.now_act_ply_obj = Player("hand", new Vector3(1, 2, 3));
		GameObject fx = new GameObject("fx");
		fx.AddComponent<parts_stalker>().parts_name = "hand";
		Move move = fx.AddComponent<Move>();
		Host.Frame();
		Assert.Equal(new Vector3(1, 2, 3), fx.transform.position);
		g.now_act_ply_obj.transform.Find("hand").position = new Vector3(4, 5, 6);
		Host.Frame();
		Assert.Equal(new Vector3(4, 5, 6), fx.transform.position);
		// Move's trigger receives the same followed point.
		Assert.Equal(new Vector3(4, 5, 6), move.trigger);
	}

	[Fact]
	public void parts_pos_mov_places_its_object_on_the_part_once_and_Move_holds_it_there()
	{
		gameSystem g = Game();
		g.now_act_ply_obj = Player("muzzle", new Vector3(1, 0, 0));
		GameObject fx = new GameObject("fx");
		fx.AddComponent<parts_pos_mov>().parts_name = "muzzle";
		fx.AddComponent<Move>();
		Host.Frame();
		Assert.Equal(new Vector3(1, 0, 0), fx.transform.position);
		g.now_act_ply_obj.transform.Find("muzzle").position = new Vector3(9, 0, 0);
		// The object is moved away, and the next frame puts it back at the first point rather than
		// the part's new one: placed once, then held by Move.
		fx.transform.position = Vector3.zero;
		Host.Frame();
		Assert.Equal(new Vector3(1, 0, 0), fx.transform.position);
	}

	[Fact]
	public void cam_set_moves_the_battle_camera_to_its_key_then_back_to_the_default()
	{
		gameSystem g = Game();
		g.def_cam_pos = new Vector3(0, 1, -10);
		g.field_of_view = 30f;
		GameObject cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		// As a prefab instance: its fields are set before it wakes.
		GameObject efe = new GameObject("efe_cam");
		// Inactive while the fields are set, as with a prefab instance, so they are already in
		// place when it wakes.
		efe.SetActive(false);
		cam_set set = efe.AddComponent<cam_set>();
		set.now_cam_obj = cam;
		set.act_ver = new Vector3(2, 0, 0);
		set.c_dat = new[]
		{
			new CamData { PosMode = "act", camPosY = 1, camPosZ = -5, LookMode = "act", LookPosY = 1, camFov = 40 },
			new CamData { PosMode = "end", LookMode = "end", wait = 2, moveTime = 0.5f },
		};
		efe.SetActive(true);
		Host.Frames(45);
		// act_ver (2, 0, 0) plus camPosY 1 and camPosZ -5 gives (2, 1, -5).
		Assert.Equal(new Vector3(2, 1, -5), g._cam);
		Assert.Equal(new Vector3(2, 1, -5), cam.transform.position);
		Assert.Equal(40f, cam.GetComponent<Camera>().fieldOfView);
		Assert.Equal(1f, cam.transform.forward.z, 3);
		// Once the second key's wait and move have played, both the camera and the field of view
		// are back at their defaults.
		Host.Frames(45);
		Assert.Equal(g.def_cam_pos, g._cam);
		Assert.Equal(30f, g.field_of_view);
	}

	[Fact]
	public void EFE_ThisDestroy_and_EFE_destroyThisTimed_remove_their_effect_after_its_time()
	{
		GameObject a = new GameObject("a");
		a.AddComponent<EFE_ThisDestroy>().time = 0.5f;
		GameObject b = new GameObject("b");
		b.AddComponent<EFE_destroyThisTimed>().destroyTime = 1f;
		// After 14 frames, about 0.47 s, both objects remain; after 16 frames, about 0.53 s, a is
		// gone; after 31 frames, just past 1 s, b is gone.
		Host.Frames(14);
		Assert.True(a && b);
		Host.Frames(2);
		Assert.False(a);
		Assert.True(b);
		Host.Frames(15);
		Assert.False(b);
	}

	// An MP4 header of `seconds` (the mvhd box: timescale 1000 and the duration).
	static byte[] Mp4(int seconds)
	{
		byte[] d = new byte[40];
		"mvhd"u8.CopyTo(d.AsSpan(4));
		// Bytes 20 to 23 hold the timescale and 24 to 27 the duration, and only the low two bytes
		// of each are written: 5 s is 5000 ms, 0x1388, so bytes 26 and 27 become 0x13 and 0x88,
		// and anything over 65535 ms would not fit.
		d[22] = 1000 >> 8; d[23] = 1000 & 0xff;
		int ms = seconds * 1000;
		d[26] = (byte)(ms >> 8); d[27] = (byte)ms;
		return d;
	}

	[Fact]
	public void TestScript_plays_the_gacha_movie_on_the_movie_camera_and_its_button_stops_it()
	{
		ShipResources(("StreamingAssets/gacha_0219.mp4", Mp4(5)));
		GameObject movie = new GameObject("MovieCamera");
		movie.AddComponent<Camera>();
		GameObject video = new GameObject("Video");
		video.transform.SetParent(movie.transform, false);
		MediaPlayerCtrl player = video.AddComponent<MediaPlayerCtrl>();
		movie.AddComponent<MoviePlayer>();
		new GameObject("Test").AddComponent<TestScript>();
		// 30 frames, one second, is enough for the movie to start.
		Host.Frames(30);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
		Assert.True(movie.activeSelf && movie.GetComponent<Camera>().enabled);
		Host.Tap(150, 290);	// "Stop!" at (0, 300) in its 1136x640 layout
		Host.Frames(2);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED, player.GetCurrentState());
	}

	/// <summary>
	/// The text form of a prefab: one component and the value of its type field.
	/// </summary>
	static byte[] Effect(string type) => System.Text.Encoding.UTF8.GetBytes("component Efe_2D_setting\nfield Efe_2D_setting.type " + type + "\n");

	static T Ui<T>(string name, Transform parent) where T : Component
	{
		GameObject o = new GameObject(name);
		if (parent != null) o.transform.SetParent(parent, false);
		return o.AddComponent<T>();
	}

	[Fact]
	public void Efe_2D_Debug_lists_the_shipped_effects_for_its_slider_and_narrows_them_by_category()
	{
		// Two effects ship, ef005 of type Single and ef007 of type Party.
		ShipResources(("data/efe/ef005.prefab", Effect("Single")), ("data/efe/ef007.prefab", Effect("Party")));
		GameObject scene = new GameObject("Efe_2D_Debug");
		scene.SetActive(false);
		Efe_2D_Debug dbg = scene.AddComponent<Efe_2D_Debug>();
		dbg.msg = Ui<Text>("Msg", null);
		dbg.field = Ui<InputField>("Field", null);
		dbg.btn = Ui<Button>("Btn", null);
		dbg.bar = Ui<Slider>("Bar", null);
		dbg.onOffBase = new GameObject("OnOff");
		Transform group = new GameObject("TglGroup").transform;
		group.SetParent(dbg.onOffBase.transform, false);
		// Five category toggles under the group, the first switched on, which lists both effects.
		Toggle[] cat = new Toggle[5];
		for (int i = 0; i < 5; i++) cat[i] = Ui<Toggle>("Toggle_" + i, group);
		cat[0].isOn = true;
		Ui<Toggle>("Toggle", dbg.onOffBase.transform);
		// An OfsX object with a Text child, placed under onOffBase.
		Ui<Text>("Text", new GameObject("OfsX").transform).transform.parent.SetParent(dbg.onOffBase.transform, false);
		scene.SetActive(true);
		Host.Frame();
		// Two listed effects give slider positions 0 and 1, and position 1 selects ef007, so the
		// field reads 7.
		Assert.Equal(1f, dbg.bar.maxValue);
		dbg.bar.value = 1;
		dbg.OnSliderChange();
		Assert.Equal("7", dbg.field.text);
		cat[0].isOn = false;
		// With the second category on, only ef005 remains, so the slider's only position is 0.
		cat[1].isOn = true;
		Host.Frame();
		Assert.Equal(0f, dbg.bar.maxValue);
		dbg.bar.value = 0;
		dbg.OnSliderChange();
		Assert.Equal("5", dbg.field.text);
	}
}
