using System;

public partial class gameSystem
{
	/// <summary>
	/// 値の追従 (a value type, so an unset one sits at 0): each Move steps the value toward a
	/// target. Mode 0 moves aSpeed units a second; any other mode closes aSpeed per mille of the
	/// remaining distance each call (ease out).
	/// </summary>
	public struct SMoveCtrl
	{
		public int Pos { get; private set; }

		public SMoveCtrl(int aPos)
		{
			Pos = aPos;
		}

		public void Init(int aPos)
		{
			Pos = aPos;
		}

		public int Move(int aTarget, float aSpeed, int aMode)
		{
			int diff = aTarget - Pos;
			if (diff != 0)
			{
				float step = (aMode == 0) ? aSpeed * UnityEngine.Time.deltaTime : Math.Abs(diff) * aSpeed / 1000f;
				int d = Math.Max(1, (int)Math.Ceiling(step));
				Pos = (Math.Abs(diff) <= d) ? aTarget : Pos + Math.Sign(diff) * d;
			}
			return Pos;
		}
	}

	/// <summary>
	/// 時間指定の移動 (a value type): from the value given to Init to the target given to Move,
	/// over the move time, along the chosen curve.
	/// </summary>
	public struct SMoveTarget
	{
		public enum EMove
		{
			Linear,		// 等速
			Sin,		// サインカーブ
			Add,		// 加速
			Sub,		// 減速
			Origin,		// 元の位置へ（等速）
		}

		private float mOrigin;
		private EMove mType;
		private float mTime;
		private float mElapsed;

		public bool IsMove { get; private set; }

		// aTimeMs: move time in milliseconds
		public void Init(float aOrigin, EMove aType = EMove.Linear, float aTimeMs = 1000f)
		{
			mOrigin = aOrigin;
			mType = aType;
			mTime = aTimeMs / 1000f;
			mElapsed = 0f;
			IsMove = true;
		}

		// aTimeMs: move time in milliseconds
		public void MoveTime(float aTimeMs)
		{
			mTime = aTimeMs / 1000f;
			mElapsed = 0f;
			IsMove = true;
		}

		public void Clear()
		{
			mElapsed = 0f;
			IsMove = false;
		}

		public float Move(float aTarget)
		{
			if (!IsMove)
			{
				return aTarget;
			}
			mElapsed += UnityEngine.Time.deltaTime;
			float t = (mTime <= 0f) ? 1f : Math.Min(mElapsed / mTime, 1f);
			if (t >= 1f)
			{
				IsMove = false;
				return aTarget;
			}
			switch (mType)
			{
			case EMove.Sin: t = (float)Math.Sin(t * Math.PI / 2); break;
			case EMove.Add: t = t * t; break;
			case EMove.Sub: t = 1f - (1f - t) * (1f - t); break;
			}
			return mOrigin + (aTarget - mOrigin) * t;
		}
	}
}
