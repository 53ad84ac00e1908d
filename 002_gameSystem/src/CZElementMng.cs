/*
 * Manages the battle UI's element orbs. Once the task reports its UI ready, it cuts sprites from
 * the battle UI texture, lays out one magazine base slot per attribute, spawns main and companion
 * orbs, and keeps per-attribute magazine counts in step with the character parameter's Elements
 * table. Its state moves from INIT to RUN after the sprites and bases are built. It moves from RUN
 * to BURST_AFTER when the orb list reaches the sum of per-attribute maximums or on BurstMagic, and
 * back to RUN, with counts zeroed, once the list is empty. Awake allocates the arrays, Start loads
 * prefabs and per-character limits, and other components query it for sprites, the task, the
 * camera and counts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CZElementMng : MonoBehaviour {

	/// <summary>
	/// IsReady counts every state after INIT as ready, while IsIdle accepts only RUN.
	/// </summary>
	public enum EZ_ELM_MNG_STATE : int
	{
		INIT = 0,
		RUN,
		BURST_AFTER,
		TERM
	}

	public const	int							DZ_DEF_SCREEN_X = 1136;							// 標準スクリーンサイズX
	public const	int							DZ_DEF_SCREEN_Y = 640;							// 標準スクリーンサイズY
		
	public const	int							DZ_SUB_ELM_MAX = 4;								// サブ属性最大数
	public const	int							DZ_ATTR_MAX = 6;								// 属性最大数
	public const	int							DZ_ATTR_ACTIVE_MAX = 5;							// 有効属性数

	/// <summary>
	/// Default capacity per attribute until Initialize applies the character's limits.
	/// </summary>
	public const	int							DZ_ELEMENT_DEF_MAX = 9;							// 予め生成可能な属性の生成

	/// <summary>
	/// Also sizes the digit sprite array.
	/// </summary>
	private const	int							DZ_BURST_COUNT = 10;							// 爆発可能に必要な属性数
	private const	int							DZ_MAIN_ELM_OFS_X = -64;							// 位置オフセットX
	private const	int							DZ_MAIN_ELM_OFS_Y = 0;								// 位置オフセットY
	private const	int							DZ_SUB_ELM_OFS_X = -96;							// 位置オフセットX
	private const	int							DZ_SUB_ELM_OFS_Y = 0;								// 位置オフセットY
	/// <summary>
	/// Local position given to the ElmParent object under the task transform.
	/// </summary>
	private	readonly Vector3					DZ_MAGAZINE_POS = new Vector3(-286, -221);			// ベース属性位置
	private const	int							DZ_SPL_ELM_OFS_X = -72;							// 位置オフセットX
	private const	int							DZ_SPL_ELM_OFS_Y = -16;							// 位置オフセットY
		
	private const	int							DZ_ELM_RECT_IDX = 159;							// 属性矩形入力矩形
	private const	int							DZ_VOID_ELM_IDX = 165;							// 空属性矩形入力矩形

	private const	int							DZ_ELM_FRAME_IDX = 166;							// 属性フレーム
		
	private const	int							DZ_MAG_ELM_NORMAL_IDX = 28;						// ベース属性通常矩形入力矩形
	private const	int							DZ_MAG_ELM_BRIGHT_IDX = 33;						// ベース属性明るい矩形入力矩形
		
	private const	int							DZ_LST_ELM_IDX = 38;								// リスト属性矩形入力矩形
		
	private const	int							DZ_MAIN_ELM_BODY_IDX = 43;						// メイン属性本体矩形入力矩形
	private const	int							DZ_MAIN_ELM_EFF_IDX = 48;							// メイン属性エフェクト矩形入力矩形

		

	// 各パーツのPrefabを紐つける.
	private GameObject							m_PrefElement;
	private GameObject							m_PrefListElm;
	private GameObject							m_PrefBaseElm;
	
	private EZ_ELM_MNG_STATE					m_eState;											// 動作状態

	private List<CZElementOrb>					m_ElementList;										// 属性リスト
	private List<CZElementOrb>[]				m_aNewElmList;										// マガジン無視の最速全属性リスト
	private CZElementOrb[]						m_aSubElement;										// サブ属性子要素
	private List<CZSpellListElm>[]				m_aSplListElm;										// 属性魔法リスト

	private CZBaseElm[]							m_aBaseElm;										// マガジン属性子要素

	private CZTaskBtlUI							m_pTask;											// 戦闘タスクへのハンドル
	private CZGirlFlickRect						m_FlickRect;										// フリック判定
	
	private Camera								m_BtlUICamera;
	private CZExButton							m_ExButton;		// 必殺ボタン

	private	Sprite[]							m_aElmSprite;										// 属性スプライト
	private	Sprite[]							m_aElmEffSprite;									// 属性エフェクトスプライト
	private Sprite[]							m_aMagElmSprNormal;									// マガジン属性スプライト
	private Sprite[]							m_aMagElmSprBright;									// マガジン属性明るいスプライト
	private Sprite[]							m_aCmdSprite;										// コマンドスプライト
	private Sprite[]							m_aListElmSprite;									// リスト属性スプライト
	private Sprite[]							m_aAttrIconSprite;									// 属性アイコンスプライト
	private Sprite								m_VoidElmSpr;										// 空属性スプライト
	private Sprite								m_BaseSprite;										// UIスプライト
	private Transform							m_trMainGaugeBase;									// メインゲージベース
	private Transform							m_trSubGaugeBase;									// サブゲージベース

	private Transform							m_trElmParent;										// 属性格納先

	private Vector3								m_vMagazinePos;										// マガジンゲージの中心座標（足して座標取得する）

	private	bool								m_bInsideMainBase;									// メインゲージ内部に属性が居るか？
	/// <summary>
	/// Indexed by attribute value minus one, like m_aiElmMax.
	/// </summary>
	private	int[]								m_aiElmCount;										// マガジンに表示されている属性数

	private	int[]								m_aiElmMax;											// マガジンに格納できる属性数

	private	Sprite[]							m_aNumSprite;										// 数属性スプライト

	public CZTaskBtlUI GetTask()
	{
		return m_pTask;
	}

	public List<CZElementOrb> GetMainList()
	{
		return m_ElementList;
	}

	public GameObject GetPrefListElm() {
		return m_PrefListElm;
	}

	public Camera GetCamera() {
		return m_BtlUICamera;
	}

	public Sprite[] GetCmdSprite() {
		return m_aCmdSprite;
	}

	public Sprite[] GetElmSprite() {
		return m_aElmSprite;
	}
	public Sprite[] GetListElmSprite() {
		return m_aListElmSprite;
	}
	public Sprite GetVoidSprite() {
		return m_VoidElmSpr;
	}
	public Sprite GetBaseSprite() {
		return m_BaseSprite;
	}

	public Transform GetMainBase() {
		return m_trMainGaugeBase;
	}

	public void SetMainBase(Transform trMain) {
		m_trMainGaugeBase = trMain;
	}


	public Transform GetSubBase() {
		return m_trSubGaugeBase;
	}

	public void SetSubBase(Transform trSub) {
		m_trSubGaugeBase = trSub;
	}

	public bool IsReady() {
		// INIT is 0, so this is true for RUN, BURST_AFTER and TERM.
		return (0 < (int)m_eState);
	}

	public bool IsIdle() {
		return (m_eState == EZ_ELM_MNG_STATE.RUN);
	}

	public bool IsInsideMain() {
		return m_bInsideMainBase;
	}

	public int[] GetMagagineMax() {
		return m_aiElmMax;
	}

	public int[] GetMagazine() {
		return m_aiElmCount;
	}

	public Sprite[] GetNumSprite() {
		return m_aNumSprite;
	}


	public void SetState(EZ_ELM_MNG_STATE eState)
	{
		m_eState = eState;
	}

	void Awake()
	{
		// タスク検索
		m_pTask = gameObject.GetComponentInParent<CZTaskBtlUI>();
		// カメラ取得（親）
		m_BtlUICamera = GetComponentInParent<Camera>();
		// 必殺ボタン割り当て
		m_ExButton = GetComponentInChildren<CZExButton>();

		// フリックさせるGameObject
		m_FlickRect = GameObject.Find("FlickRect").GetComponent<CZGirlFlickRect>();

		// スプライトを生成しておく
		m_aElmSprite = new Sprite[DZ_SUB_ELM_MAX + 1];
		// Five entries, one per active attribute, indexed by attribute value minus one.
		m_aElmEffSprite = new Sprite[DZ_SUB_ELM_MAX + 1];
		// Six entries; GetAttrIcon indexes the icon array by the raw enum value.
		m_aCmdSprite = new Sprite[DZ_ATTR_MAX];
		m_aAttrIconSprite = new Sprite[DZ_ATTR_MAX];
		m_aListElmSprite = new Sprite[DZ_SUB_ELM_MAX + 1];

		m_aMagElmSprBright = new Sprite[DZ_SUB_ELM_MAX + 1];
		m_aMagElmSprNormal = new Sprite[DZ_SUB_ELM_MAX + 1];
		
		m_BaseSprite = null;
		m_VoidElmSpr = null;

		m_eState = EZ_ELM_MNG_STATE.INIT;

		m_ElementList = new List<CZElementOrb>();
		m_aSubElement = new CZElementOrb[DZ_SUB_ELM_MAX];
		m_aSplListElm = new List<CZSpellListElm>[DZ_SUB_ELM_MAX];
		for(int i = 0; i < DZ_SUB_ELM_MAX; ++i) {
			m_aSubElement[i] = null;
		}
		for(int i = 0; i < DZ_SUB_ELM_MAX; ++i) {
			m_aSplListElm[i] = new List<CZSpellListElm>();
		}

		m_aBaseElm = new CZBaseElm[DZ_SUB_ELM_MAX + 1];
		for(int i = 0; i < DZ_SUB_ELM_MAX + 1; ++i) {
			m_aBaseElm[i] = null;
		}

		m_bInsideMainBase = false;
		m_aiElmCount = new int[DZ_SUB_ELM_MAX + 1];
		m_aiElmMax = new int[DZ_SUB_ELM_MAX + 1];

		m_aNewElmList = new List<CZElementOrb>[DZ_SUB_ELM_MAX + 1];
		for(int i = 0; i < DZ_SUB_ELM_MAX + 1; ++i) {
			m_aNewElmList[i] = new List<CZElementOrb>();
			// Initialize overwrites these with the character's ElementsMax entries.
			m_aiElmMax[i] = DZ_ELEMENT_DEF_MAX; // 3*3
		}

		m_aNumSprite = new Sprite[DZ_BURST_COUNT];
	}

	// Use this for initialization
	void Start () {

		// Prefabs load here, while sprite creation waits in Update's INIT state until the task's
		// UI is ready.
		Initialize(true);
	}

	void Initialize(bool bInit = true)
	{
		// ChangeChara passes false, so it reloads only the limits and keeps the prefabs already
		// loaded.
		if(bInit) {
			// 各プレファブをResourcesフォルダからロード
			m_PrefElement = Resources.Load<GameObject>("Prefabs/Pref_Element");
			m_PrefListElm = Resources.Load<GameObject>("Prefabs/Pref_SpellListElm");
			m_PrefBaseElm = Resources.Load<GameObject>("Prefabs/Pref_BaseElm");

		}
		// キャラクターの属性最大値の読み込み
		foreach(KeyValuePair<gameSystem.MagickAttr, int> _Param in m_pTask.GetCharParam().ElementsMax) {
			// Only keys present in ElementsMax are overwritten; any other attribute keeps its
			// earlier value, 9 at first or the previous character's limit.
			m_aiElmMax[(int)_Param.Key - 1] = _Param.Value;
		}
	}
	
	// Update is called once per frame
	void Update () {

		switch(m_eState) {
		case EZ_ELM_MNG_STATE.INIT:
			{
				// Polled every frame; the state stays INIT until the task's UI is ready.
				if(m_pTask.IsUIReady() == true) { 
					Rect _rcSpr;
					
					// コマンドアイコン
					for(int i = 0; i < DZ_ATTR_MAX; ++i) {
						// Command icons use rects 21..26 and attribute icons use rects 15..20.
						_rcSpr = m_pTask.GetBtlUISprRect1(21 + i); // 入力矩形
						m_aCmdSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);

						_rcSpr = m_pTask.GetBtlUISprRect1(15 + i); // 入力矩形
						m_aAttrIconSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);
					}

					// 空属性表示SP
					_rcSpr = m_pTask.GetBtlUISprRect1(27); // 入力矩形
					m_VoidElmSpr = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);

					// ベースフレームSP
					_rcSpr = GetSprRect(DZ_ELM_FRAME_IDX);
					// The frame comes from the second texture, with its rect from GetSprRect
					// rather than the battle UI rect table.
					m_BaseSprite = Sprite.Create(m_pTask.Get02Tex(), _rcSpr, Vector2.zero);

					// 属性球SP
					for(int i = 0; i <= DZ_SUB_ELM_MAX; ++i) {
						// メインパーツ
						_rcSpr = m_pTask.GetBtlUISprRect1(DZ_MAIN_ELM_BODY_IDX + i); // 入力矩形
						// Each family of five sprites is a consecutive block of rects: body
						// 43..47, effect 48..52, magazine normal 28..32, bright 33..37, list
						// 38..42.
						m_aElmSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);
						// メインエフェクト
						_rcSpr = m_pTask.GetBtlUISprRect1(DZ_MAIN_ELM_EFF_IDX + i); // 入力矩形
						m_aElmEffSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);

						// マガジンベース通常SP
						_rcSpr = m_pTask.GetBtlUISprRect1(DZ_MAG_ELM_NORMAL_IDX + i); // 入力矩形
						m_aMagElmSprNormal[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);
						// マガジンベース明るいSP
						_rcSpr = m_pTask.GetBtlUISprRect1(DZ_MAG_ELM_BRIGHT_IDX + i); // 入力矩形
						m_aMagElmSprBright[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);

						// リスト属性
						_rcSpr = m_pTask.GetBtlUISprRect1(DZ_LST_ELM_IDX + i); // 入力矩形
						m_aListElmSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);
					}
					// 数値UI用SP
					for(int i = 0; i < DZ_BURST_COUNT; ++i) {
						// Digit sprites come from rects 53..62.
						_rcSpr = m_pTask.GetBtlUISprRect1(53 + i); // 入力矩形
						m_aNumSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[0], _rcSpr, Vector2.zero);
					}

					// 基底属性配置
					InitBaseElements();

					m_eState = EZ_ELM_MNG_STATE.RUN;
				}
			}
			break;
		case EZ_ELM_MNG_STATE.RUN:
			{
				// キャラクターの最大魔法数を基に爆発可能か判定する.
				int iMaxEle = 0;
				// With the default limit of 9 each the total is 45, so the 45th orb in the list
				// switches to BURST_AFTER.
				foreach(int _iEleMax in m_aiElmMax) {
					iMaxEle += _iEleMax;
				}
				if(iMaxEle <= m_ElementList.Count) {
					m_eState = EZ_ELM_MNG_STATE.BURST_AFTER;
				}
			}
			break;
		case EZ_ELM_MNG_STATE.BURST_AFTER:
			{
				// Waits until BurstMagic, WasteMagic or DeleteElement has emptied the list, then
				// zeroes the magazine counts.
				if(m_ElementList.Count == 0) {
					ResetElmCount();
					m_eState = EZ_ELM_MNG_STATE.RUN;
				}
			}
			break;
		case EZ_ELM_MNG_STATE.TERM:
			break;
		}
	}

	public void AddElmCount(CZElementOrb pElement) {
		m_ElementList.Add(pElement);
		// Orbs with attribute Nothing join the list but are not counted. A counted attribute stops at
		// its limit, while the orb is still added to the list.
		if(pElement.GetElmAttr() != gameSystem.MagickAttr.Nothing) {
			int iAttrId = (int)pElement.GetElmAttr() - 1;
			if(m_aiElmCount[iAttrId] < m_aiElmMax[iAttrId]) {
				m_aiElmCount[iAttrId]++;
				// Each accepted orb is mirrored into the character's Elements table, and the spell
				// list is rebuilt.
				m_pTask.GetCharParam().Elements[pElement.GetElmAttr()]++;
				m_pTask.GetCharParam().MakeElementSpell();
			}
		}
	}
	private void ResetElmCount() {
		for(int i = 0; i < m_aiElmCount.Length; ++i) {
			m_aiElmCount[i] = 0;
		}
	}

	private void InitBaseElements()
	{
		if(m_aElmSprite == null) {
			return;
		}
		// ElmParent is created last, so its presence means the bases are already built and nothing
		// is created twice.
		if(m_trElmParent != null) {
			return;
		}
		// ゲージをUIに登録する
		for(int i = 0; i < DZ_SUB_ELM_MAX + 1;++i) {
			
			// The x position is -64 + 48 * i, so slot 0 is at -64 and slot 4 at 128.
			Vector3 vPos = GetMainElmPos(i);
			GameObject pBody = Instantiate(m_PrefBaseElm) as GameObject;
			if(pBody != null)
				pBody.name = "BaseElm_" + i;
			// Parented under whatever transform SetMainBase stored.
			pBody.transform.parent = m_trMainGaugeBase;
			pBody.transform.localPosition = vPos;
			pBody.transform.localScale = new Vector3(1, 1, 1);

			pBody.GetComponent<Image>().sprite = m_aMagElmSprNormal[i];
			pBody.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);
			CZBaseElm pBaseElm = pBody.GetComponent<CZBaseElm>();

			pBaseElm.SetAttrId(i);
			// Slot i holds attribute i + 1, matching the minus-one indexing used elsewhere.
			pBaseElm.SetElmAttr((gameSystem.MagickAttr)(i + 1));
			
			m_aBaseElm[i] = pBaseElm;
		}
		
		// 生成属性格納ゲームオブジェクト
		m_trElmParent = new GameObject("ElmParent").transform;
		m_trElmParent.parent = m_pTask.transform;
		m_trElmParent.localPosition = DZ_MAGAZINE_POS;
		m_trElmParent.localScale = Vector3.one;
	}

	private Vector3 GetElmDst(gameSystem.MagickAttr eAttr) {
		int iId = (int)eAttr - 1;
		// An attribute value of 0 or below falls back to slot 0.
		if(iId < 0) {
			iId = 0;
		}

		return m_aBaseElm[iId].transform.localPosition;
	}
	
	public Vector3 GetMainElmPos(int iId = -1) {
		if(iId == -1) {
			// With no argument it uses the current orb count, the index the next orb would take.
			iId = m_ElementList.Count;
		}
		Vector3 vPos = new Vector3((float)(DZ_MAIN_ELM_OFS_X + DZ_MAIN_ELM_EFF_IDX * iId), DZ_MAIN_ELM_OFS_Y);
		return vPos;
	}

	public void ChangeChara() {

		Initialize(false);

		// 属性リストをリセット
		m_FlickRect.ChangeChara();
	}

	public void CreateElement(gameSystem.MagickAttr eAttr, float fPosX, float fPosY)
	{
		if(m_PrefElement == null) {
			return;
		}

		// Builds the bases lazily if an orb is requested before the INIT state has done so; slot 0
		// being empty stands for all five.
		if(0 < m_aBaseElm.Length && m_aBaseElm[0] == null) {
			InitBaseElements();
		}

		Vector3 ScreenPos;
		ScreenPos = new Vector3();
		
		GameObject pBody = Instantiate(m_PrefElement) as GameObject;
		if(pBody != null) {
			pBody.name = "Element_" + m_ElementList.Count;
			CZElementOrb ElOrbTmp = pBody.GetComponent<CZElementOrb>();
			ElOrbTmp.SetElmId(m_ElementList.Count);
			ElOrbTmp.SetElmAttr(eAttr);
			ElOrbTmp.SetElmType(CZElementOrb.EZ_ELEMENT_TYPE.MAIN);
			pBody.transform.parent = m_trElmParent;
			
			

			// fPosX and fPosY are in 1136×640 reference units with y measured from the top; they
			// are scaled to the real screen and flipped. On 1920×1080, (568, 160) gives x 960 and
			// y 1080/640*480 = 810.
			ScreenPos.x = Screen.width / (float)DZ_DEF_SCREEN_X * fPosX;
			ScreenPos.y = Screen.height / (float)DZ_DEF_SCREEN_Y * (DZ_DEF_SCREEN_Y - fPosY);
			// スクリーン座標からワールド座標への変換
			ScreenPos = m_BtlUICamera.ScreenToWorldPoint(ScreenPos);
			ScreenPos.z = 0; // 座標大きさ調整のために一応の処置
			ElOrbTmp.SetWorldPos(ScreenPos);
			// The orb's destination is the base slot for its attribute.
			ElOrbTmp.SetDstPos(GetElmDst(eAttr));
			int iAttrId = (int)eAttr - 1;
			// スプライトを切り替え
			pBody.GetComponent<Image>().sprite = m_aElmSprite[iAttrId];
			// エフェクトの更新
			ElOrbTmp.SetEffectSprite(m_aElmEffSprite[iAttrId]);
		}
	}

	// サブ属性の球を生成する（画面左に縦に並び、タップでマガジンへ）
	public void CreateSubElement(int iElmId, gameSystem.MagickAttr eAttr)
	{
		// ElmParent must already exist, which means the bases are built; ids outside 0..3 are
		// ignored.
		if(m_PrefElement == null || m_trElmParent == null || iElmId < 0 || DZ_SUB_ELM_MAX <= iElmId) {
			return;
		}
		// Any companion orb already in this slot is killed and replaced.
		DeleteSubElm(iElmId);

		GameObject pBody = Instantiate(m_PrefElement) as GameObject;
		pBody.name = "SubElement_" + iElmId;
		pBody.transform.parent = m_trElmParent;
		CZElementOrb ElOrbTmp = pBody.GetComponent<CZElementOrb>();
		ElOrbTmp.SetElmId(iElmId);
		ElOrbTmp.SetElmAttr(eAttr);
		ElOrbTmp.SetElmType(CZElementOrb.EZ_ELEMENT_TYPE.SUB_COMPANION);
		// Companions stack 64 units apart: id 0 at y 51, id 3 at y 243.
		Vector3 vPos = new Vector3(-242, 51 + 64 * iElmId);
		ElOrbTmp.SetCurPos(vPos);
		pBody.transform.localPosition = vPos;

		int iAttrId = (int)eAttr - 1;
		pBody.GetComponent<Image>().sprite = m_aElmSprite[iAttrId];
		ElOrbTmp.SetEffectSprite(m_aElmEffSprite[iAttrId]);
		m_aSubElement[iElmId] = ElOrbTmp;
	}

	// PartyIndex を指定して属性球を生成する
	public void AddPartyElement(gameSystem.MagickAttr eAttr, int iPartyIdx, int iAddNum = 1) {
		gameSystem.CBtlCharParam pParam = m_pTask.GetPartyParam(iPartyIdx);
		if(pParam != null) {
			// The two clamps keep the count within 0..max. With max 9 and current 7, adding 5
			// becomes 2; with current 3, adding -10 becomes -3.
			iAddNum = System.Math.Min(iAddNum, pParam.ElementsMax[eAttr] - pParam.Elements[eAttr]);
			iAddNum = System.Math.Max(iAddNum, 0 - pParam.Elements[eAttr]);
			pParam.Elements[eAttr] += iAddNum; 
			pParam.MakeElementSpell();

			// Only the local player's magazine count follows the change.
			if(iPartyIdx == m_pTask.GetMyIndex()) {
				m_aiElmCount[(int)eAttr - 1] += iAddNum;
			}
		}
	}
	public void ClearPartyElement(int iPartyIdx) {
		gameSystem.CBtlCharParam pParam = m_pTask.GetPartyParam(iPartyIdx);
		if(pParam != null) {
			// Only the party member's Elements table is zeroed; m_aiElmCount is left unchanged.
			pParam.Elements[gameSystem.MagickAttr.Fire] = 0;
			pParam.Elements[gameSystem.MagickAttr.Water] = 0;
			pParam.Elements[gameSystem.MagickAttr.Wind] = 0;
			pParam.Elements[gameSystem.MagickAttr.Light] = 0;
			pParam.Elements[gameSystem.MagickAttr.Dark] = 0;
			// 必殺ゲージ
			if(iPartyIdx == m_pTask.GetMyIndex()) {
				m_ExButton.DeleteMaxEffect();
			}
		}
	}

	// 発射元が明確化されているならそこから発射する.
	public void CreateElement(gameSystem.MagickAttr eAttr, Vector3 vPos)
	{
		if(m_PrefElement == null) {
			return;
		}
		
		if(0 < m_aBaseElm.Length && m_aBaseElm[0] == null) {
			InitBaseElements();
		}

		Vector3 vScreenPos;
		
		GameObject pBody = Instantiate(m_PrefElement) as GameObject;
		if(pBody != null) {
			pBody.name = "Element_" + m_ElementList.Count;
			pBody.transform.parent = m_trElmParent;
			CZElementOrb ElOrbTmp = pBody.GetComponent<CZElementOrb>();
			ElOrbTmp.SetElmId(m_ElementList.Count);
			ElOrbTmp.SetElmAttr(eAttr);
			ElOrbTmp.SetElmType(CZElementOrb.EZ_ELEMENT_TYPE.MAIN);
			
			// vPos is a world position, converted into the main gauge base's local space.
			vScreenPos = m_trMainGaugeBase.InverseTransformPoint(vPos);
			ElOrbTmp.SetCurPos(vScreenPos);
			ElOrbTmp.SetDstPos(GetElmDst(eAttr));
			pBody.transform.localPosition = vScreenPos;

			int iAttrId = (int)eAttr - 1;
			// スプライトを切り替え
			pBody.GetComponent<Image>().sprite = m_aElmSprite[iAttrId];
			// エフェクトの更新
			ElOrbTmp.SetEffectSprite(m_aElmEffSprite[iAttrId]);
		}
	}

	public void DeleteElement(gameSystem.MagickAttr eAttr, int iNum = 1) {
		CZElementOrb pDelElm = null;
		// Each pass removes the first orb with this attribute; both counts drop on every pass,
		// never below zero, even when no orb matched.
		for(int j = 0; j < iNum; ++j) {
			foreach(CZElementOrb _Element in m_ElementList) {
				if(_Element.GetElmAttr() == eAttr) {
					pDelElm = _Element;
					break;
				}
			}
			if(pDelElm != null) {
				m_ElementList.Remove(pDelElm);
			}
			int iAttrId = (int)eAttr - 1;
			if(m_aiElmCount[iAttrId] > 0) {
				m_aiElmCount[iAttrId]--;
			}
			if(m_pTask.GetCharParam().Elements[eAttr] > 0) {
				m_pTask.GetCharParam().Elements[eAttr]--;
			}
		}
		// The spell list is rebuilt once, after all removals.
		m_pTask.GetCharParam().MakeElementSpell();
	}

	public int[] GetElmCount() {
		if(m_pTask.GetCharParam() != null) {
			// Always five entries, with attributes outside 1..5 ignored; the result is null when
			// there is no character parameter.
			int[] aiElems = new int[DZ_ATTR_ACTIVE_MAX];
			foreach(KeyValuePair<gameSystem.MagickAttr, int> _Attr in m_pTask.GetCharParam().Elements) {
				int iId = (int)_Attr.Key - 1;
				if(0 <= iId && iId < DZ_ATTR_ACTIVE_MAX) {
					aiElems[iId] = _Attr.Value;
				} 
			}
			return aiElems;
		}
		return null;
	}

	public void HideListElmAll() {
		foreach(List<CZSpellListElm> _ListElm in m_aSplListElm) {
			foreach(CZSpellListElm _Elm in _ListElm) {
				_Elm.SetDisp(false);
			}
		}		
	}

	public void DeleteSubElm(int iElmId = -1) {
		if(0 <= iElmId && iElmId < DZ_SUB_ELM_MAX) {
			if(m_aSubElement[iElmId] != null) {
				// Kills the orb and clears the slot, so a new CreateSubElement starts clean.
				m_aSubElement[iElmId].KillElement(true);
				m_aSubElement[iElmId] = null;
			}
		}
	}

	public void BurstMagic()
	{
		foreach(CZElementOrb _El in m_ElementList) {
			_El.KillElement(false);
		}
		m_ElementList.Clear();
		// On the next frame Update sees the empty list, resets the counts and returns to RUN.
		m_eState = EZ_ELM_MNG_STATE.BURST_AFTER;
	}
	// 魔力ゲージが満タンだが魔力球が消えた
	public void WasteMagic()
	{
		foreach(CZElementOrb _El in m_ElementList) {
			_El.KillElement(true);
		}
		// Neither the state nor the magazine counts change here.
		m_ElementList.Clear();
	}

	public int GetMagazineNum() {
		int iMagNum = 0;
		foreach(int _iNum in m_aiElmCount) {
			iMagNum += _iNum;
		}
		return iMagNum;
	}

	public Rect GetSprRect(int iIndex) {
		// _sys02_ptn stores four values per index: x, y, width and height.
		Rect _rcSpr = new Rect(Renvitor.Wk.game_system._sys02_ptn[iIndex * 4],
		                       Renvitor.Wk.game_system._sys02_ptn[iIndex * 4 + 1],
		                       Renvitor.Wk.game_system._sys02_ptn[iIndex * 4 + 2],
		                       Renvitor.Wk.game_system._sys02_ptn[iIndex * 4 + 3]);
		// Flips y for a 1024-high texture with a bottom-left origin: y 100 with height 50 becomes
		// 874.
		_rcSpr.y = 1024 - _rcSpr.y - _rcSpr.height;

		return _rcSpr;
	}

	public Sprite GetAttrIcon(gameSystem.MagickAttr eAttr) {
		int iAttr = (int)eAttr;
		// Uses the raw enum value, so only values 0..5 return an icon.
		if(0 <= iAttr && iAttr < DZ_ATTR_MAX) {
			return m_aAttrIconSprite[iAttr];
		}
		return null;
	}

	public Sprite GetMagazineSprite(gameSystem.MagickAttr eAttr, bool bBright = false) {
		if(m_aMagElmSprNormal != null && m_aMagElmSprBright != null) {
			int idx = (int)eAttr - 1;
			// Accepts attribute values 1..5; anything else returns null.
			if(0 <= idx && idx < DZ_ATTR_ACTIVE_MAX) {
				return bBright? m_aMagElmSprBright[idx]: m_aMagElmSprNormal[idx];
			}
		}
		return null;
	}

	public void EnterMainBase() {
		m_bInsideMainBase = true;
	}

	public void ExitMainBase() {
		m_bInsideMainBase = false;
	}

	public bool IsFlickSuccess() {
		if(m_FlickRect != null) {
			// Returns false when no FlickRect was found in Awake.
			return m_FlickRect.IsSuccess();
		}
		return false;
	}

	/// <summary>
	/// チャットを閉じる
	/// </summary>
	public void CloseChat(){
		if( m_pTask.GetChatBase() != null ){
			m_pTask.GetChatBase().SleepChat();
		}
	}
}
