/*
 * Drives one battle command button from a small state machine run in Update. The button waits in
 * READY until the command data and sprite can be read from the current character. It then sits in
 * IDLE, where cost, silence and UI-back checks decide whether it can be pressed. A click selects
 * the command on the character and moves to CHARGE, which returns to IDLE through FillCharge once
 * UpdateCircleTimer reports zero and the character is in manual mode. Pointer handlers track a
 * hold, and holding past the long-tap threshold opens the detail palette, while ChangeChara and
 * SetHide restart or hide the button from outside.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// バトルUIのコマンドボタン制御クラス.
public class CZCmdButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	private enum EZ_CMD_STATE	// コマンドボタン状態
	{
		IDLE,		// 待機中
		CHARGE,		// 発動待機チャージ中
		DISABLE,	// 発動無効
		HIDE,		// 非表示有効
		READY,		// 起動前.

		ACTION,		// 発動中(未使用).
	};

	private const int DZ_CT = 5;
	/// <summary>
	/// Names longer than this many characters are cut for display, so a 10-character name shows
	/// only its first 8.
	/// </summary>
	private const int DZ_SHORT_LENGTH = 8;
	private readonly int DZ_FPS = Renvitor.Def.FPS;
	/// <summary>
	/// Hold threshold in frames: m_iTapCount grows by one per Update, so the detail palette opens
	/// after 0.7 seconds' worth of frames at Def.FPS.
	/// </summary>
	private readonly float DZ_LONGTAP = 0.7f * Renvitor.Def.FPS;
	private readonly float DZ_NUM_ANIM = 0.3f * Renvitor.Def.FPS;

	[SerializeField] private int				m_iCmdId;

	private EZ_CMD_STATE						m_eState = EZ_CMD_STATE.READY;		// ボタンの状態

	private gameSystem.ParamAction				m_ActParam = null;
	private gameSystem.MagickAttr				m_eAttr = gameSystem.MagickAttr.Nothing;	// コマンドのエレメント種類
	private string								m_sName = String.Empty;				// コマンド名称
	private string								m_sShortName = String.Empty;		// コマンド名称（制限付き）
	private int									m_iLevel = 0;						// コマンドのレベル
	private int									m_iCT = 0;							// 発動待ちターン
	private int									m_iCurRemainCT = 0;					// 現在の発動待ちターン数

	private int									m_iNumAnimCount = 0;				// 数値減少アニメ用カウンタ

	private int									m_iTapCount = 0;					// タップしている時間.

	private Button								m_CmdBtn;			// ボタンとして内包しているオブジェクト
	private Text								m_CmdText;			// チャージ時のターン数表示テキスト
	private Text								m_NameText;			// コマンドの名称表示テキスト

	private CZElementMng						m_ElementMng;		// エレメント管理者
	private CZTaskBtlUI							m_pTask;			// UI担当

	private bool								m_bReady = false;	// 起動完了フラグ
	private bool								m_bTap = false;		// 押下中フラグ.
	private bool								m_bNumAnim = false;	// 数値アニメフラグ.

	//-----------------------------------------------------------------------------
	void Awake()
	{
		m_CmdBtn = GetComponent<Button>();
		m_CmdText = transform.FindChild("TxtCT").GetComponent<Text>();
		m_NameText = transform.FindChild("TxtName").GetComponent<Text>();
		m_ElementMng = GetComponentInParent<CZElementMng>();
		m_pTask = GetComponentInParent<CZTaskBtlUI>();

		m_eAttr = gameSystem.MagickAttr.Nothing;
		m_sName = string.Empty;
		m_sShortName = string.Empty;
		m_eState = EZ_CMD_STATE.READY;
		m_bReady = false;
		m_bTap = false;
		m_bNumAnim = false;

		m_iTapCount = 0;
		m_iNumAnimCount = 0;
	}

	// UIの設定が完了しているか判定.
	void Start()
	{
		// Update also calls Start while in READY, so setup is retried every frame until both steps
		// succeed; the outline is added once per READY cycle, because m_bReady ends the retries.
		if(Initialize())
		{
			m_pTask.AddTextOutline(this.gameObject);
			m_bReady = true;
		}
	}

	// 初期化.
	bool Initialize()
	{
		// Sprite setup runs only after the info step succeeds, because it indexes the sprite table
		// by m_eAttr, which SetCmdInfo fills.
		if(SetCmdInfo())
		{
			return SetCmdSprite();
		}
		return false;
	}

	// コマンドボタンの挙動定義.
	void Update () 
	{
		switch(m_eState)
		{
			case EZ_CMD_STATE.READY:
				if (m_bReady)
				{
					m_eState = EZ_CMD_STATE.IDLE;
				}
				else
				{
					Start();
				}
				break;

			case EZ_CMD_STATE.IDLE:		// 待機中.
				
				// コストが足りない時はタップさせない.
				if (m_pTask.GetCharParam() != null)
				{
					// Cost check sets the base value; the silence and UI-back checks below can
					// only turn it off, so they must come after this line. Command id 0 is exempt
					// from silence.
					m_CmdBtn.interactable = m_pTask.GetCharParam().CostCheck(m_iCmdId);

					//--------------------------------------------.
					// 沈黙中は使用不可.
					if (m_iCmdId > 0)
					{
						if (m_pTask.GetCharParam().IsChinmoku)
						{
							m_CmdBtn.interactable = false;
						}
					}
					//--------------------------------------------.
					if (m_pTask.IsUIBack())
					{
						m_CmdBtn.interactable = false;
					}
				}
				break;

			case EZ_CMD_STATE.CHARGE:	// チャージ中.

				// チャージゲージ中は押下させない.
				m_CmdBtn.interactable = false;

				// Leaves CHARGE only when the timer reports zero and the character is in manual
				// mode again; until then the button stays locked.
				if(UpdateCircleTimer() && m_pTask.GetCharParam().IsManualActive)
				{	// 残CTが0.
					FillCharge();
				}
				break;			

			case EZ_CMD_STATE.HIDE:
				m_CmdBtn.interactable = false;
				if(m_ElementMng.GetVoidSprite() != null)
				{
					GetComponent<Image>().sprite = m_ElementMng.GetVoidSprite();
				}
				break;

			case EZ_CMD_STATE.ACTION:	// 発動中.
				break;
		}

		//--------------------------------------.
		// 情報取得済み.
		if(m_bReady && m_eState != EZ_CMD_STATE.HIDE)
		{	
			// 名称設定.
			SetCmdText();

			// 文字色設定（コマンドが選択可能かどうか）.
			{
				Text pNameText = m_NameText;
				// Both texts follow the interactable flag set earlier in this frame: white when
				// pressable, gray otherwise.
				Color pColor = m_CmdBtn.interactable ? Color.white : Color.gray;
				m_CmdText.color = pColor;
				pNameText.color = pColor;
			}

			// Whenever the character is not in manual mode, any shown button is forced into
			// CHARGE, whatever its state; HIDE is excluded by the check above.
			if(m_pTask.GetCharParam().IsManualActive == false)
			{	// チャージ開始.
				m_eState = EZ_CMD_STATE.CHARGE;
			}
		}
		//--------------------------------------.
		if (m_bTap)
		{	// 押下時間をカウント.
			// Pre-increment counts this frame; once past DZ_LONGTAP, palette creation and the
			// parameter set repeat on every further held frame until release or exit clears
			// m_bTap.
			if((++m_iTapCount) > DZ_LONGTAP)
			{	// 一定時間が過ぎたら詳細表示.

				if(m_ActParam != null)
				{
					m_pTask.CreatePaletteDetail();
					m_pTask.SetPaletteParam(m_ActParam, m_iLevel);
				}
			}
		}
	}

	// 移動ゲージ更新.
	/// <returns>true: 残CTが0</returns>
	bool UpdateCircleTimer()
	{
		if(m_pTask.GetCharParam() == null)
		{
			return false;
		}

		// Elapsed time is 0 here, so fAngle is 0 and ShowRemainCT changes nothing; the method
		// returns true whenever a character parameter exists.
		float fElapsedTime = 0.0f;

		float fCoolTime = 60.0f;
		float fAngle = fElapsedTime / fCoolTime;
		ShowRemainCT((int)fElapsedTime);

		if(fAngle == 0.0f)
		{
			return true;
		}
		return false;
	}

	// コマンドボタンに関わる情報を設定.
	// 返却値 : 設定成功ならtrue.
	bool SetCmdInfo()
	{
		// An attribute that is already set means the data is loaded; ChangeChara resets m_eAttr to
		// Nothing so the next character's data gets read.
		if(m_eAttr != gameSystem.MagickAttr.Nothing)
		{
			return true;
		}

		//-------------------------------------------------------.
		if (m_ElementMng && m_pTask.GetCharParam() != null)
		{
			m_ActParam = m_pTask.GetCharParam().Selector.GetActParam(m_iCmdId);
			m_iLevel = m_pTask.GetCharParam().Selector.GetActLevel(m_iCmdId);

			gameSystem.MagickAttr pAttr = m_pTask.GetCharParam().Selector.GetActAttr(m_iCmdId);

			m_eAttr = pAttr;

			if (m_eAttr != gameSystem.MagickAttr.Nothing)
			{
				m_iCT = 1;
				m_sName = m_pTask.GetCharParam().Selector.GetActName(m_iCmdId);
				if (m_sName.Length > DZ_SHORT_LENGTH)
				{
					m_sShortName = m_sName.Substring(0, DZ_SHORT_LENGTH);
				}
				else
				{
					m_sShortName = m_sName;
				}
			}

			SetCmdText();

			return true;
		}
		return false;
	}

	// コマンドボタンのスプライトを設定.
	// 返却値 : 設定成功ならtrue.
	bool SetCmdSprite()
	{
		if(m_ElementMng && m_ElementMng.IsReady())
		{
			if(m_iCmdId != 0)
			{
				// The attribute's enum value is used directly as the index into the manager's
				// command sprite array.
				GetComponent<Image>().sprite = m_ElementMng.GetCmdSprite()[(int)m_eAttr];
			}
			else
			{
				// Command id 0 gets a backing built from the first battle UI texture and the
				// attack back rectangle, with a new Sprite created on every call.
				GetComponent<Image>().sprite =
					Sprite.Create(m_pTask.GetBtlUITex()[0], m_pTask.GetBtlUISprRect1(AnchorBTL.ATK_BTL_BACK), Vector2.zero);
			}
			return true;
		}
		return false;
	}

	// マジック名、消費MP（テキスト）を設定.
	void SetCmdText()
	{
		// An empty name means no command data was loaded, so the texts stay as ChangeChara left
		// them.
		if(m_sName != string.Empty)
		{
			m_NameText.text = m_sShortName;
			m_CmdText.text = m_pTask.GetCharParam().GetMpCost(m_iCmdId).ToString();
		}
	}

	//-------------------------------------------------------------------------
	// その時のキャラクタの戦闘情報をセット,
	public void ChangeChara()
	{
		// Returning to READY with m_bReady false makes Update call Start again, which reloads info
		// and sprite for the new character.
		m_eState = EZ_CMD_STATE.READY;
		m_bReady = false;

		m_eAttr = gameSystem.MagickAttr.Nothing;
		m_sName = string.Empty;
		m_sShortName = string.Empty;

		m_NameText.text = string.Empty;
		m_CmdText.text = string.Empty;
	}

	// 残りCT表示用.
	/// <param name="iTime">フレーム数</param>
	void ShowRemainCT(int iTime)
	{
		int iCount = 0;

		if(iTime == 0)
		{	// 0の場合は何もしない.
			return;
		}

		// Finds the whole-second bucket of iTime and shows it counting from 1: iTime from 1 to
		// FPS-1 shows 1, and iTime of exactly FPS shows 2.
		while(true)
		{	// +1しなくても、切り上げて表示してしまうと、最短表示が0になってしまう.
			if( (iCount * DZ_FPS) <= iTime
				&& iTime < ((iCount + 1) * DZ_FPS) )
			{
				++iCount;
				m_CmdText.text = iCount.ToString();
				break;
			}
			++iCount;
		}
	}

	//--------------------------------
	// chargeしていたコマンドボタンをidling状態に戻す.
	public void FillCharge()
	{
		if(m_ElementMng && m_ElementMng.GetTask().GetCharParam() != null)
		{
		}

		// The button becomes pressable again through the IDLE checks on the next Update.
		m_eState = EZ_CMD_STATE.IDLE;
	}

	// 選択動作.
	public void ClickCmd()
	{
		// チュートリアル制御になったら反応しない.
		if(m_pTask.CheckTutorialBtn(this.transform.localPosition))
		{	
			return;
		}

		//-----------------------------------------------------------.
		m_bTap = false;
		m_iTapCount = 0;
		//-----------------------------------------------------------.
		
		if(m_pTask.IsPalleteAlive())
		{	// マジックパレット用UIが見えた時は、マジックボタンからの処理は受け付けない.
			m_pTask.DeletePaletteWindow(true);
			return;
		}

		if(m_eState != EZ_CMD_STATE.IDLE)
		{	// 待機中の時だけ実行.
			return;
		}

		// The state still moves to CHARGE after this block even when no character parameter was
		// available.
		if(m_ElementMng.GetTask().GetCharParam() != null)
		{
			Velroren.SndDrv.se_req_num(301);

			int iTarget = m_ElementMng.GetTask().GetCharParam().GetActionTarget(m_iCmdId);
			m_ElementMng.GetTask().GetCharParam().SelectMagic(m_iCmdId, iTarget);
		}

		// チャージ開始.
		m_eState = EZ_CMD_STATE.CHARGE;
	}

	// ボタンを押した時やドラッグ中.
	public void OnPointerDown(PointerEventData pData)
	{
		// チュートリアル中は即座に抜ける.
		if(CZTaskBtlUI.IsTutorial())
		{
			return;
		}

		// Starts the hold count that Update advances each frame; during the tutorial the hold flag
		// is left as it was.
		m_bTap = true;
		m_iTapCount = 0;
	}

	// ボタンを離した時や.
	public void OnPointerUp(PointerEventData pData)
	{
		// チュートリアル中は即座に抜ける.
		if(CZTaskBtlUI.IsTutorial())
		{
			return;
		}

		m_bTap = false;
		m_iTapCount = 0;

		// Release closes the palette passing false, unlike pointer exit, which passes true.
		m_pTask.DeletePaletteWindow(false);
	}

	//	ボタンからカーソルが外れた時.
	public void OnPointerExit(PointerEventData pData)
	{
		// チュートリアル中は即座に抜ける.
		if(CZTaskBtlUI.IsTutorial())
		{
			return;
		}

		m_bTap = false;
		m_iTapCount = 0;

		m_pTask.DeletePaletteWindow(true);
	}

	public void SetHide()
	{
		// Update has no way out of HIDE: each frame it swaps in the void sprite and skips the text
		// and manual-mode checks until ChangeChara resets the state.
		m_eState = EZ_CMD_STATE.HIDE;
	}
}
