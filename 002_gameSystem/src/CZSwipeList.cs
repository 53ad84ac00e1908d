/*
 * Shows a swipeable list of skill names with three reused node objects, in the roles current, next
 * and previous, that slide horizontally or vertically and wrap around the text list. Awake builds
 * the nodes and their text and icons. Update waits in READY until the parent CZTaskBtlUI reports
 * its UI ready, then runs a small state machine that animates MOVE_NEXT, MOVE_PREV or MOVE_CURR
 * and refreshes texts and icons every frame. The drag handlers move the nodes directly, rotate the
 * three role indices whenever a drag passes one full node length, and pick the animation state on
 * release. A page number indexes both the added text list and the character's ElementSpells, so
 * the two must line up, and SetCamera must be called before anything updates or drags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Needs an Image, a RectTransform and a child Text on this object, plus a CZTaskBtlUI and a
/// CZElementMng on it or a parent.
/// </summary>
public class CZSwipeList : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler
{
    //----------------------------
    // 定数
    //----------------------------
    protected const int DZ_NODE_MAX = 3;

    //----------------------------
    // 列挙型
    //----------------------------
    public enum EZ_LIST_MODE
    {
        /// <summary>
        /// Default mode set by BaseInit; TurnPage wraps from the last page to page 0 and back.
        /// </summary>
        CYCLIC = 0,
        /// <summary>
        /// At page 0 or the last page, OnDrag clamps the offset to a quarter of the threshold,
        /// which stays below the threshold, so releasing there always snaps back with MOVE_CURR.
        /// </summary>
        LINEAR = 1,
        /// <summary>
        /// OnBeginDrag refuses to start drags; AutoMoveNext and AutoMovePrev still animate.
        /// </summary>
        UNTOUCHABLE = 2
    }
    public enum EZ_LIST_STATE
    {
        /// <summary>
        /// The only state in which OnBeginDrag starts a drag.
        /// </summary>
        IDLE = 0,
        MOVE_NEXT = 1,
        MOVE_PREV = 2,
        MOVE_CURR = 3,
        /// <summary>
        /// Set at the end of Awake; Update loads the icon sprites once and then leaves this state.
        /// </summary>
        READY = 4,
        /// <summary>
        /// OnBeginDrag refuses drags in these two states; Update has no branch for them, so no
        /// animation runs, but texts are still refreshed.
        /// </summary>
        SLEEP = 5,
        WAKE = 6
    }

    //----------------------------
    // メンバ変数
    //----------------------------
    // 動作モード
    protected EZ_LIST_MODE m_eListMode = EZ_LIST_MODE.CYCLIC;
    // 状態
    protected EZ_LIST_STATE m_eState = EZ_LIST_STATE.IDLE;

    // スクロールノード表示用オブジェクト
    protected GameObject[] m_aNodeObj = null;
    // タスク
    protected CZTaskBtlUI m_pTask = null;
    // 元素管理
    protected CZElementMng m_ElmMng;

    /// <summary>
    /// Converts screen touches to local space; Update and OnBeginDrag do nothing while it is null.
    /// </summary>
    protected Camera m_Camera = null;
    // 自身の背景スプライト
    protected Image m_BaseImg = null;
    /// <summary>
    /// Sizes and local positions of each node's text and icons relative to the node object, applied
    /// once in Awake.
    /// </summary>
    private readonly Vector2 DZ_TEXT_SIZE = new Vector2(232f, 44f);
    private readonly Vector2 DZ_TRANS_ICON_SIZE = new Vector2(46f, 44f);
    private readonly Vector2 DZ_ATTR_ICON_SIZE = new Vector2(41f, 41f);
    private readonly Vector2 DZ_LOCK_ICON_SIZE = new Vector2(42f, 51f);
    private readonly Vector3 DZ_TEXT_POS = new Vector3(28.0f, -12.0f);
    private readonly Vector3 DZ_TRANS_ICON_POS = new Vector3(140.0f, -12.0f);
    private readonly Vector3 DZ_ATTR_ICON_POS = new Vector3(-112.0f, -6.0f);
    private readonly Vector3 DZ_LOCK_ICON_POS = new Vector3(182.0f, -12.0f);

    // タッチ開始位置の座標格納場所
    protected Vector3 m_vDrgBeginPos;
    // ドラッグ中フラグ
    protected bool m_bDragging = false;
    // 移動概算の単位判定値
    protected float m_fThreshold;
    // 根本となるの長さ
    protected float m_fBaseLength;
    // タッチしタスク移動中計測用
    protected float m_fSwipeDist = 0f;

    /// <summary>
    /// Slot positions: current at the origin, next and previous one base size away on the active
    /// axis, set by BaseInit, SetVertical and SetHorizontal.
    /// </summary>
    protected Vector3 m_vCurPos;
    protected Vector3 m_vNxtPos;
    protected Vector3 m_vPrvPos;
    /// <summary>
    /// Node positions captured at drag start or after a mid-drag rotation; OnDrag offsets every
    /// node from these.
    /// </summary>
    protected Vector3[] m_avDefNodePos;

    /// <summary>
    /// Size of this object's own RectTransform, read in BaseInit, used as the node spacing and as
    /// MoveOneTime's step.
    /// </summary>
    protected Vector2 m_vBaseSize;

    // 縦配置
    protected bool m_bVertical = false;

    // === インデックス管理 ===
    // 現在のノードのインデックス: [0~2]
    protected int m_iCurIndex = 0;
    // 次のノードのインデックス: [0~2]
    protected int m_iNxtIndex;
    // 前のノードのインデックス: [0~2]
    protected int m_iPrvIndex;

    // 現在のテキストインデックス
    protected int m_iIndexOfs = 0;
    // ドラッグ開始時に最も前面に出ているテキストのインデックス
    protected int m_iDrgBeginNode = 0;
    // 指定しているページ
    protected int m_iCurPage = 0;
    // 最大のページ
    protected int m_iMaxPage = 0;
    // 遷移ページ: ページ変更後を管理する
    protected int m_iTmpPage = 0;

    // スキルテキスト管理
    // 表示テキスト
    private Text[] m_aNodeText = null;
    // 予備テキスト
    private Text m_OriginText = null;

    // トランス
    private Image[] m_aTransIcon = null;
    // ロック
    private Image[] m_aLockIcon = null;
    // 属性
    private Image[] m_aAttrIcon = null;

    // 表示したいテキストリスト
    private List<string> m_TextList = null;

    //===================================
    // 外部公開関数
    //===================================
    public void SetCamera(
        Camera pCam
        )
    {
        // Until this is set, Update returns at once, so no state advances.
        m_Camera = pCam;
    }

    //===================================
    // 内部専用関数
    //===================================
    private void Awake()
    {
        // BaseInit creates m_aNodeObj and sets the slot positions used below, so it must run
        // first; its IDLE state is replaced by READY so Update waits for the task's sprites.
        BaseInit();
        m_eState = EZ_LIST_STATE.READY;
        // Both are found on this object or a parent; m_pTask is used without null checks by
        // Update, UpdateNodeText and the drag handlers.
        m_pTask = GetComponentInParent<CZTaskBtlUI>();
        m_ElmMng = GetComponentInParent<CZElementMng>();

        //タスク取得
        m_aNodeText = new Text[DZ_NODE_MAX];
        m_aTransIcon = new Image[DZ_NODE_MAX];
        m_aLockIcon = new Image[DZ_NODE_MAX];
        m_aAttrIcon = new Image[DZ_NODE_MAX];
        for (int i = 0; i < DZ_NODE_MAX; i++)
        {
            m_aNodeText[i] = null;
        }
        m_TextList = new List<string>();

        // 元となるを取得
        m_OriginText = GetComponentInChildren<Text>();
        // The first Text on this object or its children becomes node 0's object and the source of
        // font settings; unlike nodes 1 and 2, node 0 keeps its scene position.
        m_aNodeObj[0] = m_OriginText.gameObject;


        for (int i = 0; i < DZ_NODE_MAX; i++)
        {
            // Nodes 1 and 2 are new children of the list, placed at the origin on layer "BtlUI"
            // until moved below.
            if (i > 0)
            {
                m_aNodeObj[i] = new GameObject("Node_" + i);
                m_aNodeObj[i].transform.parent = this.transform;
                m_aNodeObj[i].transform.localPosition = Vector3.zero;
                m_aNodeObj[i].transform.localScale = Vector3.one;
                m_aNodeObj[i].layer = LayerMask.NameToLayer("BtlUI");// レイヤー同じに。
            }

            // ノードのテキスト生成
            GameObject pWork = new GameObject("Text_" + i);
            // Each child takes its node's layer, so node 0's children follow the original text's
            // layer.
            pWork.layer = m_aNodeObj[i].layer;
            m_aNodeText[i] = pWork.AddComponent<Text>();

            m_aNodeText[i].transform.parent = m_aNodeObj[i].transform;
            m_aNodeText[i].transform.localPosition = DZ_TEXT_POS;
            m_aNodeText[i].transform.localScale = Vector3.one;
            m_aNodeText[i].GetComponent<RectTransform>().sizeDelta = DZ_TEXT_SIZE;

            m_aNodeText[i].font = m_OriginText.font;
            m_aNodeText[i].fontSize = m_OriginText.fontSize;
            m_aNodeText[i].lineSpacing = m_OriginText.lineSpacing;
            m_aNodeText[i].alignment = m_OriginText.alignment;
            // Texts start empty; UpdateNodeText fills them once the text list has entries.
            m_aNodeText[i].text = string.Empty;

            // アウトライン
            Outline ol = m_aNodeText[i].gameObject.AddComponent<Outline>();
            // Keeps the Outline's default color but forces its alpha to 1.
            Color col = ol.effectColor;
            col.a = 1;
            ol.effectColor = col;

            // トランスアイコン
            pWork = new GameObject("TransIcon_" + i);
            pWork.layer = m_aNodeObj[i].layer;
            m_aTransIcon[i] = pWork.AddComponent<Image>();

            m_aTransIcon[i].transform.parent = m_aNodeObj[i].transform;
            m_aTransIcon[i].transform.localPosition = DZ_TRANS_ICON_POS;
            m_aTransIcon[i].transform.localScale = Vector3.one;
            m_aTransIcon[i].GetComponent<RectTransform>().sizeDelta = DZ_TRANS_ICON_SIZE;
            // ロックアイコン
            pWork = new GameObject("LockIcon_" + i);
            pWork.layer = m_aNodeObj[i].layer;
            m_aLockIcon[i] = pWork.AddComponent<Image>();

            m_aLockIcon[i].transform.parent = m_aNodeObj[i].transform;
            m_aLockIcon[i].transform.localPosition = DZ_LOCK_ICON_POS;
            m_aLockIcon[i].transform.localScale = Vector3.one;
            m_aLockIcon[i].GetComponent<RectTransform>().sizeDelta = DZ_LOCK_ICON_SIZE;

            pWork = new GameObject("AttrIcon_" + i);
            pWork.layer = m_aNodeObj[i].layer;
            m_aAttrIcon[i] = pWork.AddComponent<Image>();

            m_aAttrIcon[i].transform.parent = m_aNodeObj[i].transform;
            m_aAttrIcon[i].transform.localPosition = DZ_ATTR_ICON_POS;
            m_aAttrIcon[i].transform.localScale = Vector3.one;
            m_aAttrIcon[i].GetComponent<RectTransform>().sizeDelta = DZ_ATTR_ICON_SIZE;
        }

        // 初期位置
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vNxtPos;
        // Next and previous nodes go one base size on either side; with the BaseInit indices these
        // are nodes 1 and 2.
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vPrvPos;

    }
    private void Start()
    {
    }
    // 更新
    private void Update()
    {
        if (m_Camera == null) return;

        switch (m_eState)
        {
            case EZ_LIST_STATE.READY:
                // Every node gets the same trans and lock sprites, hidden until UpdateNodeText
                // enables them per spell.
                if (m_pTask.IsUIReady())
                {
                    // スキルランク取得用のアイコン取得
                    for (int i = 0; i < m_aTransIcon.Length; i++)
                    {
                        m_aTransIcon[i].sprite = m_pTask.GetTransIcon();
                        m_aTransIcon[i].enabled = false;
                        m_aLockIcon[i].sprite = m_pTask.GetRockIcon();
                        m_aLockIcon[i].enabled = false;
                    }
                    m_eState = EZ_LIST_STATE.IDLE;
                }
                break;
            case EZ_LIST_STATE.IDLE:
                break;
            // Each move state returns to IDLE once its helper reports arrival, which re-enables
            // dragging.
            case EZ_LIST_STATE.MOVE_NEXT:
                if (MoveNext())
                {
                    m_eState = EZ_LIST_STATE.IDLE;
                }
                break;
            case EZ_LIST_STATE.MOVE_PREV:
                if (MovePrev())
                {
                    m_eState = EZ_LIST_STATE.IDLE;
                }
                break;
            case EZ_LIST_STATE.MOVE_CURR:
                if (MoveCurr())
                {
                    m_eState = EZ_LIST_STATE.IDLE;
                }
                break;
        }

        // Runs every frame once past READY, including IDLE, so changes to spell flags show without
        // an explicit refresh.
        if(m_eState != EZ_LIST_STATE.READY){
            UpdateNodeText();
        }
    }
    // 前移動
    protected virtual bool MoveNext()
    {
        // The previous node jumps to the next slot so that after rotation it becomes the new next
        // node, while the current and next nodes slide one slot back.
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vNxtPos;
        // Because of short-circuit evaluation, both nodes are stepped each frame until the current
        // node snaps, after which the second call is skipped and the move ends.
        if (MoveNodePos(m_aNodeObj[m_iCurIndex].transform, m_vPrvPos) ||
            MoveNodePos(m_aNodeObj[m_iNxtIndex].transform, m_vCurPos))
        {
            // After the forward rotation the old next node is current, so this text is written
            // back onto it before the full refresh.
            string old_txt = m_aNodeText[m_iNxtIndex].text;
            // Forward rotation example: indices cur 0, nxt 1, prv 2 become 1, 2, 0, and the page
            // advances.
            UpdateNodeIndex(false);
            SetCurText(old_txt);
            UpdateNodeText();
            return true;
        }
        return false;
    }
    protected virtual bool MovePrev()
    {
        // Mirror of MoveNext: the next node jumps to the previous slot and becomes the new
        // previous node after the backward rotation.
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vPrvPos;
        if (MoveNodePos(m_aNodeObj[m_iCurIndex].transform, m_vNxtPos) ||
            MoveNodePos(m_aNodeObj[m_iPrvIndex].transform, m_vCurPos))
        {
            string old_txt = m_aNodeText[m_iPrvIndex].text;
            UpdateNodeIndex(true);
            SetCurText(old_txt);
            UpdateNodeText();
            return true;
        }
        return false;
    }
    protected virtual bool MoveCurr()
    {
        // Snaps back after a short drag; all three nodes are stepped each frame until one of them
        // reports arrival.
        if (MoveNodePos(m_aNodeObj[m_iCurIndex].transform, m_vCurPos) ||
            MoveNodePos(m_aNodeObj[m_iNxtIndex].transform, m_vNxtPos) ||
            MoveNodePos(m_aNodeObj[m_iPrvIndex].transform, m_vPrvPos))
        {
            return true;
        }
        return false;
    }
    protected virtual void MoveOneTime(bool bPrev)
    {
        Vector3 vCurPos = m_aNodeObj[m_iCurIndex].transform.localPosition;
        Vector3 vNxtPos = m_aNodeObj[m_iNxtIndex].transform.localPosition;
        Vector3 vPrvPos = m_aNodeObj[m_iPrvIndex].transform.localPosition;

        // Step of one node length along the active axis only.
        Vector3 vBaseSize = (m_bVertical) ?
            new Vector3(0, m_vBaseSize.y) :
            new Vector3(m_vBaseSize.x, 0);

        if (bPrev)
        {
            // Moving backward puts the next node one length beyond the previous node's current
            // dragged position, so it enters after rotation without a gap.
            m_aNodeObj[m_iNxtIndex].transform.localPosition = vPrvPos - vBaseSize;
        }
        else
        {
            // Moving forward puts the previous node one length after the next node's current
            // dragged position.
            m_aNodeObj[m_iPrvIndex].transform.localPosition = vNxtPos + vBaseSize;
        }
    }
    // ノード位置移動
    protected bool MoveNodePos(Transform trNode, Vector3 vDst)
    {
        // Each call moves 30% of the remaining distance and snaps once it is under 1 unit; from
        // 100 units the gaps are 70, 49 and so on, under 1 after 13 calls, so the snap comes on
        // the 14th; speed depends on frame rate.
        Vector3 vCurr = trNode.localPosition;

        if ((vCurr - vDst).magnitude < 1f)
        {
            trNode.localPosition = vDst;
            return true;
        }
        trNode.localPosition = Vector3.Lerp(vCurr, vDst, 0.3f);
        return false;
    }

    // ノードのインデックスを更新
    protected virtual void UpdateNodeIndex(bool bPrev)
    {
        // The three indices always stay a rotation of 0, 1 and 2 with nxt = cur+1 and prv = cur+2
        // modulo 3; the hard-coded 2 and 3 tie this to DZ_NODE_MAX.
        if (bPrev)
        {
            if (--m_iCurIndex < 0) m_iCurIndex = 2;
            if (--m_iNxtIndex < 0) m_iNxtIndex = 2;
            if (--m_iPrvIndex < 0) m_iPrvIndex = 2;
        }
        else
        {
            if (++m_iCurIndex >= 3) m_iCurIndex = 0;
            if (++m_iNxtIndex >= 3) m_iNxtIndex = 0;
            if (++m_iPrvIndex >= 3) m_iPrvIndex = 0;
        }
        // The page moves in step with the rotation, and m_iTmpPage is synced so GetCurES matches
        // the committed page.
        TurnPage(ref m_iCurPage, bPrev);
        m_iTmpPage = m_iCurPage;
    }

    /// <summary>
    /// Fills texts, trans and lock icons, text color and attribute icon for the three nodes from
    /// the current page and its wrapped neighbors.
    /// </summary>
    private void UpdateNodeText()
    {
        // タスク未作成 or タスクテキストなし
        if (m_TextList.Count == 0) return;

        // 現在のテキストを参照するインデックス
        m_iIndexOfs = GetNodeId();
        // 指定タスク以外のテキスト
        int iTextMax = m_TextList.Count - 1;
        // Neighbor ids wrap: with 5 texts and page 0, previous is 4 and next is 1; with page 4,
        // next is 0.
        int iPrvTextId = m_iIndexOfs - 1;
        if (iPrvTextId < 0) iPrvTextId = iTextMax;
        int iNxtTextId = m_iIndexOfs + 1;
        if (iNxtTextId > iTextMax) iNxtTextId = 0;

        // テキストクリア
        foreach (Text pWork in m_aNodeText)
        {
            // All texts are cleared first so the count branches below start from empty.
            pWork.text = string.Empty;
        }

        // 数で分岐
        switch (m_TextList.Count)
        {
            case 0:
                break;
            // With a single text, every node shows it, so any swipe looks the same.
            case 1:
                // 全ノードに設定
                foreach (Text pWork in m_aNodeText)
                {
                    pWork.text = m_TextList[m_iIndexOfs];
                }
                break;
            // With 2 texts both neighbor ids point to the other entry, for example page 0 gives
            // previous 1 and next 1, so both hidden nodes show it unless that entry is empty.
            case 2:
                // 参照インデックス反映
                m_aNodeText[m_iCurIndex].text = m_TextList[m_iIndexOfs];
                // 非表示テキストインデックスは空テキストでない方
                string strHide = ((m_TextList[iPrvTextId] == string.Empty) ? m_TextList[iNxtTextId] : m_TextList[iPrvTextId]);
                // 非表示インデックス反映
                m_aNodeText[m_iPrvIndex].text = m_aNodeText[m_iNxtIndex].text = strHide;
                break;
            // Three or more texts give three distinct entries.
            default:
                // 参照インデックス反映
                m_aNodeText[m_iCurIndex].text = m_TextList[m_iIndexOfs];
                // 残りインデックス反映
                m_aNodeText[m_iNxtIndex].text = m_TextList[iNxtTextId];
                m_aNodeText[m_iPrvIndex].text = m_TextList[iPrvTextId];
                break;
        }
        // トランス専用スキルならアイコンをON
        m_aTransIcon[m_iCurIndex].enabled = (m_pTask.GetCharParam().ElementSpells[m_iCurPage].isTransOnly);
        // ElementSpells is indexed by the same ids as the text list, so it needs at least as many
        // entries; m_iCurPage equals m_iIndexOfs here because GetNodeId returns it.
        m_aTransIcon[m_iNxtIndex].enabled = (m_pTask.GetCharParam().ElementSpells[iNxtTextId].isTransOnly);
        m_aTransIcon[m_iPrvIndex].enabled = (m_pTask.GetCharParam().ElementSpells[iPrvTextId].isTransOnly);

        // スキルの使用可能、使用不可
        bool curLock = !(m_pTask.GetCharParam().ElementSpells[m_iCurPage].canUse && !m_pTask.GetCharParam().ElementSpells[m_iCurPage].isVoid);
        bool nxtLock = !(m_pTask.GetCharParam().ElementSpells[iNxtTextId].canUse && !m_pTask.GetCharParam().ElementSpells[iNxtTextId].isVoid);
        bool prvLock = !(m_pTask.GetCharParam().ElementSpells[iPrvTextId].canUse && !m_pTask.GetCharParam().ElementSpells[iPrvTextId].isVoid);
        m_aLockIcon[m_iCurIndex].enabled = (curLock);
        m_aLockIcon[m_iNxtIndex].enabled = (nxtLock);
        m_aLockIcon[m_iPrvIndex].enabled = (prvLock);

        // 使用不可の場合はグレー
        m_aNodeText[m_iCurIndex].color = curLock ? Color.gray : Color.white;
        m_aNodeText[m_iNxtIndex].color = nxtLock ? Color.gray : Color.white;
        m_aNodeText[m_iPrvIndex].color = prvLock ? Color.gray : Color.white;

        // Attr
        gameSystem.MagickAttr attr = m_pTask.GetCharParam().ElementSpells[m_iCurPage].attr;
        // Attribute sprites come from CZElementMng for each of the three spells.
        m_aAttrIcon[m_iCurIndex].sprite = m_ElmMng.GetAttrIcon(attr);

        attr = m_pTask.GetCharParam().ElementSpells[iNxtTextId].attr;
        m_aAttrIcon[m_iNxtIndex].sprite = m_ElmMng.GetAttrIcon(attr);

        attr = m_pTask.GetCharParam().ElementSpells[iPrvTextId].attr;
        m_aAttrIcon[m_iPrvIndex].sprite = m_ElmMng.GetAttrIcon(attr);
    }

    // 次のテキストを設定ノード位置に設定する
    private void SetCurText(string sText)
    {
        // 現在の指定ノードのテキストを設定
        m_aNodeText[m_iCurIndex].text = sText;
        // Writes only the current node; UpdateNodeText rewrites all nodes on the same call or the
        // next frame.
        if(sText==string.Empty)
        {
            Debug.Log("(-_-)< Null Come in!!");
        }
    }

    //===================================
    // 外部設定関数
    //===================================

    // 基本情報
    protected void BaseInit()
    {
        // Horizontal defaults: with a width of 320, next sits at (320,0), previous at (-320,0),
        // and the swipe threshold is 40.
        m_eState = EZ_LIST_STATE.IDLE;
        m_eListMode = EZ_LIST_MODE.CYCLIC;
        m_Camera = null;
        m_BaseImg = GetComponent<Image>();
        m_vBaseSize = GetComponent<RectTransform>().sizeDelta;
        m_bDragging = false;
        m_fSwipeDist = 0f;
        m_aNodeObj = new GameObject[DZ_NODE_MAX];
        m_avDefNodePos = new Vector3[DZ_NODE_MAX];
        m_vCurPos = Vector3.zero;
        m_vNxtPos = new Vector3(m_vBaseSize.x, 0f);
        m_vPrvPos = new Vector3(-m_vBaseSize.x, 0f);
        m_bVertical = false;
        m_iCurIndex = 0;
        m_iNxtIndex = 1;
        m_iPrvIndex = 2;
        m_iIndexOfs = 0;
        m_fBaseLength = m_vBaseSize.x;
        m_fThreshold = m_fBaseLength / 8;
        // With max page 0, TurnPage keeps every page at 0 until texts are added.
        m_iCurPage = m_iMaxPage = 0;
        m_iTmpPage = 0;
    }
    // ページ送りする関数
    protected void TurnPage(ref int iPage, bool bPrev)
    {
        // Wraps within 0 to m_iMaxPage: with max 4, forward from 4 gives 0 and backward from 0
        // gives 4.
        if (bPrev)
        {
            if (--iPage < 0) iPage = m_iMaxPage;
        }
        else
        {
            if (++iPage > m_iMaxPage) iPage = 0;
        }
    }
    /// 表示テキスト追加
    public void AddNewTextNode(string sText)
    {
        m_TextList.Add(sText);
        // Each added text extends the wrap range, so page n refers to the nth added text.
        m_iMaxPage = m_TextList.Count - 1;
    }
    /// 追加した全てのテキストを消去
    public void DeleteNodeAll()
    {
        // With an empty list UpdateNodeText returns early and leaves the node texts as they were;
        // m_iMaxPage is not changed here.
        m_TextList.Clear();
    }
    /// 現在の設定ノードインデックスを取得
    public virtual int GetNodeId()
    {
        // Derived classes may override this; UpdateNodeText and IsMoveAvailable read the page
        // through it.
        return m_iCurPage;
    }
    // 初期テキスト設定
    public void SetCurTextId(int iId)
    {
        // Out-of-range ids are ignored without notice; a valid id sets the current, text and
        // pending pages together.
        if ((0 <= iId) && (iId < m_TextList.Count))
        {
            m_iIndexOfs = m_iCurPage = m_iTmpPage = iId;
            SetCurText(m_TextList[iId]);
        }
    }
    // 縦に等間隔配置
    public void SetVertical()
    {
        // Next goes below (minus height), previous above; nodes are moved at once, so this must
        // follow Awake, and the threshold becomes height / 8.
        m_bVertical = true;
        m_vNxtPos.x = m_vPrvPos.x = 0f;
        m_vNxtPos.y = -m_vBaseSize.y;
        m_vPrvPos.y = m_vBaseSize.y;
        m_fBaseLength = m_vBaseSize.y;
        m_fThreshold = m_fBaseLength / 8;
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vNxtPos;
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vPrvPos;
    }
    // 横に等間隔配置
    public void SetHorizontal()
    {
        // Restores BaseInit's horizontal layout using the width.
        m_bVertical = false;
        m_vNxtPos.y = m_vPrvPos.y = 0f;
        m_vNxtPos.x = m_vBaseSize.x;
        m_vPrvPos.x = -m_vBaseSize.x;
        m_fBaseLength = m_vBaseSize.x;
        m_fThreshold = m_fBaseLength / 8;
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vNxtPos;
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vPrvPos;
    }
    // 自動的に次の項目
    public void AutoMoveNext()
    {
        // Sets the state without checking it, so a running move or drag is replaced; the page
        // commits when the animation ends, and m_iTmpPage changes only through AutoTurnPage.
        m_eState = EZ_LIST_STATE.MOVE_NEXT;
    }
    // 自動的に前の項目
    public void AutoMovePrev()
    {
        m_eState = EZ_LIST_STATE.MOVE_PREV;
    }

    //--------------------------------
    // 指定スキル情報取得
    //--------------------------------
    public gameSystem.CBtlCharParam.ElementSpell GetCurES()
    {
        // Returns the spell at the pending page, which after a release is the page being moved to
        // before the animation finishes; null when there is no character parameter.
        if (m_pTask.GetCharParam() != null)
        {
            return m_pTask.GetCharParam().ElementSpells[m_iTmpPage];
        }
        return null;
        
    }
    //--------------------------------
    // ページ送り
    //--------------------------------
    public void AutoTurnPage(bool bPrev)
    {
        // Sets the pending page to the neighbor of the committed page without moving any node.
        m_iTmpPage = m_iCurPage;
        TurnPage(ref m_iTmpPage, bPrev);
    }

    //===================================
    // ポイントイベント
    //===================================
    //指定位置がタッチ中か
    public bool IsPosInside(Vector3 vTarget, Vector3 vCenter, Vector2 vSize)
    {
        // Edges are inclusive and z is ignored: center (0,0) with size (100,40) accepts x in
        // -50..50 and y in -20..20.
        if ((vCenter.x - (vSize.x / 2) <= vTarget.x) &&
            (vTarget.x <= vCenter.x + (vSize.x / 2)) &&
            (vCenter.y - (vSize.y / 2) <= vTarget.y) &&
            (vTarget.y <= vCenter.y + (vSize.y / 2)))
        {
            return true;
        }
        return false;
    }

    //: つかみはじめ
    //: ドラッグ開始アクション
    public virtual void OnBeginDrag(PointerEventData e)
    {

        // チュートリアル中
        if (CZTaskBtlUI.IsTutorial()) return;
        // UIが閉じられている場合
        if (m_pTask.IsUIBack())
            return;

        // Only IDLE, through default, can start a drag.
        switch (m_eState)
        {
            // No drag starts before icons are loaded, while a move runs, or while the list sleeps or wakes.
            case EZ_LIST_STATE.READY:
            case EZ_LIST_STATE.MOVE_NEXT:
            case EZ_LIST_STATE.MOVE_PREV:
            case EZ_LIST_STATE.MOVE_CURR:
            case EZ_LIST_STATE.SLEEP:
            case EZ_LIST_STATE.WAKE:
                return;
            default:
                if (m_eListMode == EZ_LIST_MODE.UNTOUCHABLE)
                {
                    return;
                }
                if (m_Camera == null) return;

                m_bDragging = true;
                // The start point is kept in this object's local space so the offsets match the
                // nodes' localPosition.
                GetLocalTouchPos(ref m_vDrgBeginPos, e.position);
                for (int i = 0; i < DZ_NODE_MAX; i++)
                {
                    // Snapshot used by OnDrag as the zero-offset layout.
                    m_avDefNodePos[i] = m_aNodeObj[i].transform.localPosition;
                }
                m_fSwipeDist = 0f;
                m_iDrgBeginNode = GetNodeId();
                break;
        }
    }
    //: ドラッグ中
    //: ドラッグアクション
    public virtual void OnDrag(PointerEventData e)
    {
        if (m_bDragging == false) return;

        bool bMV_Prev = false;
        // Signed offset along the active axis since the drag start; its sign gives the direction.
        float fTD = GetTouchDiff(e.position, ref bMV_Prev);

        if (IsMoveAvailable(bMV_Prev) == false)
        {
            // Blocked direction in LINEAR mode: with threshold 40 the offset is held within 10
            // units, a rubber-band effect that can never reach the threshold.
            float fMoveMax = m_fThreshold / 4;
            if (fTD < 0)
            {
                fTD = Mathf.Max(-fMoveMax, fTD);
            }
            else
            {
                fTD = Mathf.Min(fMoveMax, fTD);
            }
        }
        // All nodes move together from the snapshot, so the spacing never changes while dragging.
        for (int i = 0; i < DZ_NODE_MAX; i++)
        {
            Vector3 vDstPos = m_avDefNodePos[i];
            if (m_bVertical)
            {
                vDstPos.y += fTD;
            }
            else
            {
                vDstPos.x += fTD;
            }
            m_aNodeObj[i].transform.localPosition = vDstPos;
        }
        m_fSwipeDist = Mathf.Abs(fTD);
        // 自分の幅より大きく動いた場合
        if (m_fBaseLength < m_fSwipeDist)
        {
            // Past one full length, for example more than 320 units right on a 320-wide list, the
            // list rotates mid-drag: the entering node's text is kept, indices and page advance,
            // and the positions are captured again.
            int iChgNodeIdx = (bMV_Prev) ? m_iPrvIndex : m_iNxtIndex;
            string strChgNodeText = m_aNodeText[iChgNodeIdx].text;
            MoveOneTime(bMV_Prev);
            UpdateNodeIndex(bMV_Prev);
            SetCurText(strChgNodeText);
            UpdateNodeText();
            for (int i = 0; i < DZ_NODE_MAX; i++)
            {
                m_avDefNodePos[i] = m_aNodeObj[i].transform.localPosition;
            }

            // Resetting the start point to the current touch makes the next offset start from 0
            // relative to the captured positions, so the drag continues smoothly.
            GetLocalTouchPos(ref m_vDrgBeginPos, e.position);
        }
    }
    //:　つかみおわり
    // ドラッグ終了
    public virtual void OnEndDrag(PointerEventData e)
    {
        if (m_bDragging == false) return;

        bool bMV_Prev = false;
        float fTD = GetTouchDiff(e.position, ref bMV_Prev);

        // Uses the distance stored by the last OnDrag, with direction from the release point: with
        // threshold 40, a 50-unit swipe animates to the neighbor and a 30-unit one snaps back.
        if (m_fThreshold <= m_fSwipeDist)
        {
            if (bMV_Prev)
            {
                m_eState = EZ_LIST_STATE.MOVE_PREV;
            }
            else
            {
                m_eState = EZ_LIST_STATE.MOVE_NEXT;
            }
            // Pending page is set at once so GetCurES reports the target during the animation.
            m_iTmpPage = m_iCurPage;
            TurnPage(ref m_iTmpPage, bMV_Prev);
        }
        else
        {
            m_eState = EZ_LIST_STATE.MOVE_CURR;
        }
        m_bDragging = false;
    }

    //======================================
    // 座標を取得
    //======================================
    protected virtual void GetLocalTouchPos(ref Vector3 vPos, Vector2 vScreenPos)
    {
        // The screen point is passed with z 0, converted to world space by the camera, then into
        // this object's local space.
        vPos = (Vector3)vScreenPos;
        vPos = m_Camera.ScreenToWorldPoint(vPos);
        vPos = this.transform.InverseTransformPoint(vPos);
    }

    //======================================
    // タッチした位置の差分を値を取得する関数
    //======================================
    protected virtual float GetTouchDiff(Vector2 vTouchPos, ref bool bPrev)
    {
        float fDiff = 0f;
        Vector3 vLocalPos = new Vector3();
        GetLocalTouchPos(ref vLocalPos, vTouchPos);
        // Horizontal: a positive offset (rightward) means previous; vertical: a negative offset
        // (downward) means previous, matching previous being left or above; otherwise bPrev keeps
        // the caller's false.
        if (m_bVertical)
        {
            fDiff = vLocalPos.y - m_vDrgBeginPos.y;
            if (fDiff < 0) bPrev = true;
        }
        else
        {
            fDiff = vLocalPos.x - m_vDrgBeginPos.x;
            if (fDiff > 0) bPrev = true;
        }
        return fDiff;
    }

    //===================================================
    // 指定方向が可能か
    //===================================================
    protected bool IsMoveAvailable(bool bPrev)
    {
        // Only LINEAR limits movement, at page 0 going backward and at the last text going
        // forward; other modes always allow both directions.
        bool bIsAvail = true;
        bool bEnd = false;
        switch (m_eListMode)
        {
            case EZ_LIST_MODE.LINEAR:
                if (bPrev)
                {
                    if (GetNodeId() == 0) bEnd = true;
                }
                else
                {
                    if (GetNodeId() == (m_TextList.Count - 1)) bEnd = true;
                }
                if (bEnd) bIsAvail = false;
                break;
            default:
                break;
        }
        return bIsAvail;
    }

    public virtual void OnPointerEnter(PointerEventData e)
    {
 
        // Starts a drag only when the event's raw press object is this GameObject; OnBeginDrag
        // still applies all its checks.
        if (e.rawPointerPress == this.gameObject)
        {
            OnBeginDrag(e);
        }
    }

} // class CZSwipeList
