/*
 * Shows the battle stage background by reusing the character display as a scrolling map.
 * InitCamera sets a background and a foreground camera each to its own layer and puts each scroll
 * target on one of those layers. If the stage object has no UVScroll, it builds one with preset
 * settings. The Init coroutine hands over to Scroll, which waits for the scroller's start, fades
 * the scroller out and then loops on ScrollStart and ScrollStop messages. Scroll reads mUvScroll
 * only once, so InitCamera must run before Init; otherwise the coroutine ends at once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class gameSystem
{
	public class CBtlMapDisp : CBtlCharDisp
	{
		public enum EMessage
		{
			Nil,									// なし
			ScrollStart,						// スクロール開始
			ScrollStop,						// スクロール停止
		};

		public enum EKeyNameAnm
		{
			CAMERA_BG = 14,					// 背景カメラのレイヤー
			STAGE = 150,					// ステージのオブジェクト番号
		};

		UVScroll mUvScroll;

		public CBtlMapDisp(CBattle aBattle) : base() {}

		public void InitCamera(GameObject aBgCamera, int aBgLayer, float aBgDepth, GameObject aFgCamera, int aFgLayer, float aFgDepth)
		{
			GetSetCamera(aBgCamera, aBgLayer, aBgDepth);
			GetSetCamera(aFgCamera, aFgLayer, aFgDepth);
			// Unity's implicit conversion makes this false both for null and for a destroyed
			// object.
			if (mObj)
			{
				mUvScroll = mObj.GetComponent<UVScroll>();
				if (mUvScroll == null)
				{
					mUvScroll = createDummyUvScroll(mObj);
					Vector3 mPos = mObj.transform.position;
					// Only a stage at z = 0 is moved back to 11.68; any other z is kept.
					if (mPos.z == 0)
					{
						mPos.z = 11.68f;
					}
					mObj.transform.position = mPos;
				}
				if (mUvScroll != null)
				{
					foreach (UVScroll.scrollSet val in mUvScroll.UVScrollSetting)
					{
						// Targets marked isFore are drawn by the foreground camera's layer, and
						// all others by the background camera's layer.
						val.target.layer = (val.isFore ? aFgLayer : aBgLayer);
					}
				}
			}
		}

		public static void GetSetCamera(GameObject aObj, int aLayer, float aDepth)
		{
			// Objects without a Camera are left unchanged.
			if (aObj.camera == null)
				return;

			aObj.layer = aLayer;
			aObj.camera.clearFlags = CameraClearFlags.Depth;
			// Each camera renders only its own layer, e.g. layer 14 gives the mask 1 << 14 =
			// 16384; clearing only depth lets the two cameras stack, ordered by depth.
			aObj.camera.cullingMask = 1 << aLayer;
			aObj.camera.depth = aDepth;
		}

		public override void Exec()
		{
			base.Exec();
		}

		public override void Draw()
		{
		}

		protected override IEnumerator Init()
		{
			yield return CCoroutine.Change(Scroll());
		}

		private IEnumerator Scroll()
		{
			if(mUvScroll != null)
			{
				yield return CCoroutine.WaitTrue(() => mUvScroll.IsStartEnd);
				// In the tutorial the scroller is stopped and hidden at once. Otherwise it is
				// shown at full alpha for one second, then AlphaStart fades it to 0 with a time of
				// 3.
				if (mBattle.IsTutorial)
				{
					mUvScroll.mainSpeed = 0;
					mUvScroll.alpha = 0f;
					mUvScroll.AlphaStart(0, 0);
				}
				else
				{
					mUvScroll.mainSpeed = 0;
					mUvScroll.alpha = 1;
					yield return CCoroutine.WaitSeconds(1f);
					mUvScroll.AlphaStart(0f, 3);
				}
				ChangeObj(0);
				while(true)
				{
					yield return CCoroutine.WaitTrue(() => CheckMessage(EMessage.ScrollStart));
					// The message carries two floats: index 0 is the speed change time and index 1
					// is the alpha change time. Both are read before ClrMessage clears them.
					float mChangeTime = MessageFParam[0];
					float mAlphaTime  = MessageFParam[1];
					mUvScroll.SpeedStart(1f, mChangeTime);
					mUvScroll.AlphaStart(1f, mAlphaTime);
					ClrMessage();

					yield return CCoroutine.WaitTrue(() => CheckMessage(EMessage.ScrollStop));
					mChangeTime = MessageFParam[0];
					mAlphaTime  = MessageFParam[1];
					// Stopping eases speed and alpha back to 0 over the times sent with the
					// message.
					mUvScroll.SpeedStart(0f, mChangeTime);
					mUvScroll.AlphaStart(0f, mAlphaTime);
					yield return null;
				}
			}
		}

		private IEnumerator StandBy()
		{
			ChangeObj(0);
			yield return null;
		}

		private UVScroll createDummyUvScroll(GameObject aObj)
		{
			UVScroll sc = aObj.AddComponent<UVScroll>();
			List<UVScroll.scrollSet> mScrollList = new List<UVScroll.scrollSet>();
			
			// GetComponentsInChildren also returns the root transform itself, hence the check
			// below; only children that have a renderer with a material get a scroll entry.
			foreach(Transform tr in aObj.transform.GetComponentsInChildren<Transform>())
			{
				if(tr != aObj.transform && tr.gameObject.renderer != null && tr.gameObject.renderer.material != null)
				{
					UVScroll.scrollSet set = new UVScroll.scrollSet();
					set.target = tr.gameObject;
					set.speed  = 1.0f;
					// Children whose names contain "_near" become foreground entries, and only
					// those get alpha changes.
					set.isFore = tr.gameObject.name.Contains("_near");
					set.isAlphaChange = set.isFore;

					// The three known stage parts get fixed speeds, local transforms and shaders;
					// any other child keeps speed 1 and its own transform.
					switch(tr.name)
					{
					case "stage_far":
						set.speed  = 0.05f;
						transformSet(tr, 0, -0.35f, 0.1f, 270, 180, 0, 1, 1, 1 );
						tr.gameObject.renderer.material.shader = Shader.Find ("Transparent/Cutout/Soft Edge Unlit");
						break;
					case "stage_floor":
						set.speed  = 0.2f;
						transformSet(tr, 0, -0.35f, 0.1f, 270, 180, 0, 1, 1, 1 );
						tr.gameObject.renderer.material.shader = Shader.Find ("Transparent/Cutout/Soft Edge Unlit");
						break;
					case "stage_near":
						set.speed  = 0.25f;
                        transformSet(tr, 0.09f, -0.27f, -7.41f, 270, 180, 0f, 0.181477f, 0.181477f, 0.181477f);
						tr.gameObject.renderer.material.shader = Shader.Find("Transparent/Diffuse");
						break;
					}
					mScrollList.Add(set);

				}
			}
			
			sc.UVScrollSetting = mScrollList.ToArray();
			sc.BgCameraFov = 40.5f;
			sc.FgCameraFov = 35;

			return sc;
		}
		private void transformSet(Transform aTr, float aPosX, float aPosY, float aPosZ, float aRotX, float aRotY, float aRotZ, float aScaX, float aScaY, float aScaZ )
		{
			// Sets local, not world, values; the rotation is given as Euler angles in degrees.
			aTr.localPosition = new Vector3( aPosX, aPosY, aPosZ );
			aTr.localRotation = Quaternion.Euler( aRotX, aRotY, aRotZ );
			aTr.localScale    = new Vector3( aScaX, aScaY, aScaZ );
		}
	}
}
