/*
 * A line between two growth-board spheres that keeps its master and parent ids. When it is marked
 * as linked on both sides, its Image turns white.
 */
using UnityEngine;
using UnityEngine.UI;

//	成長盤のスフィアをつなぐ線。両方開いたら明るくする
public class CZLink : MonoBehaviour
{
	int m_iMasterId = -1;
	int m_iParentId = -1;
	bool m_bBoth;

	public void SetMasterId(int iId)
	{
		m_iMasterId = iId;
	}
	public void SetParentId(int iId)
	{
		m_iParentId = iId;
	}
	/// <summary>
	/// -1 until SetParentId has been called.
	/// </summary>
	public int GetParentId()
	{
		return m_iParentId;
	}
	public void SetBothLink()
	{
		m_bBoth = true;
		Image img = GetComponent<Image>();
		if (img != null) img.color = Color.white;
	}
}
