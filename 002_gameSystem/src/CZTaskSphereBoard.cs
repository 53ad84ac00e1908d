/*
 * Drives the sphere board screen for one magic girl: it shows her level, HP, MP, MA, MD or ability
 * slots, previews how the selected spheres would change them, and walks the player through
 * confirmation dialogs for taking spheres, resetting one sphere or resetting the whole board.
 * Update runs an integer step machine (m_iSeqStep) that waits for the sphere manager, idles in
 * STEP_RUN, and in the server steps polls GSYS.CgiRet until a GP/stone spend finishes before
 * applying results and saving. Button handlers only change the step or the take mode, and most of
 * them act only in STEP_RUN, so clicks made while a dialog is opening or a request is pending are
 * dropped. SetGirlParam must run before Start, because Start builds sprites and texts from the
 * girl it loads. Sphere state and selection live in CZSphereMng; this class reads its update
 * totals and tells it when the board state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CZTaskSphereBoard : MonoBehaviour
{
	/// <summary>
	/// Steps of the board's sequence, kept as an int in m_iSeqStep. STEP_LOAD, STEP_READY and
	/// STEP_RUN must stay consecutive, because Update moves between them with m_iSeqStep++.
	/// </summary>
	public enum EZ_BOARD_SEQ{
		STEP_LOAD,
		STEP_READY,
		STEP_RUN,
		STEP_SERVER,
		STEP_WIN_BORN,
		STEP_BTN_CANCEL,
		STEP_BTN_GET,
		STEP_BTN_RESET,
		STEP_TERM,
		STEP_TUTORIAL,
		STEP_RESET_WAIT,
		STEP_RESET_INDI,
		SERVER_ERROR,
	};
	public const int DZ_NONE_NUMBER				= 255;
	public const int DZ_DISP_WIDTH				= 1136;
	public const int DZ_DISP_HEIGHT				= 640;
	private const int DZ_INFO_HIDDEN			= -480;
	private const int DZ_INFO_SHOWN				= -160;
	private const string DZ_DEFAULT_FONT		= "font/FOT-SkipStd-E_0";	// フォント名
	/// <summary>
	/// Number of rows in the info panel: row 0 is level, rows 1 to 4 are HP, MP, MA and MD or
	/// ability slots, and row 5 is current GP. Rows 0 to 4 also have an arrow and an "after" text.
	/// </summary>
	private const int DZ_INFO1_NUM				= 6;
	private const string DZ_NORMAL_WINDOW		= "menu/windowR";
	/// <summary>
	/// Opening rich-text tag, always closed with "&lt;/color&gt;". It is the same red that
	/// Initialize gives the arrow and "after" texts.
	/// </summary>
	private const string DZ_TEXT_COLOR_RED		= "<color=#eb0b35>";

	public const int ASSETS_MENU				= 1;
	public const int ASSETS_SPHERE				= 10;
	public const int ASSETS_BUST_I_P			= 9990;

	// メニュー
	private enum EZ_SPHERE_TEX_NAME{
		/// <summary>
		/// Order must match the groups of four ints in m_aiAtlasInfo, because SetAtlasData reads
		/// entry i from positions i*4 to i*4+3. SPHERE_TEX_NUM is the entry count, 13.
		/// </summary>
		Link0,
		Link1,
		Link2,
		Sphere_01,
		Sphere_02,
		Sphere_03,
		Sphere_04,
		Sphere_05,
		Sphere_06,
		Sphere_07,
		Switch_Ability,
		Switch_Status,
		Window_SphereBase_1,
		SPHERE_TEX_NUM
	}
	/// <summary>
	/// Values are stored in m_iTakeMode and are also passed as the iCount argument of ClickBtnGet,
	/// which picks the confirmation text from them.
	/// </summary>
	private enum EZ_TAKE_MODE{
		MODE_NORMAL,
		MODE_LIMITED,
		MODE_LAST,
		MODE_STONE,
		MODE_RESET
	}
	/// <summary>
	/// Selects the message ShowNoticeWindow puts in its one-button window.
	/// </summary>
	private enum EZ_NOTICE_ID{
		NOTICE_NONE = -1,
		LIMIT_RELEASED,
		SPHERE_RESET,
		SPHERE_INDI_RESET,
		SERVER_ERROR,
		NOTICE_NUM
	}
	/// <summary>
	/// Which set the info panel shows in rows 1 to 4; ClickBtnChange switches between SHOW_STATUS
	/// and SHOW_ABILITY.
	/// </summary>
	public enum EZ_INFO_STATE{
		SHOW_STATE_IDLE,
		SHOW_STATUS,
		SHOW_ABILITY
	};

	// テクスチャRect
	private Rect[] m_aAtlasRect;
	// ボタンRect
	private readonly Rect DZ_TGL_RECT_A		 = new Rect(  4, 209, 341, 70);
	private readonly Rect DZ_TGL_RECT_B		 = new Rect(  4, 282, 341, 70);
	private Rect mc_WinBtnRect;
	private Rect mc_CmnBtnRect;
	private Rect mc_BackBtnRect;
	private Rect mc_OKBtnRect;
	private Rect mc_NGBtnRect;
	private Rect mc_EnableBtnRect;
	/// <summary>
	/// Dark text colour used for enabled button labels; disabled labels switch to mc_TextWhite.
	/// </summary>
	private readonly Color mc_TextBase = new Color(55/255.0f, 0/255.0f, 0/255.0f);

	//
	private int m_iSeqStep;
	/// <summary>
	/// Zero means the selected sphere's detail and error text still have to be built;
	/// UpdateSphereDetail does that once and then increments it, so the work is not repeated every
	/// frame until the board returns to NONE or SetDetailStep resets it.
	/// </summary>
	private int m_iDetailStep;
	/// <summary>
	/// Take mode chosen in the confirmation dialog, read by STEP_BTN_GET after the window closes.
	/// </summary>
	private int m_iTakeMode;
	private Vector3 m_vCurInfoPos;
	private Vector3 m_vTagInfoPos;
	private EZ_INFO_STATE m_eInfoState;
	private CZCommonWindow m_pWinScript;

	// 使用クラス・インスタンス
	private CZSphereMng m_pSphereMng;
	private ScrollRect m_ScrollRect;	
	/// <summary>
	/// Initialised from the global game system when the class loads, and assigned again in Awake.
	/// </summary>
	private static gameSystem ms_GameSys = Renvitor.Wk.game_system;

	// オブジェクトアクセス
	private GameObject m_pWindow;
	private GameObject m_BtmTxtObj;
	private Transform m_trBtmBelt;
	private GameObject m_BtnBackObj;
	private CZButton m_BtnNG;
	private CZButton m_BtnOK;

	// パラメータ
	private int m_iCurExp;
	/// <summary>
	/// GP figures set by UpdateExp: m_iRemExp is current GP minus required GP, so a negative value
	/// stops a normal take in STEP_BTN_GET.
	/// </summary>
	private int m_iReqExp;
	private int m_iRemExp;

	// コンポーネント参照
	private Transform m_trInfoPanel1;

	// テクスチャ保持
	private Texture2D m_SphereTex;
	private Texture2D m_MenuTex00;
	private Texture2D m_MenuTex01;
	private Texture2D m_MenuTex06;
	private Texture2D m_MenuTex07;
	private Texture2D m_MenuTex08;
	private Texture2D m_MenuTex11;
	private Texture2D m_FaceTex;

	// スプライト保持
	private Sprite m_SprStatus;
	private Sprite m_SprAbility;
	private Sprite m_SprOK;
	private Sprite m_SprNG;
	private Sprite m_SprGet;
	private Sprite m_SprCancel;
	private Sprite m_SprEnable;
	private Sprite m_SprWindow;
	private Sprite m_SprLogoStat;
	private Sprite m_SprLogoAbil;
	private Sprite m_SprStoneIcon;

	// オブジェクト参照
	private UnityEngine.UI.Button m_BtnGet;
	private UnityEngine.UI.Button m_BtnCancel;
	private UnityEngine.UI.Button m_BtnChange;
	private UnityEngine.UI.Button m_BtnReset;
	private UnityEngine.TextMesh m_TextError;
	private UnityEngine.TextMesh[] m_aInfoText;
	private UnityEngine.TextMesh[] m_aInfoParam;
	private UnityEngine.TextMesh[] m_aInfoAfter;
	private UnityEngine.TextMesh[] m_aArrow;
	private UnityEngine.TextMesh m_BtnBackTxt;
	private UnityEngine.TextMesh m_BtnGetTxt;
	private Vector3 mc_vStatArrowPos3;
	private Vector3 mc_vStatArrowPos4;
	private Vector3 mc_vStatAfterPos3;
	private Vector3 mc_vStatAfterPos4;
	private Color mc_TextBlue;
	private Color mc_TextWhite;
	private Color mc_TextDisable;

	// スフィア用スプライト
	private Sprite[] m_aSprSphere;
	private Sprite[] m_aSprLink;

	public gameSystem.WorkMagicGirl	m_GirlParam;
	public gameSystem.ParamMagicGirl m_GirlOrigin;
	public int m_iGirlIndex;
	private List<gameSystem.ParamSphereEff> m_SphereEffList;
	public gameSystem.ParamAction m_ActParam;
	private AssetBundle m_pSys01Bundle;
	private AssetBundle m_pSys06Bundle;
	private AssetBundle m_pFaceBundle;

	/// <summary>
	/// m_iCount and m_iTransTime are only set to zero in the code shown here.
	/// </summary>
	private int m_iCount;
	private int m_iTransTime;
	private CZTextMesh m_TransBelt;
	private Canvas m_cvTransBelt;

	// スフィア背景ちかちか
	UnityEngine.UI.Image		m_BGImage;
	/// <summary>
	/// Frame counter and direction for the background alpha pulse in Update; the counter is set
	/// back to zero whenever the direction flips.
	/// </summary>
	int							m_iBGCount;
	bool						m_bBGUp;

	// スフィア背景位置演出用
	private Transform		m_trSphereBG;
	/// <summary>
	/// Target position and scale for the board background, approached only while the tutorial flag
	/// is set.
	/// </summary>
	private Vector3			m_vDestBGPos;
	private Vector3			m_vDestBGScale;

	// 静的変数
	private static bool ms_bTutorial;

	/// <summary>
	/// True once the tutorial pan has reached m_vDestBGPos; the setters and search methods clear it
	/// to start a new pan.
	/// </summary>
	private bool m_bMoveEnd;
	private Rect[] m_aRankRect;
	private Rect[] m_aAttrRect;
	/// <summary>
	/// Rows of x, y, width and height in pixels, measured from the top of a 1024-pixel-tall
	/// texture, one row per EZ_SPHERE_TEX_NAME entry. SetAtlasData flips y to Unity's bottom-left
	/// origin.
	/// </summary>
	private int[] m_aiAtlasInfo = new int[]{
		0,1002,403,10,
		0,832,490,120,
		490,832,478,79,
		192,640,192,192,
		576,640,192,192,
		0,640,192,192,
		378,0,254,254,
		384,640,192,192,
		824,0,192,192,
		632,0,192,192,
		321,952,321,50,
		0,952,321,50,
		0,0,378,640
	};

	// ステップ取得用
	public EZ_BOARD_SEQ GetSeq(){ return (EZ_BOARD_SEQ)m_iSeqStep; }
	/// <summary>
	/// Starts a tutorial pan: z is forced to 0 and m_bMoveEnd is cleared until Update snaps the
	/// background onto the target.
	/// </summary>
	public void SetBoardPos(float fX, float fY) { m_vDestBGPos.x = fX; m_vDestBGPos.y = fY; m_vDestBGPos.z = 0; m_bMoveEnd = false; }
	public void SetBoardScale(float fScale) { m_vDestBGScale.x = m_vDestBGScale.y = m_vDestBGScale.z = fScale; }
	public void SetDetailStep(int iStep) { m_iDetailStep = iStep; }
	public static bool IndiResetAvailable{ get{ return gameSystem.CGameSetting.SphereIndiReset; } }
	public static bool IsTutorial(){ return ms_bTutorial; }

	/// <summary>
	/// Asks Update to begin teardown; STEP_TERM waits for the back button animation before it
	/// destroys the board.
	/// </summary>
	public void EndSphereBoard() { m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_TERM; }
	public GameObject DialogWin { get{ return m_pWindow; } }
	public bool IsMoveEnd { get { return m_bMoveEnd; } }

	public static gameSystem GameSys() { return ms_GameSys; }
	public List<gameSystem.ParamSphereEff> GetEffectList() { return m_SphereEffList; }

	// ===========================================
	// ライフサイクル
	// *******************************************
	private void Awake()
	{
		// オブジェクト参照取得
		m_pSphereMng  = GameObject.Find("SphereBoard").GetComponent<CZSphereMng>();
		// Awake only looks up scene objects and builds lookup tables; sprites and girl-specific
		// texts wait for Start, once SetGirlParam has supplied the girl.
		m_TextError   = GameObject.Find("Text_Error").GetComponent<TextMesh>();
		m_BtnGet	  = GameObject.Find("BtnGet").GetComponent<UnityEngine.UI.Button>();
		m_BtnGetTxt   = m_BtnGet.GetComponentInChildren<TextMesh>();
		m_BtnCancel   = GameObject.Find("BtnCancel").GetComponent<UnityEngine.UI.Button>();
		m_BtnBackObj  = GameObject.Find("BtnBack");
		m_BtnBackTxt  = m_BtnBackObj.GetComponentInChildren<TextMesh>();
		m_BtnNG = null;
		m_BtnOK = null;
		m_BtnChange	  = GameObject.Find("BtnChange").GetComponent<UnityEngine.UI.Button>();
		m_BtnReset	  = GameObject.Find("BtnReset").GetComponent<UnityEngine.UI.Button>();
		m_trInfoPanel1= GameObject.Find("InfoPanel1").transform;
		m_TransBelt	  = GameObject.Find("TransBelt").GetComponent<CZTextMesh>();
		m_cvTransBelt = GameObject.Find("TransBelt").GetComponent<Canvas>();
		m_BGImage	  = GameObject.Find("SphereBG").GetComponent<UnityEngine.UI.Image>();
		m_trSphereBG	= GameObject.Find("SphereBG").transform;
		m_vDestBGPos	= Vector3.zero;
		m_vDestBGScale	= Vector3.one;
		m_ScrollRect	= GameObject.Find("SphereBoard").GetComponent<ScrollRect>();
		m_BtmTxtObj		= GameObject.Find("BottomText");
		m_trBtmBelt		= GameObject.Find("BottomBelt").transform;
		// テキストをスフィア一覧から離脱させる
		m_BtmTxtObj.layer = LayerMask.NameToLayer("Default");
		// The bottom belt and text move under "BackGround" while the board is open; STEP_TERM puts
		// them back under "BtmCanvas" and restores the layer.
		m_trBtmBelt.parent			= GameObject.Find("BackGround").transform;
		m_BtmTxtObj.transform.parent= GameObject.Find("BackGround").transform;
		m_BtmTxtObj.GetComponent<CZBottomText>().SetBeltObj();

		m_pSys01Bundle = null;
		m_pSys06Bundle = null;
		m_pFaceBundle  = null;

		// テクスチャRectを設定
		SetAtlasData();

		// メニューのテクスチャを紐付け
		for(int i = 0; i < Renvitor.Wk.game_system.tex_tbl.Length; i++)
		{
			// Empty slots in the global texture table are skipped, and names not in the switch go
			// on to the next entry without reaching the early-exit check.
			Texture2D pTex = Renvitor.Wk.game_system.tex_tbl[i];
			if(pTex == null)
			{
				continue;
			}
			// ボタン用のテクスチャ
			switch(pTex.name)
			{
			case "sys00":
				m_MenuTex00 = pTex;
				break;
			case "sys01":
				m_MenuTex01 = pTex;
				break;
			case "sys06":
				m_MenuTex06 = pTex;
				break;
			case "sys07":
				m_MenuTex07 = pTex;
				break;
			case "sys08":
				m_MenuTex08 = pTex;
				break;
			case "sys11":
				m_MenuTex11 = pTex;
				break;
			default:
				continue;
			}

			// Scanning stops once sys00, sys07, sys08 and sys11 are found; sys01 and sys06 are
			// kept only if they appear earlier in the table.
			if(m_MenuTex00 != null && m_MenuTex07 != null && m_MenuTex08 != null && m_MenuTex11 != null){ break; }
		}

		m_FaceTex = null;

		// 文字色初期化
		mc_TextBlue    = new Color(22/255.0f,  82/255.0f, 138/255.0f);
		mc_TextWhite   = new Color(255/255.0f, 255/255.0f, 255/255.0f);
		mc_TextDisable = new Color(172/255.0f,172/255.0f,172/255.0f);
		// Rect初期化
		mc_WinBtnRect = new Rect(1, 798, 140, 64);
		mc_CmnBtnRect = new Rect(712, 829, 96, 64);
		// The back-button rect comes from four entries of the sys08 pattern table and is then
		// flipped to a bottom-origin y.
		mc_BackBtnRect = new Rect(ms_GameSys._sys08_ptn[80], ms_GameSys._sys08_ptn[81], ms_GameSys._sys08_ptn[82], ms_GameSys._sys08_ptn[83]);
		// Converts a top-origin y into Unity's bottom-origin texture coordinate for a
		// 1024-pixel-tall sheet: y' = 1024 - y - height.
		mc_BackBtnRect.y = 1024 - mc_BackBtnRect.y - mc_BackBtnRect.height;
		mc_OKBtnRect = new Rect(415, 943, 200,  80);
		mc_NGBtnRect = new Rect(415, 861, 200,  80);
		mc_EnableBtnRect = new Rect(617, 809, 134, 70);

		m_aRankRect = new Rect[3];
		for(int i = 0; i < m_aRankRect.Length; i++)
		{
			// Three rarity frames side by side at x 339, 452 and 565, each 112 pixels square;
			// SetSprite picks them by rarity.
			m_aRankRect[i] = new Rect(339 + 113*i, 298, 112, 112);
		}
		m_aAttrRect = new Rect[6];
		for(int i = 0; i < m_aAttrRect.Length; i++)
		{
			m_aAttrRect[i] = new Rect(679 + 42*i, 370, 40, 40);
		}

		// シングルトンセット
		ms_GameSys = Renvitor.Wk.game_system;
		// Copies the sphere effect table into a list that GetEffectList hands out.
		m_SphereEffList = new List<gameSystem.ParamSphereEff>();
		foreach(gameSystem.ParamSphereEff param in gameSystem.GetSphereEffParam().Values)
		{
			m_SphereEffList.Add(param);
		}

		m_iCount    = 0;
		m_iTransTime= 0;
		m_iBGCount	= 0;
		m_bBGUp		= true;
		// The shared home button moves to x 115 while the board exists; OnDestroy moves it to x
		// 493.
		Transform HomeTr = GameObject.Find("BtnHome").transform;
		Vector3 vPos = HomeTr.localPosition;
		vPos.x = 115;
		HomeTr.localPosition = vPos;
		m_bMoveEnd = true;
	}


	/// <summary>
	/// Undoes the home button move and unloads the asset bundles this instance loaded; Unload(true)
	/// also unloads the assets taken from them.
	/// </summary>
	private void OnDestroy()
	{
		Transform HomeTr = GameObject.Find("BtnHome").transform;
		Vector3 vPos = HomeTr.localPosition;
		vPos.x = 493;
		HomeTr.localPosition = vPos;
		// 静的アセットの解放
		if(m_pSys01Bundle != null)
		{
			m_pSys01Bundle.Unload(true);
		}
		if(m_pFaceBundle != null)
		{
			m_pFaceBundle.Unload(true);
		}

		// 完全には開放されん（ミリバールとかはどうじゃ）
		Resources.UnloadUnusedAssets();
	}

	private void OnApplicationPause(bool bPause) { }

	/// <summary>
	/// SetSprite must come before Initialize, because Initialize and SetBtnTexture use the sprites
	/// it creates.
	/// </summary>
	private void Start()
	{
		SetSprite();
		Initialize();
	}

	/// <summary>
	/// Runs the step machine first, then the background pulse, bottom text, button enabling and
	/// tutorial pan, which run every frame whatever the step.
	/// </summary>
	private void Update()
	{
		switch (m_iSeqStep)
		{
		// STEP_LOAD
		case (int)EZ_BOARD_SEQ.STEP_LOAD:
			// STEP_LOAD lasts a single frame, although Initialize already jumps straight to
			// STEP_READY.
			m_iSeqStep++;
			break;
		// STEP_READY
		case (int)EZ_BOARD_SEQ.STEP_READY:
			// Waits until the sphere manager reports a positive sequence id, then re-applies the
			// girl's owned spheres before the screen turns interactive.
			if(m_pSphereMng.GetSeqId()>0)
			{
				ReCalcGirlParam();
				m_iSeqStep++;
			}
			break;
		// STEP_RUN
		case (int)EZ_BOARD_SEQ.STEP_RUN:
			UpdateGirlInfo();
			UpdateSphereInfo();
			break;
		// Reached through TakeSpehre after a GP or stone spend request. GSYS.CgiRet above zero
		// means success, below zero failure, and zero keeps waiting; in the tutorial no result is
		// waited for.
		case (int)EZ_BOARD_SEQ.STEP_SERVER:
			// OKボタンを無効化
			SwitchGetEnable(false);
			// 戻るボタン切り
			m_BtnBackObj.GetComponent<UnityEngine.UI.Button>().interactable = false;

			// Order matters: the selected spheres are taken and appended to the girl's sphere list
			// before the girl is written back into the user's girl list and saved.
			if (ms_bTutorial || (!ms_bTutorial && 0 < GSYS.CgiRet))
			{
				gameSystem.CMenuTutorial.FirstClear(gameSystem.GameClearFlg.TUTO_MENU_GROW);

				m_pSphereMng.TakeAllSelectedSphere();
				foreach(int sphereId in m_pSphereMng.GetSelectedList())
				{
					m_GirlParam.sphereList.Add(sphereId);
				}
				// The girl stored in the user's list is replaced with m_GirlParam so that the save
				// includes the new spheres.
				ms_GameSys._workUser.magicGirlList[m_iGirlIndex] = m_GirlParam;
				gameSystem.CServerBridge.Save(false);

				// 読み込み表示
				m_cvTransBelt.enabled = false;
				// Hides the transfer belt texts.
				m_TransBelt.GetTextMesh().renderer.enabled = false;

				// ウィンドウ削除
				if(m_pWindow)
				{
					Destroy(m_pWindow);
					m_pWindow = null;
				}

				m_iCount = 0;

				// エフェクト表示
				Vector3 vEffPos = Vector3.zero;
				// The effect sits 10 units in front of each sphere, parented to it so it follows
				// the board's scrolling.
				vEffPos.z -= 10.0f;
				if(m_pSphereMng.GetTakeEff() != null)
				{
					foreach(int i in m_pSphereMng.GetSelectedList())
					{
						m_pSphereMng.GetSphere(i).GetComponent<CZSphere>().SetTaken(true);

						GameObject pEff = Instantiate(m_pSphereMng.GetTakeEff(), Vector3.zero, Quaternion.identity) as GameObject;
						if(pEff != null)
						{
							pEff.transform.parent = m_pSphereMng.GetSphere(i).transform;
							pEff.transform.localPosition = vEffPos;
						}
					}
				}

				// Shows a notice when the girl now stands one level below her cap with no limit
				// sphere taken. The window sets STEP_WIN_BORN, but the next lines set STEP_RUN
				// straight away.
				if(IsLimitAvailable()){ ShowNoticeWindow((int)EZ_NOTICE_ID.LIMIT_RELEASED); }
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
				m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
			}
			else
			if(!ms_bTutorial && GSYS.CgiRet < 0)
			{
				// Failure is handled by the shared error case, which removes any window and
				// returns to STEP_RUN without applying the take.
				goto case (int)EZ_BOARD_SEQ.SERVER_ERROR;
			}
			break;
		// Waits for the stone spend that ClickBtnResetYes requests when the reset has a cost, then
		// wipes every sphere, resets the girl's parameters, unequips, saves and shows the reset
		// notice.
		case (int)EZ_BOARD_SEQ.STEP_RESET_WAIT:
			if(0 < GSYS.CgiRet)
			{
				m_pSphereMng.ResetAllSphere();
				m_GirlParam.ResetParam(m_GirlOrigin.rare, false);
				ms_GameSys._workUser.magicGirlList[m_iGirlIndex] = m_GirlParam;
				ms_GameSys._workUser.ForceEquipMagicOff(m_iGirlIndex, 2);
				gameSystem.CServerBridge.Save(false);
				ShowNoticeWindow((int)EZ_NOTICE_ID.SPHERE_RESET);
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
				m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
			}
			else
			if(GSYS.CgiRet < 0)
			{
				goto case (int)EZ_BOARD_SEQ.SERVER_ERROR;
			}
			break;
		// Waits for the one-stone spend of a single-sphere reset. On success the selected sphere
		// is removed from the girl's list and un-taken, the limit-taken flag is cleared if it was
		// the limit sphere, and stats are rebuilt from the remaining spheres.
		case (int)EZ_BOARD_SEQ.STEP_RESET_INDI:
			if(0 < GSYS.CgiRet)
			{
				// 効果の解除
				int iSphereId = m_pSphereMng.GetSelectedSphere();
				CZSphere pSphere = m_pSphereMng.GetSphere(iSphereId).GetComponent<CZSphere>();
				// Removing the id before ReCalcGirlParam is what keeps that sphere's effect out of
				// the rebuilt stats.
				m_GirlParam.sphereList.Remove(iSphereId);
				pSphere.SetTaken(false);
				if(pSphere.IsLimited())
				{
					m_pSphereMng.SetLimitedTaken(false);
				}
				ReCalcGirlParam();

				if(pSphere.IsStonable())
				{
					ms_GameSys._workUser.ForceEquipMagicOff(m_iGirlIndex, 2);
				}

				gameSystem.CServerBridge.Save(false);
				ShowNoticeWindow((int)EZ_NOTICE_ID.SPHERE_INDI_RESET);
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
				m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
			}
			else
			if(GSYS.CgiRet < 0)
			{
				goto case (int)EZ_BOARD_SEQ.SERVER_ERROR;
			}
			break;
		// Common exit for a failed request: closes any window, clears the board state and returns
		// to STEP_RUN.
		case (int)EZ_BOARD_SEQ.SERVER_ERROR:
			// ウィンドウ削除
			if(m_pWindow)
			{
				Destroy(m_pWindow);
				m_pWindow = null;
			}
			m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
			m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
			break;
		// CreateCommonWindow always enters this step; input stays blocked until the window script
		// reports ready.
		case (int)EZ_BOARD_SEQ.STEP_WIN_BORN:
			ms_GameSys.mdHideBtmText(false);
			if(m_pWinScript.IsReady()) 
			{
				m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
			}
			break;
		case (int)EZ_BOARD_SEQ.STEP_BTN_CANCEL://=キャンセル
			// The window is destroyed only after the NG button finishes its animation; the button
			// references are dropped with it because they belong to that window.
			if(!m_BtnNG.IsMoving())
			{
				// ウィンドウ削除
				if(m_pWindow)
				{
					Destroy(m_pWindow);
					m_pWindow = null;
					m_BtnNG = null;
					m_BtnOK = null;
					m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
				}
			}
			break;
		// Reached from ClickBtnOK or ClickIndiReset. After the OK button animation ends the window
		// closes and the stored take mode decides what happens next.
		case (int)EZ_BOARD_SEQ.STEP_BTN_GET:///=取得
	    	// ウィンドウ削除
			if(!m_BtnOK.IsMoving())
			{
				if(m_pWindow)
				{
					Destroy(m_pWindow);
					m_pWindow = null;
					m_BtnNG = null;
					m_BtnOK = null;
					m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RUN;
					// m_iSeqStep is set to STEP_RUN first, so the ClickBtnGet call for LIMITED and
					// LAST passes its step check and opens a second confirmation. Its OK then goes
					// through ClickBtnOK with mode NORMAL.
					switch(m_iTakeMode)
					{
					case (int)EZ_TAKE_MODE.MODE_NORMAL:
						// A normal take goes ahead only when UpdateExp found enough GP; otherwise
						// the window simply closes.
						if(m_iRemExp >= 0)
						{
							TakeSpehre();
						}
						break;
					case (int)EZ_TAKE_MODE.MODE_LIMITED:
					case (int)EZ_TAKE_MODE.MODE_LAST:
						ClickBtnGet(m_iTakeMode);
						break;
					case (int)EZ_TAKE_MODE.MODE_STONE:
						TakeSpehre(true);
						break;
					// A single reset saves, requests one stone and then waits in STEP_RESET_INDI.
					case (int)EZ_TAKE_MODE.MODE_RESET:
						gameSystem.CServerBridge.Save(false);

						GSYS.maseki_use(1);
						m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RESET_INDI;
						break;
					}
				}
			}
			break;
		case (int)EZ_BOARD_SEQ.STEP_BTN_RESET:
			break;
		// Waits for the back button animation, then restores the camera, the bottom text parent
		// and layer that Awake changed, and destroys the whole board root, this object included.
		case (int)EZ_BOARD_SEQ.STEP_TERM:
			if(!m_BtnBackObj.GetComponent<CZButton>().IsMoving()) 
			{
				GameObject pCamera = GameObject.Find("camera 1");
				if(pCamera != null) { pCamera.GetComponent<Camera>().enabled = true; }
				// テキストをスフィア一覧上に戻す
				m_BtmTxtObj.layer = LayerMask.NameToLayer("BottomMenu");
				m_trBtmBelt.parent			= GameObject.Find("BtmCanvas").transform;
				m_BtmTxtObj.transform.parent= GameObject.Find("BtmCanvas").transform;
				m_BtmTxtObj.GetComponent<CZBottomText>().SetBeltObj();
				// ホーム画面
				GameObject.Find("BtnHome").transform.SetAsLastSibling();
				Destroy(GameObject.Find("Root_SphereBoard"));
			}
			break;
		case (int)EZ_BOARD_SEQ.STEP_TUTORIAL:
			break;
		}

		// スフィア背後のCG光らせちゃったりします
		if(m_BGImage)
		{
			// Alpha pulse: the rising phase goes from 175/255 toward 1 and switches after 180
			// frames; the falling phase goes from 1 toward 175/255 and switches after 60 frames.
			// With Renvitor.Def.FPS at 60, each sine reaches its peak exactly when the phase ends,
			// so the two phases join without a jump.
			float fAlpha;
			if(m_bBGUp)
			{
				fAlpha	= (80.0f * Mathf.Sin((Mathf.PI/2) * m_iBGCount / (3 * Renvitor.Def.FPS)) + 175.0f) / 255.0f;
				if(m_iBGCount != 0 && m_iBGCount%180 == 0){ m_bBGUp = false; m_iBGCount = 0;  }
			}else
			{
				fAlpha	= (-80.0f * Mathf.Sin((Mathf.PI/2) * m_iBGCount / (1 * Renvitor.Def.FPS)) + 255.0f) / 255.0f;
				if(m_iBGCount != 0 && m_iBGCount%60 == 0) { m_bBGUp = true;  m_iBGCount = 0; }
			}
			Color clr = Color.white;
			clr.a = fAlpha;
			m_BGImage.color = clr;

			m_iBGCount++;
		}

		// 画面下.
		if(m_pWindow)
		{
			ms_GameSys.mdHideBtmText(false);
			CZBottomText.Instance.MoveText();
		}
		else
		{
			// ボトムテキスト表示.
			ms_GameSys.mdShowBtmText(Msg.MSG.BTM_GIRL_SPHERE);
		}

		// 入力系の判定
		if(m_BtnReset.IsActive())
		{
			// Reset is allowed only with no dialog open and a girl above level 1.
			m_BtnReset.interactable = (m_pWindow == null &&  m_GirlParam.level > 1);
			// ASSETS_SPHERE is 10, the value of STEP_RESET_WAIT, so the reset button stays
			// disabled while a full-reset request is pending.
			if(m_iSeqStep == ASSETS_SPHERE) { m_BtnReset.interactable = false; }
			m_BtnReset.GetComponentInChildren<TextMesh>().color = m_BtnReset.interactable ? mc_TextBase : mc_TextWhite;
		}
		// Back is disabled while any dialog is open and during the tutorial.
		m_BtnBackObj.GetComponent<UnityEngine.UI.Button>().interactable = (m_pWindow == null && !ms_bTutorial);

		/// ドラッグ禁止/許可
		m_ScrollRect.horizontal = !ms_bTutorial;
		m_ScrollRect.vertical = !ms_bTutorial;

		/// スフィアのポイント移動処理
		if(ms_bTutorial)
		{
			// Each frame covers 20% of the remaining distance; once the gap is under 0.2 the
			// position snaps and m_bMoveEnd turns true. A 10-unit gap, for example, becomes 8,
			// then 6.4, and so on.
			if((m_vDestBGPos - m_trSphereBG.localPosition).magnitude < 0.2f)
			{
				m_trSphereBG.localPosition = m_vDestBGPos;
				m_bMoveEnd = true;
			}
			else
			{
				m_trSphereBG.localPosition = Vector3.Lerp(m_trSphereBG.localPosition, m_vDestBGPos, 1.0f*0.2f);
			}
			m_trSphereBG.localScale = Vector3.Lerp(m_trSphereBG.localScale, m_vDestBGScale, 1.0f*0.2f);
		}
	}

	/// <summary>
	/// Loads the girl at iGirlIndex and her base data, and loads her face texture. An index outside
	/// 0 to MagicGirlCnt-1 leaves the state unchanged and returns false.
	/// </summary>
	public bool SetGirlParam(int iGirlIndex)
	{
		if(0 <= iGirlIndex && iGirlIndex < ms_GameSys._workUser.MagicGirlCnt)
		{
			m_GirlParam = ms_GameSys._workUser.magicGirlList[iGirlIndex];
			m_GirlOrigin = gameSystem.GetGirlOrigin()[m_GirlParam.id];
			m_iGirlIndex = iGirlIndex;
			SetGirlFace(ms_GameSys._workUser.magicGirlList[iGirlIndex].isBupTrans);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the face texture name from "player_icon", "_A_" or "_B_" depending on bTrans, and a
	/// four-digit id; id 12 with bTrans false gives "player_icon_A_0012" before get_file_name maps
	/// it. The resource id is used when the origin table can access it, otherwise the girl id. If
	/// the bundle or texture is missing, m_FaceTex stays null and SetSprite hides the face images.
	/// </summary>
	private void SetGirlFace(bool bTrans)
	{
		string pBundleName = gameSystem.getBundleName(ASSETS_BUST_I_P);
		string s = bTrans ? "_B_" : "_A_";
		int idForShow = (gameSystem.GetGirlOrigin().IsAccess(m_GirlOrigin.resId)) ? m_GirlOrigin.resId : m_GirlOrigin.id;
		string pTexName = gameSystem.get_file_name("player_icon" + s + string.Format("{0:D4}", idForShow));
		if(pBundleName == null)
		{
			Debug.Log("bundle null!!");
			return;
		}
		m_pFaceBundle = AssetBundle.CreateFromFile(pBundleName);
		if (m_pFaceBundle != null) m_FaceTex = m_pFaceBundle.Load(pTexName) as Texture2D;
	}

	/// <summary>
	/// Sets up texts for the girl chosen by SetGirlParam and caches the info panel's TextMesh
	/// objects by child name: Text_i and Param_i for i 0 to 5, Arrow_i and After_i for i 0 to 4.
	/// </summary>
	private void Initialize()
	{
		// Starts at STEP_READY so Update waits for the sphere manager.
		m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_READY;
		m_eInfoState = EZ_INFO_STATE.SHOW_STATUS;

		GameObject.Find("GirlName").GetComponent<TextMesh>().text = m_GirlOrigin.name;
		m_pWindow = null;
		m_TextError.renderer.enabled = false;
		m_TransBelt.GetTextMesh().renderer.enabled = false;
		// リセット有効
		m_BtnReset.gameObject.SetActive(gameSystem.CGameSetting.SphereResetFlag);
		// スフィア表示数
		m_pSphereMng.SetSphereNum(m_GirlOrigin.sphereNum);
		// ソートオーダー
		m_TransBelt.GetMeshRenderer().renderer.sortingOrder = 4;

		// 情報ウィンドウ取得
		m_aInfoText = new TextMesh[DZ_INFO1_NUM];
		m_aInfoParam = new TextMesh[DZ_INFO1_NUM];
		// Arrow and After arrays have one entry fewer, because the GP row (index 5) has no
		// before/after pair; the loop breaks before looking them up at i == 5.
		m_aArrow = new TextMesh[DZ_INFO1_NUM-1];
		m_aInfoAfter  = new TextMesh[DZ_INFO1_NUM-1];

		for(int i = 0; i < DZ_INFO1_NUM; i++)
		{
			
			string strObjName = "Text_" + i.ToString();
			m_aInfoText[i] = m_trInfoPanel1.FindChild(strObjName).GetComponent<TextMesh>();

			strObjName = "Param_" + i.ToString();
			m_aInfoParam[i] = m_trInfoPanel1.FindChild(strObjName).GetComponent<TextMesh>();

			if(i == (DZ_INFO1_NUM-1)){break;}
			strObjName = "Arrow_" + i.ToString();
			m_aArrow[i] = m_trInfoPanel1.FindChild(strObjName).GetComponent<TextMesh>();
			// Only row 0 (level) shows its arrow at first; rows 1 to 4 appear when a selection
			// changes that stat.
			m_aArrow[i].color = new Color(0xEB/255f, 0x0B/255f, 0x35/255f);
			if(i != 0)
			{
				m_aArrow[i].renderer.enabled = false;
			}

			strObjName = "After_" + i.ToString();
			m_aInfoAfter[i] = m_trInfoPanel1.FindChild(strObjName).GetComponent<TextMesh>();
			m_aInfoAfter[i].color = new Color(0xEB/255f, 0x0B/255f, 0x35/255f);
			if(i != 0)
			{
				m_aInfoAfter[i].renderer.enabled = false;
			}
		}
		// ステータス用レイアウト退避
		mc_vStatArrowPos3 = m_aArrow[3].transform.localPosition;
		mc_vStatArrowPos4 = m_aArrow[4].transform.localPosition;
		mc_vStatAfterPos3 = m_aInfoAfter[3].transform.localPosition;
		mc_vStatAfterPos4 = m_aInfoAfter[4].transform.localPosition;

		// 情報初期表示
		SetInfoParam();
		m_aInfoText[0].text = Msg.MSG.SPHERE_PARAM_LV;
		m_aInfoParam[0].text = m_GirlParam.level + "／" + GetGirlMaxLv();
		m_aArrow[0].text = string.Empty;
		m_aInfoAfter[0].text = string.Empty;
		m_aInfoText[5].text = "現在ＧＰ：";
		m_aInfoParam[5].text = ms_GameSys._workUser.exp.ToString();

		SwitchGetEnable(false);
	}

	/// STEPにごとに女の子の情報を更新
	private void UpdateGirlInfo()
	{
		// Called only from STEP_RUN, so in practice only the STEP_RUN case runs. It rewrites the
		// level, the stat or ability rows and the GP row every frame; the preview methods then
		// overlay their changes in the same frame.
		switch(m_iSeqStep)
		{
		case (int)EZ_BOARD_SEQ.STEP_LOAD:
		case (int)EZ_BOARD_SEQ.STEP_READY:
			break;
		case (int)EZ_BOARD_SEQ.STEP_RUN:
			m_aInfoText[0].text =  Msg.MSG.SPHERE_PARAM_LV;
			m_aInfoParam[0].text = string.Format("{0}／{1}", m_GirlParam.level, GetGirlMaxLv());
			string strTextColor = "<color=lime>";
			if(IsGirlLvMax())
			{
				m_aInfoParam[0].text = m_aInfoParam[0].text.Insert(0, strTextColor);
				m_aInfoParam[0].text += "</color>";
			}
			m_aArrow[0].text = string.Empty;
			m_aInfoAfter[0].text = string.Empty;

			// In SHOW_ABILITY each ability slot i fills row i+1, so the ability array must have at
			// most five entries. An id of 0 shows the "none" text.
			switch(m_eInfoState)
			{
			case EZ_INFO_STATE.SHOW_ABILITY:
				int iAblNum = m_GirlParam.ability.Length;
				for(int i = 0; i < iAblNum; i++)
				{
					if(m_GirlParam.ability[i] != 0)
					{
						m_aInfoText[i+1].text = gameSystem.GetActOrigin()[m_GirlParam.ability[i]].name;
					}else
					{
						m_aInfoText[i+1].text = Msg.MSG.SPHERE_ABILITY_NONE;
					}
				}
				// Ability mode hides the number, arrow and after columns of rows 1 to 4.
				for(int i = 1; i < 5; i++)
				{
					m_aInfoParam[i].renderer.enabled = false;
					m_aArrow[i].renderer.enabled = false;
					m_aInfoAfter[i].renderer.enabled = false;
				}
				break;
			case EZ_INFO_STATE.SHOW_STATUS:
				for(int i = 0; i < 6; i++)
				{
					m_aInfoParam[i].renderer.enabled = true;
				}
				SetInfoParam();
				// A stat already at GirlParamMax is wrapped in lime colour tags; HP and MP include
				// the level-based automatic bonus.
				if(IsParamMax(m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(m_GirlParam.level)))
				{
					m_aInfoParam[1].text = m_aInfoParam[1].text.Insert(0, strTextColor);
					m_aInfoParam[1].text += "</color>";
				}
				if(IsParamMax(m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(m_GirlParam.level)))
				{
					m_aInfoParam[2].text = m_aInfoParam[2].text.Insert(0, strTextColor);
					m_aInfoParam[2].text += "</color>";
				}
				if(IsParamMax(m_GirlOrigin.ma+m_GirlParam.maAdd))
				{
					m_aInfoParam[3].text = m_aInfoParam[3].text.Insert(0, strTextColor);
					m_aInfoParam[3].text += "</color>";
				}
				if(IsParamMax(m_GirlOrigin.md+m_GirlParam.mdAdd))
				{
					m_aInfoParam[4].text = m_aInfoParam[4].text.Insert(0, strTextColor);
					m_aInfoParam[4].text += "</color>";
				}
				break;
			}
			m_aInfoText[5].text = Msg.MSG.SPHERE_PARAM_CUR_EXP;
			m_aInfoParam[5].text = ms_GameSys._workUser.exp.ToString();
			break;
		}
	}

	/// <summary>
	/// HP and MP shown are base plus added plus the automatic bonus for the current level; MA and
	/// MD are base plus added only.
	/// </summary>
	private void SetInfoParam()
	{
		m_aInfoText[1].text = Msg.MSG.SPHERE_PARAM_HP;
		m_aInfoText[2].text = Msg.MSG.SPHERE_PARAM_MP;
		m_aInfoText[3].text = Msg.MSG.SPHERE_PARAM_MA;
		m_aInfoText[4].text = Msg.MSG.SPHERE_PARAM_MD;
		m_aInfoParam[1].text = (m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(m_GirlParam.level)).ToString();
		m_aInfoParam[2].text = (m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(m_GirlParam.level)).ToString();
		m_aInfoParam[3].text = (m_GirlOrigin.ma+m_GirlParam.maAdd).ToString();
		m_aInfoParam[4].text = (m_GirlOrigin.md+m_GirlParam.mdAdd).ToString();
	}

	/// 状態ごとにスフィアを更新
	private void UpdateSphereInfo()
	{
		// Refreshes the panel from the sphere manager's board state every frame in STEP_RUN; NONE
		// clears all preview and error texts and sets m_iDetailStep to 0 so the next selection
		// builds its detail again.
		switch(m_pSphereMng.GetBoardState())
		{
		case CZSphereMng.EZ_BOARD_STATE.NONE:
			for(int i = 1; i < 5; i++)
			{
				m_aArrow[i].renderer.enabled = false;
				m_aInfoAfter[i].renderer.enabled = false;
			}
			SwitchGetEnable(false);
			m_TextError.text = string.Empty;

			TextMesh pTextDetail = m_trInfoPanel1.FindChild("Text_Detail").GetComponent<TextMesh>();
			pTextDetail.text = string.Empty;

			TextMesh pParamReqExp = GameObject.Find("Param_ReqExp").GetComponent<TextMesh>();
			pParamReqExp.text = string.Empty;

			TextMesh pTextLimit = m_trInfoPanel1.FindChild("Text_Limit").GetComponent<TextMesh>();
			pTextLimit.text = string.Empty;
			m_iDetailStep = 0;

			m_BtnGetTxt.text = "取得する";
			break;
		// The Get button label switches to the reset text when an already-taken sphere is
		// selected, and back to the take text otherwise.
		case CZSphereMng.EZ_BOARD_STATE.NORMAL_SELECTED:
			UpdateSphereDetail();
			m_BtnGetTxt.text = "取得する";
			break;
		case CZSphereMng.EZ_BOARD_STATE.TAKEN_SELECTED:
			UpdateSphereDetail();
			SwitchGetEnable(true);
			m_BtnGetTxt.text = "リセット";
			break;
		default:
			m_BtnGetTxt.text = "取得する";
			break;
		}
	}

	/// <summary>
	/// Without an argument it describes the manager's selected sphere. Step 0 writes the effect and
	/// detail texts, decides whether Get is enabled and picks one error message; afterwards, every
	/// call only refreshes the GP and before/after preview while something is selected.
	/// </summary>
	public void UpdateSphereDetail(CZSphere pTarget = null)
	{
		// 詳細情報の表示
		CZSphere pSphere = pTarget==null ? m_pSphereMng.GetSphere(m_pSphereMng.GetSelectedSphere()).GetComponent<CZSphere>() : pTarget;
		switch(m_iDetailStep)
		{
		case 0:
			{
				TextMesh pTextLimit = m_trInfoPanel1.FindChild("Text_Limit").GetComponent<TextMesh>();
				pTextLimit.text = pSphere.GetEffectNameStr()
					+ pSphere.GetEffectValueStr();
				// For the four stat effects the raw effect value is appended after the name and
				// value strings.
				switch((CZSphere.EZ_SPHERE_EFFECT_ID)(pSphere.GetEffectId()))
				{
				case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MA:
				case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MD:
				case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_HP:
				case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MP:
					pTextLimit.text += " " + pSphere.GetEffectValue();
					break;
				}
				TextMesh pTextDetail = m_trInfoPanel1.FindChild("Text_Detail").GetComponent<TextMesh>();
				pTextDetail.text = pSphere.SetSphereDetailTxt();
				if(pSphere.IsLimited())
				{
					pTextDetail.text += "\n<color=#eb0b35>（リミットクォーツ）</color>";
				}else
				if(pSphere.IsStonable() && !pSphere.IsParentTaken())
				{
					pTextDetail.text += "\n<color=#eb0b35>（魔石 1 つで取得可能）</color>";
				}

				// A sphere with an empty effect name shows no detail text.
				if(pSphere.GetEffectNameStr()==string.Empty)
				{
					pTextDetail.text = string.Empty;
				}

				int iExtraExp = 0;
				bool bEnoughExp = IsEnoughExp(iExtraExp);
				// A stone sphere whose parent is not taken counts as affordable without GP, since
				// it is paid with one stone.
				if(pSphere.IsStonable() && !pSphere.IsParentTaken()){ bEnoughExp = true; }
				bool bAvailLv = (!IsGirlLvMax());
				// Get needs a non-empty selection and enough GP; it is forced off for a limit
				// sphere that cannot be released yet, and while any dialog is open.
				SwitchGetEnable(m_pSphereMng.GetSelectedList().Count > 0 && bEnoughExp);
				if(pSphere.IsLimited() && !IsLimitAvailable()
				|| m_pWindow != null)
				{
					SwitchGetEnable(false);
				}
				// The error line is visible exactly when Get is disabled; the checks below pick
				// the first matching reason in priority order.
				m_TextError.renderer.enabled = (!m_BtnGet.interactable);
				m_TextError.text = string.Empty;
				// 補正値表示を消す
				for(int i = 1; i < 5; i++)
				{
					m_aArrow[i].renderer.enabled = false;
					m_aInfoAfter[i].renderer.enabled = false;
				}
				// エラー表示
				if(m_TextError.renderer.enabled)
				{
					// Order matters: already taken, then level cap, then no link (refined for
					// limit spheres), then too little GP, then no magic stone. With none of these,
					// the line stays empty.
					if(pSphere.IsTaken())
					{
						m_TextError.text = Msg.MSG.SPHERE_ERROR_ALREADY_TAKE;
					}
					else
					if(!bAvailLv)
					{
						m_TextError.text = Msg.MSG.SPHERE_ERROR_ALREADY_MAX_LV;
					}
					else
					if(!pSphere.IsAvailable() && !pSphere.IsSelected() && IsEnoughExp(iExtraExp))
					{
						m_TextError.text = Msg.MSG.SPHERE_ERROR_NO_LINK;
						if(pSphere.IsLimited())
						{
							if(m_pSphereMng.IsLimitedTaken())
							{
								m_TextError.text = Msg.MSG.SPHERE_ERROR_OTHER_LIMIT;
							}
							else
							if(!IsLimitAvailable())
							{
								m_TextError.text = string.Format(Msg.MSG.SPHERE_ERROR_NOT_ENOUGH_LV, GetGirlMaxLv()-1);
							}
						}
					}
					else
					if(!bEnoughExp)
					{
						m_TextError.text = Msg.MSG.SPHERE_ERROR_NOT_ENOUGH_EXP;
					}
					else
					if(pSphere.IsStonable() && ms_GameSys._workUser.MagicStone == 0)
					{
						m_TextError.text = Msg.MSG.SPHERE_ERROR_NOT_ENOUGH_STONE;
					}
				}
				m_iDetailStep++;
				break;
			}
		default:
			break;
		}

		// The GP cost and stat preview are skipped when the sphere is already taken or the girl is
		// capped, so those screens keep their plain values.
		if( m_TextError.text != Msg.MSG.SPHERE_ERROR_ALREADY_TAKE &&
			m_TextError.text != Msg.MSG.SPHERE_ERROR_ALREADY_MAX_LV &&
			m_pSphereMng.GetSelectedList().Count > 0)
		{
			UpdateExp();
			ShowParamBeforeAfter();
		}
	}

	/// <summary>
	/// Only for NORMAL_SELECTED: reads the required GP from the manager's update totals, stores
	/// current and remaining GP for STEP_BTN_GET, and shows the cost as a red negative number.
	/// </summary>
	public void UpdateExp()
	{
		if(m_pSphereMng.GetBoardState() == CZSphereMng.EZ_BOARD_STATE.NORMAL_SELECTED)
		{
			TextMesh pTextCurExp = GameObject.Find("Param_ReqExp").GetComponent<TextMesh>();
			m_iCurExp = ms_GameSys._workUser.exp;
			m_iReqExp = m_pSphereMng.GetUpdateParam().iReqExp;
			// For example, 500 GP with a cost of 650 leaves m_iRemExp at -150, so confirming a
			// normal take does nothing.
			m_iRemExp = m_iCurExp - m_iReqExp;
			// "必要GP"
			pTextCurExp.text = "－" + m_iReqExp.ToString();
			pTextCurExp.color = Color.red;
			GameObject.Find("Text_ReqExp").GetComponent<TextMesh>().text = Msg.MSG.SPHERE_PARAM_REQ_EXP;
		}
	}

	/// <summary>
	/// Single-sphere preview: the level row shows one level up, and one stat row shows its current
	/// value plus the sphere's effect value, clamped to 1 to GirlParamMax. HP and MP also preview
	/// the automatic bonus of the next level.
	/// </summary>
	private void ShowParamBeforeAfter(CZSphere pSphere)
	{
		m_aArrow[0].renderer.enabled = true;
		m_aInfoAfter[0].renderer.enabled = true;
		m_aInfoParam[0].text = string.Format("{0}／{1}", m_GirlParam.level, GetGirlMaxLv());
		m_aArrow[0].text =  "→";
		m_aInfoAfter[0].text = string.Format("{0}／{1}", m_GirlParam.level+1, GetGirlMaxLv());

		switch(m_eInfoState)
		{
		case EZ_INFO_STATE.SHOW_STATUS:
			m_aArrow[3].renderer.enabled = false;
			m_aInfoAfter[3].renderer.enabled = false;
			// Xが動いちゃうので固定してみましょう
			m_aArrow[3].transform.localPosition = mc_vStatArrowPos3;
			m_aInfoAfter[3].transform.localPosition = mc_vStatAfterPos3;
			m_aArrow[4].renderer.enabled = false;
			m_aInfoAfter[4].renderer.enabled = false;
			m_aArrow[4].transform.localPosition = mc_vStatArrowPos4;
			m_aInfoAfter[4].transform.localPosition = mc_vStatAfterPos4;
			// Rows 3 and 4 are hidden and moved back to their saved positions first, so only rows
			// reached below are shown this frame.
			int iShownId = -1;
			int iShowValue = -1;
			int iBeforeHp = m_GirlOrigin.hp+m_GirlParam.hpAdd;
			int iAfterHp = iBeforeHp + m_GirlParam.GetAutoHp(m_GirlParam.level+1);
			int iBeforeMp = m_GirlOrigin.mp+m_GirlParam.mpAdd;
			int iAfterMp = iBeforeMp + m_GirlParam.GetAutoMp(m_GirlParam.level+1);
			// The effect id chooses the row: HP 1, MP 2, MA 3, MD 4; any other effect leaves
			// iShownId at -1 and no stat row changes.
			switch(pSphere.GetEffectId())
			{
			case (int)CZSphere.EZ_SPHERE_EFFECT_ID.EFF_HP:	///< HP増加
				iShownId = 1;
				iShowValue = m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(m_GirlParam.level+1);
				break;
			case (int)CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MP:	///< MP増加
				iShownId = 2;
				iShowValue = m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(m_GirlParam.level+1);
				break;
			case (int)CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MA:	///< MA増加
				iShownId = 3;
				iShowValue = m_GirlOrigin.ma+m_GirlParam.maAdd;
				break;
			case (int)CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MD:	///< MD増加
				iShownId = 4;
				iShowValue = m_GirlOrigin.md+m_GirlParam.mdAdd;
				break;
			}
			// 変動値の表示
			if(iShownId != -1)
			{
				// 規定値を超えていたら非表示
				bool bAvailable = true;
				// A stat that is already capped shows no arrow.
				switch(iShownId)
				{
				case 1:	bAvailable = (!IsParamMax(m_GirlOrigin.hp+m_GirlParam.hpAdd));break;
				case 2: bAvailable = (!IsParamMax(m_GirlOrigin.mp+m_GirlParam.mpAdd));break;
				case 3: bAvailable = (!IsParamMax(m_GirlOrigin.ma+m_GirlParam.maAdd));break;
				case 4: bAvailable = (!IsParamMax(m_GirlOrigin.md+m_GirlParam.mdAdd));break;
				}
				if(bAvailable)
				{
					m_aArrow[iShownId].renderer.enabled = true;
					m_aArrow[iShownId].text = "→";
					m_aInfoAfter[iShownId].renderer.enabled = true;
					iShowValue += pSphere.GetEffectValue();
					iShowValue = Mathf.Clamp(iShowValue, 1, gameSystem.CGameSetting.GirlParamMax);
					m_aInfoAfter[iShownId].text = iShowValue.ToString();
				}
			}
			// HPの自動補正計算
			if(iShownId !=1 && (iBeforeHp != iAfterHp) && !IsParamMax(m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(m_GirlParam.level+1)))
			{
				// HP and MP rows not picked by the effect still show a change when levelling up
				// alters their automatic bonus and the new value is below the cap.
				m_aArrow[1].renderer.enabled = true;
				m_aArrow[1].text = "→";
				m_aInfoAfter[1].renderer.enabled = true;
				iShowValue = m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(m_GirlParam.level+1);
				iShowValue = Mathf.Clamp(iShowValue, 1, gameSystem.CGameSetting.GirlParamMax);
				m_aInfoAfter[1].text = iShowValue.ToString();
			}
			// MPの自動補正計算
			if(iShownId !=2 && (iBeforeMp != iAfterMp) && !IsParamMax(m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(m_GirlParam.level+1)))
			{
				m_aArrow[2].renderer.enabled = true;
				m_aArrow[2].text = "→";
				m_aInfoAfter[2].renderer.enabled = true;
				iShowValue = m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(m_GirlParam.level+1);
				iShowValue = Mathf.Clamp(iShowValue, 1, gameSystem.CGameSetting.GirlParamMax);
				m_aInfoAfter[2].text = iShowValue.ToString();
			}
			break;
		case EZ_INFO_STATE.SHOW_ABILITY:
			int iAftActId = -1;
			iShownId = -1;
			// In ability mode, effect ids above 5 are handled as abilities: the effect value is
			// the action id, placed in the first empty slot in red.
			if(pSphere.GetEffectId() > 5)
			{
				iAftActId = pSphere.GetEffectValue();
				for(int j = 0; j < m_GirlParam.ability.Length; j++)
				{
					if(m_GirlParam.ability[j] == 0)
					{
						iShownId = j+1;
						break;
					}
				}
			}
			if(iShownId != -1 && iAftActId > 0)
			{
				m_aInfoText[iShownId].text = DZ_TEXT_COLOR_RED + gameSystem.GetActOrigin()[iAftActId].name + "</color>";
			}
			break;
		}
	}

	/// <summary>
	/// Preview for the whole selection, driven by the manager's summed update totals: the level row
	/// shows level + iLV, and each stat with a change shows its value before and after.
	/// </summary>
	private void ShowParamBeforeAfter()
	{
		m_aArrow[0].renderer.enabled = true;
		m_aInfoAfter[0].renderer.enabled = true;
		m_aInfoParam[0].text = string.Format("{0}／{1}", m_GirlParam.level, GetGirlMaxLv());
		m_aArrow[0].text =  "→";
		// For example, level 10 with iLV 3 and a cap of 50 shows "10／50 → 13／50".
		m_aInfoAfter[0].text = string.Format("{0}／{1}", m_GirlParam.level+m_pSphereMng.GetUpdateParam().iLV, GetGirlMaxLv());

		int iShowValue;
		switch(m_eInfoState)
		{
		case EZ_INFO_STATE.SHOW_STATUS:
			m_aArrow[3].renderer.enabled = false;
			m_aInfoAfter[3].renderer.enabled = false;
			// Xが動いちゃうので固定してみましょう
			m_aArrow[3].transform.localPosition = mc_vStatArrowPos3;
			m_aInfoAfter[3].transform.localPosition = mc_vStatAfterPos3;
			m_aArrow[4].renderer.enabled = false;
			m_aInfoAfter[4].renderer.enabled = false;
			m_aArrow[4].transform.localPosition = mc_vStatArrowPos4;
			m_aInfoAfter[4].transform.localPosition = mc_vStatAfterPos4;
			int iShownId = -1;
			int iBeforeHp = m_GirlOrigin.hp+m_GirlParam.hpAdd;
			int iHpPoint = 0;
			int iBeforeMp = m_GirlOrigin.mp+m_GirlParam.mpAdd;
			int iMpPoint = 0;
            // The level the girl would reach with the whole selection; the HP and MP "before"
            // values use its automatic bonus.
            int iLvPoint = m_GirlParam.level + m_pSphereMng.GetUpdateParam().iLV;

			iShownId = 1;
			iBeforeHp = m_GirlOrigin.hp+m_GirlParam.hpAdd + m_GirlParam.GetAutoHp(iLvPoint);
            // 成長で加算されるHPが成長度とレベルによって決まる様になったので、純粋にGirlParamから数値を取ってこれない為ここで修正。
			iHpPoint = m_GirlParam.GetAutoHp(iLvPoint) + m_pSphereMng.GetUpdateParam().iHP;
			// The HP row is skipped when both the bonus and the sphere total are zero, or when
			// base plus added HP is already capped.
			if(iHpPoint != 0 && !IsParamMax(m_GirlOrigin.hp+m_GirlParam.hpAdd))
			{
				ChangeBeforeAfterText(iShownId, iBeforeHp, m_pSphereMng.GetUpdateParam().iHP);
			}

			iShownId = 2;
			iBeforeMp = m_GirlOrigin.mp+m_GirlParam.mpAdd + m_GirlParam.GetAutoMp(iLvPoint);
			iMpPoint = m_GirlParam.GetAutoMp(iLvPoint) + m_pSphereMng.GetUpdateParam().iMP;
			if(iMpPoint != 0 && !IsParamMax(m_GirlOrigin.mp+m_GirlParam.mpAdd))
			{
				ChangeBeforeAfterText(iShownId, iBeforeMp, m_pSphereMng.GetUpdateParam().iMP);
			}
			
			bool 	bAvailable;
			// MA and MD rows appear only for a positive total and a stat below the cap; they have
			// no level bonus.
			if(m_pSphereMng.GetUpdateParam().iMA > 0)
			{
				iShownId = 3;
                iShowValue = m_GirlOrigin.ma + m_GirlParam.maAdd;
				bAvailable = !IsParamMax(iShowValue);
				if(bAvailable)
				{
					ChangeBeforeAfterText(iShownId, iShowValue, m_pSphereMng.GetUpdateParam().iMA);
				}
			}
			if(m_pSphereMng.GetUpdateParam().iMD > 0)
			{
				iShownId = 4;
                iShowValue = m_GirlOrigin.md + m_GirlParam.mdAdd;
				bAvailable = !IsParamMax(iShowValue);
				if(bAvailable)
				{
					ChangeBeforeAfterText(iShownId, iShowValue, m_pSphereMng.GetUpdateParam().iMD);
				}
			}

			break;
		case EZ_INFO_STATE.SHOW_ABILITY:
			int iAftActId = -1;
			iShownId = -1;
			int iAttrUsed = 0;
			// Each new ability takes the next empty slot after the one used before it. With slots
			// {5, 0, 0, 0} and new abilities {7, 9}, action 7 goes to row 2 and action 9 to row 3;
			// once no empty slot is left, the remaining ones are not shown.
			foreach(int i in m_pSphereMng.GetUpdateParam().aiAbility)
			{
				iShownId = -1;
				iAftActId = i;
				for(int j = iAttrUsed; j < m_GirlParam.ability.Length; j++)
				{
					if(m_GirlParam.ability[j] == 0)
					{
						iShownId = j+1;
						iAttrUsed = j+1;
						break;
					}
				}
				if(iShownId != -1 && iAftActId > 0)
				{
					m_aInfoText[iShownId].text = DZ_TEXT_COLOR_RED + gameSystem.GetActOrigin()[iAftActId].name + "</color>";
				}
			}
			break;
		}
	}

	/// <summary>
	/// Shows the arrow and the value after the change in row iShowId; the result is clamped to 1 to
	/// GirlParamMax, so a stat at 990 with +20 shows the cap when the cap is below 1010.
	/// </summary>
	private void ChangeBeforeAfterText(int iShowId, int iShowValue, int iAddValue)
	{
		m_aArrow[iShowId].renderer.enabled = true;
		m_aArrow[iShowId].text = "→";
		m_aInfoAfter[iShowId].renderer.enabled = true;
		iShowValue += iAddValue;
		iShowValue = Mathf.Clamp(iShowValue, 1, gameSystem.CGameSetting.GirlParamMax);
		m_aInfoAfter[iShowId].text = iShowValue.ToString();
	}

	/// スフィアのリミット解除が可能か判別
	public bool IsLimitAvailable() { return m_GirlParam.level == (GetGirlMaxLv()-1) && (!m_pSphereMng.IsLimitedTaken()); }
	/// Paramシステム
	private bool IsParamMax(int iParam){ return iParam >= gameSystem.CGameSetting.GirlParamMax; }
	/// Exp,Levelシステム
	public int GetGirlMaxLv(){ return m_GirlOrigin.levelMax; }
	/// <summary>
	/// Limit release (IsLimitAvailable above) needs the level to be exactly one below the cap and
	/// no limit sphere taken yet; for a cap of 50 that is level 49.
	/// </summary>
	public bool IsGirlLvMax() { return m_GirlParam.level == GetGirlMaxLv(); }

	/// <summary>
	/// One-button notice: the NG image is hidden, OK is moved to x 0, and OK leads to
	/// ClickNoticeOK. Like every dialog it starts with STEP_WIN_BORN.
	/// </summary>
	private void ShowNoticeWindow(int iNoticeId)
	{
		CreateCommonWindow();
		m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Image>().enabled = false;
		Transform pOkBtnTr = m_pWindow.transform.FindChild("BtnOK");
		Vector3 vMove = pOkBtnTr.localPosition;
		// Only the x of the OK button changes; its y and z stay as in the prefab.
		vMove.x = 0;
		pOkBtnTr.localPosition = vMove;
		UnityEngine.UI.Image pOkBtnImg = m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Image>();
		pOkBtnImg.sprite = m_SprOK;
		m_pWinScript.GetTextL().text = string.Empty;
		m_pWinScript.GetTextR().text = "OK";
		switch(iNoticeId)
		{
		case (int)EZ_NOTICE_ID.LIMIT_RELEASED:
			m_pWinScript.GetMainText().text = Msg.MSG.SPHERE_NOTICE_LIMIT_RELEASE;
			break;
		case (int)EZ_NOTICE_ID.SPHERE_RESET:
			m_pWinScript.GetMainText().text = Msg.MSG.SPHERE_NOTICE_BOARD_RESET;
			break;
		case (int)EZ_NOTICE_ID.SPHERE_INDI_RESET:
			m_pWinScript.GetMainText().text = Msg.MSG.SPHERE_NOTICE_INDI_RESET;
			break;
		case (int)EZ_NOTICE_ID.SERVER_ERROR:
			m_pWinScript.GetMainText().text = Msg.MSG.ERROR_SERVER_TRANS;
			break;
		}
		m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickNoticeOK(); } );
	}
	/// <summary>
	/// Closes the notice through STEP_BTN_CANCEL, which waits for m_BtnNG to finish moving; that is
	/// the hidden NG button of the notice window.
	/// </summary>
	private void ClickNoticeOK()
	{
		if(m_pWindow)
		{
			Velroren.SndDrv.se_req_num(302);
			m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_BTN_CANCEL;
		}
	}

	/// <summary>
	/// Opens the take or reset confirmation for the selection. iCount is an EZ_TAKE_MODE value: 0
	/// comes from the Get button, while 1 and 2 come from STEP_BTN_GET for the extra limit or
	/// last-level confirmation and are allowed while a window reference exists.
	/// </summary>
	public void ClickBtnGet(int iCount)
	{
		if(m_iSeqStep != (int)EZ_BOARD_SEQ.STEP_RUN) {return;}

		// GETボタンのレイアウト座標でREC申請
		if(CheckTutorialBtn(m_BtnGet.transform.localPosition + m_BtnGet.transform.parent.localPosition)) {return; }

		// Nothing opens when the board has no selection.
		if(m_pWindow == null || iCount > 0)
		{
			if(m_pSphereMng.GetBoardState() == CZSphereMng.EZ_BOARD_STATE.NONE){return;}
			Velroren.SndDrv.se_req_num(301);

			CreateCommonWindow();
			m_pSphereMng.ShowLastQuartzInfo();

			CZSphere pSphere = m_pSphereMng.GetSphere(m_pSphereMng.GetSelectedSphere()).GetComponent<CZSphere>();
			TextMesh pText = m_pWindow.transform.FindChild("Panel").FindChild("Text").GetComponent<TextMesh>();
			// A selected sphere that is already taken asks about a single reset, costing one
			// stone, instead of a take.
			if(pSphere.State == CZSphere.EZ_SPHERE_STATE.SELECTED_TAKEN)
			{
				pText.text = Msg.MSG.SPHERE_ASK_INDI_RESET;
				m_pWinScript.ShowNumPanel(m_SprStoneIcon, ms_GameSys._workUser.MagicStone, -8.0f);
				m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickIndiReset(); } );
			}else
			{
				bool bStoneSelect = false;

				switch(iCount)
				{
				case (int)EZ_TAKE_MODE.MODE_NORMAL:// 通常
					// A stone sphere whose parent is not taken goes to the stone text and is
					// marked so that OK takes it for one stone.
					if(pSphere.IsStonable() && !pSphere.IsParentTaken()){ bStoneSelect = true; goto case (int)EZ_TAKE_MODE.MODE_STONE; }
					
					string strText1 = m_pSphereMng.GetSelectedList().Count > 1 ? Msg.MSG.SPHERE_ASK_TAKE_SPHERE_MULTI : Msg.MSG.SPHERE_ASK_TAKE_SPHERE;
					pText.text = string.Empty;
					// With one sphere selected, its effect is named in red above the question;
					// with several, only the plural question is shown.
					if(m_pSphereMng.GetSelectedList().Count <= 1)
					{
						CZSphere pTargetSphere = m_pSphereMng.GetSphere(m_pSphereMng.GetSelectedList()[0]).GetComponent<CZSphere>();
						pText.text += DZ_TEXT_COLOR_RED
							+ pTargetSphere.GetEffectNameStr()
							+ pTargetSphere.GetEffectValueStr() + "</color>\n";
					}
					pText.text += strText1;
					break;
				case (int)EZ_TAKE_MODE.MODE_LIMITED:// 特殊読み込み
					pText.text = Msg.MSG.SPHERE_ASK_TAKE_LIMIT;
					break;
				case (int)EZ_TAKE_MODE.MODE_LAST:// 全部読み込む
					pText.text = Msg.MSG.SPHERE_ASK_TAKE_LAST;
					break;
				case (int)EZ_TAKE_MODE.MODE_STONE:
					pText.text = DZ_TEXT_COLOR_RED
						+ pSphere.GetEffectNameStr()
						+ pSphere.GetEffectValueStr() + "</color>\n"
						+ Msg.MSG.SPHERE_ASK_USE_STONE;
					m_pWinScript.ShowNumPanel(m_SprStoneIcon, ms_GameSys._workUser.MagicStone, -16.0f);
					break;
				}

				// Only the first confirmation chooses a follow-up mode: stone, then limit sphere,
				// then the last level before the cap. Any other case, and every second
				// confirmation, confirms with NORMAL.
				int iTakeStep = 0;
				if(iCount == (int)EZ_TAKE_MODE.MODE_NORMAL)
				{
					if(bStoneSelect){     iTakeStep = (int)EZ_TAKE_MODE.MODE_STONE;
					}else if(pSphere.IsLimited()){iTakeStep = (int)EZ_TAKE_MODE.MODE_LIMITED;
					}else if(IsLimitAvailable()){ iTakeStep = (int)EZ_TAKE_MODE.MODE_LAST; }
				}
				// The lambda captures this call's iTakeStep, so each window confirms the mode that
				// was chosen when it opened.
				m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickBtnOK(iTakeStep); } );
			}

			UnityEngine.UI.Image pOkBtnImg = m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Image>();
			UnityEngine.UI.Image pNgBtnImg = m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Image>();
			pOkBtnImg.sprite = m_SprOK;
			pNgBtnImg.sprite = m_SprNG;
			m_pWinScript.GetTextL().text = Msg.MSG.dialog_cancel;
			m_pWinScript.GetTextR().text = Msg.MSG.dialog_ok;
			m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickBtnNG(); } );
		}
	}

	/// <summary>
	/// OK for a take: stores the mode and, if a window is open, moves to STEP_BTN_GET, which acts
	/// after the button animation. The tutorial check and the STEP_RUN check can swallow the click.
	/// </summary>
	public void ClickBtnOK(int iCount)
	{
		// OKボタンのレイアウト座標でREC申請
		if(CheckTutorialBtn((m_BtnOK.transform.localPosition + m_BtnOK.transform.parent.localPosition))) {return; }
		if(m_iSeqStep != (int)EZ_BOARD_SEQ.STEP_RUN) {return;}
		Velroren.SndDrv.se_req_num(301);
		if(m_pWindow)
		{
			m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_BTN_GET;
		}
		// The mode is stored even when no window is open; it is used only when STEP_BTN_GET is
		// reached.
		m_iTakeMode = iCount;
	}

	/// <summary>
	/// OK of the single-reset question: stores MODE_RESET so that STEP_BTN_GET requests one stone
	/// and waits in STEP_RESET_INDI.
	/// </summary>
	public void ClickIndiReset()
	{
		// OKボタンのレイアウト座標でREC申請
		if(CheckTutorialBtn((m_BtnOK.transform.localPosition + m_BtnOK.transform.parent.localPosition))) {return; }
		if(m_iSeqStep != (int)EZ_BOARD_SEQ.STEP_RUN) {return;}
		Velroren.SndDrv.se_req_num(301);
		m_iTakeMode = (int)EZ_TAKE_MODE.MODE_RESET;
		if(m_pWindow)
		{
			m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_BTN_GET;
		}
	}

	/// スフィアをゲットストリーム
	public void TakeSpehre(bool bStone = false)
	{
		// Saves first, then requests the spend: one stone for a stone take, otherwise the required
		// GP when it is positive. A free take just waits for a request result in STEP_SERVER.
		gameSystem.CServerBridge.Save(false);
		if(bStone)
		{
			GSYS.maseki_use(1);
		}else
		if(0 < m_iReqExp)
		{
			GSYS.use_gp(m_iReqExp);
		}
		m_iTransTime = 0;
		m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_SERVER;
	}

	/// 単体解除ストリーム
	public void ResetIndiSphere()
	{
	}
	/// <summary>
	/// The NG position is checked only while a window exists. Cancelling closes the window through
	/// STEP_BTN_CANCEL and always clears the board state, which also drops the preview.
	/// </summary>
	public void ClickBtnNG()
	{
		// NGボタンのレイアウト座標でREC申請
		if((m_BtnNG != null) && CheckTutorialBtn((m_BtnNG.transform.localPosition + m_BtnNG.transform.parent.localPosition))) {return; }

		if(m_iSeqStep != (int)EZ_BOARD_SEQ.STEP_RUN) {return;}
		Velroren.SndDrv.se_req_num(302);
		if(m_pWindow)
		{
			m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_BTN_CANCEL;
		}
		m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
	}

	/// <summary>
	/// Switches the panel between stats and abilities and swaps the toggle sprite; only in STEP_RUN
	/// and if the tutorial check lets the click through.
	/// </summary>
	public void ClickBtnChange()
	{
		if(!IsActive()){return;}
		if( CheckTutorialBtn(m_BtnChange.transform.localPosition + m_BtnChange.transform.parent.localPosition)) {return;}
		Velroren.SndDrv.se_req_num(301);
		switch(m_eInfoState)
		{
		case EZ_INFO_STATE.SHOW_STATUS:
			m_eInfoState = EZ_INFO_STATE.SHOW_ABILITY;
			m_BtnChange.GetComponent<UnityEngine.UI.Image>().sprite = m_SprAbility;
			break;
		case EZ_INFO_STATE.SHOW_ABILITY:
			m_eInfoState = EZ_INFO_STATE.SHOW_STATUS;
			m_BtnChange.GetComponent<UnityEngine.UI.Image>().sprite = m_SprStatus;
			break;
		}
	}
	/// <summary>
	/// Back closes the board only in STEP_RUN and never during the tutorial.
	/// </summary>
	public void ClickBtnBack()
	{
		if(!IsActive()){return;}
		if(ms_bTutorial){return;}
		Velroren.SndDrv.se_req_num(302);
		m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_TERM;
	}
	/// <summary>
	/// Clears the current selection without opening a dialog.
	/// </summary>
	public void ClickBtnCancel()
	{
		if(!IsActive()){return;}
		if(ms_bTutorial){return;}
		if(m_iSeqStep != (int)EZ_BOARD_SEQ.STEP_RUN) {return;}
		Velroren.SndDrv.se_req_num(302);
		m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
	}

	/// <summary>
	/// Three-stage full reset: iCount 0 asks with the stone cost and balance, 1 and 2 ask again,
	/// and each OK calls back with the count raised by one. The third OK reaches ClickBtnResetYes
	/// with 3, which pays or resets.
	/// </summary>
	public void ClickBtnReset(int iCount)
	{
		if(!IsActive()){return;}
		// Unlike the other buttons, only the reset button's own local position is passed to the
		// tutorial check.
		if(CheckTutorialBtn(m_BtnReset.transform.localPosition)){ return; }
		if(m_iSeqStep == (int)EZ_BOARD_SEQ.STEP_TERM) {return;}
		// Any selection is cleared first so the preview does not stay on screen behind the
		// question.
		if(m_pWindow == null || iCount > 0)
		{
			if(m_pSphereMng.GetSelectedList().Count > 0)
			{
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
			}
			CreateCommonWindow();
			TextMesh pText = m_pWindow.transform.FindChild("Panel").transform.FindChild("Text").GetComponent<TextMesh>();
			UnityEngine.UI.Image pOkBtnImg = m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Image>();
			UnityEngine.UI.Image pNgBtnImg = m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Image>();
			pOkBtnImg.sprite = m_SprOK;
			pNgBtnImg.sprite = m_SprNG;
			m_pWinScript.GetTextL().text = Msg.MSG.dialog_cancel;
			m_pWinScript.GetTextR().text = Msg.MSG.dialog_ok;
			switch(iCount)
			{
			case 0:
				pText.text = string.Format(Msg.MSG.SPHERE_ASK_RESET_1, GetResetCost(m_GirlOrigin.rare));
				m_pWinScript.ShowNumPanel(m_SprStoneIcon, ms_GameSys._workUser.MagicStone, 0.0f);
				Velroren.SndDrv.se_req_num(302);
				break;
			case 1:
				pText.text = Msg.MSG.SPHERE_ASK_RESET_2;
				break;
			case 2:
				pText.text = Msg.MSG.SPHERE_ASK_RESET_3;
				break;
			}
			// Both lambdas share the captured iCount, so the pre-increment passes 1 after the
			// first dialog, 2 after the second and 3 after the third.
			m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickBtnResetYes(++iCount); } );
			m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () => { ClickBtnResetNo(++iCount); } );
		}
	}
	/// <summary>
	/// Closes the current question, then either asks the next one (count below 3) or carries out
	/// the reset.
	/// </summary>
	public void ClickBtnResetYes(int iCount)
	{
		if(m_pWindow)
		{
			Velroren.SndDrv.se_req_num(301);
			Destroy(m_pWindow);
			m_pWindow = null;
		}

		// Asking again through ClickBtnReset works because that method creates a new window and
		// the destroyed one has already been cleared.
		if(iCount < 3)
		{
			ClickBtnReset(iCount);
		}else
		{
			int iResetCost = GetResetCost(m_GirlOrigin.rare);
			// A positive cost is spent in stones and finished in STEP_RESET_WAIT; a zero cost
			// resets the board, the girl's parameters and her equipment at once and saves.
			if(iResetCost > 0)
			{
				GSYS.maseki_use(iResetCost);
				m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_RESET_WAIT;
			}else
			{
				m_pSphereMng.ResetAllSphere();
				m_GirlParam.ResetParam(m_GirlOrigin.rare, false);
				ms_GameSys._workUser.magicGirlList[m_iGirlIndex] = m_GirlParam;
				ms_GameSys._workUser.ForceEquipMagicOff(m_iGirlIndex, 2);
				gameSystem.CServerBridge.Save(false);
				ShowNoticeWindow((int)EZ_NOTICE_ID.SPHERE_RESET);
			}
		}
	}
	/// <summary>
	/// Closes the question; the count is ignored, so the reset chain stops.
	/// </summary>
	public void ClickBtnResetNo(int iCount)
	{
		if(m_pWindow)
		{
			Velroren.SndDrv.se_req_num(302);
			Destroy(m_pWindow);
			m_pWindow = null;
		}			
	}

	/// リセット時のストーン使用量
	private int GetResetCost(gameSystem.RareType eRare)
	{
		// Rarities R, SR, SSR and UR read their own cost setting; any other rarity costs 0, which
		// makes ClickBtnResetYes reset without a server request.
		int iCost = 0;
		switch(eRare)
		{
		case gameSystem.RareType.R:
			iCost = gameSystem.CGameSetting.ResetCostB;
			break;
		case gameSystem.RareType.SR:
			iCost = gameSystem.CGameSetting.ResetCostA;
			break;
		case gameSystem.RareType.SSR:
			iCost = gameSystem.CGameSetting.ResetCostS;
			break;
		case gameSystem.RareType.UR:
			iCost = gameSystem.CGameSetting.ResetCostSS;
			break;
		}
		return iCost;
	}

	/// <summary>
	/// Applies the sprites made in SetSprite to the fixed buttons; the disabled state of Reset, Get
	/// and Cancel shows m_SprEnable through the sprite-swap state.
	/// </summary>
	private void SetBtnTexture()
	{
		// 戻るボタン
		UnityEngine.UI.Image BtnBack = m_BtnBackObj.GetComponent<UnityEngine.UI.Image>();
		// Sprite.Create builds a new sprite from the sys08 sheet; the button is resized to the
		// rect's pixel size so the image is not stretched.
		Sprite SprBackBtn = Sprite.Create(m_MenuTex08, mc_BackBtnRect, Vector2.zero);
		BtnBack.sprite = SprBackBtn;
		Vector2 vBackSize = new Vector2(mc_BackBtnRect.width, mc_BackBtnRect.height);
		BtnBack.GetComponent<RectTransform>().sizeDelta = vBackSize;
		m_BtnBackObj.GetComponentInChildren<MeshRenderer>().renderer.sortingOrder = 2;

		// リセットボタン
		m_BtnReset.transition = Selectable.Transition.SpriteSwap;
		UnityEngine.UI.Image BtnReset = m_BtnReset.GetComponent<UnityEngine.UI.Image>();
		Sprite SprReset = Sprite.Create(m_MenuTex08, mc_NGBtnRect, Vector2.zero);
		BtnReset.sprite = m_SprCancel;
		m_BtnReset.GetComponentInChildren<MeshRenderer>().renderer.sortingOrder = 1;
		// SpriteState is copied out, changed and assigned back, because changing the copy alone
		// does not affect the button.
		SpriteState sprState = m_BtnReset.spriteState;
		sprState.disabledSprite = m_SprEnable;
		m_BtnReset.spriteState = sprState;

		// 切り替えボタン
		BtnBack = GameObject.Find("BtnChange").GetComponent<UnityEngine.UI.Image>();
		SprBackBtn = Sprite.Create(m_MenuTex11, DZ_TGL_RECT_A, Vector2.zero);
		BtnBack.sprite = SprBackBtn;

		// 取得ボタン
		sprState = m_BtnGet.spriteState;
		sprState.disabledSprite = m_SprEnable;
		BtnBack = m_trInfoPanel1.FindChild("BtnGet").GetComponent<UnityEngine.UI.Image>();
		SprBackBtn = m_SprGet;
		BtnBack.sprite = SprBackBtn;
		m_BtnGet.spriteState = sprState;

		// キャンセルボタン
		sprState = m_BtnCancel.spriteState;
		sprState.disabledSprite = m_SprEnable;
		BtnBack = m_trInfoPanel1.FindChild("BtnCancel").GetComponent<UnityEngine.UI.Image>();
		SprBackBtn = m_SprCancel;
		BtnBack.sprite = SprBackBtn;
		m_BtnCancel.spriteState = sprState;
	}

	/// <summary>
	/// Each dialog is a new copy of the common window prefab under this object. The OK and NG
	/// CZButton references are cached for the animation checks in Update, and the step goes to
	/// STEP_WIN_BORN so input waits until the window is ready.
	/// </summary>
	private void CreateCommonWindow()
	{
		// Any earlier window must be destroyed before this call, because only the newest one stays
		// referenced by m_pWindow.
		m_pWindow = Instantiate(Resources.Load("Prefabs/Pref_WinCommon"), this.transform.position, Quaternion.identity) as GameObject;
		m_pWindow.transform.SetParent(this.transform);

		m_pWindow.transform.localScale = Vector3.one;
		m_pWindow.GetComponent<Canvas>().overrideSorting = true;

		UnityEngine.UI.Image pWinImg  = m_pWindow.transform.FindChild("Panel").GetComponent<UnityEngine.UI.Image>();
		pWinImg.sprite = m_SprWindow;

		m_pWinScript = m_pWindow.GetComponent<CZCommonWindow>();

		m_BtnNG = m_pWindow.transform.FindChild("BtnNG").GetComponent<CZButton>();
		m_BtnOK = m_pWindow.transform.FindChild("BtnOK").GetComponent<CZButton>();
		m_pWinScript.GetTextL().text = Msg.MSG.dialog_cancel;
		m_pWinScript.GetTextL().color = mc_TextBase;
		m_pWinScript.GetTextR().text = Msg.MSG.dialog_ok;
		m_pWinScript.GetTextR().color = mc_TextBase;
		// Callers that set the step right after this, as STEP_SERVER does, override the
		// STEP_WIN_BORN wait.
		m_iSeqStep = (int)EZ_BOARD_SEQ.STEP_WIN_BORN;
	}

	/// アトラスサゼースト設定
	private void SetAtlasData()
	{
		// Turns each group of four ints into a Rect with its y flipped: y' = 1024 - y - height; a
		// row at y 0 with height 640 ends up at y 384.
		int iTexNum = (int)EZ_SPHERE_TEX_NAME.SPHERE_TEX_NUM;
		m_aAtlasRect = new Rect[iTexNum];
		for(int i = 0; i < iTexNum; i++)
		{
			m_aAtlasRect[i].x = m_aiAtlasInfo[i*4 + 0];
			m_aAtlasRect[i].y = m_aiAtlasInfo[i*4 + 1];
			m_aAtlasRect[i].width = m_aiAtlasInfo[i*4 + 2];
			m_aAtlasRect[i].height = m_aiAtlasInfo[i*4 + 3];
			m_aAtlasRect[i].y = 1024 - m_aAtlasRect[i].y - m_aAtlasRect[i].height;
		}
		// The sphere sheet is loaded here, in Awake, so that SetSprite in Start can cut sprites
		// from it.
		m_SphereTex = Resources.Load<Texture2D>("menu/sphere/SpherePack");
	}
	
	/// スプライトの設定
	private void SetSprite()
	{
		// 背景部分
		Sprite SprCommonBack = Sprite.Create(Resources.Load<Texture2D>("menu/sphere/Image_SphereBoard"), new Rect(0, 0, 1024, 1024), Vector2.zero);
		// Builds every sprite this board uses from the sheets found in Awake and the girl's data;
		// it must run after SetGirlParam, since it reads the face texture, rarity, attribute and
		// awake flag.
		m_BGImage.sprite = SprCommonBack;

		// ボタン部分
		m_SprStatus  = Sprite.Create(m_MenuTex11, DZ_TGL_RECT_A, Vector2.zero);
		// Row A of the toggle sheet is the status sprite and row B the ability sprite;
		// ClickBtnChange swaps between them.
		m_SprAbility = Sprite.Create(m_MenuTex11, DZ_TGL_RECT_B, Vector2.zero);

		// ステータス
		SprCommonBack = Sprite.Create(m_SphereTex, m_aAtlasRect[(int)EZ_SPHERE_TEX_NAME.Window_SphereBase_1], Vector2.zero);
		m_trInfoPanel1.GetComponent<UnityEngine.UI.Image>().sprite = SprCommonBack;

		// タイトルロゴ
		Rect LogoRect = new Rect(ms_GameSys._sys07_ptn[44], ms_GameSys._sys07_ptn[45], ms_GameSys._sys07_ptn[46], ms_GameSys._sys07_ptn[47]);
		// The logo rect comes from the sys07 pattern table and gets the same top-to-bottom flip as
		// the atlas rects.
		LogoRect.y = 1024 - LogoRect.y - LogoRect.height;
		Sprite SprLogoBar = Sprite.Create(m_MenuTex07, LogoRect, Vector2.zero);
		Vector2 vBarBackSize = new Vector2(LogoRect.width, LogoRect.height);
		Transform trTitle = this.transform.FindChild("SphereTitle");
		// リスト画面
		if(trTitle != null)
		{
			trTitle.GetComponent<UnityEngine.UI.Image>().sprite = SprLogoBar;
			trTitle.GetComponent<RectTransform>().sizeDelta = vBarBackSize;
			trTitle.GetComponentInChildren<MeshRenderer>().renderer.sortingOrder = 1;
		}
		UnityEngine.UI.Image pImgFace = GameObject.Find("ImgFace").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image pImgFrame = GameObject.Find("ImgFrame").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image pImgAttr = GameObject.Find("ImgAttr").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image pImgAwake = GameObject.Find("ImgAwake").GetComponent<UnityEngine.UI.Image>();

		if(m_FaceTex != null)
		{
			Sprite LogoBarBack = Sprite.Create(m_FaceTex, new Rect(0, 0, 112, 112), Vector2.zero);
			pImgFace.sprite = LogoBarBack;

			// Rarity picks the frame: N, NN and R use the third rank rect, SR the second, SSR and
			// UR the first.
			switch(m_GirlOrigin.rare)
			{
			case gameSystem.RareType.N:
			case gameSystem.RareType.NN:
			case gameSystem.RareType.R:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aRankRect[2], Vector2.zero);
				break;
			case gameSystem.RareType.SR:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aRankRect[1], Vector2.zero);
				break;
			case gameSystem.RareType.SSR:
			case gameSystem.RareType.UR:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aRankRect[0], Vector2.zero);
				break;
			}
			pImgFrame.sprite = LogoBarBack;

			switch(m_GirlOrigin.attr)
			{
			case gameSystem.MagickAttr.Fire:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[0], Vector2.zero);
				break;
			case gameSystem.MagickAttr.Water:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[1], Vector2.zero);
				break;
			case gameSystem.MagickAttr.Wind:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[2], Vector2.zero);
				break;
			case gameSystem.MagickAttr.Light:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[3], Vector2.zero);
				break;
			case gameSystem.MagickAttr.Dark:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[4], Vector2.zero);
				break;
			case gameSystem.MagickAttr.Nothing:
				LogoBarBack = Sprite.Create(m_MenuTex06, m_aAttrRect[5], Vector2.zero);
				break;
			}
			pImgAttr.sprite = LogoBarBack;

			// The awake badge is shown only for an awakened girl; otherwise its image is disabled.
			if(m_GirlParam.IsAwake)
			{
				LogoBarBack = Sprite.Create(m_MenuTex00, new Rect(99, 898, 46, 44), Vector2.zero);
				pImgAwake.sprite = LogoBarBack;
			}else{
				pImgAwake.enabled = false;
			}
		}else
		{
			// Without a face texture the face, frame, attribute and awake images are all hidden.
			pImgAwake.enabled = pImgAttr.enabled = pImgFrame.enabled = pImgFace.enabled = false;
		}

		// 詳細バー
		m_SprWindow    = Sprite.Create(Resources.Load<Texture2D>(DZ_NORMAL_WINDOW), new Rect(0, 0, 612, 364), Vector2.zero);
		m_SprGet       = Sprite.Create(m_MenuTex08, new Rect(617, 953, 134, 70), Vector2.zero);
		m_SprCancel    = Sprite.Create(m_MenuTex08, new Rect(617, 881, 134, 70), Vector2.zero);
		m_SprOK        = Sprite.Create(m_MenuTex08, mc_OKBtnRect, Vector2.zero);
		m_SprNG        = Sprite.Create(m_MenuTex08, mc_NGBtnRect, Vector2.zero);
		m_SprEnable    = Sprite.Create(m_MenuTex08, mc_EnableBtnRect, Vector2.zero);
		m_SprStoneIcon = Sprite.Create(m_MenuTex00, new Rect(633, 246, 32, 32), Vector2.zero);
		// The button sprites above must exist before SetBtnTexture assigns them.
		SetBtnTexture();

		// スフィアクォーツ
		int iSpriteNum = 7;
		m_aSprSphere = new Sprite[iSpriteNum];
		for(int i = 0; i < iSpriteNum; i++)
		{
			// Sphere sprites use atlas entries 3 to 9 (Sphere_01 to Sphere_07), so GetSphereSpr
			// takes an index from 0 to 6.
			m_aSprSphere[i] = Sprite.Create(m_SphereTex, m_aAtlasRect[3+i], Vector2.zero);
		}

		// スフィアリンク
		iSpriteNum = 3;
		m_aSprLink = new Sprite[iSpriteNum];
		for(int i = 0; i < iSpriteNum; i++)
		{
			// Link sprites use atlas entries 0 to 2, so GetLinkSpr takes an index from 0 to 2.
			m_aSprLink[i] = Sprite.Create(m_SphereTex, m_aAtlasRect[0+i], Vector2.zero);
		}
	}

	/// <summary>
	/// No range check: an id outside the built arrays throws.
	/// </summary>
	public Sprite GetSphereSpr(int iId){ return m_aSprSphere[iId]; }
	public Sprite GetLinkSpr(int iId){ return m_aSprLink[iId]; }

	/// <summary>
	/// Most input handlers accept a click only when this is true, i.e. in STEP_RUN.
	/// </summary>
	public bool IsActive() { return (m_iSeqStep==(int)EZ_BOARD_SEQ.STEP_RUN); }

	/// <summary>
	/// Get and Cancel are always enabled or disabled together, and their label colours follow;
	/// nothing happens when the state already matches, which makes calling it every frame cheap.
	/// </summary>
	private void SwitchGetEnable(bool bEnable)
	{
		bool bLastAvail = m_BtnGet.interactable;
		if(bEnable != bLastAvail)
		{
			m_BtnGet.interactable = m_BtnCancel.interactable = bEnable;
			if(bEnable)
			{
				m_BtnGetTxt.color = mc_TextBase;
				m_BtnCancel.GetComponentInChildren<TextMesh>().color = mc_TextBase;
			}else
			{
				m_BtnGetTxt.color = mc_TextWhite;
				m_BtnCancel.GetComponentInChildren<TextMesh>().color = mc_TextWhite;
			}
		}
	}

	/// <summary>
	/// Makes a window that shows only a connecting message, with both buttons hidden and no
	/// handlers attached.
	/// </summary>
	private void ShowTransWindow()
	{
		CreateCommonWindow();
		m_pWindow.transform.FindChild("BtnNG").GetComponent<UnityEngine.UI.Image>().enabled = false;
		m_pWindow.transform.FindChild("BtnOK").GetComponent<UnityEngine.UI.Image>().enabled = false;
		m_pWinScript.GetTextL().text = string.Empty;
		m_pWinScript.GetTextR().text = string.Empty;
		m_pWinScript.GetMainText().text = "通信中....";
	}

	/// <summary>
	/// Rebuilds the girl's stats from scratch: her parameters go back to the rarity base, then
	/// every sphere in her list is taken again so its effect is applied once. The result is written
	/// into the user's girl list.
	/// </summary>
	private void ReCalcGirlParam()
	{
		// 初期化
		m_GirlParam.ResetParam(m_GirlOrigin.rare, true);
		// スフィア選択状態から取得状態に変えて
		foreach(int i in m_GirlParam.sphereList)
		{
			// Each id in sphereList must exist in the sphere manager, or GetSphere fails.
			m_pSphereMng.GetSphere(i).GetComponent<CZSphere>().TakeSphere(true);
		}
		ms_GameSys._workUser.magicGirlList[m_iGirlIndex] = m_GirlParam;
	}

	/// <summary>
	/// True when the current selection would bring the girl to her cap, or, with nothing selected,
	/// when she is one level below it.
	/// </summary>
	public bool IsLastQuartz()
	{
		// 取得/リセット根性
		if(m_pSphereMng.GetSelectedList().Count > 0)
		{
			// For example, cap 50, level 47 and a selection worth 3 levels give true.
			if(m_GirlParam.level + m_pSphereMng.GetUpdateParam().iLV == GetGirlMaxLv())
			{
				return true;
			}
		}else
		{
			// For example, cap 50 and level 49 give true with no selection.
			if(m_GirlParam.level == GetGirlMaxLv()-1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares the user's GP with the selection's required GP plus iAddReq; an exact match counts
	/// as enough.
	/// </summary>
	public bool IsEnoughExp(int iAddReq = 0)
	{
		int iReqExp = m_pSphereMng.GetUpdateParam().iReqExp + iAddReq;
		return ms_GameSys._workUser.exp >= iReqExp;
	}

	////// チュートリアル系

	public static void SetTutorial(bool bSet = true){ ms_bTutorial = bSet; }

	/// <summary>
	/// Passes the tutorial's fixed sphere to the manager; ResetFixedSphere sends -1 to clear it.
	/// </summary>
	public void SetFixedSphere(int iSphere)
	{
		if(m_pSphereMng != null)
		{
			m_pSphereMng.SetFixedSphere(iSphere);
		}
	}

	public void ResetFixedSphere()
	{
		if(m_pSphereMng != null)
		{
			m_pSphereMng.SetFixedSphere(-1);
		}
	}

	/// <summary>
	/// Pans the tutorial view to sphere 1: the background's target is the negated local position of
	/// that sphere, and Update eases toward it.
	/// </summary>
	public void SearchFirstSphere()
	{
		if(m_pSphereMng != null)
		{
			Vector3 vDestPos;
			vDestPos		= m_pSphereMng.GetSphere(1).transform.localPosition;
			// Negating the sphere's local position puts it at the parent's origin once the pan
			// ends, provided the background scale is 1.
			m_vDestBGPos	= vDestPos * -1.0f;
			m_bMoveEnd		= false;
		}
	}

	/// <summary>
	/// Pans to the first limit sphere in the manager's list; with none present the target stays
	/// unchanged and m_bMoveEnd keeps its value.
	/// </summary>
	public void SearchLimitSphere()
	{
		if(m_pSphereMng != null)
		{
			foreach(GameObject pSphere in m_pSphereMng.SphereList)
			{
				CZSphere pSphereObj = pSphere.GetComponent<CZSphere>();
				if(pSphereObj.IsLimited())
				{
					m_vDestBGPos = pSphereObj.transform.localPosition * -1.0f;
					m_bMoveEnd		= false;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Same pan as SearchLimitSphere, but for the first sphere that can be taken with a stone.
	/// </summary>
	public void SearchStoneSphere()
	{
		if(m_pSphereMng != null)
		{
			foreach(GameObject pSphere in m_pSphereMng.SphereList)
			{
				CZSphere pSphereObj = pSphere.GetComponent<CZSphere>();
				if(pSphereObj.IsStonable())
				{
					m_vDestBGPos	= pSphereObj.transform.localPosition * -1.0f;
					m_bMoveEnd		= false;
					break;
				}
			}
		}
	}

	// チュートリアルなどによるタップ制限
	public bool CheckTutorialBtn(Vector3 vPos)
	{
		// Clears the pending tap-cancel flag, then lets the game system decide from the button's
		// layout position whether to block the tap; true makes every caller return without acting.
		gameSystem.next_init_tap_cancel = 0;
		// 暫定対策
		return Renvitor.Wk.game_system.CancelTutoClick(vPos);
	}
}
