/*
 * Runs a singleton screen for awakening a magic girl. Exec advances a state machine once per call,
 * and Draw renders according to the same state. MakeAwake moves SLEEP to WAKE for a chosen girl
 * index, and WAKE loads the girl's image, effect and parameters. IDLE sends a server request when
 * the awake button is tapped, and RUN waits for the result, then plays an item flight animation.
 * TERM, set by CloseAwake or by the GoHomeSub hook, releases resources and returns to SLEEP. The
 * flow time that Exec advances is consumed by DrawReqMateria, which sets m_bFlowEnd, so the
 * animation only completes while Draw keeps being called.
 */
using UnityEngine;

public class CZGirlAwake
{
    /// <summary>
    /// Read on each use, so every instance sees the current game system.
    /// </summary>
    private static gameSystem g => Renvitor.Wk.game_system;
    //!< シングルトン用
    private static CZGirlAwake m_Instance = null;
    //!< 基本座標
    private const int DZ_MAIN_X = 480;
    /// <summary>
    /// Besides being a coordinate, this value is reused as the notice string size and as an
    /// argument to mdDrawNeedMedal.
    /// </summary>
    private const int DZ_MAIN_Y_U = 20;
    private const int DZ_MAIN_Y_D = 224;
    //!< 入力関連情報
    private gameSystem.MdTapTbl[] m_aAwake = new gameSystem.MdTapTbl[]{new gameSystem.MdTapTbl(705, 524, 10, 10, gameSystem.ETapNew.Square, gameSystem.ETapNewState.Other, "覚醒する", null, 22, 0, -1)};
    //!< 画像情報
    private gameSystem.ParamMagicGirl m_CurGirl;        //!< 現在の魔法少女パラメータ
    private gameSystem.ParamMagicGirl m_NewGirl;        //!< 次の魔法少女パラメータ
    /// <summary>
    /// Assigned only when the girl id is accessible, in the same branch that sets m_CurGirl, so
    /// reads guarded by m_CurGirl see a matching value.
    /// </summary>
    private gameSystem.WorkMagicGirl m_WorkGirl;        //!< 魔法少女の作業パラメータ
    private gameSystem.CMagicGirlImage m_GirlImage;     //!< 魔法少女画像
    private int m_iGirlId;          //!< 魔法少女ID
    //!< アニメ用
    private int m_iCount;                    //!< 描画用カウント
    private int m_iAwakeStep;                //!< アニメーション対策
    private float m_fCount;                  //!< フラッシュ用
    /// <summary>
    /// Grows by deltaTime times 1.25 during RUN, so the first item reaches flow time 1.0 after 0.8
    /// seconds.
    /// </summary>
    private float m_fFlowTime;               //!< フロー用(フル1.25sec)
    private CZBezier[] m_aBezier;      //!< ベジェ
    private string m_sEffect;              //!< エフェクトID
    /// <summary>
    /// Written by DrawReqMateria while items fly and read by Exec in RUN step 1.
    /// </summary>
    private bool m_bFlowEnd;                 //!< フロー完了フラグ

    //!< ステート
    public enum EZ_AWAKE_STATE
    {
        INIT,
        SLEEP,
        WAKE,
        IDLE,
        RUN,
        TERM,
    }

    /// <summary>
    /// Only Instance calls this, and the first object created becomes the singleton.
    /// </summary>
    private CZGirlAwake()
    {
        if (m_Instance == null) { m_Instance = this; }
        this.GirlIndex = 0;
        this.State = EZ_AWAKE_STATE.INIT;
    }

    #region PROPERTY
    //!< インスタンス
    public static CZGirlAwake Instance
    {
        // Lazily creates the singleton; the constructor stores itself into m_Instance.
        get { if (m_Instance == null) { new CZGirlAwake(); } return m_Instance; }
    }
    //!< ステート
    public EZ_AWAKE_STATE State { get; private set; }
    //!< 魔法少女INDEX
    public int GirlIndex { get; private set; }
    //!< ソートクラス
    public gameSystem.CSortCtrl SortCtrl { get; set; }
    #endregion

    //!< 実行関数
    public bool Exec()
    {
        // Returns true only on the call that processes TERM.
        switch (this.State)
        {
            //!< 初期化
            case EZ_AWAKE_STATE.INIT:

                Initialize();

                // INIT passes straight through to SLEEP, which idles until MakeAwake requests
                // WAKE.
                this.State = EZ_AWAKE_STATE.SLEEP;
                break;

            //!< 空室
            case EZ_AWAKE_STATE.SLEEP:

                break;

            //!< 起動
            case EZ_AWAKE_STATE.WAKE:

                WakeUp();

                this.State = EZ_AWAKE_STATE.IDLE;
                break;

            case EZ_AWAKE_STATE.IDLE:

                // A positive result from mdTapCtrl is treated as a tap on the single awake button.
                // If ReqAwake sends nothing, the state stays IDLE.
                if (0 < g.mdTapCtrl(ref m_aAwake))
                {
                    if (ReqAwake())
                    {
                        // Step 0 waits for the server reply before the animation step.
                        m_iAwakeStep = 0;
                        this.State = EZ_AWAKE_STATE.RUN;
                    }
                }

                break;

            case EZ_AWAKE_STATE.RUN:

                switch (m_iAwakeStep)
                {
                    //!< リクエスト側
                    case 0:

                        //!< 結果を受け取りる
                        if (0 < GSYS.CgiRet)
                        {
                            if (AwakeGirl())
                            {
                                //!< 一旦保存しておく
                                gameSystem.CServerBridge.Save(false);
                                

                                // Counters are reset so the flight starts at time 0, and the flag
                                // is cleared so step 1 does not end at once.
                                m_iCount = 0;
                                m_fFlowTime = 0.0f;
                                m_bFlowEnd = false;
                                m_iAwakeStep++;
                            }
                            else
                            {
                                Debug.Log("(>_<)< Fail to Awake");
                                this.State = EZ_AWAKE_STATE.IDLE;
                            }
                        }
                        else if(0 > GSYS.CgiRet)
                        {
                            this.State = EZ_AWAKE_STATE.IDLE;
                        }

                        break;

                    //!< 演出側
                    case 1:
                        // Once the items have finished flying, a sound plays and the girl info is
                        // reloaded. The id is re-read from user data, so the panel reflects the
                        // state after MagicGirlAwake, and new random paths are built.
                        if (m_bFlowEnd)
                        {
                            Velroren.SndDrv.se_req_num(322);
                            InitGirlInfo();
                            this.State = EZ_AWAKE_STATE.IDLE;
                        }
                        else
                        {
                            // Example: at 60 frames per second each call adds about 0.0208.
                            m_fFlowTime += Time.deltaTime * 1.25f;
                        }

                        break;
                }
                
                break;

            case EZ_AWAKE_STATE.TERM:

                // Releases the image and effect and unhooks CloseAwake before returning to SLEEP.
                GoSleep();

                this.State = EZ_AWAKE_STATE.SLEEP;
                return true;
        }
        return false;
    }
    //!< 初期化
    private void Initialize()
    {
        m_iGirlId = 0;
        m_CurGirl = null;
        m_NewGirl = null;
        m_GirlImage = null;
    }
    //!< 魔法少女情報のセット
    private void InitGirlInfo()
    {
        m_CurGirl = null;
        m_NewGirl = null;
        // Reloads from the user's list at GirlIndex, so this is also how the screen refreshes
        // after an awakening.
        m_iGirlId = g._workUser.MagicGirlId(this.GirlIndex);
        m_fFlowTime = 0.0f;
        // KillEffect does nothing for a null or empty id. The field is left empty so that
        // MakeEffect below creates a fresh effect.
        if(m_sEffect != string.Empty){ KillEffect(); m_sEffect = string.Empty; }
        // Dropping the curves makes DrawReqMateria build new random paths the next time it runs.
        if (m_aBezier != null)
        {
            for (int i = 0; i < m_aBezier.Length; i++)
            {
                m_aBezier[i] = null;
            }
            m_aBezier = null;
        }

        // If the id is not accessible, m_CurGirl stays null: the upper window draws nothing and
        // ReqAwake is not usable. With no accessible awake id, m_NewGirl stays null and the limit
        // message is shown.
        if (gameSystem.GetGirlOrigin().IsAccess(m_iGirlId))
        {
            m_CurGirl = gameSystem.GetGirlOrigin()[m_iGirlId];
            m_WorkGirl = g._workUser.magicGirlList[this.GirlIndex];
            // Relies on m_GirlImage existing; WakeUp creates it before calling this method.
            m_GirlImage.Make(m_iGirlId, g._workUser.IsMagicGirlImageTrans(this.GirlIndex), 38, 1218, 252, 164, 1);
            MakeEffect(301);

            int awkId = m_CurGirl.awakeId;
            if (gameSystem.GetGirlOrigin().IsAccess(awkId))
            {
                m_NewGirl = gameSystem.GetGirlOrigin()[awkId];
                if (m_CurGirl.awakeItemId != null)
                {
                    // Only the array is sized here. DrawReqMateria creates each curve lazily, and
                    // the array exists only when a next form and an item list both exist.
                    m_aBezier = new CZBezier[m_CurGirl.awakeItemId.Length];
                }
            }
        }
    }
    //!< 起動
    private void WakeUp()
    {
        g.mdShowBtmText(Msg.MSG.BTM_GIRL_AWAKE_MAIN);
        m_iCount = 0;
        m_fCount = 0.0f;
        m_GirlImage = new gameSystem.CMagicGirlImage();
        InitGirlInfo();
        // Going home then calls CloseAwake, which sets TERM; GoSleep removes this handler.
        g.GoHomeSub += CloseAwake;
    }
    //!< 就寝
    private void GoSleep()
    {
        if (m_GirlImage != null) { m_GirlImage.Release(); m_GirlImage = null; }
        if (m_sEffect != string.Empty){ KillEffect(); }

        g.GoHomeSub -= CloseAwake;
    }
    //!< サーバーにリクエストを届ける
    private bool ReqAwake()
    {
        // Both item arrays are needed for the request. Otherwise nothing is sent and Exec stays in
        // IDLE.
        if(m_CurGirl.awakeItemId != null && m_CurGirl.awakeItemNum != null)
        {
            GSYS.CGIReqGirlAwake(g._workUser.GetMagicGirlAwakeMedal(this.GirlIndex), m_CurGirl.awakeItemId, m_CurGirl.awakeItemNum);
            return true;
        }

        return false;
    }
    //!< 魔法少女を覚醒させる
    private bool AwakeGirl()
    {
        return g._workUser.MagicGirlAwake(this.GirlIndex);
    }

    public void Draw()
    {
        // Only IDLE and RUN draw anything; the other states draw nothing.
        switch (this.State)
        {
            //!< 初期化
            case EZ_AWAKE_STATE.INIT:

                break;

            //!< 空室
            case EZ_AWAKE_STATE.SLEEP:

                break;

            //!< 起動
            case EZ_AWAKE_STATE.WAKE:

                break;

            case EZ_AWAKE_STATE.IDLE:

                DrawMainL();
                DrawMainR();

                break;

            case EZ_AWAKE_STATE.RUN:

                DrawMainL();
                DrawMainR();

                break;

            //!< 終了
            case EZ_AWAKE_STATE.TERM:

                break;
        }

        // These advance on every Draw call in any state. m_fCount rises by 0.5 per second, so the
        // arrow offset in DrawUpWindow swings from 0 to 16 and back once per second.
        m_iCount++;
        m_fCount += Time.deltaTime / 2f;
    }
    //!< 左ドロー
    private void DrawMainL()
    {
        g.mdCameraChange(false);
        m_GirlImage.Draw(-124, -60, 100, 100);
        g.mdCameraChange(false);

        g.mdDrawGirlDetailLeft(m_iGirlId, this.GirlIndex,0,0,true);
    }
    //!< 右ドロー
    private void DrawMainR()
    {
        DrawUpWindow();
        DrawDownWindow();

        // When awakening is possible, the button uses the Negative pattern, and the same flag is
        // passed to mdTapDraw.
        bool _bActive = g._workUser.IsCanMagicGirlAwake(this.GirlIndex);
        m_aAwake[0].SetPtnNo(gameSystem.ETapNew.Square, _bActive ? gameSystem.ETapNewState.Negative : gameSystem.ETapNewState.Other);
        g.mdTapDraw(ref m_aAwake, _bActive, -1, -1);
    }
    //!< 現在強化ずみ情報
    private void DrawUpWindow()
    {
        if (m_CurGirl == null) { return; }

        g.mdSpriteDraw(951, DZ_MAIN_X, DZ_MAIN_Y_U, 100, 100, 0);
        g.mdStringColor(gameSystem.CLayoutSetting.ColBrown);

        int iNumSize = 36;
        int iMaSize = 18;
        int iStrHeight = 92;
        int iNumHeight = 144;

        // Default text, replaced by the available message when awakening is possible, or by the
        // limit message when no next form exists.
        string message = Msg.MSG.AWAKE_NOTICE_NOT_ENOUGH;

        g.mdRareIconDraw(m_CurGirl.rare, 504, 50);

        g.mdStringSize(28);
        g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT, 592, 100);

        g.mdStringSize(iStrHeight);
        // The current level is drawn in red while it is below the maximum; brown is restored after
        // the number.
        if (m_WorkGirl.level < m_CurGirl.levelMax)
        {
            g.mdStringColor(gameSystem.CLayoutSetting.ColRed);
        }

        g.mdRightNumDraw(m_WorkGirl.level, 688, iStrHeight, (short)iNumSize);

        g.mdStringColor(gameSystem.CLayoutSetting.ColBrown);

        g.mdStringDraw("/", 698, iStrHeight);

        g.mdRightNumDraw(m_CurGirl.levelMax, 764, iStrHeight, (short)iNumSize);

        g.mdStringSize(iMaSize);
        g.mdStringDraw(Msg.MSG.COMMON_LIT_MA + ":", 528, iNumHeight);

        g.mdRightNumDraw(m_CurGirl.ma + m_WorkGirl.maAdd, 632, iNumHeight, (short)iMaSize);

        g.mdStringSize(iMaSize);
        g.mdStringDraw(Msg.MSG.COMMON_LIT_MD + ":", 664, iNumHeight);

        g.mdRightNumDraw(m_CurGirl.md + m_WorkGirl.mdAdd, 768, iNumHeight, (short)iMaSize);

        if (m_NewGirl != null)
        {
            // Shifts the next-form column right, so for example its rare icon lands at x 818.
            int iMove = 314;

            g.mdRareIconDraw(m_NewGirl.rare, 504 + iMove, 50);

            g.mdStringSize(28);
            g.mdStringDraw(Msg.MSG.SYMBOL_LEVEL_DOT, 592 + iMove, 100);

            g.mdStringSize(iNumSize);
            // The awakened form is shown as starting at level 1 of its new maximum.
            g.mdStringDraw("1/", 676 + iMove, iStrHeight);

            g.mdRightNumDraw(m_NewGirl.levelMax, 764 + iMove, iStrHeight, (short)iNumSize);

            g.mdStringSize(iMaSize);
            g.mdStringDraw(Msg.MSG.COMMON_LIT_MA + ":", 528 + iMove, iNumHeight);

            g.mdRightNumDraw(m_NewGirl.ma, 632 + iMove, iNumHeight, (short)iMaSize);

            g.mdStringSize(iMaSize);
            g.mdStringDraw(Msg.MSG.COMMON_LIT_MD + ":", 664 + iMove, iNumHeight);

            g.mdRightNumDraw(m_NewGirl.md, 768 + iMove, iNumHeight, (short)iMaSize);

            // Equals round(|sin(2π·m_fCount)|·16); for example, m_fCount 0.25 gives 16 and 0.5
            // gives 0.
            int iBlank = Mathf.RoundToInt(Mathf.Abs((Mathf.Sin(Mathf.PI * 2f * m_fCount))) * 16f);

            if (g._workUser.IsCanMagicGirlAwake(this.GirlIndex))
            {
                message = string.Format(Msg.MSG.AWAKE_NOTICE_AVAILABLE, m_CurGirl.levelMax, m_NewGirl.levelMax);
            }
            else
            {
                // When awakening is not possible, the arrow is fixed at offset 8, and red is set
                // for the notice text drawn below.
                iBlank = 8;
                g.mdStringColor(gameSystem.CLayoutSetting.ColRed);
            }

            g.mdSpriteDraw(949, 778 + iBlank, 80);
        }
        else
        {
            g.mdStringColor(gameSystem.CLayoutSetting.ColRed);
            message = Msg.MSG.AWAKE_NOTICE_LIMIT;
        }

        g.mdStringSize(DZ_MAIN_Y_U);
        // Horizontally placed at the middle of sprite 951, which starts at DZ_MAIN_X.
        g.mdStringDraw(message, DZ_MAIN_X + g.mdGetSpriteW(951) / 2, 196, 1);
    }
    private void DrawDownWindow()
    {
        g.mdSpriteDraw(963, DZ_MAIN_X, DZ_MAIN_Y_D, 100, 100, 0);

        // Every slot up to the maximum is drawn, and slots beyond the girl's item list show
        // dashes. Slot x is 545+107·i, so slot 2 is at 759.
        for (int i = 0; i < gameSystem.CGameSetting.AwakeItemLengthMax; i++)
        {
            DrawReqMateria(i, (545 + 107 * i), 312);
        }

        if (m_NewGirl != null)
        {
            // The required medal count is shown only when a next form exists; the user's medals
            // are always shown.
            g.mdDrawNeedMedal(548, 478, g._workUser.GetMagicGirlAwakeMedal(this.GirlIndex), m_iCount, DZ_MAIN_Y_U, gameSystem.CLayoutSetting.ColBrown, 52, -6, 96);
        }
        g.mdDrawUserMedal2(832, 478, DZ_MAIN_Y_U, gameSystem.CLayoutSetting.ColBrown, 52, -6, 96);
    }
    //!< 必要な素材を表示
    private void DrawReqMateria(int iIndex, int iX, int iY)
    {
        // A count of -1 means no data and selects the dash text below.
        string itemStr = "- - -";
        string reqStr = "- - -";
        int itemNum = -1;
        int reqNum = -1;
        bool isEnough = true;

        // Only slots within the current girl's item list, and only when a next form exists, get
        // real counts and an icon.
        if (m_NewGirl != null && m_CurGirl.awakeItemId != null && 0 <= iIndex && iIndex < m_CurGirl.awakeItemId.Length)
        {
            int itemId = m_CurGirl.awakeItemId[iIndex];
            itemNum = g._workUser.itemList[itemId].num;
            reqNum = m_CurGirl.awakeItemNum[iIndex];
            isEnough = (reqNum <= itemNum);

            if (gameSystem.PARAM_ITEM.IsAccess(itemId))
            {
                int iMove = 0;
                int iMove2 = 0;
                int iSize = 0;

                // Each slot starts 0.2 of flow time after the previous one; slot 2 begins moving
                // at flow time 0.4 and arrives at 1.4.
                float fDelay = iIndex * 0.2f;
                float fTime = m_fFlowTime - fDelay;

                bool bProc = true;

                if (m_aBezier != null) 
                {
                    // The first call for a slot builds a curve from the slot to (284,320) through
                    // a random point in the 1136x640 layout, and the icon is drawn at rest this
                    // time.
                    if (m_aBezier[iIndex] == null)
                    {
                        Vector3 vStart = new Vector2(iX, iY);
                        Vector3 vMid = new Vector2(Random.Range(0, 1136), Random.Range(0, 640));
                        Vector3 vEnd = new Vector2(284, 320);
                        m_aBezier[iIndex] = new CZBezier(vStart, vMid, vEnd);
                    }
                    else if (1f < fTime)
                    {
                        m_bFlowEnd = true;
                        bProc = false;
                    }
                    else if(fTime > 0f)
                    {
                        m_bFlowEnd = false;
                        Vector3 vArrow = m_aBezier[iIndex].GetPointAtTime_Lite(fTime);
                        // Offsets are relative to the slot so the resting position stays at iX and
                        // iY.
                        iMove = Mathf.RoundToInt(vArrow.x - iX);
                        iMove2 = Mathf.RoundToInt(vArrow.y - iY);
                        // The icon shrinks as it flies; at fTime 0.2 the size is 85-17=68.
                        iSize = Mathf.RoundToInt(fTime * 85f);
                    }

                }

                if (bProc)
                {
                    gameSystem.ParamItem _Item = gameSystem.PARAM_ITEM[itemId];
                    // The icon is tinted gray when the user holds fewer than required.
                    g.mdIconFullDraw(gameSystem.SIconCtrl.EType.Item, _Item.icon, iX + iMove, iY + iMove2, _Item.rare, _Item.attr, 85 - iSize, isEnough ? gameSystem.CLayoutSetting.ColWhite : gameSystem.CLayoutSetting.ColGray);
                }
            }
        }

        g.mdStringColor(gameSystem.CLayoutSetting.ColBrown);
        g.mdStringSize(18);

        if (reqNum < 0)
        {
            g.mdStringDraw(Msg.MSG.COMMON_JAP_REQUIRE + ": " + reqStr, (int)iX , (int)iY + 100);
        }
        else
        {
            g.mdStringDraw(Msg.MSG.COMMON_JAP_REQUIRE + ": ", (int)iX , (int)iY + 100);
            // Numbers are right-aligned at 96 past the slot x.
            g.mdRightNumDraw(reqNum, iX + 96, (int)iY + 100);
        }

        if (itemNum < 0)
        {
            g.mdStringDraw(Msg.MSG.COMMON_JAP_CURRENT + ": " + itemStr, (int)iX , (int)iY + 124);
        }
        else
        {
            g.mdStringDraw(Msg.MSG.COMMON_JAP_CURRENT + ": ", (int)iX , (int)iY + 124);
            // Only the held count turns red when it is short.
            if(!isEnough)
                g.mdStringColor(gameSystem.CLayoutSetting.ColRed);
            g.mdRightNumDraw(itemNum, iX + 96, (int)iY + 124);
        }
    }

    //!< エフェクト作製
    private void MakeEffect(int iEff)
    {
        // Creates an effect only when none is held, so an existing one is never replaced.
        if (string.IsNullOrEmpty(m_sEffect))
        {
            m_sEffect = g.mdMenuEffectMake(iEff, 0, 0, 0, 4);
        }
    }
    //!< エフェクトの削除
    private void KillEffect()
    {
        if (!string.IsNullOrEmpty(m_sEffect))
        {
            g.mdMenuEffectKill(m_sEffect);
            m_sEffect = null;
        }
    }

    #region PUBLICE_FUNCTION
    //!< 起動準備
    public void MakeAwake(int iIndex)
    {
        // Ignored unless SLEEP, including before the first Exec has left INIT and while the screen
        // is already open.
        if (this.State == EZ_AWAKE_STATE.SLEEP)
        {
            this.GirlIndex = iIndex;
            this.State = EZ_AWAKE_STATE.WAKE;
        }
    }

    //!< 画面を閉じる
    public void CloseAwake()
    {
        // Works from any state; the next Exec runs GoSleep and returns true.
        this.State = EZ_AWAKE_STATE.TERM;
    }

    //!< 動作状態か判定
    public bool IsActive()
    {
        // INIT and SLEEP count as inactive, and every other state counts as active.
        switch (this.State)
        {
            case EZ_AWAKE_STATE.WAKE:
            case EZ_AWAKE_STATE.IDLE:
            case EZ_AWAKE_STATE.RUN:
            case EZ_AWAKE_STATE.TERM:
                return true;
        }
        return false;
    }
    #endregion
}
