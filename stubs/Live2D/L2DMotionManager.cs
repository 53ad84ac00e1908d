// Stand-in for the Live2D framework's motion manager: the motion that plays, its priority and when
// it ends in game time. A motion replaced by another counts as finished.
using UnityEngine;

namespace Live2DFramework
{
	public class L2DMotionManager
	{
		private int motionId;
		private int priority;
		private float endTime;

		public int startMotion(float seconds, int motionPriority)
		{
			motionId++;
			priority = motionPriority;
			endTime = Time.time + seconds;
			return motionId;
		}

		public bool isFinished(int id)
		{
			return id != motionId || Time.time >= endTime;
		}

		public int getCurrentPriority()
		{
			return (Time.time >= endTime) ? 0 : priority;
		}

		public void stopAllMotions()
		{
			endTime = Time.time;
		}
	}
}
