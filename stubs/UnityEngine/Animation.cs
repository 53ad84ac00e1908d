// Stand-in for the Unity engine: Animation (states with time, wrap mode, layer and queue, advanced each frame), clips, audio, particles, lights.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	// A clip without data: its length is 0 unless a prefab's field sets it.
	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		public AnimationClip clip;
		public float time, speed = 1f;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip.length;
	}

	public sealed class Animation : Behaviour
	{
		static readonly List<Animation> live = new List<Animation>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly Queue<string> queued = new Queue<string>();
		public AnimationClip clip;
		public AnimationCullingType cullingType;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s))
				{
					AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
					states[name] = s = new AnimationState { clip = c, wrapMode = c.wrapMode };
				}
				return s;
			}
		}

		bool isPlaying => states.Values.Any(s => s.enabled);

		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState st = this[name];
			foreach (AnimationState s in states.Values)
				if (mode == PlayMode.StopAll || s.layer == st.layer) s.enabled = false;
			st.enabled = true; st.time = 0;
			if (!live.Contains(this)) live.Add(this);
			return true;
		}
		// No pose is drawn here, so a fade or blend switches over at once.
		public void CrossFade(string name, float fadeLength, PlayMode mode = PlayMode.StopSameLayer) => Play(name, mode);
		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			if (!s.enabled) { s.enabled = true; s.time = 0; }
			if (!live.Contains(this)) live.Add(this);
		}
		public AnimationState PlayQueued(string name, QueueMode mode, PlayMode playMode = PlayMode.StopSameLayer)
		{
			if (mode == QueueMode.PlayNow || !isPlaying) Play(name, playMode); else queued.Enqueue(name);
			return this[name];
		}
		public AnimationState CrossFadeQueued(string name, float fadeLength, QueueMode mode) => PlayQueued(name, mode);
		public void Rewind(string name) => this[name].time = 0;

		// Moves every playing state on by the frame's time; a state that does not loop ends at its
		// length, and then the next queued one starts.
		internal static void Tick(float dt)
		{
			foreach (Animation a in live.ToArray())
			{
				if (a.destroyed) { live.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				foreach (AnimationState s in a.states.Values.Where(s => s.enabled))
				{
					s.time += dt * s.speed;
					if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= s.length) { s.enabled = false; s.time = 0; }
				}
				if (!a.isPlaying && a.queued.Count > 0) a.Play(a.queued.Dequeue());
				if (!a.isPlaying) live.Remove(a);
			}
		}
	}

	public sealed class RuntimeAnimatorController : Object { }

	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	public sealed class AudioClip : Object
	{
		public float length;
	}

	// There is no sound device here: a source is playing for its clip's length.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float endTime = -1f;
		public bool isPlaying => Time.time < endTime;
		public void Play() { endTime = Time.time + (clip?.length ?? 0f); }
		public void Stop() { endTime = -1f; }
	}

	public sealed class AudioListener : Behaviour { }

	// A particle system without particles: alive for its duration (a prefab's field may set it).
	public sealed class ParticleSystem : Component
	{
		public float duration;
		readonly float start = Time.time;
		public bool IsAlive() => Time.time - start < duration;
	}

	public enum LightShadows { None, Hard, Soft }

	public sealed class Light : Behaviour
	{
		public float intensity = 1f;
		public LightShadows shadows;
	}
}
