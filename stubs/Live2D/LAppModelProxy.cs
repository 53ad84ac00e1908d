// Stand-in for the Live2D sample framework's LAppModelProxy: the component that loads the model
// at `path` (a model.json under Resources) once it is made ready, builds its LAppModel and hands it
// to the Live2D camera above it (SetL2DModel). The model shows only in frames it is drawn in.
using Live2D;
using UnityEngine;

public class LAppModelProxy : MonoBehaviour
{
	public static int BundleNo;
	public string path;
	public bool IsLoadEnd;

	private bool ready;
	private ModelSetting setting;
	private LAppModel model;

	public void SetReady(bool isReady)
	{
		ready = isReady;
	}

	// Loads the model again from the current path.
	public void ReStart()
	{
		IsLoadEnd = false;
	}

	public LAppModel GetModel()
	{
		return model;
	}

	public void LoadModel()
	{
		if (model == null || model.Setting != setting) {
			model = new LAppModel(this, setting);
		}
		for (Transform t = transform; t != null; t = t.parent) {
			t.gameObject.SendMessage("SetL2DModel", model, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
		if (ready && !IsLoadEnd) {
			setting = new ModelSetting(path);
			IsLoadEnd = true;
			LoadModel();
		}
	}

	void LateUpdate()
	{
		MeshRenderer view = GetComponent<MeshRenderer>();
		if (view != null) {
			view.enabled = false;
		}
	}
}
