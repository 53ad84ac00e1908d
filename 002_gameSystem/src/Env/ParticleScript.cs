/*
 * Registers itself as the shared touch particle maker and loads the particle prefab from
 * Resources. make_particle copies the prefab to a position and puts the copy on a render layer.
 */
using UnityEngine;

//	タッチした所に出すパーティクル。シーンの物に付けると Renvitor.Wk.touch_particle になる
namespace Env
{
	public class ParticleScript : MonoBehaviour
	{
		GameObject m_PrefParticle;

		void Awake()
		{
			// The instance that wakes last becomes the shared one.
			Renvitor.Wk.touch_particle = this;
			m_PrefParticle = Resources.Load<GameObject>("Prefabs/Pref_TouchParticle");
		}

		void OnDestroy()
		{
			// Cleared only if this is still the registered instance, so a newer one is not
			// dropped.
			if (Renvitor.Wk.touch_particle == this) Renvitor.Wk.touch_particle = null;
		}

		//	画面の (x, y)（2D の描画層の座標）に出す。消えるのは EFE_TouchParticle に任せる
		public void make_particle(float x, float y, int layer)
		{
			if (m_PrefParticle == null) return;
			GameObject obj = Instantiate(m_PrefParticle) as GameObject;
			obj.transform.position = new Vector3(x, y, 0f);
			// The root and its active children all get the layer; inactive children keep their
			// own.
			foreach (Transform t in obj.GetComponentsInChildren<Transform>())
			{
				t.gameObject.layer = layer;
			}
		}
	}
}
