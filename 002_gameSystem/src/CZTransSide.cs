/*
 * Moves a side band at 960 units per second in the direction set by SetUpward or SetDownward;
 * until one of them is called, the band stays still.
 */
using UnityEngine;

//	超変身の左右の帯。上か下へ流れ続ける（640 ごとに戻る）
public class CZTransSide : MonoBehaviour
{
	const float DZ_SPEED = 960f;
	float m_fDir;

	public void SetUpward()
	{
		m_fDir = 1f;
	}
	public void SetDownward()
	{
		m_fDir = -1f;
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		pos.y += m_fDir * DZ_SPEED * Time.deltaTime;
		// Wraps by 1280 to keep y within ±640; for example, y = 650 becomes -630.
		if (pos.y > 640f) pos.y -= 1280f;
		if (pos.y < -640f) pos.y += 1280f;
		transform.localPosition = pos;
	}
}
