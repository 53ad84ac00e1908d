/*
 * Builds a battle spell-list panel from the current character's element spells and opens or closes
 * it by scaling. Update runs a state machine: INIT waits until the element manager and battle UI
 * are ready, then InitSpellList builds the background window and one item per spell, and the panel
 * rests in HIDE at zero scale. ClickInOutBtn moves HIDE to IN, where MoveSpellList grows the
 * scale, and moves SHOW to OUT, which collapses it; both share the frame counter m_iCount.
 * ChangeChara returns to INIT so the list is rebuilt, and the object destroys itself once the task
 * reports termination.
 */
using UnityEngine;
using UnityEngine.UI;

public class CZSpellList : MonoBehaviour
{
	public enum EZ_LIST_DISP_MODE
	{
		MINE,
		OTHERS,
	};
	/// <summary>
	/// DZ_ELM_LIST_MAX caps the item objects and m_abSpellAble, and DZ_ELM_BASE_NUM is the number
	/// of element slots each spell reserves in m_aiSpellList.
	/// </summary>
	const int DZ_ELM_LIST_MAX = 7;
	const int DZ_ELM_BASE_NUM = 5;
	/// <summary>
	/// Spell indices below DZ_ELM_LIST_HALF belong to MINE mode and the rest to OTHERS in
	/// CheckElmCount.
	/// </summary>
	const int DZ_ELM_LIST_HALF = 4;
	const int DZ_ENABLE_COUNT = 120;
	const int DZ_SPELL_WIN_INDEX = 55;

	Vector3 m_vDstPos;

	GameObject m_PrefItemBase;
	CZESItemBase[] m_aItemBase;
	Button m_InOutBtn;
	Text m_ElmBurstText;
	Text m_ChangeBtnText;
	/// <summary>
	/// Length of the opening animation in frames; if FPS were 60 this gives 10.
	/// </summary>
	readonly float DZ_ANIM_TIME = (Renvitor.Def.FPS/6f);

	EZ_SPELLLIST_STATE m_eState;
	EZ_LIST_DISP_MODE m_eDispMode;

	Color m_cBaseEnable;
	Color m_cBaseDisable;
	Color m_cTextEnable;
	Color m_cTextDisable;

	Vector3 m_vCurPos;


	CZTaskBtlUI m_pTask;
	CZElementMng m_ElementMng;

	bool[] m_abSpellAble;
	/// <summary>
	/// Required element counts, laid out as spell index times DZ_ELM_BASE_NUM plus attribute value
	/// minus one.
	/// </summary>
	int[] m_aiSpellList;
	public enum EZ_SPELLLIST_STATE
	{
		INIT,
		IN,
		SHOW,
		OUT,
		HIDE,
		TERM,
	}

	int m_iShowPos;
	int m_iHidePos;
	int m_iCount;
	void Awake()
	{
		m_PrefItemBase = Resources.Load<GameObject>("Prefabs/Pref_ESItemBase") as GameObject;

		m_eState = EZ_SPELLLIST_STATE.INIT;
		m_eDispMode = EZ_LIST_DISP_MODE.MINE;
		m_pTask = GetComponentInParent<CZTaskBtlUI>();
		m_ElementMng = GetComponentInParent<CZElementMng>();
		m_aItemBase = new CZESItemBase[DZ_ELM_LIST_MAX];

		m_ChangeBtnText = transform.FindChild("BtnChange").GetComponentInChildren<Text>();

		m_InOutBtn = GameObject.Find("BtnSpellList").GetComponent<Button>();

		m_cBaseEnable = Color.white;
		m_cBaseEnable.a = 0.7529412f;
		m_cBaseDisable = new Color(0.2509804f, 0.2509804f, 0.2509804f,0.7529412f);

		m_cTextEnable = new Color(0.08627451f, 0.32156864f, 0.61333334f);
		m_cTextDisable = new Color( 1.0f, 1.0f, 1.0f);

		m_abSpellAble = new bool[DZ_ELM_LIST_MAX];
		for( int i=0;i<DZ_ELM_LIST_MAX;i++ )
		{
			m_abSpellAble[i] = false;
		}

		m_iCount = 0;
	}
	void OnDestroy()
	{
	}
	void Start()
	{
		// The resting position read here is the base from which ClickInOutBtn builds m_vDstPos.
		m_vCurPos = transform.localPosition;
	}
	void Update()
	{
		switch( m_eState )
		{
			case EZ_SPELLLIST_STATE.INIT:
				// Elementが存在しない場合は待機
				if( m_ElementMng.IsReady() && m_pTask.IsUIReady() )
				{
					InitSpellList();
					m_eState = EZ_SPELLLIST_STATE.HIDE;
				}
				break;
			case EZ_SPELLLIST_STATE.IN:
				if( MoveSpellList() )
				{
					m_eState = EZ_SPELLLIST_STATE.SHOW;
				}
				break;
			case EZ_SPELLLIST_STATE.SHOW:
				if( !CZTaskBtlUI.IsTutorial())
				{	// チュートリアルではない
					// Only a release outside the panel's rectangle closes it; the touch is first
					// converted into the panel's local space, then tested against its sizeDelta.
					if (Input.GetMouseButtonUp(0))
					{
						Vector3 vTouch = Input.mousePosition;
						// -320/320/-360/360の座標系に変換
						m_pTask.GetLocalTouchPos(ref vTouch, new Vector2(vTouch.x, vTouch.y), transform);
						Vector2 vScale = gameObject.GetComponent<RectTransform>().sizeDelta;
						if ( !m_pTask.IsPosInside(vTouch, transform.localPosition, vScale))
						{
							m_eState = EZ_SPELLLIST_STATE.OUT;
						}
					}
				}
				if (m_pTask.GetCharParam().BattleBody.Step == gameSystem.CBattle.EStep.QuestEnd ||
					m_pTask.GetCharParam().BattleBody.MenuCtrl.IsContinueRun())
				{
					// 戦闘が終了したら強制的にリストを閉じる
					m_eState = EZ_SPELLLIST_STATE.OUT;
				}
				break;
			case EZ_SPELLLIST_STATE.OUT:
			{
				// Closing is instant, and resetting m_iCount makes the next IN start again from
				// scale zero.
				transform.localScale = Vector3.zero; //setallmeshdeactive相当
				m_eState = EZ_SPELLLIST_STATE.HIDE;
				m_iCount = 0;
				}
				break;
			case EZ_SPELLLIST_STATE.HIDE:
				break;
			case EZ_SPELLLIST_STATE.TERM:
				break;
		}

		// Unity's overloaded bool check also treats a destroyed task as absent.
		if( m_pTask && m_pTask.IsTerm() )
		{	// 自壊
			Object.Destroy(gameObject);
		}
	}
	void UpdateSpellList()
	{
		switch( m_eDispMode )
		{
			case EZ_LIST_DISP_MODE.MINE:
				break;
			case EZ_LIST_DISP_MODE.OTHERS:
				break;
		}
	}
	bool MoveSpellList()
	{
		// fParam rises from 0 toward 1, and the sine eases the scale; with DZ_ANIM_TIME 10, count
		// 5 gives sin(π/4), about 0.71, and count 10 gives 1 before true is returned on the next
		// increment.
		float fParam = (m_iCount / DZ_ANIM_TIME) ;
		float fPos = Mathf.Sin( fParam*Mathf.PI*0.5f );
		Vector3 vScale = new Vector3( fPos,fPos,1.0f);
		transform.localScale = vScale;
		if((++m_iCount)>DZ_ANIM_TIME )
		{
			m_iCount = 0;
			return true;
		}
		return false;
	}
	void InitSpellList()
	{
		int iMax = m_pTask.GetCharParam().ElementSpells.Count;
		m_aiSpellList = new int[iMax*DZ_ELM_BASE_NUM];

		// The frame grows 68 units per spell; three spells give 88+204 = 292.
		int iBaseFrameSizeH = 88+iMax*68;
		SetBaseSprite( iBaseFrameSizeH );

		for( int i=0; i<iMax; i++ )
		{
			// Spells past DZ_ELM_LIST_MAX get no item and record no element needs.
			if( i < DZ_ELM_LIST_MAX )
			{				// 実態はBaseにくっついてるボタンのコンポーネント
				// 2回目以降は生成しない
				if( m_PrefItemBase != null )
				{
					string strObjName = "ESBase_"+i;
					// Reusing an object already named ESBase_i keeps a rebuild after ChangeChara
					// from duplicating items.
					GameObject objItemBase = GameObject.Find(strObjName);
					if( objItemBase != null )
					{
						m_aItemBase[i] = objItemBase.GetComponent<CZESItemBase>();
					}
					else
					{
						m_aItemBase[i] = ((GameObject) Instantiate( m_PrefItemBase ) ).GetComponent<CZESItemBase>();
						m_aItemBase[i].gameObject.name = strObjName;
					}
					m_aItemBase[i].transform.parent = this.transform;
					m_aItemBase[i].transform.localScale = Vector3.one;
					// Items stack downward 72 units apart using integer division; with height 292
					// the first sits at 116-40 = 76, then 4, then -68.
					m_aItemBase[i].transform.localPosition = new Vector3( 0.0f, ((iBaseFrameSizeH-60)/2)-40-72*i, 0.0f);
					m_aItemBase[i].SetItemId( i );
					m_aItemBase[i].SetESParam( m_pTask.GetCharParam().ElementSpells[i] );
					m_aItemBase[i].SetLockIcon(m_pTask.GetRockIcon());
					m_aItemBase[i].SetTransIcon(m_pTask.GetTransIcon());
					string strRuleText = m_pTask.GetCharParam().ElementSpells[i].actName+"\n"+m_pTask.GetCharParam().ElementSpells[i].actDetail;
					m_aItemBase[i].SetESName(strRuleText);			// 実態はItemBaseにくっついてるテキストのコンポーネント

					m_aItemBase[i].GetComponent<Image>().sprite	= Sprite.Create( m_pTask.GetBtlUITex()[1], m_pTask.GetBtlUISprRect2(19), Vector2.zero);

				}
				foreach( System.Collections.Generic.KeyValuePair<gameSystem.MagickAttr, int> ptr in m_pTask.GetCharParam().ElementSpells[i].elements )
				{
					if( ptr.Key == gameSystem.MagickAttr.Nothing )
						continue;
					// Element attributes map to slots 0..4 by value minus one; Nothing is skipped
					// because it would index -1. Each spell owns DZ_ELM_BASE_NUM consecutive slots
					// in m_aiSpellList.
					int pos = (int)(ptr.Key)-1;
					m_aiSpellList[pos+DZ_ELM_BASE_NUM*i] = ptr.Value;
					m_aItemBase[i].SetElmOrder( (gameSystem.MagickAttr)ptr.Key, ptr.Value );

				}
			}
		}
		// The panel is reparented to the bottom canvas and parked at zero scale so it stays
		// invisible until the IN state.
		transform.parent = GameObject.Find("BtmCanvas").transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.zero;
	}

	// 手持ち要素を確認
	void CheckElmCount()
	{
		// Spells claim elements greedily in list order: iCheckStock is a working copy that each
		// spell subtracts from, and iCheckList holds the last committed totals.
		int[] iCheckList = new int[DZ_ELM_BASE_NUM];
		int[] iCheckStock = new int[DZ_ELM_BASE_NUM];
		m_ElementMng.GetElmCount().CopyTo( iCheckList, 0 );
		m_ElementMng.GetElmCount().CopyTo( iCheckStock, 0 );
		for( int i=0;i<m_pTask.GetCharParam().ElementSpells.Count;i++)
		{
			int[] spellList = m_aiSpellList;
			bool bEnable = true;
			// Maps the spell index into the 0 to 3 range of whichever half it belongs to.
			int iPos = (i<DZ_ELM_LIST_HALF)?(i):(i-DZ_ELM_LIST_HALF);

			// 必要数と比較
			for( int j=0;j<DZ_ELM_BASE_NUM;j++)
			{
				int iNeedCount = spellList[j+DZ_ELM_BASE_NUM*i];
				if( iCheckStock[j] < iNeedCount )
				{	// 使えない
					bEnable = false;
					break;
				}
				// If a later slot fails, slots already subtracted are restored from iCheckList in
				// the next loop. For example, with 3 fire in stock and two spells each needing 2,
				// the first is enabled and leaves 1, so the second is disabled.
				iCheckStock[j] -= iNeedCount;
			}
			// チェック
			for( int j=0;j<DZ_ELM_BASE_NUM;j++)
			{
				// 使えるかを次に受け渡し
				if( bEnable == true )
				{	// 利用可能だったらチェック側の残量を残す
					iCheckList[j] = iCheckStock[j];
				}
				else
				{	// ストックに減らす余地がない場合は差し戻して次の計算をしやすくしておく
					iCheckStock[j] = iCheckList[j];
				}
			}
			// Only spells in the half matching the display mode write their result.
			if( i < DZ_ELM_LIST_HALF && m_eDispMode != EZ_LIST_DISP_MODE.MINE )
				continue;
			if( DZ_ELM_LIST_HALF <= i && m_eDispMode != EZ_LIST_DISP_MODE.OTHERS )
				continue;
			m_abSpellAble[iPos] = bEnable;
		}
	}
	void AnimEnableSpell()
	{
		for( int i=0;i<DZ_ELM_LIST_MAX;i++)
		{
			if( m_abSpellAble[i] == true )
			{
			}
		}
	}
	void ShowEnableSpellName()
	{
	}
	public void ChangeChara()
	{
		m_eState = EZ_SPELLLIST_STATE.INIT;
	}
	void SetBaseSprite( int iHeight )
	{
		// The window is drawn 880 wide and 48 taller than the list, while the panel itself is 832
		// by iHeight.
		Rect[] rectSpr = m_pTask.GetWinFrameRect();
		GameObject	objSepaWin = (GameObject) Instantiate(m_pTask.GetPrefSepaWin());
		CZSeparateWindow sepaWin = objSepaWin.GetComponent<CZSeparateWindow>();
		objSepaWin.name = "SpellBase";
		objSepaWin.transform.parent = this.transform;
		objSepaWin.transform.localScale = Vector3.one;
		objSepaWin.transform.localPosition = Vector3.zero;

		sepaWin.SetImage( m_pTask.Get07Tex(), rectSpr );
		sepaWin.SetWholeSize( rectSpr, 880, iHeight+48 );

		// 微調整
		Vector3 vWinOffset = new Vector3( 0, -5, 0 );
		sepaWin.transform.localPosition = vWinOffset;
		Vector2 vBaseSize = new Vector2(832, iHeight);
		transform.GetComponent<RectTransform>().sizeDelta = vBaseSize;

		// These y targets centre on 320; a height of 292 gives 320-146-8 = 166 for showing and
		// 320+146+4 = 470 for hiding.
		m_iShowPos = 320 - (((int)vBaseSize.y)/2) - 8;
		m_iHidePos = 320 + (((int)vBaseSize.y)/2) + 4;
	}

	// サボテンボタンで表示/非表示切り替え
	public void ClickInOutBtn()
	{
		// A true result from the tutorial check swallows the click.
		if( m_pTask.CheckTutorialBtn( m_InOutBtn.transform.localPosition ) == true )
			return;
		if( m_pTask.IsUIBack() )
			return;
		// Clicks during IN, OUT or TERM are ignored, so an animation in progress isn't restarted.
		switch( m_eState )
		{
			case EZ_SPELLLIST_STATE.IN:
				break;
			case EZ_SPELLLIST_STATE.SHOW:
				Velroren.SndDrv.se_req_num( 302 );
				m_vDstPos = m_vCurPos;
				m_vDstPos.y = m_iHidePos;
				m_eState = EZ_SPELLLIST_STATE.OUT;
				break;
			case EZ_SPELLLIST_STATE.OUT:
				break;
			case EZ_SPELLLIST_STATE.HIDE:
				Velroren.SndDrv.se_req_num( 301 );
				m_vDstPos = m_vCurPos;
				m_vDstPos.y = m_iShowPos;
				m_eState = EZ_SPELLLIST_STATE.IN;
				break;
			case EZ_SPELLLIST_STATE.TERM:
				break;
		}
	}

	/// <summary>
	/// Choosing a spell item closes the list immediately with a sound effect.
	/// </summary>
	public void ClickESItem()
	{
		Velroren.SndDrv.se_req_num( 301 );
		m_eState = EZ_SPELLLIST_STATE.OUT;
	}

	public void ClickChangeBtn()
	{
	}
	/// <summary>
	/// The panel counts as active while it is opening or fully shown.
	/// </summary>
	public bool IsActive()
	{
		return (m_eState == EZ_SPELLLIST_STATE.IN || m_eState == EZ_SPELLLIST_STATE.SHOW);
	}
}
