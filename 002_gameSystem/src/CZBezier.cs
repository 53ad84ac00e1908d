/*
 * Evaluates a quadratic Bezier curve whose three points are fixed at construction.
 */
using UnityEngine;

//	2次ベジェ曲線（始点・制御点・終点）
public class CZBezier
{
	Vector3 m_vStart, m_vCtrl, m_vEnd;

	public CZBezier(Vector3 vStart, Vector3 vCtrl, Vector3 vEnd)
	{
		m_vStart = vStart;
		m_vCtrl = vCtrl;
		m_vEnd = vEnd;
	}

	//	t (0～1) の位置
	public Vector3 GetPointAtTime_Lite(float t)
	{
		// Out-of-range t is clamped, so t = 1.5 returns the end point and t = -1 the start.
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		// At t = 0.5 the weights are 0.25, 0.5 and 0.25, and they always sum to 1.
		return m_vStart * (u * u) + m_vCtrl * (2f * u * t) + m_vEnd * (t * t);
	}
}
