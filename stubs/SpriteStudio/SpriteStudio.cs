// Stand-in for the SpriteStudio player (Library_SpriteStudio, Script_SpriteStudio_PartsRoot).
// Nothing is drawn. The parts root plays the animation asked for through its frames in game time,
// from its ListInformationPlay (set in the prefab: name, frames, frames per second, user-data keys),
// reports each user-data key it passes and calls FunctionPlayEnd when the requested plays are done;
// an animation it does not hold ends on the next frame.
using System;
using UnityEngine;

public static class Library_SpriteStudio
{
	public enum KindColorOperation { NON, MUL }

	public class AnimationData
	{
	}

	public static class KeyFrame
	{
		public static class ValueUser
		{
			public class Data
			{
				public string Text;
				public uint Number;
			}
		}
	}
}

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
	public enum PlayStyle { NO_CHANGE }

	[Serializable]
	public class InformationPlay
	{
		public string Name;
		public int FrameStart;
		public int FrameEnd;
		public int FramePerSecond = 30;
		public UserKey[] ListUserData;
	}

	[Serializable]
	public class UserKey
	{
		public string PartsName;
		public int Frame;
		public string Text;
		public uint Number;
	}

	public class ColorBlendOverwrite
	{
		public Library_SpriteStudio.KindColorOperation Operation;
		public Color Color;

		public void SetOverall(Library_SpriteStudio.KindColorOperation kind, ref Color color)
		{
			Operation = kind;
			Color = color;
		}
	}

	public InformationPlay[] ListInformationPlay;
	public int FrameNoStart;
	public Func<GameObject, bool> FunctionPlayEnd;
	public Action<GameObject, string, Library_SpriteStudio.AnimationData, int, int, int, Library_SpriteStudio.KeyFrame.ValueUser.Data, bool> FunctionUserData;

	private readonly ColorBlendOverwrite blend = new ColorBlendOverwrite();
	private int playing = -1;
	private bool requested;
	private int times;
	private float rate;
	private float frame;
	private bool paused;

	public ColorBlendOverwrite DataGetColorBlendOverwrite()
	{
		return blend;
	}

	public int AnimationGetIndexNo(string name)
	{
		return (ListInformationPlay == null) ? -1 : Array.FindIndex(ListInformationPlay, a => a.Name == name);
	}

	// Labels and offsets are not held by this stand-in: the whole animation plays.
	public bool AnimationPlay(int no, int timesPlay, int frameInitial, float rateTime, PlayStyle style, string labelStart, int offsetStart, string labelEnd, int offsetEnd)
	{
		requested = true;
		paused = false;
		times = timesPlay;
		rate = rateTime;
		bool known = ListInformationPlay != null && no >= 0 && no < ListInformationPlay.Length;
		playing = known ? no : -1;
		if (known) {
			FrameNoStart = ListInformationPlay[no].FrameStart;
			frame = FrameNoStart + Math.Max(frameInitial, 0);
		}
		return known;
	}

	public bool AnimationPause(bool pause)
	{
		paused = pause;
		return true;
	}

	public bool AnimationCheckPause()
	{
		return paused;
	}

	void Update()
	{
		if (!requested || paused) {
			return;
		}
		if (playing >= 0) {
			InformationPlay info = ListInformationPlay[playing];
			float from = frame;
			frame += Time.deltaTime * info.FramePerSecond * rate;
			if (info.ListUserData != null && FunctionUserData != null) {
				foreach (UserKey key in info.ListUserData) {
					if (from <= key.Frame && key.Frame < frame && key.Frame <= info.FrameEnd) {
						FunctionUserData(gameObject, key.PartsName, null, playing, key.Frame, key.Frame, new Library_SpriteStudio.KeyFrame.ValueUser.Data { Text = key.Text, Number = key.Number }, false);
					}
				}
			}
			if (frame < info.FrameEnd + 1) {
				return;
			}
			// 0 plays forever; otherwise the animation starts again until the count is used up.
			if (times != 1) {
				times = Math.Max(times - 1, 0);
				frame = FrameNoStart;
				return;
			}
		}
		requested = false;
		playing = -1;
		if (FunctionPlayEnd != null) {
			FunctionPlayEnd(gameObject);
		}
	}
}
