/*
 * Runs a swipeable, paged grid of chat icons for the battle UI, and spawns chat balloons for
 * characters from the icon the player picks. Three node objects (current, next, previous) each
 * hold six icon slots, and pages of sprites kept in m_IconList are copied into them as the player
 * drags or taps the arrows, with icon ids encoded as page * 6 + slot. Update drives a state
 * machine: READY waits for the task UI and builds pages, frame and arrows once, then the list
 * alternates between SLEEP (scale zero) and WAKE/IDLE when the chat button is clicked, with MOVE_*
 * states animating slides. Awake must run before Start, and CreateBalloon does nothing until READY
 * has finished.
 */
using static gameSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CZSwipeChatList : CZSwipeList
{
    /// <summary>
    /// Icons per page, laid out as two rows of three; also the multiplier that packs page and slot
    /// into one icon id.
    /// </summary>
    private const int DZ_PAGE_ICON_NUM = 6;
    private const int DZ_PAGE_MAX = 4;
    /// <summary>
    /// Number of Update frames the opening scale-up lasts before the list turns IDLE.
    /// </summary>
    private const int DZ_WAKE_TIME = 15;

    private const int DZ_ARROW_L_IDX = 11;
    private const int DZ_ARROW_R_IDX = 10;
    /// <summary>
    /// Frames in one arrow bob cycle; AnimArrow counts 0 through 30, so a cycle is 31 frames.
    /// </summary>
    private const int DZ_ARROW_ANIM_TIME = 30;

    /// <summary>
    /// Indexed [node][slot]: three nodes parallel to m_aNodeObj, each with DZ_PAGE_ICON_NUM icons;
    /// inner arrays are created in Start.
    /// </summary>
    private CZChatIcon[][] m_aNodeIcons;
    private GameObject m_ParentObj;
    /// <summary>
    /// Found lazily in READY; balloons are parented here, which is why CreateBalloon refuses to run
    /// while still READY.
    /// </summary>
    private GameObject m_BalloonParent;

    /// <summary>
    /// One sprite array per page; a null entry is an empty slot whose icon is hidden.
    /// </summary>
    private List<Sprite[]> m_IconList;
    private List<CZChatIcon> m_BalloonList;

    private Button m_ChatBtn;
    private Text m_PageText;
    private Image m_BackImg;
    private Image m_ArrowL;
    private Image m_ArrowR;

    /// <summary>
    /// Local slot positions inside a node, filled once in Awake and applied to every node in Start.
    /// </summary>
    private Vector3[] m_avIconPos;
    /// <summary>
    /// Rest positions of the arrows; AnimArrow offsets from these each frame, so they must be
    /// captured before any animation.
    /// </summary>
    private Vector3 m_vArrowPosL;
    private Vector3 m_vArrowPosR;

    private int m_iWakeCount;
    /// <summary>
    /// Total icon count from settings; InitIcon derives the page count from it.
    /// </summary>
    private int m_iIconNum;
    private int m_iAnimCount;
    /// <summary>
    /// Forced back to true on every IDLE frame; otherwise only SetChatable changes it.
    /// </summary>
    private bool m_bChatable;

    /// <summary>
    /// Size of each icon and balloon, and also the grid spacing used for slot positions.
    /// </summary>
    private readonly Vector2 DZ_ICON_SIZE = new Vector2(198, 102);
    private readonly Rect DZ_ARROW_RECT_L = new Rect(826, 657, 62, 104);
    private readonly Rect DZ_ARROW_RECT_R = new Rect(943, 658, 62, 104);

    public List<CZChatIcon> GetBalloonList()
    {
        return m_BalloonList;
    }

    /// <summary>
    /// True in every state except SLEEP, including READY, WAKE and the move states.
    /// </summary>
    public bool IsChatAlive()
    {
        return m_eState != EZ_LIST_STATE.SLEEP;
    }

    public bool IsChatable()
    {
        return m_bChatable;
    }

    public void SetChatable(bool bAble)
    {
        m_bChatable = bAble;
    }

    /// <summary>
    /// Caches scene references and builds the slot layout; Start depends on m_pTask and m_avIconPos
    /// being set here.
    /// </summary>
    private void Awake()
    {
        BaseInit();

        m_eState = EZ_LIST_STATE.READY;

        m_pTask = this.GetComponentInParent<CZTaskBtlUI>();
        m_ElmMng = this.GetComponentInParent<CZElementMng>();

        m_BalloonParent = null;

        // Looked up by name in the scene, so an object named BtnChat must exist when Awake runs.
        m_ChatBtn = GameObject.Find("BtnChat").GetComponent<Button>();
        m_ParentObj = transform.parent.gameObject;

        m_IconList = new List<Sprite[]>();
        m_BalloonList = new List<CZChatIcon>();

        m_PageText = this.GetComponentInChildren<Text>();

        m_BackImg = transform.FindChild("ImgBack").GetComponent<Image>();
        // The arrows are siblings under the parent object, not children of this list.
        m_ArrowL = transform.parent.FindChild("Arrow_L").GetComponent<Image>();
        m_ArrowR = transform.parent.FindChild("Arrow_R").GetComponent<Image>();

        m_avIconPos = new Vector3[DZ_PAGE_ICON_NUM];

        m_vArrowPosL = m_ArrowL.transform.localPosition;
        m_vArrowPosR = m_ArrowR.transform.localPosition;

        m_iCurPage = 0;
        m_iMaxPage = 0;

        m_iWakeCount = 0;
        m_iIconNum = CGameSetting.ActiveChatIconNum;
        m_iAnimCount = 0;
        m_bChatable = true;

        // Slot i sits in column i % 3 and row i < 3; e.g. i = 0 gives (-198, 51 + 13 = 64) and i =
        // 4 gives (0, -51).
        for (int i = 0; i < DZ_PAGE_ICON_NUM; i++)
        {
            int ix = (i % 3) - 1;
            int iy = (i < 3) ? 1 : -1;

            float fx = DZ_ICON_SIZE.x * ix;
            float fy = DZ_ICON_SIZE.y / 2 * iy;

            if (i < 3)
            {
                fy += 13; // BaseFrame Offset
            }

            m_avIconPos[i] = new Vector3(fx, fy);
        }

        // Only the outer array exists here; Start allocates each node's six-icon array.
        m_aNodeIcons = new CZChatIcon[3][];
    }

    /// <summary>
    /// Builds three transparent nodes with six prefab icons each and places them at the current,
    /// next and previous positions.
    /// </summary>
    private void Start()
    {
        Color col = Color.black;
        // Alpha zero so each node's Image draws nothing while still giving the node a
        // RectTransform.
        col.a = 0.0f;

        for (int i = 0; i < 3; i++)
        {
            m_aNodeIcons[i] = new CZChatIcon[DZ_PAGE_ICON_NUM];

            m_aNodeObj[i] = new GameObject("Node_" + i);
            m_aNodeObj[i].AddComponent<Image>();
            m_aNodeObj[i].GetComponent<Image>().color = col;
            m_aNodeObj[i].GetComponent<RectTransform>().sizeDelta = m_vBaseSize;
            m_aNodeObj[i].transform.parent = transform;
            m_aNodeObj[i].transform.localPosition = Vector3.zero;
            m_aNodeObj[i].transform.localScale = Vector3.one;

            m_aNodeObj[i].layer = LayerMask.NameToLayer("BtlUI");

            for (int j = 0; j < DZ_PAGE_ICON_NUM; j++)
            {
                GameObject Dummy = Instantiate(m_pTask.GetPrefChatIcon()) as GameObject;

                Dummy.name = "Icon_" + j;

                m_aNodeIcons[i][j] = Dummy.GetComponent<CZChatIcon>();
                m_aNodeIcons[i][j].transform.parent = m_aNodeObj[i].transform;
                m_aNodeIcons[i][j].transform.localPosition = m_avIconPos[j];
                m_aNodeIcons[i][j].transform.localScale = Vector3.one;
                m_aNodeIcons[i][j].GetComponent<RectTransform>().sizeDelta = DZ_ICON_SIZE;
                m_aNodeIcons[i][j].SetIconMode(CZChatIcon.EZ_ICOM_MODE.LIST);

                // Create Icon Id for each chat.
                m_aNodeIcons[i][j].SetIconId(DZ_PAGE_ICON_NUM * i + j);
                // Every list icon calls ClickChatEnd on click, which plays a sound and closes the
                // list when it is IDLE.
                m_aNodeIcons[i][j].GetComponent<Button>().onClick.AddListener(() => { ClickChatEnd(); });

                Dummy.layer = LayerMask.NameToLayer("BtlUI");
            }
        }

        // Which node sits at which position follows the base class's current, next and previous
        // indices.
        m_aNodeObj[m_iCurIndex].transform.localPosition = m_vCurPos;
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vNxtPos;
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vPrvPos;
        
        // Zero scale keeps the list invisible, and the chat button stays disabled until READY
        // setup completes.
        m_ParentObj.transform.localScale = Vector3.zero;
        m_ChatBtn.interactable = false;
    }

    private void Update()
    {
        switch (m_eState)
        {
            // Setup order matters: InitIcon fills m_IconList and m_iMaxPage, which UpdatePageText
            // and UpdateNodeIcon read.
            case EZ_LIST_STATE.READY:
                if (m_pTask.IsUIReady())
                {
                    if (m_BalloonParent == null)
                    {
                        m_BalloonParent = m_pTask.GetBlnCamera().transform.FindChild("BalloonCanvas").FindChild("BalloonParent").gameObject;
                        m_BalloonParent.transform.localPosition = Vector3.zero;
                        m_BalloonParent.transform.localScale = Vector3.one;
                    }

                    InitIcon();
                    UpdatePageText(-1);
                    SetBaseSprite();

                    // UpdateNodeIcon fills the three nodes around m_iIndexOfs, so it is aligned to
                    // the current page first.
                    m_iIndexOfs = m_iCurPage;

                    UpdateNodeIcon();

                    // Reparented to BtmCanvas keeping world position, then placed and re-zeroed in
                    // scale so it stays hidden until woken.
                    m_ParentObj.transform.SetParent(GameObject.Find("BtmCanvas").transform, true);
                    m_ParentObj.transform.localPosition = Vector3.one;
                    m_ParentObj.transform.localScale = Vector3.zero;

                    transform.localPosition = Vector3.zero;

                    m_ChatBtn.interactable = true;
                    // From here on the chat button works and CreateBalloon is allowed.
                    m_eState = EZ_LIST_STATE.SLEEP;
                }
                break;

            case EZ_LIST_STATE.IDLE:
                m_bChatable = true;
                if (Input.GetMouseButtonUp(0))
                {
                    Vector3 vTouch = Input.mousePosition;
                    // A mouse-up outside the base size, widened by 80 units horizontally, closes
                    // the list.
                    GetLocalTouchPos(ref vTouch, new Vector2(vTouch.x, vTouch.y));
                    Vector2 vSize = m_vBaseSize;
                    vSize.x += 80;
                    if (!IsPosInside(vTouch, transform.localPosition, vSize))
                    {
                        SleepChat();
                    }
                }
                // The list also closes while a continue, win or multi menu is running.
                if (m_pTask.GetCharParam().BattleBody.MenuCtrl.IsContinueRun() ||
                    m_pTask.GetCharParam().BattleBody.MenuCtrl.IsWinRun() ||
                    m_pTask.GetCharParam().BattleBody.MenuCtrl.IsMultiMenuAlive())
                {
                    SleepChat();
                }
                break;

            case EZ_LIST_STATE.MOVE_NEXT:
                // Each move state stays until its move function reports arrival, then the list
                // goes IDLE.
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

            case EZ_LIST_STATE.SLEEP:
                // Disabling the base image also stops AnimArrow, which only runs while it is
                // enabled.
                m_BaseImg.enabled = false;
                break;

            case EZ_LIST_STATE.WAKE:
                m_BaseImg.enabled = true;
                // Counts 1 to 15 give scale sin(count/15 * π/2), easing from about 0.105 up to 1;
                // on the sixteenth frame the counter resets and the state becomes IDLE.
                if (++m_iWakeCount > DZ_WAKE_TIME)
                {
                    m_iWakeCount = 0;
                    m_eState = EZ_LIST_STATE.IDLE;
                }
                else
                {
                    float fRate = (float)m_iWakeCount / DZ_WAKE_TIME;
                    float fScale = Mathf.Sin(fRate * Mathf.PI * 0.5f);

                    Vector3 scale = new Vector3(fScale, fScale, 1);
                    m_ParentObj.transform.localScale = scale;

                    if (m_pTask.GetCharParam().BattleBody.Step == CBattle.EStep.QuestEnd ||
                        m_pTask.GetCharParam().BattleBody.MenuCtrl.IsContinueRun() ||
                        m_pTask.GetCharParam().BattleBody.MenuCtrl.IsWaveRun() ||
                        m_pTask.GetCharParam().BattleBody.MenuCtrl.IsMultiMenuAlive())
                    {
                        SleepChat();
                    }
                }
                break;
        }

        if (m_BaseImg.enabled)
        {
            AnimArrow();
        }

        // m_ParentObj is this object's parent and also holds the arrows and base frame, so
        // destroying it removes them all.
        if (m_pTask && m_pTask.IsTerm())
        {
            Destroy(m_ParentObj);
        }
    }

    /// <summary>
    /// Sprites and ids of node iNewIdx are captured before UpdateNodeIndex runs, then written into
    /// whichever node is current afterwards; the neighbours are then refilled from m_IconList
    /// around m_iCurPage.
    /// </summary>
    private void UpdateNodeAll(int iNewIdx, bool bPrev, bool bOneTime = false)
    {
        Sprite[] aSprite = new Sprite[DZ_PAGE_ICON_NUM];
        int[] aIndex = new int[DZ_PAGE_ICON_NUM];

        for (int i = 0; i < DZ_PAGE_ICON_NUM; i++)
        {
            aSprite[i] = m_aNodeIcons[iNewIdx][i].GetComponent<Image>().sprite;
            aIndex[i] = m_aNodeIcons[iNewIdx][i].GetIconId();
        }

        if (bOneTime)
        {
            MoveOneTime(bPrev);
        }

        UpdateNodeIndex(bPrev);
        UpdatePageText(-1);
        SetNodeIcons(aSprite, -1, aIndex);
        m_iIndexOfs = m_iCurPage;
        UpdateNodeIcon();
    }

    /// <summary>
    /// Pages wrap around: with four pages and offset 0, the next node gets page 1 and the previous
    /// node page 3; at offset 3 the next node wraps to page 0.
    /// </summary>
    private void UpdateNodeIcon()
    {
        int iPageMax = m_IconList.Count - 1;
        int iIdxMax = iPageMax;
        int iMin = m_iIndexOfs - 1;
        int iMax = m_iIndexOfs + 1;

        if (iMin < 0)
        {
            iMin = iIdxMax;
        }
        if (iMax > iIdxMax)
        {
            iMax = 0;
        }

        switch (m_IconList.Count)
        {
            case 0:
                break;
            // With one page all three nodes show the same page; with two, both neighbours show the
            // other page.
            case 1:
                for (int i = 0; i < 3; i++)
                {
                    SetNodeIcons(m_iCurPage, i);
                }
                break;
            case 2:
                SetNodeIcons(m_iCurPage, -1);
                int iIdx = (m_iCurPage == 0) ? 1 : 0;
                SetNodeIcons(iIdx, m_iNxtIndex);
                SetNodeIcons(iIdx, m_iPrvIndex);
                break;
            default:
                SetNodeIcons(m_iIndexOfs, -1);
                SetNodeIcons(iMax, m_iNxtIndex);
                SetNodeIcons(iMin, m_iPrvIndex);
                break;
        }
    }

    /// <summary>
    /// Builds one dot per page, separated by spaces, with every page but iCurPage greyed via rich
    /// text; e.g. three pages on page 1 gives grey, plain, grey. Passing -1 uses m_iCurPage.
    /// </summary>
    private void UpdatePageText(int iCurPage = -1)
    {
        if (iCurPage == -1)
        {
            iCurPage = m_iCurPage;
        }

        m_PageText.text = string.Empty;

        for (int i = 0; i <= m_iMaxPage; i++)
        {
            if (i != 0)
            {
                m_PageText.text += " ";
            }
            if (i == iCurPage)
            {
                m_PageText.text += "●";
            }
            else
            {
                m_PageText.text += "<color=grey>●</color>";
            }
        }
    }

    /// <summary>
    /// Copies a given sprite set into one node; aSprite must hold at least DZ_PAGE_ICON_NUM
    /// entries, and ids are changed only for slots covered by aIndex.
    /// </summary>
    private void SetNodeIcons(Sprite[] aSprite, int iIndex = -1, int[] aIndex = null)
    {
        if (iIndex == -1)
        {
            iIndex = m_iCurIndex;
        }

        for (int i = 0; i < DZ_PAGE_ICON_NUM; i++)
        {
            var Child = m_aNodeIcons[iIndex][i].GetComponent<Image>();
            Child.sprite = aSprite[i];

            if (aSprite[i] == null)
            {
                m_aNodeIcons[iIndex][i].HideIcon();
            }
            else
            {
                m_aNodeIcons[iIndex][i].ShowIcon();
            }

            if (aIndex != null && i < aIndex.Length)
            {
                m_aNodeIcons[iIndex][i].SetIconId(aIndex[i]);
            }
        }
    }

    /// <summary>
    /// Copies a stored page into one node; a page outside m_IconList leaves the node untouched.
    /// </summary>
    private void SetNodeIcons(int iPage, int iIndex = -1)
    {
        if (iIndex == -1)
        {
            iIndex = m_iCurIndex;
        }

        if (0 <= iPage && iPage < m_IconList.Count)
        {
            for (int i = 0; i < DZ_PAGE_ICON_NUM; i++)
            {
                var Child = m_aNodeIcons[iIndex][i].GetComponent<Image>();
                Child.sprite = m_IconList[iPage][i];

                if (m_IconList[iPage][i] == null)
                {
                    m_aNodeIcons[iIndex][i].HideIcon();
                }
                else
                {
                    m_aNodeIcons[iIndex][i].ShowIcon();
                }

                // Create Icon Id for each Icon.
                int Id = iPage * DZ_PAGE_ICON_NUM + i;
                // For example page 2, slot 4 gives id 16, which GetIconSprite maps back to the
                // same sprite.
                m_aNodeIcons[iIndex][i].SetIconId(Id);
            }
        }
    }

    /// <summary>
    /// Splits the icon texture into pages by rounding up: 20 icons give 3 full pages plus a fourth
    /// with slots 0 and 1, the rest left null and hidden.
    /// </summary>
    private void InitIcon()
    {
        int iQuotient = m_iIconNum / DZ_PAGE_ICON_NUM;
        int iRemain = m_iIconNum % DZ_PAGE_ICON_NUM;
        if (iRemain != 0)
        {
            iQuotient++;
        }

        for (int i = 0; i < iQuotient; i++)
        {
            Sprite[] aIconSprite = new Sprite[DZ_PAGE_ICON_NUM];

            int iMax = DZ_PAGE_ICON_NUM;
            if (iRemain != 0 && i == iQuotient - 1)
            {
                iMax = iRemain;
            }

            for (int j = 0; j < iMax; j++)
            {
                Texture2D Tex = m_pTask.GetChatIconTex();
                // The rectangle index is the running icon number, so page i slot j uses rectangle
                // j + 6 * i.
                aIconSprite[j] = Sprite.Create(Tex, m_pTask.GetChatIconRect(j + DZ_PAGE_ICON_NUM * i), Vector2.zero);
            }

            m_IconList.Add(aIconSprite);
            // Pages 0 to 2 go into nodes 0 to 2; each later page overwrites the previous node,
            // which ends up holding the last page.
            if (i < 3)
            {
                SetNodeIcons(i, i); // Create first sprite.
            }
            else
            {
                SetNodeIcons(i, m_iPrvIndex); // Create first sprite.
            }
        }

        // With zero icons there are no pages, m_iMaxPage becomes -1 and the page text stays empty.
        m_iMaxPage = m_IconList.Count - 1;
    }

    /// <summary>
    /// Builds the framed background: a window prefab sized 658 by 360 from the task's texture, plus
    /// the back image moved under the same parent.
    /// </summary>
    private void SetBaseSprite()
    {
        var Frame = m_pTask.GetWinFrameRect();

        GameObject Dummy = Instantiate(m_pTask.GetPrefSepaWin()) as GameObject;
        CZSeparateWindow Window = Dummy.GetComponent<CZSeparateWindow>();

        Dummy.name = "BaseFrame";
        Dummy.transform.parent = transform.parent;
        Dummy.transform.localScale = Vector3.one;
        Dummy.transform.localPosition = Vector3.zero;

        Window.SetImage(m_pTask.Get07Tex(), Frame);
        Window.SetWholeSize(Frame, 658, 360);

        Vector3 pos = new Vector3(2, -5, 0);
        Window.transform.localPosition = pos;

        m_BackImg.GetComponent<RectTransform>().sizeDelta = new Vector2(608, 314);
        m_BackImg.transform.parent = transform.parent;
        m_BackImg.transform.localScale = Vector3.one;
        // Lower sibling index draws first in Unity UI, so the back image sits behind the frame.
        m_BackImg.transform.SetSiblingIndex(0);
        Dummy.transform.SetSiblingIndex(1);

        // Arrow sprites are only replaced when the texture exists; both arrows take the left
        // rectangle's size.
        if (m_pTask.Get11Tex() != null)
        {
            m_ArrowL.sprite = Sprite.Create(m_pTask.Get11Tex(), DZ_ARROW_RECT_L, Vector2.zero);
            m_ArrowR.sprite = Sprite.Create(m_pTask.Get11Tex(), DZ_ARROW_RECT_R, Vector2.zero);

            Vector2 size = new Vector2(DZ_ARROW_RECT_L.width, DZ_ARROW_RECT_L.height);
            m_ArrowL.GetComponent<RectTransform>().sizeDelta = size;
            m_ArrowR.GetComponent<RectTransform>().sizeDelta = size;
        }
    }

    /// <summary>
    /// Reverses the id encoding, e.g. id 13 gives page 2, slot 1; ids past the last page return
    /// null.
    /// </summary>
    private Sprite GetIconSprite(int iIconId)
    {
        int iPage = iIconId / DZ_PAGE_ICON_NUM;
        int iIndex = iIconId % DZ_PAGE_ICON_NUM;

        if (iPage < m_IconList.Count)
        {
            return m_IconList[iPage][iIndex];
        }
        return null;
    }

    /// <summary>
    /// Pushes the arrows outward by sin(count/30 * π) * 10 units, peaking at 10 on count 15 and
    /// back to 0 at 30.
    /// </summary>
    private void AnimArrow()
    {
        float fRate = (float)m_iAnimCount / DZ_ARROW_ANIM_TIME;
        float fOffset = Mathf.Sin(fRate * Mathf.PI) * 10.0f;

        Vector3 vPos = m_vArrowPosL;
        vPos.x -= fOffset;
        m_ArrowL.transform.localPosition = vPos;

        vPos = m_vArrowPosR;
        vPos.x += fOffset;
        m_ArrowR.transform.localPosition = vPos;

        if (++m_iAnimCount > DZ_ARROW_ANIM_TIME)
        {
            m_iAnimCount = 0;
        }
    }

    /// <summary>
    /// Only a sleeping list can be woken; other states ignore this.
    /// </summary>
    private void ActivateChat()
    {
        if (m_eState == EZ_LIST_STATE.SLEEP)
        {
            m_eState = EZ_LIST_STATE.WAKE;
        }
    }

    /// <summary>
    /// Acts only in IDLE, so calls during READY, WAKE or a move change nothing.
    /// </summary>
    public void SleepChat()
    {
        if (m_eState == EZ_LIST_STATE.IDLE)
        {
            m_ParentObj.transform.localScale = Vector3.zero;
            m_eState = EZ_LIST_STATE.SLEEP;
        }
    }

    /// <summary>
    /// The previous node is moved to the next position each frame to wrap around; if MoveNodePos
    /// returns true for the current node, the second call is skipped that frame, and either true
    /// result rotates the nodes and ends the move.
    /// </summary>
    protected override bool MoveNext()
    {
        m_aNodeObj[m_iPrvIndex].transform.localPosition = m_vNxtPos;

        if (MoveNodePos(m_aNodeObj[m_iCurIndex].transform, m_vPrvPos) ||
            MoveNodePos(m_aNodeObj[m_iNxtIndex].transform, m_vCurPos))
        {
            UpdateNodeAll(m_iNxtIndex, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Mirror of MoveNext: the next node wraps to the previous position and nodes slide the other
    /// way.
    /// </summary>
    protected override bool MovePrev()
    {
        m_aNodeObj[m_iNxtIndex].transform.localPosition = m_vPrvPos;

        if (MoveNodePos(m_aNodeObj[m_iCurIndex].transform, m_vNxtPos) ||
            MoveNodePos(m_aNodeObj[m_iPrvIndex].transform, m_vCurPos))
        {
            UpdateNodeAll(m_iPrvIndex, true);
            return true;
        }
        return false;
    }

    protected override void UpdateNodeIndex(bool bPrev)
    {
        base.UpdateNodeIndex(bPrev);
    }

    /// <summary>
    /// Arrays longer than DZ_PAGE_ICON_NUM are ignored; m_iMaxPage is not changed here.
    /// </summary>
    public void AddNewIconNode(Sprite[] aSprite)
    {
        if (0 <= aSprite.Length && aSprite.Length <= DZ_PAGE_ICON_NUM)
        {
            m_IconList.Add(aSprite);
        }
    }

    /// <summary>
    /// Returns the current page, not a node index.
    /// </summary>
    public override int GetNodeId()
    {
        return m_iCurPage;
    }

    /// <summary>
    /// Spawns a balloon under the balloon canvas showing the sprite for iIconId, named after the
    /// character's number.
    /// </summary>
    public void CreateBalloon(int iIconId, CBtlCharDisp pDisp)
    {
        if (m_pTask.GetPrefChatIcon() == null)
        {
            return;
        }

        if (m_eState == EZ_LIST_STATE.READY)
        {
            return;
        }

        GameObject Dummy = Instantiate(m_pTask.GetPrefChatIcon()) as GameObject;
        Dummy.name = "Balloon_" + pDisp.No;
        Dummy.transform.SetParent(m_BalloonParent.transform);
        Dummy.transform.localScale = Vector3.one;

        var Balloon = Dummy.GetComponent<CZChatIcon>();
        Balloon.SetTask(m_pTask);
        Balloon.SetIconId(iIconId);
        Balloon.SetCharDisp(pDisp);
        Balloon.GetComponent<Image>().sprite = GetIconSprite(iIconId);
        Balloon.GetComponent<RectTransform>().sizeDelta = DZ_ICON_SIZE;

        // Runs before the new balloon is added, so only older balloons of the same character are
        // shrunk.
        DeleteDuplicatedBalloon(pDisp.No);
        m_BalloonList.Add(Balloon);
    }

    /// <summary>
    /// Shrinks every matching balloon; the list itself is not changed here.
    /// </summary>
    public void DeleteDuplicatedBalloon(int iCharId)
    {
        foreach (var Node in m_BalloonList)
        {
            if (Node.GetCharId() == iCharId)
            {
                Node.ShrinkBalloon();
            }
        }
    }

    public void DeleteAllBalloon()
    {
        foreach (var Node in m_BalloonList)
        {
            Node.ShrinkBalloon();
        }
    }

    public void ShowAllBalloon()
    {
        foreach (var Node in m_BalloonList)
        {
            Node.ShowIcon();
        }
    }

    public void HideAllBalloon()
    {
        foreach (var Node in m_BalloonList)
        {
            Node.HideIcon();
        }
    }

    /// <summary>
    /// Toggles the list: SLEEP wakes it and IDLE closes it, each with its own sound; other states,
    /// a tutorial block or a UI back state ignore the click.
    /// </summary>
    public void ClickChatStart()
    {
        if (m_pTask.CheckTutorialBtn(this.transform.localPosition))
        {
            return;
        }

        if (m_pTask.IsUIBack()) { return; }

        switch (m_eState)
        {
            case EZ_LIST_STATE.SLEEP:
                Velroren.SndDrv.se_req_num((int)Velroren.SndDrv.enmSEList.ClickNormal2);
                ActivateChat();
                break;
            case EZ_LIST_STATE.IDLE:
                Velroren.SndDrv.se_req_num((int)Velroren.SndDrv.enmSEList.ClickNormal3);
                SleepChat();
                break;
        }
    }

    public void ClickChatEnd()
    {
        Velroren.SndDrv.se_req_num((int)Velroren.SndDrv.enmSEList.ClickNormal2);
        SleepChat();
    }

    /// <summary>
    /// Starts the backward slide, then shows the target page in the dots before the animation
    /// finishes; TurnPage works on a copy of the page number.
    /// </summary>
    public void ClickArrowL()
    {
        Velroren.SndDrv.se_req_num((int)Velroren.SndDrv.enmSEList.ClickNormal2);

        AutoMovePrev();
        int iPage = m_iCurPage;
        TurnPage(ref iPage, true);
        UpdatePageText(iPage);
    }

    public void ClickArrowR()
    {
        Velroren.SndDrv.se_req_num((int)Velroren.SndDrv.enmSEList.ClickNormal2);

        AutoMoveNext();
        int iPage = m_iCurPage;
        TurnPage(ref iPage, false);
        UpdatePageText(iPage);
    }

    /// <summary>
    /// Drags the three nodes along the swipe axis from their default positions; when movement is
    /// unavailable in that direction, the offset is clamped to a quarter of the threshold, e.g. ±50
    /// units for a threshold of 200.
    /// </summary>
    public override void OnDrag(PointerEventData e)
    {
        if (!m_bDragging)
        {
            return;
        }

        bool bPrev = false;
        float fDiff = GetTouchDiff(e.position, ref bPrev);

        if (!IsMoveAvailable(bPrev))
        {
            float fMax = m_fThreshold / 4;
            if (fDiff < 0)
            {
                fDiff = Mathf.Max(-fMax, fDiff);
            }
            else
            {
                fDiff = Mathf.Min(fMax, fDiff);
            }
        }

        for (int i = 0; i < 3; i++)
        {
            Vector3 vPos = m_avDefNodePos[i];
            if (m_bVertical)
            {
                vPos.y += fDiff;
            }
            else
            {
                vPos.x += fDiff;
            }

            m_aNodeObj[i].transform.localPosition = vPos;
        }

        m_fSwipeDist = Mathf.Abs(fDiff);

        // Past the base length the nodes rotate immediately, their new positions become the
        // defaults, and the drag origin resets so further dragging is measured from here.
        if (m_fBaseLength < m_fSwipeDist)
        {
            int iNewIdx = (bPrev) ? m_iPrvIndex : m_iNxtIndex;
            UpdateNodeAll(iNewIdx, bPrev, true);

            for (int i = 0; i < 3; i++)
            {
                m_avDefNodePos[i] = m_aNodeObj[i].transform.localPosition;
            }

            GetLocalTouchPos(ref m_vDrgBeginPos, e.position);
        }
    }

    /// <summary>
    /// A swipe of at least the threshold commits a page turn in the drag direction; anything
    /// shorter snaps back via MOVE_CURR.
    /// </summary>
    public override void OnEndDrag(PointerEventData e)
    {
        if (!m_bDragging)
        {
            return;
        }

        bool bPrev = false;
        float fDiff = GetTouchDiff(e.position, ref bPrev);
        if (m_fThreshold <= m_fSwipeDist)
        {
            if (bPrev)
            {
                m_eState = EZ_LIST_STATE.MOVE_PREV;
            }
            else
            {
                m_eState = EZ_LIST_STATE.MOVE_NEXT;
            }

            int iPage = m_iCurPage;
            TurnPage(ref iPage, bPrev);
            UpdatePageText(iPage);
        }
        else
        {
            m_eState = EZ_LIST_STATE.MOVE_CURR;
        }

        m_bDragging = false;
    }

    /// <summary>
    /// Empty override: the base implementation is not invoked on pointer enter.
    /// </summary>
    public override void OnPointerEnter(PointerEventData e)
    {
    }
}
