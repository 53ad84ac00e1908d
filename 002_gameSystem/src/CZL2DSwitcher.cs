/*
 * Runs a lazily created singleton state machine that lets the player choose which Live2D model is
 * shown. Exec is meant to be called every frame for input and logic, and Draw renders whatever the
 * same State calls for. Exec moves through these states: INIT loads the owned-model snapshot; IDLE
 * waits for a tap on the switch icon and requests server time; IN waits for that time and builds a
 * list of owned models plus trial models active on that date; RUN turns list presses into
 * m_iTargetId and handles the close tap; OUT waits for pending communication, swaps the model,
 * saves and returns to IDLE. While the list is open, the scroll list calls back _drawL2DList once
 * per row, and that callback reads m_iTargetId, m_fCount and m_BelongingList.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Live2Dの切り替え
/// </summary>
public class CZL2DSwitcher
{
    /// <summary>
    /// 状態管理
    /// </summary>
    public enum EZ_L2DSW_STATE
    {
        INIT,   // 初期化
        IDLE,   // 空き
        IN,     // 開始
        RUN,    // 処理中
        OUT,    // 終了
        TERM,   // 結果を表示(未）
    };

    #region シングルトン
    /// <summary>
    /// Holds the first instance constructed, because the constructor only stores itself when this
    /// is still null.
    /// </summary>
    private static CZL2DSwitcher    m_Instance = null;
    /// <summary>
    /// This is read on each use, so every instance sees the current gameSystem.
    /// </summary>
    private static gameSystem g => Renvitor.Wk.game_system;

    public static CZL2DSwitcher Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // The new object is not kept here because the constructor registers itself in
                // m_Instance.
                new CZL2DSwitcher();
            }
            return m_Instance;
        }
    }

    CZL2DSwitcher()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }

        // Starting in INIT makes the first Exec call run Initialize before any input is read.
        State = EZ_L2DSW_STATE.INIT;
    }
    #endregion

    #region 表示用定数
    private const int DZ_FRAME_W    = 770;  // Switch-02.png の幅
    private const int DZ_FRAME_H    = 120;  // Switch-02.png の高さ
    private const int DZ_ITEM_OFS   = 8;    // ゲストアイテムと空白
    private const int DZ_IMAGE_MAX  = 8;    // 画像の総数
    /// <summary>
    /// Used only as the bound in GetIconRect and GetLogoRect, while DZ_IMAGE_MAX sets how many
    /// sprite slots are registered per kind.
    /// </summary>
    private const int DZ_INDEX_MAX  = 9;    // インデックスの総数

    private const int DZ_ICON_W     = 230;  // アイコンのサイズ（幅）
    private const int DZ_ICON_H     =  90;  // アイコンのサイズ（高さ）
    private const int DZ_LOGO_W     = 440;  // ロゴのサイズ（幅
    private const int DZ_LOGO_H     =  54;  // ロゴのサイズ（高さ）
    #endregion

    #region パブリック変数
    /// <summary>
    /// 状態管理
    /// </summary>
    public EZ_L2DSW_STATE State { get; private set; }

    /// <summary>
    /// 有効かどうかを返す
    /// </summary>
    public static bool  IsAvailable
    {
        get
        {
            // Checked on every Exec and Draw call; while it is false, neither method does anything
            // and State stays where it is.
            return (gameSystem.CGameSetting.IsReleaseL2DSwitch);
        }
    }
    #endregion

    #region ローカル変数
    private gameSystem.CScrollList  m_ScrollList    = null;     // スクロールリスト
    private gameSystem.MdTapTbl[]   m_aSwitch       = new gameSystem.MdTapTbl[1]   // Switch-02 のタップ情報
    {
        new gameSystem.MdTapTbl(8, 64, 84, 84, 9, 1, 945),
    };
    private gameSystem.MdTapTbl[]   m_aClose        = new gameSystem.MdTapTbl[1]   // バーAの“Close”のタップ情報
    {
        new gameSystem.MdTapTbl(924, 56, 80, 80, 8, 1, 81),  
    };

    private gameSystem.MdWinDrawParts   m_FrameParts    = default;     // Switch-02.png（ハンドルあり，クローズボタンあり）

    /// <summary>
    /// Row order of the scroll list: the index is the row and the value is a model ID. It is null
    /// outside the open list.
    /// </summary>
    private List<int>               m_L2DList       = null;
    /// <summary>
    /// Snapshot of owned IDs, refreshed on every close; _drawL2DList marks rows that are owned now
    /// but absent from this snapshot.
    /// </summary>
    private List<int>               m_BelongingList = null;     // 所有リスト

    /// <summary>
    /// Local time only until the IN state replaces it with server time.
    /// </summary>
    private DateTime                m_CurDate;                  // 現在日時

    /// <summary>
    /// The ID picked in the list; MakeList seeds it with curL2D, and it is compared against curL2D
    /// on close.
    /// </summary>
    private int                     m_iTargetId     = 0;
    /// <summary>
    /// Sub-step counter for the OUT state, reset to 0 before entering it.
    /// </summary>
    private int                     m_iChangeStep   = 0;
    /// <summary>
    /// Drawing in RUN adds half of deltaTime each frame, so one unit takes two seconds and drives
    /// the row pulse.
    /// </summary>
    private float                   m_fCount        = 0.0f;
    #endregion

    #region 初期化
    private void Initialize()
    {
        m_FrameParts = new gameSystem.MdWinDrawParts(gameSystem.EWinType.WinZ1, gameSystem.EWinWall.Nil);
        m_CurDate = DateTime.Now;

        // A stored 0 is treated as model 1, so GetL2DPath and the close comparison never see 0 as
        // the current model.
        if (g._workUser.curL2D == 0)
        {
            g._workUser.curL2D = 1;
        }

        m_BelongingList = new List<int>(g._workUser.GetL2DList());
    }
    #endregion


    /// <summary>
    /// 実行ルーチン
    /// </summary>
    public bool Exec()
    {
        // 機能が無効だったら
        if (!IsAvailable)
        {
            return (false);
        }

        switch (State)
        {
            // 初期化
            case EZ_L2DSW_STATE.INIT:
                Initialize();
                State = EZ_L2DSW_STATE.IDLE;
                break;

            // 待機
            case EZ_L2DSW_STATE.IDLE:
                // アイコンがクリックされたら
                if (g.mdTapCtrl(ref m_aSwitch) > 0)
                {
                    // Starts the time request; the IN state polls TimeGetWait each frame until it
                    // delivers.
                    gameSystem.CServerBridge.TimeGet();
                    State = EZ_L2DSW_STATE.IN;
                }
                break;

            // 開始
            case EZ_L2DSW_STATE.IN:
                // 日時が取得できたら
                if (gameSystem.CServerBridge.TimeGetWait(out m_CurDate))
                {
                    // SilentGirl stays true while the list is open and is reset to false at both
                    // exits back to IDLE.
                    g.SilentGirl = true;
                    MakeList();         // リストを作成
                    State = EZ_L2DSW_STATE.RUN;
                }
                break;

            //実行中(終了判定)
            case EZ_L2DSW_STATE.RUN:
                // スクロールリストが選択されたら
                if (m_ScrollList.Run())
                {
                    int j = m_ScrollList.Result;
                    // Only a press that is within the list bounds and has a ButtonResult other
                    // than -1 (the row button added in MakeList) changes the target; any other
                    // selection is ignored.
                    if (0 <= j && j < m_L2DList.Count && m_ScrollList.ButtonResult != -1)
                    {
                        // 利用対象の ゲスト IDを取得する
                        int iId = m_L2DList[j];

                        // 有効なIDだったら
                        if (ArrayExtension.IsAccess(gameSystem.GetL2DParam(), iId))
                        {
                            m_iTargetId = iId;
                        }
                    }
                }
                // 閉じるボタンが押されたら
                else if (g.mdTapCtrl(ref m_aClose) > 0)
                {
                    // 設定が切り替わっていたら
                    if (m_iTargetId != g._workUser.curL2D)
                    {
                        // curL2D is written before the download request and before the OUT steps
                        // apply the model.
                        g._workUser.curL2D = m_iTargetId;
                        // IDが変わっていたらLive2Dのファイルをダウンロードする
                        gameSystem.download_file_req(LAppDefine.LIVE2D_BUNDLE + m_iTargetId, 0);

                        m_iChangeStep = 0;
                        State = EZ_L2DSW_STATE.OUT;
                    }
                    else
                    {
                        DeleteList();
                        g.SilentGirl = false;
                        State = EZ_L2DSW_STATE.IDLE;
                    }
                }
                break;// 実行中終了判定終わり

            //実行中（終了処理）
            case EZ_L2DSW_STATE.OUT:
                switch (m_iChangeStep)
                {
                    // 残通信待ち
                    case 0:
                        // Step 0 polls until cgi_end_chk returns nonzero, so the model swap waits
                        // for outstanding communication, including the download just requested.
                        if (GSYS.cgi_end_chk() != 0)
                        {
                            m_iChangeStep++;
                        }
                        break;
                    case 1:
                        // Step 1 lasts exactly one frame: it starts the model change, saves, and
                        // advances.
                        g.L2DCam.ChangeL2DModel(GetL2DPath(m_iTargetId));
                        gameSystem.CServerBridge.Save(false);
                        // 変更してから一定時間待つ
                        m_iChangeStep++;
                        break;
                    case 2:
                        // 変更が終っていたら終了
                        if (g.L2DCam.IsChangeEnd)
                        {
                            DeleteList();
                            g.SilentGirl = false;
                            State = EZ_L2DSW_STATE.IDLE;
                        }
                        break;
                }
                break;

            // 終了待ち
            case EZ_L2DSW_STATE.TERM:
                break;
        }

        return (false);
    }

    /// <summary>
    /// 動作中なわけ
    /// </summary>
    public bool IsActive()
    {
        // Returns true only for IN, RUN and OUT, so INIT, IDLE and TERM report inactive.
        switch (State)
        {
            // 動作中
            case EZ_L2DSW_STATE.IN:
            case EZ_L2DSW_STATE.RUN:
            case EZ_L2DSW_STATE.OUT:
                return (true);
        }

        return (false);
    }

    /// <summary>
    /// リストを作る
    /// </summary>
    private void MakeList()
    {
        // ユーザデータに格納されているリストを取得
        m_L2DList = new List<int>(g._workUser.GetL2DList());

        // 体験リストを展開する
        foreach (var item in gameSystem.GetL2DParam())
        {
            // 持ってない
            if (!m_L2DList.Contains(item.Key))
            {
                // 体験中
                if (gameSystem.ParamFunc.IsActive(item.Value.isTrial, m_CurDate, item.Value.trialStartDate, item.Value.trialEndDate))
                {
                    // 先頭にする
                    m_L2DList.Insert(0, item.Key);
                }
            }
        }

        // At this point, unowned trial models active at m_CurDate sit at the front, with the last
        // one enumerated placed first, followed by owned IDs in stored order; sprites are
        // registered before the scroll list can draw any row.
        MakeSprite();

        m_ScrollList = new gameSystem.CScrollList();
        // The row count is fixed at m_L2DList.Count, and _drawL2DList is called to draw each
        // visible row.
        m_ScrollList.Init(gameSystem.CLayoutSetting.FriendListX - 16, 70, 802, 504, DZ_FRAME_W, 128, m_L2DList.Count, 10, _drawL2DList, false);
        m_ScrollList.SetScrollBar(true, gameSystem.CLayoutSetting.FriendListScrX - 8, gameSystem.CLayoutSetting.FriendListScrY + 48, false, 32);
        m_ScrollList.SetInputArea(DZ_FRAME_W, DZ_FRAME_H);
        m_ScrollList.ClipY -= 12;
        m_ScrollList.ClipHeight += 22;
        // Button 0 is the per-row button whose pattern _drawL2DList switches between 946 and 947.
        m_ScrollList.AddButton(new gameSystem.SButton(656, 21, 110, 60, 947, "", 22, 100, 100, -13172736));

        // Reseeding with the current model means that closing without a press leaves curL2D
        // unchanged.
        m_iTargetId   = g._workUser.curL2D;
        m_iChangeStep = 0;
        m_fCount      = 0f;
    }

    /// <summary>
    /// リスト用のスプライトを作成する
    /// </summary>
    private void MakeSprite()
    {
        short[] asRect = { 0, 0, 512, 512 };

        // アイコン用
        for (int j = 0; j < DZ_IMAGE_MAX; ++j)
        {
            // Icons fill slots 152 to 159 and logos fill 160 to 167. _drawL2DList picks slot
            // fileNo - 1 + 152 and adds 8 for the logo; for example, fileNo 3 gives icon slot 154
            // and logo slot 162.
            g.mdSpriteEntry(152 + j, String.Format("menu/L2D_icon_{0:D2}", j + 1), asRect, 1246 + j);
        }
        // ロゴ用
        for (int j = 0; j < DZ_IMAGE_MAX; ++j)
        {
            g.mdSpriteEntry(152 + j + DZ_IMAGE_MAX, String.Format("menu/L2D_logo_{0:D2}", j + 1 ), asRect, 1246 + j + DZ_IMAGE_MAX );
        }
    }

    /// <summary>
    /// リストを削除する
    /// </summary>
    private void DeleteList()
    {
        if (m_ScrollList != null)
        {
            m_ScrollList.Exit();
            m_ScrollList = null;
        }
        if (m_L2DList != null)
        {
            m_L2DList.Clear();
            m_L2DList = null;
        }

        for (int j = 0; j < DZ_IMAGE_MAX; ++j)
        {
            // Frees the same 16 slots that MakeSprite registered.
            g.mdSpriteFree(152 + j);
            g.mdSpriteFree(152 + j + DZ_IMAGE_MAX);
        }

        if (m_BelongingList != null)
        {
            m_BelongingList.Clear();
            // Refreshes the snapshot from l2DList at every close, so the next opening marks only
            // models gained after this point.
            m_BelongingList = new List<int>(g._workUser.l2DList);
        }
    }

    #region L2Dパス

    public string GetL2DPath(int iId)
    {
        // This path is returned for IDs missing from the parameter table, and BundleNo is left
        // untouched in that case.
        string  stPath = "Live2D/Live2D0001/navil.model.json";   // 標準女

        // 有効なIDだったら
        if (ArrayExtension.IsAccess(gameSystem.GetL2DParam(), iId))
        {
            string  stFileName = gameSystem.GetL2DParam()[iId].modelName;
            // For example, iId 12 gives "Live2D/Live2D0012/" + modelName + ".model.json".
            stPath = "Live2D/" + String.Format("Live2D{0:D4}",iId) + "/" + stFileName + ".model.json";
            LAppModelProxy.BundleNo = LAppDefine.LIVE2D_BUNDLE + iId;
        }

        return (stPath);
    }

    #endregion

    #region リスト用

    /// <summary>
    /// アイコンの座標を得る
    /// </summary>
    private short[] GetIconRect(int iIndex)
    {
        // Converts the 1-based pictIndex to a 0-based cell in a two-column grid. For example,
        // pictIndex 4 gives iIndex 3, so x = 230 (odd index) and y = (3 / 2) * 90 = 90; pictIndex
        // 1 and out-of-range values keep the cell at 0,0.
        iIndex -= 1;
        short[] asRect = { 0, 0, DZ_ICON_W, DZ_ICON_H };

        // 有効なインデックスだったら
        if (0 < iIndex && iIndex <= DZ_INDEX_MAX)
        {
            // 2で割ってあまりが発生する場合
            asRect[0] = (iIndex % 2 == 0) ? (Int16)0 : (Int16)DZ_ICON_W;
            // 2で割り切れる場合
            asRect[1] = (Int16)((iIndex / 2) * DZ_ICON_H);
        }

        return (asRect);
    }

    /// <summary>
    /// ロゴの座標を得る
    /// </summary>
    private short[] GetLogoRect(int iIndex)
    {
        // Logos sit in one column: pictIndex 1 to 9 gives y = (pictIndex - 1) * 54, so pictIndex 3
        // gives y = 108, and other values keep y at 0.
        iIndex -= 1;
        short[] asRect = { 0, 0, DZ_LOGO_W, DZ_LOGO_H };

        // 有効なIDだったら
        if (0 <= iIndex && iIndex < DZ_INDEX_MAX)
        {
            asRect[1] = (Int16)(iIndex * DZ_LOGO_H);
        }

        return (asRect);
    }
    #endregion

    /// <summary>
    /// 描画ルーチン
    /// </summary>
    public void Draw()
    {
        // 機能が無効だったら
        if (!IsAvailable)
        {
            return;
        }

        switch (State)
        {
            // 初期化
            case EZ_L2DSW_STATE.INIT:
                break;

            // 待機
            case EZ_L2DSW_STATE.IDLE:
                // The switch is drawn with true only in IDLE, the one state in which Exec checks
                // it for taps.
                g.mdTapDraw(ref m_aSwitch, true);
                break;

            // 開
            case EZ_L2DSW_STATE.IN:
                g.mdTapDraw(ref m_aSwitch, false);
                break;

            // 実行中
            case EZ_L2DSW_STATE.RUN:
                g.mdTapDraw(ref m_aSwitch, false);

                // The draw order is fade, window, list rows and close button, so each later layer
                // covers the earlier ones.
                g.mdFadeDraw(127);
                g.mdWindowDraw(DZ_FRAME_H, 48 , DZ_FRAME_W + 124, 544, ref m_FrameParts);
                m_ScrollList.Draw();
                g.mdTapDraw(ref m_aClose, true);

                // 選択肢点滅用
                m_fCount += (Time.deltaTime / 2);
                break;

            // 閉じるところ
            case EZ_L2DSW_STATE.OUT:
                g.mdWindowDraw(DZ_FRAME_H, 48 , DZ_FRAME_W + 124, 544, ref m_FrameParts);
                if (m_ScrollList != null)
                {
                    m_ScrollList.Draw();
                }
                g.mdTapDraw(ref m_aClose, false);
                g.mdTapDraw(ref m_aSwitch, false);
                g.mdFadeDraw(127);
                break;

            // 終了
            case EZ_L2DSW_STATE.TERM:
                break;
        }
    }

    /// <summary>
    /// ゲストリスト用のスプライトを描画する
    /// </summary>
    private void _drawL2DList(int aIdx, int aX, int aY, bool aIsSelect)
    {
        // ゲスト背景
        g.mdSpriteDraw(944, aX + 32, aY + 4);

        // aIdx comes from the scroll list, which was built with exactly m_L2DList.Count rows.
        int iL2DId = m_L2DList[aIdx];

        // 使用しているかどうか
        bool bExist = g._workUser.IsContainL2D(iL2DId);

        // 有効なIDだったら
        if (ArrayExtension.IsAccess(gameSystem.GetL2DParam(), iL2DId))
        {
            // スプライトID
            int iSprId = gameSystem.GetL2DParam()[iL2DId].fileNo - 1 + 152;
            // 絵の番号
            int iPic  = gameSystem.GetL2DParam()[iL2DId].pictIndex;
            // 挿絵 （幅230、高さ90）
            g.SprReq(iSprId, aX + 16 + 32, aY + 12 + 8, GetIconRect(iPic)[0], GetIconRect(iPic)[1], GetIconRect(iPic)[2], GetIconRect(iPic)[3]);
            // ロゴ（幅440、高さ54）
            iSprId += 8;
            g.SprReq(iSprId, aX + 192 + 32, aY + 12 + 7, GetLogoRect(iPic)[0], GetLogoRect(iPic)[1], GetLogoRect(iPic)[2], GetLogoRect(iPic)[3]);

            // 説明文
            string stDesc = bExist ? gameSystem.GetL2DParam()[iL2DId].desc : gameSystem.GetL2DParam()[iL2DId].trialDesc;
            g.mdStringSize(20);
            g.mdStringColor(gameSystem.CLayoutSetting.ColBrown);
            g.mdStringDraw( stDesc, aX + 196 + 32, aY + 80 + 6);

            // 使用中
            if (iL2DId == m_iTargetId)
            {
                // ChangeBtnPtn runs before DrawButton for each row, so only the row matching
                // m_iTargetId draws with pattern 946.
                m_ScrollList.ChangeBtnPtn(0, 946);
            }
            // あり
            else
            {
                m_ScrollList.ChangeBtnPtn(0, 947);
            }

            // 体験用なら
            if (!bExist)
            {
                // The alpha is round(sin(2π·m_fCount)·20) + 60, which ranges from 40 to 80; for
                // example, m_fCount 0.25 gives 80 and 0.75 gives 40.
                int iAlfa = Mathf.RoundToInt(Mathf.Sin(6.2831855f * m_fCount) * 20) + 60;
                g.mdSpriteDrawColor(948, aX, aY - 2, gameSystem.CLayoutSetting.ColWhite, iAlfa, 100, 100, false);
            }
            // 未ゲット以外なら
            else if (!m_BelongingList.Contains(iL2DId))
            {
                int iAlfa = Mathf.RoundToInt(Mathf.Sin(6.2831855f * m_fCount) * 20) + 60;
                g.mdSpriteDrawColor(146, aX, aY - 2, gameSystem.CLayoutSetting.ColWhite, iAlfa, 100, 100, false);
            }

            m_ScrollList.DrawButton(aX, aY);
        }
    }
}
