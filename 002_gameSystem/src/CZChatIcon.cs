/*
 * A chat stamp that either sits in the picker list or floats as a balloon above a battle
 * character. A balloon ages every frame and starts shrinking after three seconds or when
 * ShrinkBalloon is called. After 0.2 seconds of shrinking it removes itself from the battle UI's
 * chat list and is destroyed. List icons skip all of this.
 */
using UnityEngine;
using UnityEngine.UI;

//	チャットのスタンプ（一覧の一つ、またはキャラの上の吹き出し）
public class CZChatIcon : MonoBehaviour
{
	public enum EZ_ICOM_MODE
	{
		LIST,
		BALLOON,
	}
	const float DZ_BALLOON_TIME = 3f;
	const float DZ_SHRINK_TIME = 0.2f;

	/// <summary>
	/// Balloon is the default, so a list icon needs SetIconMode(LIST) or it shrinks away after
	/// three seconds.
	/// </summary>
	EZ_ICOM_MODE m_eMode = EZ_ICOM_MODE.BALLOON;
	int m_iIconId;
	CZTaskBtlUI m_pTask;
	gameSystem.CBtlCharDisp m_pDisp;
	float m_fTime;
	bool m_bShrink;

	public void SetIconMode(EZ_ICOM_MODE eMode)
	{
		m_eMode = eMode;
	}
	public void SetIconId(int iId)
	{
		m_iIconId = iId;
	}
	public int GetIconId()
	{
		return m_iIconId;
	}
	public void HideIcon()
	{
		GetComponent<Image>().enabled = false;
	}
	public void ShowIcon()
	{
		GetComponent<Image>().enabled = true;
	}
	public void SetTask(CZTaskBtlUI pTask)
	{
		m_pTask = pTask;
	}
	public void SetCharDisp(gameSystem.CBtlCharDisp pDisp)
	{
		m_pDisp = pDisp;
	}
	public int GetCharId()
	{
		// -1 means no character display was attached.
		return (m_pDisp != null) ? m_pDisp.No : -1;
	}
	//	吹き出しを縮めて消す
	public void ShrinkBalloon()
	{
		if (m_bShrink) return;
		// Repeated calls are ignored so the shrink does not restart; the timer is reset and reused
		// to time the shrink.
		m_bShrink = true;
		m_fTime = 0f;
	}

	void Update()
	{
		if (m_eMode != EZ_ICOM_MODE.BALLOON) return;
		m_fTime += Time.deltaTime;
		if (!m_bShrink && m_fTime >= DZ_BALLOON_TIME) ShrinkBalloon();
		if (m_bShrink)
		{
			// At 0.1 s into the shrink the scale is 0.5; at 0.2 s it reaches 0.
			float s = 1f - Mathf.Clamp01(m_fTime / DZ_SHRINK_TIME);
			transform.localScale = new Vector3(s, s, 1f);
			if (s <= 0f)
			{
				if (m_pTask != null)
				{
					CZSwipeChatList list = m_pTask.GetComponentInChildren<CZSwipeChatList>();
					// The icon is taken out of the balloon list before it is destroyed.
					if (list != null) list.GetBalloonList().Remove(this);
				}
				Destroy(gameObject);
			}
		}
	}
}
