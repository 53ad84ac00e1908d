/*
 * Keeps the swipe circle's camera and sets it as the world camera of the Canvas on this object or
 * its nearest parent.
 */
using UnityEngine;

//	超変身のスワイプ円。タッチ位置を変換するカメラを持つ
public class CZSwipeCircle : MonoBehaviour
{
	Camera m_Camera;

	public void SetCamera(Camera cam)
	{
		m_Camera = cam;
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas != null) canvas.worldCamera = cam;
	}
}
