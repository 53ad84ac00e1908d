/*
 * Moves every camera in the scene for a short burst, by an amount that falls off linearly as the
 * time runs out. Shake records the cameras' rest positions only when no shake is already running.
 * Update then adds an offset to those rest positions on each frame the battle is not paused.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// 画面揺れ: while a shake runs, the battle's cameras are moved off their rest place each frame
	/// by an amount that fades out with the time left.
	/// </summary>
	public class BtlShake : MonoBehaviour
	{
		private CBattle mBattle;
		private Camera[] mCameras = new Camera[0];
		private Vector3[] mBasePos = new Vector3[0];
		private float mTime;
		private float mTimeMax;
		private float mAmount;
		private ShakeType mType;

		public bool IsShake { get { return mTime > 0f; } }

		public void Init(CBattle aBattle)
		{
			mBattle = aBattle;
			mTime = 0f;
		}

		public void Shake(ShakeType aType, float aAmount, float aTime)
		{
			// A shake started during a shake keeps the first rest positions, because the cameras
			// are already displaced.
			if (!IsShake)
			{
				mCameras = Object.FindObjectsOfType<Camera>();
				mBasePos = new Vector3[mCameras.Length];
				for (int i = 0; i < mCameras.Length; i++)
				{
					mBasePos[i] = mCameras[i].transform.localPosition;
				}
			}
			mType = aType;
			mAmount = aAmount;
			mTime = mTimeMax = aTime;
		}

		void Update()
		{
			if (!IsShake || mBattle == null || mBattle.IsPause)
			{
				return;
			}
			mTime -= Time.deltaTime;
			// Linear decay. For example, amount 10, length 0.5 s and 0.25 s left give 5. The last
			// step, at zero or below, gives 0, which puts the cameras back on their rest
			// positions.
			float power = (mTime > 0f) ? mAmount * mTime / mTimeMax : 0f;
			// Frame parity flips the direction every frame, which makes the fixed directions
			// jitter back and forth.
			float sign = (Time.frameCount & 1) == 0 ? 1f : -1f;
			Vector3 ofs;
			switch (mType)
			{
			case ShakeType.Vertical: ofs = new Vector3(0f, sign * power, 0f); break;
			case ShakeType.DiagonalRight: ofs = new Vector3(sign * power, sign * power, 0f); break;
			case ShakeType.DiagonalLeft: ofs = new Vector3(-sign * power, sign * power, 0f); break;
			case ShakeType.Random: ofs = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f); break;
			default: ofs = new Vector3(sign * power, 0f, 0f); break;
			}
			for (int i = 0; i < mCameras.Length; i++)
			{
				// Cameras destroyed since the shake began compare equal to null and are skipped.
				if (mCameras[i] != null)
				{
					mCameras[i].transform.localPosition = mBasePos[i] + ofs;
				}
			}
		}
	}
}
