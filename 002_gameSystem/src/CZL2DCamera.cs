/*
 * Positions, animates and draws one Live2D model through the camera it sits on, and picks timed,
 * idle-time and event-driven motions for it. Awake and Start find the "Live2DObj" child and record
 * its local pose as the default pose; the Reset and Set methods then move that child. Each frame
 * Update decides what to play from the model's mode: NORMAL runs the hourly and away checks, BOOK
 * pins the book pose, and TRANS eases the child toward the other pose. OnPostRender then updates
 * and draws the model. A model must be handed in through SetL2DModel and shown with SetL2DVisible
 * before either callback does any work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using live2d;

/// <summary>
/// Live2Dカメラフレームクラス
/// </summary>
public class CZL2DCamera : MonoBehaviour
{
    /// <summary>デフォルトdepth</summary>
    public const float DZ_DEF_DEPTH = 18f;
    /// <summary>変更depth</summary>
    public const float DZ_HIGH_DEPTH = 22f;

    /// <summary>1時間毎モーション起動可能時間</summary>
    private const int DZ_HOUR_THRESHOLD = 10;
    /// <summary>離籍モーション起動間隔</summary>
    private const int DZ_LEAVE_THRESHOLD = 5;

    /// <summary>デバッグ用</summary>
    private CZL2DDebug m_Debug = null;

    /// <summary>場内モード用LAppModel</summary>
    private LAppModel m_L2DModel = null;
    /// <summary>場内モード用LAppModelProxy</summary>
    private LAppModelProxy m_ModelProxy = null;
    /// <summary>場内モード用ライブラリ表示リスト</summary>
    private List<PartsData> m_PartsList = null;

    /// <summary>場内モード用Live2Dオブジェクト</summary>
    private Transform m_trL2DObj = null;

    /// <summary>最終離籍日時</summary>
    private System.DateTime m_LeaveDate;
    /// <summary>最終離籍判定日時</summary>
    private System.DateTime m_SubLeaveDate;
    /// <summary>デフォルト座標</summary>
    private Vector3 m_vDefPos;
    /// <summary>デフォルト回転</summary>
    private Vector3 m_vDefRot;
    /// <summary>デフォルトサイズ</summary>
    private Vector3 m_vDefScale;
    /// <summary>自動モーションフラグ</summary>
    private int m_iAutoFlg = 0;
    /// <summary>モーションバッファ</summary>
    private int m_iCurMotionId = -1;
    #region フェードパラメータ
    /// <summary>フェード時間</summary>
    private int m_iFadeTime;
    /// <summary>フェード終了済み</summary>
    private bool m_bFadeEnd;
    #endregion
    /// <summary>Live2D表示フラグ</summary>
    private bool m_bVisible = false;
    /// <summary>1時間毎モーション実行フラグ</summary>
    private bool m_bHourMotion = false;

    #region 本モード用
    /// <summary>本モード用座標</summary>
    private readonly Vector3 DZ_BOOK_POS = new Vector3(-4f, -0.2f, 100f);
    /// <summary>本モード用回転</summary>
    private readonly Vector3 DZ_BOOK_ROT = new Vector3(300f, 343f, 6.6f);
    /// <summary>本モード用サイズ</summary>
    private readonly Vector3 DZ_BOOK_SCALE = new Vector3(0.5f, 0.5f, 0.5f);
    #endregion

    /// <summary>
    /// Live2Dの表示フラグを返します
    /// </summary>
    /// <returns></returns>
    public bool GetL2DVisible()
    {
        // With no model attached the stored visibility flag is ignored, so callers always get
        // false.
        if (m_L2DModel == null)
        {
            return false;
        }

        return m_bVisible;
    }

    /// <summary>
    /// フェードの終了フラグを返します
    /// </summary>
    /// <returns></returns>
    public bool IsFadeEnd()
    {
        return m_bFadeEnd;
    }

    /// <summary>
    /// <para>Live2Dのモデルデータを返します</para>
    /// <para>【アクセス制限】読み取り</para>
    /// </summary>
    public LAppModel L2DModel
    {
        get { return m_L2DModel; }
    }

    /// <summary>
    /// Set to false while ChangeL2DModel is swapping models and back to true once the new model is
    /// loaded or the path did not change.
    /// </summary>
    public bool IsChangeEnd { get; private set; }

    /// <summary>
    /// Static, so one assignment pauses Update and drawing for every instance of this component at
    /// once.
    /// </summary>
    public static bool DrawPause { get; set; }

    void Awake()
    {
        m_Debug = null;
        m_L2DModel = null;
        m_PartsList = null;

        // Every pose method reads and writes this child; Start reads its local pose right away, so
        // the child must exist under this object.
        m_trL2DObj = transform.FindChild("Live2DObj");

        m_iAutoFlg = 0;
        m_iCurMotionId = -1;
        m_bVisible = false;
        m_bHourMotion = false;

        m_ModelProxy = GetComponentInChildren<LAppModelProxy>();
        // Both away timers start at creation time, so the first away motion cannot come before
        // DZ_LEAVE_THRESHOLD minutes have passed.
        m_LeaveDate = m_SubLeaveDate = System.DateTime.Now;
        IsChangeEnd = true;
    }

    void Start()
    {
        // The pose captured here is the NORMAL pose, used by the Reset methods, SetNormalTrans and
        // TransMode.
        m_vDefPos = m_trL2DObj.localPosition;
        m_vDefRot = m_trL2DObj.localRotation.eulerAngles;
        m_vDefScale = m_trL2DObj.localScale;

        if (LAppDefine.DEBUG_MOTION)
        {
            // The motion debug panel is created only when DEBUG_MOTION is set, so m_Debug, which
            // SerialPlay uses, stays null otherwise.
            GameObject Obj = (GameObject)Resources.Load<GameObject>("Prefabs/Pref_DbgMotion");
            GameObject Obj2 = Instantiate(Obj) as GameObject;
            if(Obj2 != null)
             {
                Transform cParent = GameObject.Find("ErrWinCanvas").transform;
            
                Obj2.transform.SetParent(cParent);
                Obj2.name = "MotionDebug";
                Obj2.transform.localPosition = new Vector3(418.0f, -228.0f, 0);
                Obj2.transform.localScale = Vector3.one;
                m_Debug = Obj2.GetComponent<CZL2DDebug>();
            }
            
        }   
    }

    void Update()
    {
        if (DrawPause)
        {
            return;
        }

        // While hidden, a playing voice and every running motion are stopped, so nothing keeps
        // running behind an invisible model.
        if (!m_bVisible)
        {
            if (null != m_L2DModel)
            {
                if (m_L2DModel.VoiceAudio.isPlaying)
                {
                    m_L2DModel.VoiceAudio.Stop();
                    m_L2DModel.ModelProxy.GetModel().getMainMotionManager().stopAllMotions();
                }
            }

            return;
        }

        if (m_L2DModel != null)
        {
            switch(m_L2DModel.ModelMode)
            {
                case LAppModel.EZ_MODEL_MODE.NORMAL:
                    if (!LAppDefine.DEBUG_MOTION)
                    {
                        // The hourly and away checks run every frame in NORMAL mode, but only when
                        // debug motion is off and the model accepts interaction.
                        if (m_L2DModel.IsInteractive)
                        {
                            SetHourMotion();
                            SetLeaveMotion();
                        }
                    }
                    else
                    {
                        SetIdleMotion(false);
                    }

                    if(m_L2DModel.IsAddVoice())
                    {
                        // The coroutine is started by name with the model's wait time, and the
                        // clear stops the next frame from starting it again.
                        base.StartCoroutine("SetAddVoice", m_L2DModel.GetWaitTime());
                        m_L2DModel.ClearAddVoice();
                    }

                    break;

                case LAppModel.EZ_MODEL_MODE.BOOK:
                    // In BOOK mode the book pose, tap input and disabled interaction are set again
                    // on every frame, not just once.
                    SetInteractive(false);
                    m_L2DModel.SetTapable(true);
                    SetIdleMotion(false);
                    SetBookTrans();
                    break;

                case LAppModel.EZ_MODEL_MODE.TRANS:
                    SetInteractive(false);
                    SetIdleMotion(false);
                    // A TRANS model eases back toward the pose it did not come from: from BOOK it
                    // returns to NORMAL, and from NORMAL it heads to BOOK.
                    switch(m_L2DModel.OldMode)
                    {
                        case LAppModel.EZ_MODEL_MODE.BOOK:
                            TransMode();
                            break;
                        case LAppModel.EZ_MODEL_MODE.NORMAL:
                            TransMode(LAppModel.EZ_MODEL_MODE.BOOK);
                            break;
                    }
                    break;
            }
        }
    }

    void OnPostRender()
    {
        if(DrawPause)
        {
            return;
        }

        if (!m_bVisible)
        {
            return;
        }

        if (m_L2DModel != null)
        {
            // The model is updated and drawn in the camera's post-render step, so nothing is drawn
            // while the component is not on a rendering camera.
            m_L2DModel.Update();
            m_L2DModel.Draw();
        }

        if (LAppDefine.DEBUG_DRAW_HIT_AREA)
        {
            m_L2DModel.DrawHitArea();
        }
    }

    void OnApplicationPause(bool bPause)
    {
        if(bPause)
        {
            return;
        }
    }

    /// <summary>
    /// 指定IDのLive2Dモデルを読み込みます
    /// </summary>
    /// <param name="iId"></param>
    public void StartLoad(int iId = 0)
    {
        if (m_ModelProxy != null)
        {
            // Loading runs only when no model is attached; DeleteL2D must clear the current one
            // first, as CorChangeModel does.
            if (m_L2DModel == null)
            {
                // モデルデータを設定
                if (gameSystem.GetL2DParam().IsAccess(iId))
                {
                    // 体験モデル対応
                    if (!Renvitor.Wk.game_system._workUser.IsContainL2D(iId) 
                        && gameSystem.GetL2DParam()[iId].trialEndDate < System.DateTime.Now)
                    {
                        // A model the user does not own whose trial end date has passed falls back
                        // to id 1, and that id is saved as the user's current model.
                        iId = 1;
                        Renvitor.Wk.game_system._workUser.curL2D = iId;
                    }

                    // バンドル名を切り替え
                    LAppModelProxy.BundleNo = LAppDefine.LIVE2D_BUNDLE + iId;
                    // The bundle number is LIVE2D_BUNDLE plus the id after any fallback, so bundle
                    // and path always refer to the same model.
                    m_ModelProxy.path = CZL2DSwitcher.Instance.GetL2DPath(iId);
                }

                // 読み込みレディーをオン
                m_ModelProxy.SetReady(true);

                // 読み込み済みならば復帰する
                if (m_ModelProxy.IsLoadEnd)
                {
                    // If the proxy has already finished loading, it is restarted instead of
                    // waiting for a new load.
                    m_ModelProxy.ReStart();
                }
            }
        }
    }

    /// <summary>
    /// Live2Dモデルを削除します
    /// </summary>
    public void DeleteL2D()
    {
        // 見えなくする
        m_bVisible = false;
        // Interaction and idle are turned off here while the model reference still exists; after
        // the reference is nulled these calls would do nothing.
        SetInteractive(false);
        SetIdleMotion(false);

        // パーツリストをクリア
        if (m_PartsList != null)
        {
            m_PartsList.Clear();
            m_PartsList = null;
        }

        // モデルナルポ
        m_L2DModel = null;
    }

    public void ChangeL2DModel(string sPath)
    {
        IsChangeEnd = false;

        // Asking for the path already loaded finishes at once and starts no coroutine.
        if (sPath == m_ModelProxy.path)
        {
            IsChangeEnd = true;
            return;
        }

        StartCoroutine(CorChangeModel(sPath));
    }

    public IEnumerator CorChangeModel(string sPath)
    {
        if (null != m_ModelProxy && sPath != m_ModelProxy.path)
        {
            DeleteL2D();
            m_ModelProxy.path = sPath;

            StartLoad();
            // Waits one frame at a time until the proxy reports the load is done, then builds the
            // model and marks the change complete.
            while (!m_ModelProxy.IsLoadEnd)
            {
                yield return null;
            }
            m_ModelProxy.LoadModel();

            IsChangeEnd = true;
        }
    }

    /// <summary>
    /// Live2Dカメラの深度を変更する
    /// </summary>
    /// <param name="fDepth"></param>
    public void SetDepth(float fDepth)
    {
        GetComponent<Camera>().depth = fDepth;
    }

    /// <summary>
    /// Live2Dの座標を変更します
    /// </summary>
    /// <param name="vPos"></param>
    public void SetPos(Vector3 vPos)
    {
        if (m_trL2DObj != null)
        {
            m_trL2DObj.localPosition = vPos;
        }
    }

    /// <summary>
    /// Live2Dの座標を変更します
    /// </summary>
    /// <param name="vPos"></param>
    public void SetPos(Vector2 vPos)
    {
        if (m_trL2DObj != null)
        {
            // Only x and y are replaced; the current z depth stays as it is.
            Vector3 vNowPos = m_trL2DObj.localPosition;
            vNowPos.x = vPos.x;
            vNowPos.y = vPos.y;
            m_trL2DObj.localPosition = vNowPos;
        }
    }
    /// <summary>
    /// Live2Dの座標を初期化します
    /// </summary>
    public void ResetPos()
    {
        if (m_trL2DObj != null)
        {
            m_trL2DObj.localPosition = m_vDefPos;
        }
    }

    /// <summary>
    /// Live2Dの回転を変更します
    /// </summary>
    /// <param name="vRot"></param>
    public void SetRot(Vector3 vRot)
    {
        if (m_trL2DObj != null)
        {
            Quaternion q = Quaternion.Euler(vRot);
            m_trL2DObj.localRotation = q;
        }
    }

    /// <summary>
    /// Live2Dの回転を初期化します
    /// </summary>
    public void ResetRot()
    {
        if (m_trL2DObj != null)
        {
            Quaternion q = Quaternion.Euler(m_vDefRot);
            m_trL2DObj.localRotation = q;
        }
    }

    /// <summary>
    /// Live2DのサイズをXYZ均一にします
    /// </summary>
    /// <param name="fScale"></param>
    public void SetScale(float fScale)
    {
        if (m_trL2DObj != null)
        {
            m_trL2DObj.localScale = new Vector3(fScale, fScale, fScale);
        }
    }

    /// <summary>
    /// Live2Dのサイズを変更します
    /// </summary>
    /// <param name="vScale"></param>
    public void SetScale(Vector3 vScale)
    {
        if (m_trL2DObj != null)
        {
            m_trL2DObj.localScale = vScale;
        }
    }

    /// <summary>
    /// Live2Dのサイズを初期化します
    /// </summary>
    public void ResetScale()
    {
        if (m_trL2DObj != null)
        {
            m_trL2DObj.localScale = m_vDefScale;
        }
    }

    /// <summary>
    /// Live2Dモデルを設定します
    /// </summary>
    /// <param name="pModel"></param>
    public void SetL2DModel(LAppModel pModel)
    {
        m_L2DModel = pModel;
        // The part list is cached so SetAlpha can reach every part without going back through the
        // model.
        m_PartsList = m_L2DModel.getLive2DModel().getModelImpl().getPartsDataList();
    }

    /// <summary>
    /// Live2Dの表示状態を変更します
    /// </summary>
    /// <param name="bVisible"></param>
    public void SetL2DVisible(bool bVisible)
    {
        if (m_L2DModel != null)
        {
            // Interaction and idle motion follow visibility, but in silent mode interaction stays
            // off while idle motion still follows the flag.
            m_bVisible = bVisible;
            SetInteractive(m_bVisible);
            SetIdleMotion(m_bVisible);
            if(Renvitor.Wk.game_system.SilentGirl)
            {
                SetInteractive(false);
            }
        }
    }

    /// <summary>
    /// Live2Dのモーションを再生します
    /// </summary>
    /// <param name="sGroup"></param>
    /// <param name="iNumber"></param>
    /// <param name="iPriority"></param>
    public void StartMotion(string sGroup, int iNumber, int iPriority = 3)
    {
        if(m_L2DModel.ModelMode == LAppModel.EZ_MODEL_MODE.NORMAL)
        {
            // Motions play only in NORMAL mode, and the id is kept so IsMotionEnd and the
            // auto-motion checks can track this motion.
            m_iCurMotionId = m_L2DModel.StartMotion(sGroup, iNumber, 3);
        }
    }

    /// <summary>
    /// モーションが終了したか調べます
    /// </summary>
    /// <returns></returns>
    public bool IsMotionEnd()
    {
        // An id of -1 means no motion has been started yet, which counts as finished.
        if (m_iCurMotionId != -1)
        {
            return m_L2DModel.IsMotionEnd(m_iCurMotionId);
        }
        return true;
    }

    /// <summary>
    /// モーションの有効無効を設定します
    /// </summary>
    /// <param name="bEnable"></param>
    public void SetIdleMotion(bool bEnable)
    {
        if (m_L2DModel != null)
        {
            m_L2DModel.SetIdleMotion(bEnable);
        }
    }

    /// <summary>
    /// インタラクトの有効無効を設定します
    /// </summary>
    /// <param name="bInteractive"></param>
    public void SetInteractive(bool bInteractive)
    {
        if (m_L2DModel != null)
        {
            m_L2DModel.SetInteractive(bInteractive);
        }
    }

    /// <summary>
    /// Live2D全パーツの透明度を変更します
    /// </summary>
    /// <param name="fAlpha"></param>
    public void SetAlpha(float fAlpha)
    {
        if(m_PartsList != null)
        {
            foreach (PartsData part in m_PartsList)
            {
                // Each part's opacity is set by its ID string; with no part list, for example
                // after DeleteL2D, nothing changes.
                m_L2DModel.getLive2DModel().setPartsOpacity(((ID)part.getPartsDataID()).ToString(), fAlpha);
            }
        }
    }

    /// <summary>
    /// フェード時間を指定して、α値フェードを開始します
    /// </summary>
    /// <param name="iFadeTime"></param>
    /// <param name="bFadeIn"></param>
    public void StartFade(int iFadeTime, bool bFadeIn)
    {
        m_iFadeTime = iFadeTime;
        StartCoroutine("AlphaFade", bFadeIn);
    }

    private IEnumerator AlphaFade(bool bFadeIn)
    {
        m_bFadeEnd = false;

        // The loop runs iFadeTime + 1 frames, one alpha step per frame; with iFadeTime 4 the rates
        // are 0, 0.25, 0.5, 0.75 and 1.
        for (int ii = 0; ii <= m_iFadeTime; ii++)
        {
            float fRate = (float)ii / m_iFadeTime;
            // A quarter sine wave eases the change: those rates give alphas 0, 0.383, 0.707, 0.924
            // and 1, so the fade moves fast at first and slows near the end. A fade-out uses 1
            // minus each value.
            float fAlpha = Mathf.Sin(fRate * Mathf.PI * 0.5f);
            if (!bFadeIn)
            {
                fAlpha = 1f - fAlpha;
            }

            SetAlpha(fAlpha);

            yield return null;
        }

        m_bFadeEnd = true;
    }

    private IEnumerator SetAddVoice(float fWaitTime)
    {
        yield return new WaitForSeconds(fWaitTime);

        // The voice is read from the model only after the wait has passed.
        m_L2DModel.StartVoice(m_L2DModel.GetAddVoice());
    }

    /// <summary>
    /// ボリュームを設定します
    /// </summary>
    /// <param name="fVolume"></param>
    public void SetVolume(float fVolume)
    {
        if(m_L2DModel != null)
        {
            m_L2DModel.VoiceAudio.volume = fVolume;
        }
    }

    /// <summary>
    /// イベントフラグを保存し、状態に合った自動モーション再生を開始します
    /// </summary>
    /// <param name="iPresentNum"></param>
    /// <param name="iFriendNum"></param>
    public void SetAutoMotion(int iPresentNum, int iFriendNum)
    {
        if(m_L2DModel != null)
        {
            // Auto motions start only after the tutorial is finished. The flags are rebuilt on
            // every call, and a motion plays only if the last one has ended and the model is in
            // NORMAL mode.
            if (gameSystem.CMenuTutorial.IsFinishTutorial())
            {
                CheckAutoFlg(iPresentNum, iFriendNum);

                if (m_L2DModel.IsMotionEnd(m_iCurMotionId) && m_L2DModel.ModelMode == LAppModel.EZ_MODEL_MODE.NORMAL)
                {
                    SetAutoMotion();
                }
            }
        }
    }

    /// <summary>
    /// 状態に合った自動モーションを再生します
    /// </summary>
    public void SetAutoMotion()
    {
        if(m_iAutoFlg == 0)
        {
            return;
        }

        int iMotionFlg = 0;
        // Picks one of bits 0 to 7 at random until a set bit turns up, so each set flag is equally
        // likely; with flags 0x21 each try has a 2 in 8 chance and both motions are equally
        // likely. The month bit is always set by CheckAutoFlg, so the loop finds a bit.
        while (iMotionFlg == 0)
        {
            int iChecker = 1 << Random.Range(0, 8);
            if((m_iAutoFlg & iChecker) != 0)
            {
                iMotionFlg = iChecker;
                break;
            }
        }

        switch (iMotionFlg)
        {
            // プレゼントあり
            case 0x01:
                StartMotion("auto_event", 0);
                break;

            // フレンド承認あり
            case 0x02:
                StartMotion("auto_event", 1);
                break;

            // フル回復済み
            case 0x04:
                StartMotion("auto_event", 2);
                break;

            // 特別フレンドあり
            case 0x10:
                StartMotion("auto_event", 4);
                break;

            // 月間モーション再生！
            case 0x20:
                // Month 1 to 12 maps to motion index 0 to 11, so March plays auto_month 2.
                StartMotion("auto_month", System.DateTime.Now.Month - 1);
                break;

            // 外出中
            case 0x08:
                StartMotion("auto_event", 3);
                break;
        }
    }

    public void CheckAutoFlg(int iPresentNum, int iFriendNum)
    {
        // The flags are cleared first, so each call reflects only the current counts, stamina and
        // stages.
        m_iAutoFlg = 0;

        if (iPresentNum > 0)
        {
            // プレゼントあり
            m_iAutoFlg |= 0x01;
        }

        // A positive friend count sets 0x10, which SetAutoMotion plays as auto_event 4.
        if (iFriendNum > 0)
        {
            // 特別フレンドあり
            m_iAutoFlg |= 0x10;
        }

        // The full-stamina flag needs stamina to equal the maximum exactly.
        if (Renvitor.Wk.game_system._workUser.Stamina == gameSystem.CGameSetting.StaminaMax)
        {
            // フル回復済み
            m_iAutoFlg |= 0x04;
        }

        // 月間モーション再生！
        m_iAutoFlg |= 0x20;
        
        bool bIsExcusion = false;
        // The search stops at the first active stage whose event type is not Normal or DayOfWeek;
        // that sets 0x02, which SetAutoMotion plays as auto_event 1.
        foreach (KeyValuePair<int, gameSystem.ParamStage> Row in gameSystem.GetStageOrigin())
        {
            if (Row.Value.IsActive())
            {
                switch (Row.Value.eventType)
                {
                    case gameSystem.StageEvent.Normal:
                    case gameSystem.StageEvent.DayOfWeek:
                        continue;
                    default:
                        bIsExcusion = true;
                        break;
                }
            }

            if (bIsExcusion)
            {
                break;
            }
        }

        if (bIsExcusion)
        {
            // 外出中
            m_iAutoFlg |= 0x02;
        }
    }

    private void SetHourMotion()
    {
        // Skipped while a motion of priority 2 or higher is playing; the hourly flag is left as it
        // is, so the hour motion can still fire later in the same window.
        if(m_L2DModel.GetCurrentPriority() >= 2)
        {
            return;
        }

        int iMinute = System.DateTime.Now.Minute;

        // In minutes 0 to 9 of each hour the hour motion plays once, indexed by the hour 0 to 23.
        // At 14:03 auto_hour 14 plays, and from 14:10 the flag resets for the next hour.
        if(DZ_HOUR_THRESHOLD > iMinute && iMinute >= 0)
        {
            if (!m_bHourMotion)
            {
                StartMotion("auto_hour", System.DateTime.Now.Hour, 3);
                m_bHourMotion = true;
            }
        }
        else
        {
            m_bHourMotion = false;
        }
    }

    private void SetLeaveMotion()
    {
        if(m_L2DModel.GetCurrentPriority() >= 2)
        {
            return;
        }

        // 更新チェック
        if(m_LeaveDate.CompareTo(gameSystem.LastTouchDate) < 0)
        {
            m_LeaveDate = gameSystem.LastTouchDate;
        }

        System.DateTime dtCheck = m_LeaveDate.AddMinutes(DZ_LEAVE_THRESHOLD);
        // Once five minutes pass with no newer touch, one of auto_leave 0 to 2 plays and the
        // countdown starts again from now.
        if (dtCheck.CompareTo(System.DateTime.Now) < 0)
        {
            StartMotion("auto_leave", Random.Range(0, 3));
            m_LeaveDate = System.DateTime.Now;
        }
        else
        {
            // Before that, an auto motion plays each minute. The sub timer moves by exactly one
            // minute, not to now: after a touch at 12:00 it fires at 12:01 and 12:02, and at 12:05
            // the leave motion takes over.
            if(m_SubLeaveDate.CompareTo(m_LeaveDate) < 0)
            {
                m_SubLeaveDate = m_LeaveDate;
            }
            dtCheck = m_SubLeaveDate.AddMinutes(1);
            if (dtCheck.CompareTo(System.DateTime.Now) < 0)
            {
                SetAutoMotion();
                m_SubLeaveDate = dtCheck;
            }
        }
    }

    /// <summary>
    /// 通常モードにして、所定の位置に設定します
    /// </summary>
    public void SetNormal()
    {
        if(m_L2DModel != null)
        {
            m_L2DModel.SetMode(LAppModel.EZ_MODEL_MODE.NORMAL);
            SetNormalTrans();
        }
    }

    /// <summary>
    /// 通常モードの位置に戻します
    /// </summary>
    public void SetNormalTrans()
    {
        SetPos(m_vDefPos);
        SetRot(m_vDefRot);
        SetScale(m_vDefScale);

        // Interaction and idle motion stay off while the tutorial is running.
        bool bSetInt = (gameSystem.CMenuTutorial.IsRun) ? false : true;
        SetInteractive(bSetInt);
        SetIdleMotion(bSetInt);
    }

    /// <summary>
    /// 管理所_本モードの位置に移動する
    /// </summary>
    public void SetBookTrans()
    {
        SetPos(DZ_BOOK_POS);
        SetRot(DZ_BOOK_ROT);
        SetScale(DZ_BOOK_SCALE);
    }

    /// <summary>
    /// 目的のモードへ向けてLive2Dを変位・回転させて、指定モードで挙動させます
    /// NORMAL
    /// BOOK
    /// </summary>
    /// <param name="eDstMode"></param>
    private void TransMode(LAppModel.EZ_MODEL_MODE eDstMode = LAppModel.EZ_MODEL_MODE.NORMAL)
    {
        // 現在座標取得
        Vector3 vNowPos = m_trL2DObj.localPosition;
        // Rotation is read back as Euler angles, which Unity reports in 0 to 360, so LerpAngle
        // below takes the short way around.
        Vector3 vNowRot = m_trL2DObj.localRotation.eulerAngles;
        Vector3 vNowScale = m_trL2DObj.localScale;

        // 目的地取得
        Vector3 vDstPos; Vector3 vDstRot; Vector3 vDstScale;

        switch (eDstMode)
        {
            case LAppModel.EZ_MODEL_MODE.BOOK:
                vDstPos = DZ_BOOK_POS;
                vDstRot = DZ_BOOK_ROT;
                vDstScale = DZ_BOOK_SCALE;
                break;

            case LAppModel.EZ_MODEL_MODE.NORMAL:
                vDstPos = m_vDefPos;
                vDstRot = m_vDefRot;
                vDstScale = m_vDefScale;
                break;

            // Only BOOK and NORMAL have target poses; any other mode logs and leaves the pose
            // unchanged.
            default:
                Debug.Log("(>_<)< IRREGULAR DESTINATION!" + eDstMode);
                return;
        }

        // 座標を目的地まで補完
        vNowPos = Vector3.Lerp(vNowPos, vDstPos, 0.2f);
        vNowRot.x = Mathf.LerpAngle(vNowRot.x, vDstRot.x, 0.2f);
        vNowRot.y = Mathf.LerpAngle(vNowRot.y, vDstRot.y, 0.2f);
        vNowRot.z = Mathf.LerpAngle(vNowRot.z, vDstRot.z, 0.2f);
        vNowScale = Vector3.Lerp(vNowScale, vDstScale, 0.2f);

        // 値が殆ど変わらなければ終了
        const float fARRIVAL_JUDGE = 0.001f;
        // When any one of position, rotation or scale is within 0.001 of its target, all three
        // snap to the target and the model is given the destination mode.
        if ((vNowPos - vDstPos).magnitude < fARRIVAL_JUDGE ||
            (vNowRot - vDstRot).magnitude < fARRIVAL_JUDGE ||
            (vNowScale - vDstScale).magnitude < fARRIVAL_JUDGE)
        {
            vNowPos = vDstPos;
            vNowRot = vDstRot;
            vNowScale = vDstScale;

            // モード変更
            m_L2DModel.SetMode(eDstMode);

            // 通常モードに遷移した場合
            if(eDstMode == LAppModel.EZ_MODEL_MODE.NORMAL)
            {
                // Arriving in NORMAL turns interaction and idle motion back on and tries an auto
                // motion right away.
                SetInteractive(true);
                SetIdleMotion(true);
                SetAutoMotion();
            }
        }

        // 座標設定
        SetPos(vNowPos);
        SetRot(vNowRot);
        SetScale(vNowScale);
    }

    /// <summary>
    /// 連続再生を開始します
    /// </summary>
    public void StartSerialPlay()
    {
        StartCoroutine("SerialPlay");
    }

    /// <summary>
    /// 連続再生を停止します
    /// </summary>
    public void StopSerialPlay()
    {
        StopCoroutine("SerialPlay");
    }

    /// <summary>
    /// 再生した順に次のモーションジャンプ再生します
    /// </summary>
    private IEnumerator SerialPlay()
    {
        bool bStart = true;
        do
        {
            // The first ended motion plays index DebugMotionNo - 1 without counting up; after that
            // each ended motion bumps the counter and plays the next one. Starting at 1 with three
            // debug motions, indexes 0, 1 and 2 play.
            if (L2DModel.IsMotionEnd(m_iCurMotionId))
            {
                if (bStart)
                {
                    bStart = false;
                }
                else
                {
                    m_Debug.DebugMotionNo++;
                }
                StartMotion("debug", m_Debug.DebugMotionNo - 1, 3);
            }

            yield return null;
        }
        while (m_Debug.DebugMotionNo < L2DModel.GetMotionNum("debug"));

        // After the last index has started, the loop waits for it to finish before switching the
        // debug panel's text.
        while (!L2DModel.IsMotionEnd(m_iCurMotionId))
        {
            yield return null;
        }

        m_Debug.SwitchSerialText();
    }
}
