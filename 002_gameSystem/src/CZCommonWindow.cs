/*
 * Animates a confirmation window open and keeps its TextMesh labels usable. Start gives the mesh
 * renderers the canvas's sorting order and shrinks the canvas to 0.1. Update then grows the canvas
 * along a sine curve until its scale vector's length reaches 1, and snaps it to full size; IsReady
 * reports that point. Texts are stashed and blanked on application pause and restored on resume,
 * and ShowNumPanel reveals an icon-and-number panel that Awake hides.
 */
using UnityEngine;

using UnityEngine.UI;

//**************************************************
// 確認ウィンドウ.
//**************************************************
public class CZCommonWindow : MonoBehaviour {

	TextMesh m_TextMesh;
	MeshRenderer m_Renderer;

	// アプリケーションポーズ時に保存する用.
	string m_strMainText;
	string m_strBtnTextL;
	string m_strBtnTextR;

	Canvas m_cvWindow;

	TextMesh m_BtnTxtMesh_L;
	TextMesh m_BtnTxtMesh_R;

	MeshRenderer m_BtnTxtRender_L;
	MeshRenderer m_BtnTxtRender_R;

	//--------------

	int m_iCount = 0;

	//----.
	Image m_NumBase;
	Image m_NumIcon;
	Text m_NumText;

	//------------------------------------------------.
	void Awake() 
	{
		m_TextMesh = transform.FindChild("Panel").GetComponentInChildren<TextMesh>();
		m_Renderer = transform.FindChild("Panel").GetComponentInChildren<MeshRenderer>();

		m_cvWindow = GetComponent<Canvas>();

		m_BtnTxtMesh_L = transform.FindChild("BtnNG").GetComponentInChildren<TextMesh>();
		m_BtnTxtRender_L = transform.FindChild("BtnNG").GetComponentInChildren<MeshRenderer>();

		m_BtnTxtMesh_R = transform.FindChild("BtnOK").GetComponentInChildren<TextMesh>();
		m_BtnTxtRender_R = transform.FindChild("BtnOK").GetComponentInChildren<MeshRenderer>();

		//-----.
		m_NumBase = transform.FindChild("Panel").FindChild("Num_Base").GetComponent<Image>();
		m_NumIcon = m_NumBase.transform.FindChild("Num_Icon").GetComponent<Image>();
		m_NumText = m_NumBase.transform.FindChild("Num_Text").GetComponent<Text>();

		m_NumBase.enabled = false;
		m_NumBase.gameObject.SetActive(false);

	}

	// Use this for initialization
	void Start () 
	{
		Renderer pRender;

		int iRenderState = m_cvWindow.sortingOrder;
		// Copies the canvas sortingOrder onto the main and button text renderers so they draw at
		// the window's order.
		m_Renderer.renderer.sortingOrder = iRenderState;

		m_BtnTxtRender_R.renderer.sortingOrder = iRenderState;
		pRender = m_BtnTxtRender_L.renderer;
		pRender.sortingOrder = iRenderState;

		m_cvWindow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		m_iCount = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A uniform scale s has length s times the square root of 3, so growth stops once s passes
		// about 0.577. Traced from 0.1, the frames give 0.1, 0.24, 0.38, 0.51 and 0.63, and the
		// next frame snaps the scale to one.
		if(m_cvWindow.transform.localScale.magnitude < 1.0f)
		{
			float fVal = 0.9f * Mathf.Sin((Mathf.PI/2.0f) * m_iCount/10.0f) + 0.1f;
			Vector3 v = new Vector3(fVal, fVal, fVal);

			m_cvWindow.transform.localScale = v;
			m_iCount++;
		}
		else
		{
			m_cvWindow.transform.localScale = Vector3.one;
			m_iCount = 0;
		}
	}

	void OnApplicationPause(bool bPause)
	{
		if(bPause)
		{	// 共通ウィンドウをクリアする.
			// Each text is saved before it is blanked so the resume branch can put it back.
			m_strMainText = m_TextMesh.text;
			m_TextMesh.text = string.Empty;

			m_strBtnTextL = m_BtnTxtMesh_L.text;
			m_BtnTxtMesh_L.text = string.Empty;

			m_strBtnTextR = m_BtnTxtMesh_R.text;
			m_BtnTxtMesh_R.text = string.Empty;
		}
		else
		{	// 元に戻す.
			m_TextMesh.text = m_strMainText;
			m_BtnTxtMesh_L.text = m_strBtnTextL;
			m_BtnTxtMesh_R.text = m_strBtnTextR;
		}
	}

	// 起動完了かどうか.
	public bool IsReady()
	{
		// True from the frame the scale length first reaches 1, which the curve hits at a scale of
		// about 0.63, before the snap to full size.
		return m_cvWindow.transform.localScale.magnitude >= 1.0f;
	}

	// Numパネル表示.
	public void ShowNumPanel(Sprite pSprite, int iNum, float fYOfs = 0.0f)
	{
		m_NumBase.gameObject.SetActive(true);
		m_NumBase.enabled = true;

		m_NumIcon.sprite = pSprite;
		m_NumText.text = iNum.ToString();

        Vector2 pos = m_NumBase.transform.localPosition;
        // The offset is added to the current position, so each repeated call moves the panel
        // further.
        pos.y += fYOfs;
        m_NumBase.transform.localPosition = pos;
    }

	//----------------------------
	// ゲッター.
	//----------------------------
	public TextMesh	GetMainText()
	{
		// Callers set the window's texts through these returned meshes.
		return m_TextMesh;
	}

	public TextMesh GetTextL()
	{
		return m_BtnTxtMesh_L;
	}

	public TextMesh GetTextR()
	{
		return m_BtnTxtMesh_R;
	}
}
