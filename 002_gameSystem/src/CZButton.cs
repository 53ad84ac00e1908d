/*
 * Scales a button from zero to full size over 0.2 seconds when it starts. After BeTerm it shrinks
 * back to zero, then destroys itself or the given root.
 */
using UnityEngine;

//	出てくる時と消える時に拡大縮小するボタン
public class CZButton : MonoBehaviour
{
	const float DZ_MOVE_TIME = 0.2f;
	float m_fTime;
	bool m_bTerm;
	GameObject m_TermObj;

	void Start()
	{
		m_fTime = 0f;
		transform.localScale = Vector3.zero;
	}

	void Update()
	{
		if (m_fTime < DZ_MOVE_TIME)
		{
			m_fTime = Mathf.Min(m_fTime + Time.deltaTime, DZ_MOVE_TIME);
			float s = m_fTime / DZ_MOVE_TIME;
			// While closing, the same timer runs backward: at 0.1 s the scale is 0.5 either way.
			if (m_bTerm) s = 1f - s;
			transform.localScale = new Vector3(s, s, 1f);
		}
		else if (m_bTerm)
		{
			// With no root given, the button's own object is destroyed; clearing the flag stops
			// this branch from repeating.
			Destroy(m_TermObj != null ? m_TermObj : gameObject);
			m_bTerm = false;
		}
	}

	//	出る・消える途中なら true
	public bool IsMoving()
	{
		return m_fTime < DZ_MOVE_TIME;
	}

	//	縮んで消える。消えたら aRoot（窓全体）を消す
	public void BeTerm(GameObject aRoot)
	{
		m_bTerm = true;
		m_TermObj = aRoot;
		m_fTime = 0f;
	}
}
