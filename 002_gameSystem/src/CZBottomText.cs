/*
 * Shows one line of text at the bottom of the screen on a TextMesh, with an optional belt behind
 * it. Instance finds or creates the "BottomText" object, and the text component and belt are
 * looked up on first use. Update scrolls text that is estimated to be wider than the screen. The
 * static depth setters move text and belt together.
 */
using UnityEngine;

//	画面下の説明文（シーンの "BottomText" と帯 "BottomBelt"）。長い文は流れる
public class CZBottomText : MonoBehaviour
{
	const int DZ_DEPTH_DEF = 10;
	const int DZ_DEPTH_HIGH = 30;
	const float DZ_SCROLL_SPEED = 120f;
	const float DZ_WIDTH = 1136f;

	static CZBottomText ms_Instance;
	TextMesh m_Text;
	Transform m_trBelt;
	float m_fOffset;

	public static bool Exists { get { return ms_Instance != null || GameObject.Find("BottomText") != null; } }

	public static CZBottomText Instance
	{
		get
		{
			if (ms_Instance == null)
			{
				GameObject obj = GameObject.Find("BottomText");
				if (obj == null)
				{
					obj = new GameObject("BottomText");
					obj.transform.localPosition = new Vector3(0, -600, 0);
				}
				ms_Instance = obj.GetComponent<CZBottomText>() ?? obj.AddComponent<CZBottomText>();
			}
			return ms_Instance;
		}
	}

	TextMesh _text()
	{
		if (m_Text == null)
		{
			m_Text = GetComponent<TextMesh>() ?? gameObject.AddComponent<TextMesh>();
			// The belt is looked up only here and in SetBeltObj, so a belt created later stays
			// unknown until SetBeltObj is called.
			SetBeltObj();
		}
		return m_Text;
	}

	//	帯を探しなおす（親が変わった時）
	public void SetBeltObj()
	{
		GameObject belt = GameObject.Find("BottomBelt");
		m_trBelt = (belt != null) ? belt.transform : null;
	}

	public void ShowText(string aText)
	{
		TextMesh t = _text();
		// Only a changed string restarts the scroll, so calling this every frame with the same
		// text keeps it moving.
		if (t.text != aText)
		{
			t.text = aText;
			m_fOffset = 0f;
		}
		gameObject.SetActive(true);
		if (m_trBelt != null) m_trBelt.gameObject.SetActive(true);
	}

	public void HideText(bool bImmediate)
	{
		_text().text = string.Empty;
		if (m_trBelt != null && bImmediate) m_trBelt.gameObject.SetActive(false);
	}

	//	画面に入りきらない文を一フレーム分流す
	public void MoveText()
	{
		TextMesh t = _text();
		// Width is characters times font size: 50 characters at size 30 give 1500, which is over
		// 1136, so the text moves left at 120 per second and jumps to x = 1136 once x passes
		// -1500.
		float w = t.text.Length * t.fontSize;
		if (w <= DZ_WIDTH) return;
		m_fOffset -= DZ_SCROLL_SPEED * Time.deltaTime;
		if (m_fOffset < -w) m_fOffset = DZ_WIDTH;
		Vector3 pos = transform.localPosition;
		pos.x = m_fOffset;
		transform.localPosition = pos;
	}

	static void _setDepth(int aOrder)
	{
		if (!Exists) return;
		MeshRenderer r = Instance.GetComponent<MeshRenderer>();
		if (r != null) r.sortingOrder = aOrder;
		if (Instance.m_trBelt != null)
		{
			Renderer b = Instance.m_trBelt.GetComponent<Renderer>();
			// The belt sits one sorting order below the text (9 or 29), so it stays behind it at
			// both depths.
			if (b != null) b.sortingOrder = aOrder - 1;
		}
	}
	public static void SetBtmDepthHigh()
	{
		_setDepth(DZ_DEPTH_HIGH);
	}
	public static void SetBtmDepthDef()
	{
		_setDepth(DZ_DEPTH_DEF);
	}

	void Update()
	{
		MoveText();
	}
}
