/*
 * Drives a single entry in the attribute-spell list UI. It holds one ElementSpell, and each frame
 * it greys out its texts and images and shows a lock icon when that spell can't be used. Awake
 * finds the CZElementMng on "BtlUICanvas", which supplies the marker prefab and sprites.
 * SetElmOrder then places numbered attribute markers beside the name and refreshes the cached
 * children that Update recolours. A click goes to the tutorial check first, then records the item
 * id in the swipe list and notifies the parent CZSpellList.
 */
using UnityEngine;
using UnityEngine.UI;


public class CZESItemBase : MonoBehaviour {

	CZElementMng					m_ElementMng;      // 属性管理マネージャー
	/// <summary>
	/// Five marker slots, indexed by attribute value minus one.
	/// </summary>
	CZSpellListElm[]				m_aESElement;		// 属性リストプレファブ

	gameSystem.CBtlCharParam.ElementSpell
									m_ElementSpell;		// 属性魔法
	Image[]                         m_aChildImg;        // 子供の画像

	Image							m_TransIcon;		// 変身魔法アイコン
	Image							m_LockIcon;			// ロックアイコン

	Text[]                         m_aChildText;        // 子供のテキスト

	Text							m_sSpellName;		// 属性魔法名称

	Vector3[]                       m_avElmPos;         // 属性位置
	int[]                           m_aiElmOrder;       // 属性順序

	/// <summary>
	/// Passed to SetCurTextId when the item is clicked.
	/// </summary>
	int								m_iItemId;		// テキスト用ID

	public void SetItemId(int iId) {
		m_iItemId = iId;
	}
	public void SetESParam(gameSystem.CBtlCharParam.ElementSpell pES) {
		m_ElementSpell = pES;
	}

	void Awake() {
		
		m_ElementMng = GameObject.Find("BtlUICanvas").GetComponent<CZElementMng>();

		m_aESElement = new CZSpellListElm[5];

		m_sSpellName = GetComponentInChildren<Text>();
		m_avElmPos = new Vector3[5];
		for(int i = 0; i < m_avElmPos.Length; ++i) {
			// Markers sit 52 units apart from x 88: slot 0 is at 88 and slot 4 at 296.
			m_avElmPos[i] = new Vector3(88 + 52 * i, 0, 0);
		}
		m_aiElmOrder = new int[5];
		// Stays null until SetESParam; Update skips all colouring while it is null.
		m_ElementSpell = null;

		m_TransIcon = transform.FindChild("TransIcon").GetComponent<Image>();
		m_LockIcon = transform.FindChild("LockIcon").GetComponent<Image>();

		// Both stay null until the first SetElmOrder, so Update has nothing to recolour before
		// then.
		m_aChildImg = null;
		m_aChildText = null;
	}

	// Use this for initialization
	void Start () {

		// 魔法名テキストにアウトラインを追加
		Outline pOutline = m_sSpellName.gameObject.AddComponent<Outline>();
		// effectColor is a struct copy, so the changed alpha has to be written back.
		Color col = pOutline.effectColor;
		col.a = 1f;
		pOutline.effectColor = col;
	}
	
	// Update is called once per frame
	void Update () {
		// 属性魔法
		if(m_ElementSpell != null) {
			m_TransIcon.enabled = m_ElementSpell.isTransOnly;

			// Grey unless the spell is usable and not void; canUse true with isVoid true still
			// gives grey.
			bool bGray = !(m_ElementSpell.canUse && !m_ElementSpell.isVoid);
			if(m_aChildText != null) {
				foreach(Text _Txt in m_aChildText) {
					_Txt.color = bGray ? Color.gray : Color.white;
				}
			}
			if(m_aChildImg != null) {
				foreach(Image _Img in m_aChildImg) {
					_Img.color = bGray ? Color.gray : Color.white;
				}
			}
			m_LockIcon.enabled = bGray;
		}
	}

	public void SetElmOrder(gameSystem.MagickAttr eAttr, int iNum) {
		// Attributes count from 1, so value 1 uses slot 0; values outside 1..5 create no marker
		// but still refresh the child caches below.
		int iIdx = (int)eAttr - 1;
		if(0 <= iIdx && iIdx < m_aiElmOrder.Length) {
			m_aiElmOrder[iIdx] = iNum;
			// 属性リスト属性生成
			GameObject pBody = Instantiate(m_ElementMng.GetPrefListElm()) as GameObject;
			m_aESElement[iIdx] = pBody.GetComponent<CZSpellListElm>();
			m_aESElement[iIdx].SetNum(m_aiElmOrder[iIdx]);
			m_aESElement[iIdx].GetComponent<Image>().sprite = m_ElementMng.GetListElmSprite()[iIdx];
			pBody.name = "ListElm_" + iIdx;
			pBody.transform.parent = this.transform;
			pBody.transform.localScale = Vector3.one;
			pBody.transform.localPosition = m_avElmPos[iIdx];
		}
		// Collected again after each new marker so its text and image join the recolouring; the
		// icons and name text are included too.
		m_aChildText = this.GetComponentsInChildren<Text>();
		m_aChildImg = this.GetComponentsInChildren<Image>();
	}

	public void SetESName(string sName) {
		m_sSpellName.text = sName;
	}

	public void SetTransIcon(Sprite pSprite) {
		m_TransIcon.sprite = pSprite;
	}

	public void SetLockIcon(Sprite pSprite) {
		m_LockIcon.sprite = pSprite;
	}	

	public void ClickESItem() {
        // チュートリアルボタン押下判定
        if (m_ElementMng.GetTask().CheckTutorialBtn(this.transform.parent.localPosition + this.transform.localPosition))
        {               
            return;     //  チュートリアル中にボタン押して終わり
        }
		if(m_ElementMng.GetTask() != null) {
			// 選択テキスト登録
			m_ElementMng.GetTask().GetSwipeList().SetCurTextId(m_iItemId);
			// リストに通知
			this.transform.parent.gameObject.GetComponent<CZSpellList>().ClickESItem();
		}
	}
}
