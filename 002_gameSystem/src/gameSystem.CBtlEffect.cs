using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class gameSystem
{
	/// <summary>
	/// 2Dエフェクト管理: effect n is the prefab data/efe/efNNN. Each play makes a named instance,
	/// placed by its Efe_2D_setting and drawn by the effect cameras (behind, normal, front);
	/// Stop and StopAll remove instances by name.
	/// </summary>
	public static class CBtlEffect
	{
		private const int LAYER_BG = 16;
		private const int LAYER_FG = 17;
		private const int LAYER_TM = 18;

		private static GameObject sCamera;
		private static GameObject sCamBg;
		private static GameObject sCamFg;
		private static GameObject sCamTm;
		private static Dictionary<int, GameObject> sPrefab = new Dictionary<int, GameObject>();
		private static Dictionary<string, GameObject> sPlaying = new Dictionary<string, GameObject>();
		private static int sSerial;

		// aMode 1: look only, the prefab is not kept
		private static GameObject load(int aNo, int aMode = 0)
		{
			GameObject prefab;
			if (!sPrefab.TryGetValue(aNo, out prefab) || prefab == null)
			{
				prefab = Resources.Load(string.Format("data/efe/ef{0:000}", aNo)) as GameObject;
				if (prefab != null && aMode == 0)
				{
					sPrefab[aNo] = prefab;
				}
			}
			return prefab;
		}

		private static GameObject makeCamera(string aName, int aLayer, float aDepth)
		{
			var obj = new GameObject(aName);
			obj.transform.parent = sCamera.transform;
			obj.layer = aLayer;
			var cam = obj.AddComponent<Camera>();
			cam.clearFlags = CameraClearFlags.Depth;
			cam.cullingMask = 1 << aLayer;
			cam.depth = aDepth;
			return obj;
		}

		public static void CreateCamera()
		{
			if (sCamera != null)
			{
				return;
			}
			sCamera = new GameObject("Effect_2D_camera");
			sCamBg = makeCamera("EffectCameraBG", LAYER_BG, 3f);
			sCamFg = makeCamera("EffectCameraFG", LAYER_FG, 10f);
			sCamTm = makeCamera("EffectCameraTM", LAYER_TM, 11f);
		}

		public static void DeleteCamera()
		{
			StopAll(true);
			if (sCamera != null)
			{
				Object.Destroy(sCamera);
			}
			sCamera = sCamBg = sCamFg = sCamTm = null;
			sPrefab.Clear();
		}

		/// <summary>
		/// Plays effect aNo at a character position; returns the instance name, or null when the
		/// effect does not exist. aCallback runs every frame (it may move the effect).
		/// </summary>
		public static string Play(int aNo, float aX, float aY, float aZ = 0f, float aOffsetY = 0f, float aScale = 1f, bool aIsRandom = false, Action<Efe_2D_setting, Transform> aCallback = null, string aName = null, int aBairitu = 100)
		{
			GameObject prefab = load(aNo);
			if (prefab == null)
			{
				return null;
			}
			CreateCamera();
			var obj = (GameObject)Object.Instantiate(prefab);
			string name = aName ?? string.Format("efe{0:000}_{1}", aNo, ++sSerial);
			Stop(name);
			obj.name = name;
			obj.transform.localScale = obj.transform.localScale * (aScale * aBairitu / 100f);

			var stg = obj.GetComponent<Efe_2D_setting>();
			if (stg != null)
			{
				stg.mCamera = sCamFg.GetComponent<Camera>();
				stg.mCameraTrans = sCamFg.transform;
				stg.bairitu = aBairitu;
				float rotY = 0f, rotZ = 0f;
				obj.transform.position = stg.MakePos(aX, aY, aZ, aOffsetY, ref rotY, ref rotZ, stg.mCamera, aIsRandom);
				stg.mRotAngle = stg.mRotAngle + new Vector3(0f, rotY, rotZ);
				stg.SetLayer(sCamBg, sCamFg, sCamTm);
				stg.mUpdateCallback = aCallback;
			}
			else
			{
				obj.transform.position = new Vector3(aX, aY + aOffsetY, aZ);
			}
			sPlaying[name] = obj;
			return name;
		}

		// aTime: seconds until it goes (a fade)
		public static void Stop(string aName, float aTime = 0f)
		{
			GameObject obj;
			if (aName != null && sPlaying.TryGetValue(aName, out obj))
			{
				sPlaying.Remove(aName);
				if (obj != null)
				{
					Object.Destroy(obj, aTime);
				}
			}
		}

		// aIsNextCancel: chained effects (Efe_2D_setting.nextEfe) do not start
		public static void StopAll(bool aIsNextCancel)
		{
			foreach (var obj in sPlaying.Values.ToList())
			{
				if (obj == null)
				{
					continue;
				}
				var stg = obj.GetComponent<Efe_2D_setting>();
				if (stg != null)
				{
					stg.NextEfeCancel(aIsNextCancel);
				}
				Object.Destroy(obj);
			}
			sPlaying.Clear();
		}

		// 毎フレーム: finished effects (destroyed by their own timers) leave the list
		public static void Disp()
		{
			foreach (var name in sPlaying.Where(p => p.Value == null).Select(p => p.Key).ToList())
			{
				sPlaying.Remove(name);
			}
		}

		public static Efe_2D_setting GetEfe2DSetting(int aNo, int aMode = 0)
		{
			GameObject prefab = load(aNo, aMode);
			return prefab != null ? prefab.GetComponent<Efe_2D_setting>() : null;
		}

		public static Efe_UserData_setting GetEfeUserDataSetting(int aNo)
		{
			GameObject prefab = load(aNo);
			return prefab != null ? prefab.GetComponent<Efe_UserData_setting>() : null;
		}

		public static T GetEfeComponent<T>(int aNo)
		{
			GameObject prefab = load(aNo);
			return prefab != null ? prefab.GetComponent<T>() : default(T);
		}
	}
}
