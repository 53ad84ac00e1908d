/*
 * Runs the battle-screen UI canvas. Awake loads prefabs, finds child widgets and cameras, and
 * keeps the Canvas hidden. Start resolves the shared textures, builds the sprite-based gauge and
 * buttons, and applies the tutorial camera depth. Update drives an INIT, READY, RUN, TERM state
 * machine: the canvas only appears once a character parameter has been supplied, and RUN refreshes
 * the burst button, the MP gauge and the transformation effects every frame. Other objects call
 * the public methods to switch characters, manage the palette window, dim the UI, drive chat
 * balloons and turn sprite-sheet pattern tables into Rects.
 */
using UnityEngine;
using UnityEngine.UI;

public class CZTaskBtlUI : MonoBehaviour
{
	public const int ASSETS_MENU = 1; // この値変更禁止(0=サウンド、2以降使用中)
	public const int ASSETS_BUST_I_P = 9990; // この値変更禁止(sys09暫定使用中)

	/// <summary>
	/// Number of command buttons SetCharParam looks up by name, BtnCmd_0 through BtnCmd_4.
	/// </summary>
	private const int DZ_CMD_MAX = ( 5 );
	/// <summary>
	/// Length in frames of one alpha pulse of the MP gauge while the character is transforming;
	/// UpdateCharMP counts m_iMPCount up to this value.
	/// </summary>
	private readonly int DZ_GAUGE_CYCLE = (1 * Renvitor.Def.FPS);
	private const int DZ_PL_LABEL_IDX = 44;
	private const int DZ_BASE_FRAME_IDX = 152;
	/// <summary>
	/// PutUIBack gives the battle UI camera this depth; PutUIDefault restores the depth saved in
	/// Initialize.
	/// </summary>
	private const float DZ_BACK_DEPTH = 9.0f; // 暗くする
	/// <summary>
	/// In the TERM state during a tutorial, the bottom camera gets this depth back, undoing
	/// DZ_BTM_TMP_DEPTH set in Start.
	/// </summary>
	private const float DZ_BTM_DEF_DEPTH = 24.0f;
    private const float DZ_BTM_TMP_DEPTH = 19.0f; // チュートリアル起動中はボタン押下前でもPL操作ボタンが押下でいるようにする

    private readonly Rect DZ_TEST_RECT = new Rect( ( 800.0f + 113 ), ( 480.0f - 1 ), 80.0f, 80.0f );
	private readonly Rect DZ_LIST_INOUT_BTN_RECT = new Rect( ( 0.0f + 617 ), ( 1024.0f - 71f ), 134, 70 );
	private readonly Rect DZ_LIST_CHANGE_BTN_RECT = new Rect( ( 0.0f + 755 ), ( 1024.0f - 214f ), 138, 101 );
	private readonly Rect DZ_LIST_BASE_RECT = new Rect( ( 1.0f ), ( 1024.0f - 321 ), 320f, 320f );
	/// <summary>
	/// SetSpListSprite cuts this from m_MenuTex03. The y value is written as sheet height minus a
	/// top offset, the same bottom-up flip the GetBtlUISprRect methods apply.
	/// </summary>
	private readonly Rect DZ_SPELL_BASE_RECT = new Rect( ( 0.0f + 0 ), ( 768.0f - 504 ), 240f, 104f );
	private readonly Rect DZ_SPELL_BURST_RECT = new Rect( ( 0.0f + 142.0f ), ( 1024.0f - 86 ),270f, 85f );
	private readonly Vector3 DZ_SUB_MAGAGINE_POS = new Vector3( 96.0f, -276.0f, 0.0f );
	/// <summary>
	/// SetGaugeSprite adds (-502, -256, 0) to this, which places the main gauge base at local
	/// (-286, -221, 0).
	/// </summary>
	public static readonly Vector3 DZ_MAIN_MAGAGINE_POS = new Vector3( 216.0f, 35.0f, 0.0f );

	private GameObject m_oExBase;
	
	private GameObject m_PrefPalette;
	private GameObject m_PrefSepaWin;
	private GameObject m_PrefExMaxEffect;
	private GameObject m_PrefBurstEffect;
	private GameObject m_PrefChatIcon;
	private GameObject m_PrefTransBack;
	private GameObject m_PrefTransSide;
	private GameObject m_PrefDestBeginEff;
	private GameObject m_PrefDestParmEff;
	private GameObject m_PrefBalloonCamera;

	/// <summary>
	/// INIT waits for m_CharParam, READY lasts one frame, RUN does the per-frame work, and TERM is
	/// entered only through DeleteBtlUI and is never left.
	/// </summary>
	private enum EZ_BTLUI_STATE {
		INIT,
		READY,
		RUN,
		TERM
	};
	private EZ_BTLUI_STATE	m_eState;

	/// <summary>
	/// In START the begin effect is spawned. RUN waits until that object is gone, spawns the
	/// parameter effect and returns to IDLE. IDLE and END do nothing.
	/// </summary>
	private enum EZ_EFFECT_STATE {
		IDLE,
		START,
		RUN,
		END
	};
	private EZ_EFFECT_STATE	m_eEffState;

	private GameObject		m_MPBaseObj;
	private GameObject		m_TransBackObj;
	/// <summary>
	/// Each holds two side pieces, filled by CreateTransSideEffect and emptied by
	/// DeleteTransSideEffect.
	/// </summary>
	private GameObject[]	m_aTransSideObjL;
	private GameObject[]	m_aTransSideObjR;
	private GameObject		m_DestBeginEff;
	private GameObject		m_DestParmEff;
	private Camera			m_BtlUICamera;
	private Camera			m_BtmUICamera;
	private Camera			m_BlnCamera;
	private Button			m_ElmBurstBtn;
	private Button			m_ExBtn;
	private Image			m_MPGaugeBase;
	private Image			m_MPGauge;
	private Text			m_ElmBurstText;
	private Text			m_CurMPText;
	private Text			m_MaxMPText;
	/// <summary>
	/// Index 0 is the normal gauge fill; index 1 is used while the character is transforming.
	/// </summary>
	private Sprite[]		m_aMPGaugeSprite;
	private Sprite			m_TransIcon;
	private Sprite			m_RockIcon;
	private CZElementMng	m_ElementMng;
	private CZPaletteDetail	m_PaletteWin;
	private CZSwipeList		m_SwipeSpellList;
	private CZSwipeChatList	m_ChatBase;
	private CZSpellList		m_SpellList;
	
	private gameSystem.CBtlCharParam m_CharParam;
	private gameSystem.CBtlCharParam[] m_aPartyParam;
	/// <summary>
	/// Index into m_aPartyParam of the player's own character, set by SetAllCharParam.
	/// </summary>
	private int			m_iMyIndex;
	/// <summary>
	/// Battle UI camera depth captured in Initialize before any PutUIBack call, so PutUIDefault can
	/// restore it.
	/// </summary>
	private	float		m_fDefCamDepth;
	private bool		m_bUIBack;
	/// <summary>
	/// Frame counter for the gauge pulse. It stays within 0..DZ_GAUGE_CYCLE and is reset whenever
	/// the character stops transforming.
	/// </summary>
	private int			m_iMPCount;
	private bool		m_bUIReady;
	/// <summary>
	/// Request set by LoadStartTrans. Initialize reads it once and clears it.
	/// </summary>
	private bool		m_bLoadStartTrans;
	
	private string	m_sBreakEffect;

	private AssetBundle m_pSys02Bundle;

	private Texture2D m_MenuTex00;
	private Texture2D m_MenuTex02;
	private Texture2D m_MenuTex03;
	private Texture2D m_MenuTex07;
	private Texture2D m_MenuTex08;
	private Texture2D m_MenuTex11;
	private Texture2D m_ChatIconTex;
	private Texture2D[] m_aBtlUITex;

	/// <summary>
	/// Static, so every instance shares it. Start and Update overwrite it from the battle body
	/// whenever one is available.
	/// </summary>
	private static bool ms_bTutorial = false;

	public static void SetTutorial( bool bTutorial )
	{
		ms_bTutorial = bTutorial;
	}

	public static bool IsTutorial()
	{
		return( ms_bTutorial );
	}

	public gameSystem.CBtlCharParam GetCharParam(){ return m_CharParam; }
	public GameObject GetExMaxEffect(){ return m_PrefExMaxEffect; }
	public GameObject GetBurstEffect(){ return m_PrefBurstEffect; }
	public GameObject GetPrefSepaWin(){ return m_PrefSepaWin; }
	public GameObject GetPrefChatIcon(){ return m_PrefChatIcon; }
	public CZSwipeList GetSwipeList() { return m_SwipeSpellList; }
	public CZSpellList GetSpellList() { return m_SpellList; }
	public CZSwipeChatList GetChatBase() { return m_ChatBase; }
	public Camera GetMainCamera(){ return m_BtlUICamera; }
	public Camera GetBlnCamera() { return m_BlnCamera; }
	public Button GetElmBurstBtn() { return m_ElmBurstBtn; }
	public Texture2D Get02Tex() { return m_MenuTex02; }
	public Texture2D Get03Tex() { return m_MenuTex03; }
	public Texture2D Get07Tex() { return m_MenuTex07; }
	public Texture2D Get11Tex() { return m_MenuTex11; }
	public Texture2D GetChatIconTex() { return m_ChatIconTex; }
	public Texture2D[] GetBtlUITex() { return m_aBtlUITex; }
	public Sprite GetTransIcon() { return m_TransIcon; }
	public Sprite GetRockIcon() { return m_RockIcon; }
	
	public bool IsPalleteAlive(){ return( m_PaletteWin != null ); }
	public bool IsUIBack() { return m_bUIBack; }
	public bool IsUIReady() { return m_bUIReady; }
	public bool IsTerm() { return( m_eState == EZ_BTLUI_STATE.TERM ); }
	public int GetMyIndex() { return m_iMyIndex; }
	/// <summary>
	/// This only has an effect if called before Start, because Initialize reads the flag once.
	/// </summary>
	public void LoadStartTrans( bool bTrans = true ) { m_bLoadStartTrans = bTrans; }
	public GameObject ExBaseObj { get { return m_oExBase; } }

	void Awake()
	{
		// プレハブ
		m_PrefPalette		= Resources.Load<GameObject>( "Prefabs/Pref_PaletteDetail" );
		m_PrefSepaWin		= Resources.Load<GameObject>( "Prefabs/Pref_SeparateWin" );
		m_PrefExMaxEffect	= Resources.Load<GameObject>( "data/efe/ef008" );
		m_PrefBurstEffect	= Resources.Load<GameObject>( "data/efe/ef002" );
		m_PrefDestBeginEff	= Resources.Load<GameObject>( "data/efe/ef400" );
		m_PrefDestParmEff	= Resources.Load<GameObject>( "data/efe/ef401" );
		m_PrefChatIcon		= Resources.Load<GameObject>( "Prefabs/Pref_ChatIcon" );
		m_PrefTransBack		= Resources.Load<GameObject>( "Prefabs/Pref_TransBack" );
		m_PrefTransSide		= Resources.Load<GameObject>( "Prefabs/Pref_TransSide" );
		m_PrefBalloonCamera	= Resources.Load<GameObject>( "Prefabs/Pref_BalloonCamera" );
		
		m_TransBackObj		= null;
		m_aTransSideObjL	= new GameObject[2];
		m_aTransSideObjR	= new GameObject[2];
		
		// オブジェクトを探しておく
		m_MPGaugeBase		= transform.FindChild( "MPGaugeBase" ).GetComponent<Image>();
		m_MPBaseObj			= transform.FindChild( "MPBase" ).gameObject;
		m_DestBeginEff		= null;
		m_DestParmEff		= null;
		m_aMPGaugeSprite	= new Sprite[2];
		
		m_BtlUICamera		= GetComponentInParent<Camera>();
		m_BtmUICamera		= GameObject.Find( "BtmCamera" ).GetComponent<Camera>();
		// Each FindChild result is dereferenced directly, so a renamed or missing child makes
		// Awake throw a NullReferenceException.
		m_ElmBurstBtn		= transform.FindChild( "BtnBurst" ).GetComponent<Button>();
		m_ExBtn				= transform.FindChild( "BtnEx" ).GetComponent<Button>();
		m_ElmBurstText		= m_ElmBurstBtn.GetComponentInChildren<Text>();
		m_ElementMng		= GetComponent<CZElementMng>();
		m_SwipeSpellList	= m_ElmBurstBtn.GetComponentInChildren<CZSwipeList>();
		m_SpellList			= GetComponentInChildren<CZSpellList>();
		m_ChatBase			= transform.FindChild( "ChatBase" ).FindChild( "ChatListBase" ).GetComponent<CZSwipeChatList>();
		
		m_PaletteWin		= null;
		m_CharParam			= null;
		m_eState			= EZ_BTLUI_STATE.INIT;
		m_eEffState			= EZ_EFFECT_STATE.IDLE;
		m_bUIBack			= false;
		m_bUIReady			= false;
		m_bLoadStartTrans	= false;

		m_sBreakEffect		= string.Empty;

		// アセットバンドル
		m_oExBase = GameObject.Find( "BtnExBase" );
		m_pSys02Bundle = null;

		// テクスチャ
		m_MenuTex00 = null;
		m_MenuTex02 = null;
		m_MenuTex07 = null;
		m_MenuTex08 = null;
		m_MenuTex11 = null;
		m_aBtlUITex = new Texture2D[3];
		for( int i = 0; i < m_aBtlUITex.Length; i++ )
		{
			m_aBtlUITex[i] = null;
		}
		
		// カメラ
		m_BlnCamera						= ( Instantiate( m_PrefBalloonCamera ) as GameObject ).GetComponent<Camera>();
		// The balloon camera is a separate scene root, not a child of this object, so OnDestroy
		// destroys it explicitly.
		m_BlnCamera.transform.position	= Vector3.zero;
		m_BlnCamera.transform.localScale= Vector3.one;
		m_BlnCamera.gameObject.name = "BalloonCamera";
		
		// 準備が整うまで、無効化
		GetComponent<Canvas>().enabled = false;
	}

	/// <summary>
	/// Closes the palette window, unloads the sys02 bundle along with the objects loaded from it,
	/// destroys the balloon camera, and finally asks Unity to free assets that are no longer
	/// referenced.
	/// </summary>
	void OnDestroy()
	{
		// ポインタがあったらポインタも消す
		if( m_PaletteWin != null )
		{
			m_PaletteWin.DeleteWindow();
		}

		if (m_pSys02Bundle != null)
		{
			m_pSys02Bundle.Unload(true);
		}

		if( m_BlnCamera != null )
		{
			Destroy( m_BlnCamera.gameObject );
		}

		// This runs last so that anything released by the steps above can be freed in the same
		// pass.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Initialize must come first: it fills m_aBtlUITex and m_MPGauge, and both sprite builders use
	/// them. Initialize also dereferences m_CharParam.BattleBody, so SetAllCharParam or
	/// SetCharParam must have been called before Start.
	/// </summary>
	void Start()
	{
		Initialize();
		// SpriteスタイルのUI生成
		SetGaugeSprite();
		SetSpListSprite();
		
		// The tutorial flag is refreshed here so the camera-depth decision below uses the current
		// battle body.
		if( m_CharParam != null &&
			m_CharParam.BattleBody != null )
		{
			// 情報の取得
			ms_bTutorial = m_CharParam.BattleBody.IsTutorial;
		}

		// チュートリアル
		if ( IsTutorial() ) {
			m_BtmUICamera.depth = DZ_BTM_TMP_DEPTH;
		}
	}

	private void Initialize()
	{
		// オブジェクトを探しておく
		m_fDefCamDepth		= m_BtlUICamera.depth;

		// Scans the shared texture table by name. A later entry with the same name overwrites an
		// earlier one, and unknown names are ignored.
		for( int i = 0; i < Renvitor.Wk.game_system.tex_tbl.Length; i++ )
		{
			Texture2D work = Renvitor.Wk.game_system.tex_tbl[i];
			if( work != null )
			{
				switch( work.name )
				{
					case "sys00": m_MenuTex00 = work; break;
					case "sys02": m_MenuTex02 = work; break;
					case "sys03": m_MenuTex03 = work; break;
					case "sys07": m_MenuTex07 = work; break;
					case "sys08": m_MenuTex08 = work; break;
					case "sys11": m_MenuTex11 = work; break;
					case "chat_icon": m_ChatIconTex = work; break;
					case "sprite1": m_aBtlUITex[0] = work; break;
					case "sprite2": m_aBtlUITex[1] = work; break;
					case "sprite3": m_aBtlUITex[2] = work; break;
				}
				// The scan stops as soon as every texture in this condition is set; entries after
				// that point are not examined.
				if( m_MenuTex00 != null &&
					m_MenuTex02 != null &&
					m_MenuTex03 != null &&
					m_MenuTex07 != null &&
					m_MenuTex08 != null &&
					m_MenuTex11 != null &&
					m_aBtlUITex[0] != null &&
					m_aBtlUITex[1] != null &&
					m_aBtlUITex[2] != null )
				{
					break;
				}
			}
		}

		// テスト
		if( m_MenuTex00 == null ) { m_MenuTex00 = Resources.Load<Texture2D>( "menu/sys00" ); }
		// Only these four textures have a Resources fallback; sys02, sys11 and the sprite textures
		// stay null if the table lacks them.
		if( m_MenuTex03 == null ) { m_MenuTex03 = Resources.Load<Texture2D>( "menu/sys03" ); }
		if( m_MenuTex07 == null ) { m_MenuTex07 = Resources.Load<Texture2D>( "menu/sys07" ); }
		if( m_MenuTex08 == null ) { m_MenuTex08 = Resources.Load<Texture2D>( "menu/sys08" ); }
		
		// IsUIReady reports true from here on, even though the canvas stays disabled until Update
		// sees a character parameter.
		m_bUIReady		= true;
		
		// オブジェクトを探しておく
		m_MPGauge		= ((Image)m_MPGaugeBase.transform.FindChild( "MPGauge" ).GetComponent<Image>());
		// m_MPGauge must exist before SetGaugeSprite and StartTransEffectAll assign its sprite.
		m_CurMPText		= (m_MPBaseObj.transform.FindChild( "TxtCurMP" ).GetComponent<Text>());
		m_MaxMPText		= (m_MPBaseObj.transform.FindChild( "TxtMaxMP" ).GetComponent<Text>());
		
		// チャット機能用のスワイプリストにカメラ情報を入力する
		m_SwipeSpellList.SetCamera( m_BtlUICamera );
		// The swipe controls get the battle UI camera, presumably so they can convert touch
		// positions.
		if( m_oExBase != null ) { m_oExBase.GetComponent<CZSwipeCircle>().SetCamera(m_BtlUICamera); }
		m_ChatBase.SetCamera( m_BtlUICamera );
		
		// オンライン以外ならチャット機能はOFF
		if (!m_CharParam.BattleBody.IsOnline) {
			transform.FindChild ("BtnChat").gameObject.SetActive (false);
		}

		// 推移演出をすぐ起動させる
		if( m_bLoadStartTrans == true )
		{
			// The start request is consumed here once, so a later Initialize would not replay it.
			StartTransEffectAll();
			m_bLoadStartTrans = false;
		}
	}

	void Update()
	{
		// After the state switch, the tutorial flag is re-read every frame, so IsTutorial tracks
		// the current battle body.
		switch( m_eState )
		{
			case EZ_BTLUI_STATE.INIT:
				if( m_CharParam != null )
				{
					// The canvas disabled in Awake becomes visible only once SetCharParam has
					// supplied a character.
					GetComponent<Canvas>().enabled = true;
					m_eState = EZ_BTLUI_STATE.READY;
				}
				break;
			// READY passes straight to RUN, so the per-frame RUN work starts on the frame after
			// the canvas is enabled.
			case EZ_BTLUI_STATE.READY:
				m_eState = EZ_BTLUI_STATE.RUN;
				break;
			case EZ_BTLUI_STATE.RUN:
				switch( m_eEffState )
				{
					case EZ_EFFECT_STATE.IDLE:
						break;
					case EZ_EFFECT_STATE.START:
						// Spawns the begin effect only if none exists, then moves on to RUN.
						if( m_DestBeginEff == null )
						{
							m_DestBeginEff = (GameObject)Instantiate( m_PrefDestBeginEff );
							InitEffect( m_DestBeginEff );
							m_eEffState = EZ_EFFECT_STATE.RUN;
						}
						break;
					case EZ_EFFECT_STATE.RUN:
						// A destroyed Unity object compares equal to null, so the parameter effect
						// is spawned only after the begin effect's object has been destroyed.
						if( m_DestBeginEff == null &&
							m_DestParmEff == null )
						{
							m_DestParmEff = (GameObject)Instantiate( m_PrefDestParmEff );
							InitEffect( m_DestParmEff );
							m_eEffState = EZ_EFFECT_STATE.IDLE;
						}
						break;
					case EZ_EFFECT_STATE.END:
						break;
				}
				
				// These calls need m_CharParam. RUN is only reached after INIT has seen it set.
				UpdateBurstBtn();
				UpdateCharMP();
				EndCheckTransEffectAll();
				break;
			case EZ_BTLUI_STATE.TERM:
				// チュートリアル
				if ( IsTutorial() ) {
					// TERM repeats every frame: it resets the bottom camera depth for tutorials
					// and destroys any object named BtlUICamera it finds.
					m_BtmUICamera.depth = DZ_BTM_DEF_DEPTH;
				}
				GameObject camera = GameObject.Find("BtlUICamera");
				if( camera != null )
				{
					Destroy( camera );
				}
				break;
		}

		// チュートリアルの確認
		if( m_CharParam != null &&
			m_CharParam.BattleBody != null )
		{
			// 情報の取得
			ms_bTutorial = m_CharParam.BattleBody.IsTutorial;
		}
	}

	/// <summary>
	/// Builds the main gauge base as a new Image under this canvas. It then creates the normal and
	/// transforming gauge sprites from patterns 15 and 14 of the second sheet, the gauge background
	/// from pattern 12, and the MP panel from pattern 7 of the first sheet.
	/// </summary>
	private void SetGaugeSprite()
	{
		GameObject maihGaugeBase = new GameObject( "MainGaugeBase" );
		Image img = maihGaugeBase.AddComponent<Image>();
		maihGaugeBase.transform.parent = transform;
		maihGaugeBase.transform.localScale = Vector3.one;
		maihGaugeBase.transform.localPosition = (DZ_MAIN_MAGAGINE_POS + new Vector3( -502, -256, 0 ));
		// Places the base just before the Ex button in sibling order; uGUI draws earlier siblings
		// first, so the base draws behind that button.
		maihGaugeBase.transform.SetSiblingIndex( m_ExBtn.transform.GetSiblingIndex() - 1 );
		maihGaugeBase.GetComponent<RectTransform>().sizeDelta = new Vector2(367.0f, 88.0f);
		img.sprite = Sprite.Create( m_aBtlUITex[1], GetBtlUISprRect2( 0 ), Vector2.zero );
		m_ElementMng.SetMainBase( maihGaugeBase.transform );

		m_aMPGaugeSprite[0] = Sprite.Create( m_aBtlUITex[1], GetBtlUISprRect2( 15 ), Vector2.zero );
		m_aMPGaugeSprite[1] = Sprite.Create( m_aBtlUITex[1], GetBtlUISprRect2( 14 ), Vector2.zero );
		m_MPGaugeBase.sprite = Sprite.Create( m_aBtlUITex[1], GetBtlUISprRect2( 12 ), Vector2.zero );
		m_MPGauge.sprite	 = m_aMPGaugeSprite[0];
		m_MPBaseObj.GetComponent<Image>().sprite = Sprite.Create( m_aBtlUITex[0], GetBtlUISprRect1( 7 ), Vector2.zero );
	}

	/// <summary>
	/// Does nothing if there is no SpellList child; in that case m_TransIcon and m_RockIcon stay
	/// null.
	/// </summary>
	private void SetSpListSprite()
	{
		Transform spellListBaseTrans = transform.Find( "SpellList" );
		if( spellListBaseTrans != null )
		{
			CZSpellList spellListBase = spellListBaseTrans.GetComponent<CZSpellList>();
			Sprite work = Sprite.Create( m_MenuTex03, DZ_SPELL_BASE_RECT, Vector2.zero );
			Vector2 trbTxtArea = new Vector2( 192, 83 );

			Image img;
			Transform tranBtnSpelList;
			tranBtnSpelList = transform.FindChild( "BtnSpellList" );
			img = tranBtnSpelList.GetComponent<Image>();
			work = Sprite.Create( GetBtlUITex()[0], GetBtlUISprRect1( 8 ), Vector2.zero );
			img.sprite = work;

			img = transform.FindChild( "BtnChat" ).GetComponent<Image>();
			img.sprite = Sprite.Create( GetBtlUITex()[0], GetBtlUISprRect1( 0 ), Vector2.zero );

			img = m_ElmBurstBtn.GetComponent<Image>();
			work = Sprite.Create( m_aBtlUITex[1], GetBtlUISprRect2( 1 ), Vector2.zero );
			img.sprite = work;

			Text txt = m_ElmBurstBtn.GetComponentInChildren<Text>();
			txt.color = Color.white;
			txt.fontSize = 18;

			// The transformation and lock icons come from patterns 10 and 5 of the first sheet.
			// Callers reach them through GetTransIcon and GetRockIcon.
			m_TransIcon = Sprite.Create( GetBtlUITex()[0], GetBtlUISprRect1( 10 ), Vector2.zero );
			m_RockIcon = Sprite.Create( GetBtlUITex()[0], GetBtlUISprRect1( 5 ), Vector2.zero );
		}
	}

	/// <summary>
	/// Rebuilds the whole swipe list from ElementSpells every frame, then decides whether the burst
	/// button can be pressed.
	/// </summary>
	private void UpdateBurstBtn()
	{
		//スワイプスペルリストのアップデート
		m_SwipeSpellList.DeleteNodeAll();
		//発動可能ファネルの数を取得
		int num = GetCharParam().ElementSpells.Count;
		// ClickElmBurstBtn uses the list's node id as an index into ElementSpells, so the nodes
		// are added in the same order, each as name, a newline, then detail.
		for( int i = 0; i < num; ++i )
		{
			//今発動しようとしてるファネル名を表示
			string elmName = GetCharParam().ElementSpells[i].actName + "\n" + GetCharParam().ElementSpells[i].actDetail;

			//リストに追加
			m_SwipeSpellList.AddNewTextNode(elmName);
		}
		//スワイプリストアップデート終了
		
		// バースト可能？
		if( m_ElementMng.GetMagazineNum() == 0 )
		{
			// With no magazine loaded the button is always disabled.
			m_ElmBurstBtn.interactable = false;
		}
		else
		{
			// Otherwise IsManualActive decides. For example, two magazines with IsManualActive
			// true enable the button, unless the check below applies.
			m_ElmBurstBtn.interactable = GetCharParam().IsManualActive;
		}
		
		// While PutUIBack is in effect, this overrides both cases above and disables the button.
		if( IsUIBack() ){ m_ElmBurstBtn.interactable = false; }
	}

	/// <summary>
	/// Shows current and maximum MP as whole numbers; the int cast drops any fraction.
	/// </summary>
	private void UpdateCharMP()
	{
		if( m_CharParam != null )
		{
			m_CurMPText.text = ((int)m_CharParam.Mp).ToString();
			m_MaxMPText.text = ((int)m_CharParam.MpMax).ToString();
			
			if( m_CharParam.IsTransing )
			{
				m_MPGauge.sprite = m_aMPGaugeSprite[1];
				// t runs from 0 to 1 over one cycle, so the alpha goes from 1.0 at t = 0, down to
				// 0.6 at t = 0.5, and back to 1.0 at t = 1.
				float t = (float)m_iMPCount / (float)(DZ_GAUGE_CYCLE);
				float a = Mathf.Cos(t * (2.0f * Mathf.PI)) * 0.2f + 0.8f;

				Color col = m_MPGauge.color;
				col.a = a;
				m_MPGauge.color = col;
				
				// The counter takes the values 0..DZ_GAUGE_CYCLE inclusive, then wraps to 0.
				if( ( ++m_iMPCount ) > DZ_GAUGE_CYCLE )
				{
					m_iMPCount = 0;
				}
			}
			else
			{
				// Leaving the transforming state resets the counter, so the next pulse starts at
				// full alpha.
				m_MPGauge.sprite = m_aMPGaugeSprite[0];
				m_iMPCount = 0;
			}
			// Mpp is read as a percentage. For example, 50 gives a half-filled gauge.
			m_MPGauge.fillAmount = ( m_CharParam.Mpp / 100.0f );
		}
	}

	/// <summary>
	/// Attaches a spawned effect to this canvas at a fixed offset and makes it the last sibling, so
	/// it draws above the other UI children.
	/// </summary>
	private void InitEffect( GameObject pObj )
	{
		pObj.transform.parent			= transform;
		pObj.transform.localPosition	= new Vector3( -128, -148, -1 );
		pObj.transform.localScale		= Vector3.one;
		pObj.transform.SetAsLastSibling();
		
		// GetComponentsInChildren already includes the object itself and every descendant, so each
		// one ends up on the BtlUI layer.
		var layer							= LayerMask.NameToLayer( "BtlUI" );
		pObj.layer							= layer;
		Transform [] chTransform			= pObj.GetComponentsInChildren<Transform>();
		foreach( var t in chTransform )
		{
			t.gameObject.layer				= layer;

			Transform[] chchTransform		= t.GetComponentsInChildren<Transform>();
			foreach( var tt in chchTransform )
			{
				tt.gameObject.layer			= layer;
			}
		}

		pObj.renderer.sortingLayerName		= "Sphere";
		pObj.renderer.sortingOrder			= 2;
	}
	
	/// <summary>
	/// Stores the parameter, then walks the command buttons found by global name. With bChange set,
	/// each button is told the character changed.
	/// </summary>
	public void SetCharParam( gameSystem.CBtlCharParam pParam, bool bChange = false )
	{
		m_CharParam = pParam;
		for( int i = 0; i < DZ_CMD_MAX; i++ )
		{
			CZCmdButton pButton = GameObject.Find( "BtnCmd_" + i ).GetComponent<CZCmdButton>();
			if( pButton != null )
			{
				if( bChange ) { pButton.ChangeChara(); }
				// Buttons past the number of action IDs are hidden. For example, with 3 actions,
				// BtnCmd_3 and BtnCmd_4 are hidden.
				if( i >= m_CharParam.Selector.ActID.Count )
				{
					pButton.SetHide();
				}
			}
		}
	}
	
	/// <summary>
	/// iMyIdx must be a valid index into aParam; the player's own entry becomes the active
	/// character.
	/// </summary>
	public void SetAllCharParam( gameSystem.CBtlCharParam[] aParam, int iMyIdx )
	{
		m_iMyIndex		= iMyIdx;
		m_aPartyParam	= aParam;
		SetCharParam( m_aPartyParam[ m_iMyIndex ] );
	}
	
	/// <summary>
	/// Creates the palette window only once; repeated calls keep the existing window.
	/// </summary>
	public void CreatePaletteDetail()
	{
		if( m_PaletteWin == null )
		{
			GameObject obj		= (GameObject)Instantiate( m_PrefPalette );
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			
			m_PaletteWin		= obj.GetComponent<CZPaletteDetail>();
		}
	}
	
	public void DeletePaletteWindow( bool bNull = true )
	{
		if( m_PaletteWin != null )
		{
			m_PaletteWin.DeleteWindow();
			// Passing false keeps the reference after DeleteWindow, so IsPalleteAlive still
			// reports true.
			if( bNull ){ m_PaletteWin = null; }
		}
	}

	/// <summary>
	/// This and the two setters below silently do nothing when no palette window exists.
	/// </summary>
	public void SetPaletteName( string sName )
	{
		if( m_PaletteWin != null )
		{
			m_PaletteWin.SetName( sName );
		}
	}
	
	public void SetPaletteCT( int iCT )
	{
		if( m_PaletteWin != null )
		{
			m_PaletteWin.SetCT( iCT );
		}
	}

	public void SetPaletteParam( gameSystem.ParamAction pParam, int iLevel )
	{
		if( m_PaletteWin != null )
		{
			m_PaletteWin.SetActParam( pParam, iLevel );
		}
	}

	/// <summary>
	/// If the Ex button's position matches a tutorial button, the tap is left to the tutorial and
	/// nothing else happens.
	/// </summary>
	public void ClickElmBurstBtn()
	{
		// チュートリアルボタンか確認する
		if ( CheckTutorialBtn( m_ExBtn.transform.localPosition ) )
		{
			// チュートリアルボタンだとここで処理しない
			return;
		}

		// After the tutorial check passes, the sound request is made.
		Velroren.SndDrv.se_req_num(301);
		//今発動しようとしてるファネルのindexを使って発動ファネルのデータをビーストターンに引き渡す
		int selectFunnelIndex= m_SwipeSpellList.GetNodeId();
		//発動できるかどうかも確認したい
		bool canSpell = GetCharParam().ElementSpells[selectFunnelIndex].canUse;
		
		// Clears the Ex button's max effect, selects the spell at the swipe list's current node,
		// and moves the element manager to BURST_AFTER.
		m_ExBtn.GetComponent<CZExButton>().DeleteMaxEffect();
		// The selection goes through the element manager's task, passing -1 as the second
		// argument.
		m_ElementMng.GetTask().GetCharParam().SelectElementSpell( selectFunnelIndex, -1 );
		m_ElementMng.SetState( CZElementMng.EZ_ELM_MNG_STATE.BURST_AFTER );
	}

	public void PutUIDefault()
	{
		m_BtlUICamera.depth						= m_fDefCamDepth;
		m_bUIBack								= false;
	}
	
	/// <summary>
	/// Besides lowering the camera depth, this makes UpdateBurstBtn disable the burst button until
	/// PutUIDefault is called.
	/// </summary>
	public void PutUIBack()
	{
		m_BtlUICamera.depth						= DZ_BACK_DEPTH;
		m_bUIBack								= true;
	}
	
	/// <summary>
	/// PutBlnDefault and PutBlnBack show or hide every chat balloon, and do nothing when there is
	/// no chat base.
	/// </summary>
	public void PutBlnDefault()
	{
		if( m_ChatBase != null )
		{
			m_ChatBase.ShowAllBalloon();
		}
	}
	
	public void PutBlnBack()
	{
		if( m_ChatBase != null )
		{
			m_ChatBase.HideAllBalloon();
		}
	}
	
	/// <summary>
	/// Switching to TERM stops the RUN work in Update; the transformation effects are removed
	/// immediately rather than on a later frame.
	/// </summary>
	public void DeleteBtlUI()
	{
		m_eState = EZ_BTLUI_STATE.TERM;
		EndTransEffectAll();
	}

	public void UpdateChatBalloon( int iIconId, gameSystem.CBtlCharDisp pDisp )
	{
		m_ChatBase.CreateBalloon( iIconId, pDisp );
	}

	public bool IsChatAlive()
	{
		return( m_ChatBase.IsChatAlive() );
	}

	/// <summary>
	/// The back effect must be created first, because CreateTransSideEffect parents the side pieces
	/// under it and does nothing without it.
	/// </summary>
	public void StartTransEffectAll()
	{
		m_MPGauge.sprite = m_aMPGaugeSprite[1];
		CreateTransBackEffect();
		CreateTransSideEffect();
		// Plays battle effect 2 at the character's display position, 80 units lower on the y
		// value.
		gameSystem.CBtlEffect.Play(2, m_CharParam.Disp.PosX, m_CharParam.Disp.PosY - 80.0f);
	}

	public void EndTransEffectAll()
	{
		DeleteTransBackEffect();
		DeleteTransSideEffect();
	}

	/// <summary>
	/// Runs every RUN frame. Once the character stops transforming, it removes any remaining back
	/// object or left-side pieces; EndTransEffectAll clears both sides.
	/// </summary>
	private void EndCheckTransEffectAll()
	{
		if( m_CharParam != null )
		{
			if( !m_CharParam.IsTransing )
			{
				if( m_TransBackObj != null ||
					m_aTransSideObjL[0] != null ||
					m_aTransSideObjL[1] != null )
				{
					EndTransEffectAll();
				}
			}
		}
	}

	/// <summary>
	/// Creates at most one back object at a time; DeleteTransBackEffect destroys it and clears the
	/// reference.
	/// </summary>
	public void CreateTransBackEffect()
	{
		if( m_TransBackObj == null )
		{
			m_TransBackObj					= Instantiate( m_PrefTransBack ) as GameObject;
		}
	}

	public void DeleteTransBackEffect()
	{
		if( m_TransBackObj != null )
		{
			Destroy( m_TransBackObj );
			m_TransBackObj			= null;
		}
	}

	/// <summary>
	/// Creates two left and two right pieces inside the back object's panel. Left pieces sit at x
	/// -550 with y 0 and -640. Right pieces sit at x 550 with y 0 and 640 and are mirrored by a -1
	/// x scale.
	/// </summary>
	public void CreateTransSideEffect()
	{
		if( m_PrefTransSide != null )
		{
			if( m_TransBackObj != null )
			{
				for( int i = 0; i < 2; i++ )
				{
					m_aTransSideObjL[i]				= Instantiate( m_PrefTransSide ) as GameObject;
					m_aTransSideObjR[i]				= Instantiate( m_PrefTransSide ) as GameObject;
					m_aTransSideObjL[i].name		= "TransEffect_L-" + i;
					m_aTransSideObjR[i].name		= "TransEffect_R-" + i;
					Transform sideLTrnas			= m_aTransSideObjL[i].transform;

					// The back prefab must contain TransBackCanvas/TransBackPanel, otherwise this
					// line throws.
					Transform tmp					= m_TransBackObj.transform.FindChild( "TransBackCanvas" ).FindChild( "TransBackPanel" );
					m_aTransSideObjR[i].transform.parent			= tmp;
					sideLTrnas.parent				= tmp;
					m_aTransSideObjL[i].transform.localPosition		= new Vector3( -550, -640 * i, 0 );
					m_aTransSideObjR[i].transform.localPosition		= new Vector3( 550, 640 * i, 0 );
					m_aTransSideObjL[i].transform.localScale		= Vector3.one;
					m_aTransSideObjR[i].transform.localScale		= new Vector3(-1, 1, 1);
					// Moving the pieces to the first sibling places them behind the panel's other
					// children.
					m_aTransSideObjL[i].transform.SetAsFirstSibling();
					m_aTransSideObjR[i].transform.SetAsFirstSibling();
					m_aTransSideObjL[i].GetComponent<CZTransSide>().SetUpward();
					m_aTransSideObjR[i].GetComponent<CZTransSide>().SetDownward();

					Image imgL						= m_aTransSideObjL[i].GetComponent<Image>();
					// Both pieces of a pair share one sprite cut from pattern 2 of the second
					// sheet.
					Sprite sprWK					= Sprite.Create( GetBtlUITex()[1], GetBtlUISprRect2( 2 ), Vector2.zero );
					Image imgR						= m_aTransSideObjR[i].GetComponent<Image>();
					imgL.sprite						= sprWK;
					imgR.sprite						= sprWK;
				}
			}
		}
	}

	/// <summary>
	/// Destroys each side piece and clears its slot, so the next check in EndCheckTransEffectAll
	/// sees empty slots.
	/// </summary>
	public void DeleteTransSideEffect()
	{
		for( int i = 0; i < 2; i++ )
		{
			if( m_aTransSideObjL[i] != null )
			{
				Destroy( m_aTransSideObjL[i] );
				m_aTransSideObjL[i]	= null;
			}
			if( m_aTransSideObjR[i] != null )
			{
				Destroy( m_aTransSideObjR[i] );
				m_aTransSideObjR[i]	= null;
			}
		}
	}

	/// <summary>
	/// Returns null for an index outside the party array; SetAllCharParam must have run first.
	/// </summary>
	public gameSystem.CBtlCharParam GetPartyParam( int iIdx )
	{
		if( 0 <= iIdx && iIdx < m_aPartyParam.Length )
		{
			return( m_aPartyParam[ iIdx ] );
		}
		return( null );
	}

	/// <summary>
	/// Returns null when no character is set or no swipe list was found; otherwise the swipe list
	/// provides the current spell.
	/// </summary>
	public gameSystem.CBtlCharParam.ElementSpell GetCurES()
	{
		if( GetCharParam() != null && GetSwipeList() != null )
		{
			return( GetSwipeList().GetCurES() );
		}
		
		return( null );
	}
	
	/// <summary>
	/// bChange makes each command button refresh for the new character before the element manager
	/// and spell list switch.
	/// </summary>
	public void ChangeCharParam( gameSystem.CBtlCharParam pParam )
	{
		SetCharParam( pParam, true );
		m_ElementMng.ChangeChara();
		m_SpellList.ChangeChara();
	}

	public bool CheckTutorialBtn( Vector3 vPos )
	{
		// The tap-cancel flag is cleared before each check. A true result means the tutorial
		// consumed the tap and the caller should stop.
		gameSystem.next_init_tap_cancel = 0; // 押下リセット
		if( Renvitor.Wk.game_system.CancelTutoClick( vPos ) )
		{
			// チュートリアルボタンは入っていた
			return( true );
		}
		// チュートリアルボタンではなかった
		return( false );
	}

	/// <summary>
	/// Returns false when no spell list was found.
	/// </summary>
	public bool IsListActive()
	{
		if( m_SpellList != null )
		{
			return( m_SpellList.IsActive() );
		}
		return( false );
	}

	// 戦闘UIの切り抜き情報
	public Rect GetBtlUISprRect1( int iIndex )
	{
		// Each pattern takes four consecutive table entries (x, y, width, height), so index 3
		// reads entries 12 to 15.
		Rect rect = new Rect( 
			Renvitor.Wk.game_system._sprite1_ptn[ iIndex * 4     ],
			Renvitor.Wk.game_system._sprite1_ptn[ iIndex * 4 + 1 ],
			Renvitor.Wk.game_system._sprite1_ptn[ iIndex * 4 + 2 ],
			Renvitor.Wk.game_system._sprite1_ptn[ iIndex * 4 + 3 ] );
		// The table measures y from the top of a 1024-high sheet, while Rect wants it from the
		// bottom. For example, y 100 with height 50 becomes 1024 - 100 - 50 = 874.
		rect.y = ( 1024 - rect.y - rect.height );
		return( rect );
	}

	// 戦闘UIの切り抜き情報
	public Rect GetBtlUISprRect2( int iIndex )
	{
		// Same layout and flip as GetBtlUISprRect1, read from the second sheet's table.
		Rect rect = new Rect( 
			Renvitor.Wk.game_system._sprite2_ptn[ iIndex * 4     ],
			Renvitor.Wk.game_system._sprite2_ptn[ iIndex * 4 + 1 ],
			Renvitor.Wk.game_system._sprite2_ptn[ iIndex * 4 + 2 ],
			Renvitor.Wk.game_system._sprite2_ptn[ iIndex * 4 + 3 ] );
		rect.y = ( 1024 - rect.y - rect.height );
		return( rect );
	}

	// ELの切り抜き情報
	public Rect GetESCircleRect( int iIndex )
	{
		// Same layout and flip, read from the third sheet's table.
		Rect rect = new Rect( 
			Renvitor.Wk.game_system._sprite3_ptn[ iIndex * 4     ],
			Renvitor.Wk.game_system._sprite3_ptn[ iIndex * 4 + 1 ],
			Renvitor.Wk.game_system._sprite3_ptn[ iIndex * 4 + 2 ],
			Renvitor.Wk.game_system._sprite3_ptn[ iIndex * 4 + 3 ] );
		rect.y = ( 1024 - rect.y - rect.height );
		return( rect );
	}

	// チャットアイコンの切り抜き情報
	public Rect GetChatIconRect( int iIndex )
	{
		// The cut grows by 2 above and 2 below. For example, y 10 with height 20 becomes y 8 with
		// height 24, which flips to 1024 - 8 - 24 = 992.
		Rect rect = new Rect( 
			Renvitor.Wk.game_system._chat_icon_ptn[ iIndex * 4     ],
			Renvitor.Wk.game_system._chat_icon_ptn[ iIndex * 4 + 1 ] - 2,
			Renvitor.Wk.game_system._chat_icon_ptn[ iIndex * 4 + 2 ],
			Renvitor.Wk.game_system._chat_icon_ptn[ iIndex * 4 + 3 ] + 4 );
		rect.y = ( 1024 - rect.y - rect.height );
		return( rect );
	}

	// 汎用ウィンドウ枠の切り抜き情報
	public Rect[] GetWinFrameRect()
	{
		// Returns the nine frame slices, one per array slot.
		Rect[] arect = new Rect[9];

		for( int i = 0; i < arect.Length; i++ )
		{
			// Array slots and table entries match except for three: slot 4 reads entry 7, slot 6
			// reads entry 4, and slot 7 reads entry 6. So arect[4] comes from table values 28 to
			// 31.
			int idx = i;
			switch( i )
			{
				case 4: idx = 7; break;	// 真ん中
				case 6: idx = 4; break;	// 左下
				case 7: idx = 6; break;	// 下
			}
			
			// 切り抜き位置
			Rect rect = new Rect( 
				Renvitor.Wk.game_system._sys07_ptn[ idx * 4     ],
				Renvitor.Wk.game_system._sys07_ptn[ idx * 4 + 1 ],
				Renvitor.Wk.game_system._sys07_ptn[ idx * 4 + 2 ],
				Renvitor.Wk.game_system._sys07_ptn[ idx * 4 + 3 ] );
			// Same top-to-bottom flip as the other cut methods.
			rect.y = ( 1024 - rect.y - rect.height );
			
			arect[i] = rect;
		}
		
		return( arect );
	}

	/*
	 *	座標計算
	 *
	 */
	public void GetLocalTouchPos( ref Vector3 vPos, Vector2 vScreenPos, Transform trBase = null )
	{
		if( trBase == null ){ trBase = transform; }
		vPos = vScreenPos;
		// The Vector2 becomes a Vector3 with z 0, goes from screen to world through the battle UI
		// camera, and then into trBase's local space; trBase defaults to this canvas.
		vPos = m_BtlUICamera.ScreenToWorldPoint( vPos );
		vPos = trBase.InverseTransformPoint( vPos );
	}

	/// <summary>
	/// The box is centred on vCenter and the edges count as inside; z is ignored. For example, with
	/// centre (0,0) and size (80,40), x 40 is inside and x 41 is outside.
	/// </summary>
	public bool IsPosInside( Vector3 vTarget, Vector3 vCenter, Vector2 vSize )
	{
		if( ( vCenter.x - ( vSize.x / 2 ) <= vTarget.x && vTarget.x <= ( vCenter.x + ( vSize.x / 2 ) ) ) &&
			( vCenter.y - ( vSize.y / 2 ) <= vTarget.y && vTarget.y <= ( vCenter.y + ( vSize.y / 2 ) ) ) )
		{
			return( true );
		}
		return( false );
	}
	
	/// <summary>
	/// Adds an Outline with its colour made fully opaque to each Text that lacks one, and leaves
	/// existing outlines unchanged. GetComponentsInChildren skips inactive objects by default.
	/// </summary>
	public void AddTextOutline( GameObject pObj )
	{
		Text[] pText = pObj.GetComponentsInChildren<Text>();
		foreach( Text tWK in pText )
		{
			if( tWK.GetComponent<Outline>() == null )
			{
				Outline o		= tWK.gameObject.AddComponent<Outline>();
				Color col		= o.effectColor;
				col.a			= 1.0f;
				o.effectColor	= col;
			}
		}
	}
}
