/*
 * Runs engine-only game scripts on GameObjects built in code, stepping Host's frame loop. The
 * constructor resets Host and fixes 30 frames per second for each test, so 30 frames are one
 * second and 45 are one and a half. MakeScroll builds a camera named CameraBG(Clone) and a layer
 * with its own material scrolled at 0.5 per second. The tests read the camera's field of view and
 * the layer's texture offset back.
 */
using UnityEngine;
using Xunit;

// The game's scripts that need only the engine, driven through the stand-in's frame loop.
[Collection("engine")]
public class EngineOnlyScriptsTests
{
	public EngineOnlyScriptsTests() { Host.Reset(); Application.targetFrameRate = 30; }

	static UVScroll MakeScroll(out Material mat)
	{
		new GameObject("CameraBG(Clone)").AddComponent<Camera>();
		GameObject layer = new GameObject("layer");
		layer.AddComponent<MeshRenderer>().material = mat = new Material(Shader.Find("Unlit/Texture"));
		UVScroll scroll = new GameObject("bg").AddComponent<UVScroll>();
		scroll.UVScrollSetting = new[] { new UVScroll.scrollSet { target = layer, speed = 0.5f } };
		return scroll;
	}

	[Fact]
	public void UVScroll_scrolls_its_layers_by_speed_per_second_and_sets_the_default_fov()
	{
		UVScroll scroll = MakeScroll(out Material mat);
		Host.Frames(30);
		Assert.True(scroll.IsStartEnd);
		Assert.Equal(38f, GameObject.Find("CameraBG(Clone)").GetComponent<Camera>().fieldOfView);
		// At 0.5 per second for 30 frames, one second, the offset x reaches 0.5.
		Assert.Equal(0.5f, mat.GetTextureOffset("_MainTex").x, 3);
	}

	[Fact]
	public void UVScroll_speed_change_stops_at_its_target_and_the_layer_keeps_its_offset()
	{
		UVScroll scroll = MakeScroll(out Material mat);
		Host.Frame();
		// The ramp to 0 over 0.5 seconds has arrived after 30 frames, and the next 10 frames must
		// not move the offset.
		scroll.SpeedStart(0f, 0.5f);
		Host.Frames(30);
		Assert.Equal(0f, scroll.mainSpeed);
		float held = mat.GetTextureOffset("_MainTex").x;
		Host.Frames(10);
		Assert.Equal(held, mat.GetTextureOffset("_MainTex").x);
	}

	[Fact]
	public void EFE_tween_moves_to_its_local_target_then_fades_out()
	{
		GameObject parent = new GameObject("parent");
		parent.transform.position = new Vector3(10, 0, 0);
		GameObject efe = new GameObject("efe");
		efe.transform.parent = parent.transform;
		efe.transform.localPosition = Vector3.zero;
		MeshRenderer r = efe.AddComponent<MeshRenderer>();
		r.material = new Material(Shader.Find("Unlit/Texture"));
		EFE_tween tween = efe.AddComponent<EFE_tween>();
		// The one-second move ends within 45 frames, and the 0.5-second fade then fits in the next
		// 30.
		tween.xPos = 3; tween.timePos = 1; tween.timeRot = 1; tween.timeScl = 1; tween.fadeTime = 0.5f;
		Host.Frames(45);
		Assert.Equal(3f, efe.transform.localPosition.x, 3);
		// A local x of 3 under a parent at x 10 gives a world x of 13.
		Assert.Equal(13f, efe.transform.position.x, 3);
		Host.Frames(30);
		Assert.Equal(0f, r.material.color.a, 3);
	}

	[Fact]
	public void FindDeep_finds_descendants_and_inactive_ones_only_when_asked()
	{
		GameObject root = new GameObject("root");
		GameObject child = new GameObject("child");
		child.transform.parent = root.transform;
		GameObject leaf = new GameObject("leaf");
		leaf.transform.parent = child.transform;
		Assert.Same(leaf, root.FindDeep("leaf"));
		child.SetActive(false);
		// With the child inactive, the default search skips the branch, and passing true includes
		// it.
		Assert.Null(root.FindDeep("leaf"));
		Assert.Same(leaf, root.transform.FindDeep("leaf", true));
	}
}
