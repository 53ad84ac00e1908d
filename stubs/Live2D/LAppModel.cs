// Stand-in for the Live2D sample framework's LAppModel: one loaded model. It keeps the model's
// state: its mode, its motions (each lasts as long as its motion file, in game time; a higher
// priority one replaces a lower), the voices they name and the idle motion. Draw shows it for the
// frame as a renderer on the proxy's object, with a blank texture named after the model.
using Live2D;
using Live2DFramework;
using live2d;
using UnityEngine;

public class LAppModel
{
	public enum EZ_MODEL_MODE { NORMAL, BOOK, TRANS }

	public readonly LAppModelProxy ModelProxy;
	public readonly ModelSetting Setting;
	public readonly AudioSource VoiceAudio;
	public EZ_MODEL_MODE ModelMode = EZ_MODEL_MODE.NORMAL;
	public EZ_MODEL_MODE OldMode = EZ_MODEL_MODE.NORMAL;
	public bool IsInteractive;
	public bool IsTapable;
	public bool IsIdleMotion;

	private readonly Live2DModelUnity live2DModel = new Live2DModelUnity();
	private readonly L2DMotionManager mainMotionManager = new L2DMotionManager();
	private readonly MeshRenderer view;
	private string addVoice;
	private float addWait;
	private bool addPending;

	public LAppModel(LAppModelProxy proxy, ModelSetting setting)
	{
		ModelProxy = proxy;
		Setting = setting;
		VoiceAudio = proxy.GetComponent<AudioSource>();
		if (VoiceAudio == null) {
			VoiceAudio = proxy.gameObject.AddComponent<AudioSource>();
		}
		view = proxy.GetComponent<MeshRenderer>();
		if (view == null) {
			view = proxy.gameObject.AddComponent<MeshRenderer>();
		}
		view.enabled = false;
		view.sharedMaterial = new Material(setting.Path);
		view.sharedMaterial.mainTexture = Resources.Load<Texture2D>(System.IO.Path.ChangeExtension(setting.Path, null));
	}

	public Live2DModelUnity getLive2DModel()
	{
		return live2DModel;
	}

	public L2DMotionManager getMainMotionManager()
	{
		return mainMotionManager;
	}

	public void SetMode(EZ_MODEL_MODE mode)
	{
		OldMode = ModelMode;
		ModelMode = mode;
	}

	public void SetInteractive(bool interactive)
	{
		IsInteractive = interactive;
	}

	public void SetTapable(bool tapable)
	{
		IsTapable = tapable;
	}

	public void SetIdleMotion(bool enable)
	{
		IsIdleMotion = enable;
	}

	// Returns the motion's number, or -1 when the model has no such motion or a motion of higher
	// priority is playing.
	public int StartMotion(string group, int no, int priority)
	{
		ModelSetting.Motion motion = Setting.GetMotion(group, no);
		if (motion == null || priority < mainMotionManager.getCurrentPriority()) {
			return -1;
		}
		int id = mainMotionManager.startMotion(motion.Seconds, priority);
		if (motion.Sound != null) {
			StartVoice(motion.Sound);
		}
		addVoice = motion.AddSound;
		addWait = motion.AddWait;
		addPending = addVoice != null;
		return id;
	}

	public bool IsMotionEnd(int id)
	{
		return mainMotionManager.isFinished(id);
	}

	public int GetCurrentPriority()
	{
		return mainMotionManager.getCurrentPriority();
	}

	public int GetMotionNum(string group)
	{
		return Setting.GetMotionNum(group);
	}

	public bool IsAddVoice()
	{
		return addPending;
	}

	public float GetWaitTime()
	{
		return addWait;
	}

	public void ClearAddVoice()
	{
		addPending = false;
	}

	public string GetAddVoice()
	{
		return addVoice;
	}

	public void StartVoice(string file)
	{
		VoiceAudio.clip = Resources.Load<AudioClip>(Setting.Dir + System.IO.Path.ChangeExtension(file, null));
		VoiceAudio.Play();
	}

	// Starts an idle motion (priority 1) when nothing plays.
	public void Update()
	{
		if (IsIdleMotion && mainMotionManager.getCurrentPriority() == 0 && Setting.GetMotionNum("idle") > 0) {
			StartMotion("idle", Random.Range(0, Setting.GetMotionNum("idle")), 1);
		}
	}

	public void Draw()
	{
		view.enabled = true;
	}

	public void DrawHitArea()
	{
		Debug.Log("Live2D hit areas of " + Setting.Path);
	}
}
