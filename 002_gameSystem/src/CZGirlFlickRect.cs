/*
 * Shows a flick target over the battle character and turns a quick, long enough drag into a press
 * of the EX button. Update runs the states in order. INIT waits for character parameters and a
 * ready UI, and SLEEP waits for a full trans gauge with no trans running. RUN shows the target and
 * an animated arrow, and COOLTIME keeps calling ClickEx until it reports true. The drag handlers
 * count drag events and compare start and end points in this rect's local space; a success calls
 * SetActive(false), which enters COOLTIME. Once m_CharDisp is set, every Update repositions the
 * rect over the character.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CZGirlFlickRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //!< ステート
    public enum EZ_RECT_STATE
    {
        INIT = 0,                   //!< 初期化
        RUN,                        //!< ドラッグ待ち
        SLEEP,                      //!< 空室・トランス出来ない
        COOLTIME,                   //!< ドラッグ後、トランス終了待ち
    }
    //!< 状態変数
    private EZ_RECT_STATE m_eState;
    private CZTaskBtlUI m_pTask;
    private gameSystem.CBtlCharDisp m_CharDisp;
    private CZExButton m_ExBtn;
    private Camera m_Camera;
    private UnityEngine.UI.Image m_FlickImage;
    private UnityEngine.UI.Image m_FlickArrow;
    private Vector3 m_vBeginPos;
    /// <summary>
    /// Counts OnDrag calls rather than frames, so the flick time limit is measured in drag events.
    /// </summary>
    private int m_iDragTime;
    private int m_iAnimCount;
    private bool m_bDragging;
    private bool m_bActive;
    private bool m_bSuccess;
    private bool m_bTransEnd;
    //!< ドラッグ有効時間 早いほど高成功率(フリック・スワイプの高速限界)
    private readonly float DZ_FLICK_TIME = Renvitor.Def.FPS / 6f;
    //!< ドラッグ有効距離 厳し過ぎてはいけない(大半のフリックを有効にすべし)
    private const int DZ_FLICK_DIST = 100;
    /// <summary>
    /// Length of one arrow animation cycle, in Update calls.
    /// </summary>
    private readonly float DZ_ARROW_ANIM = Renvitor.Def.FPS * 0.5f;
    private readonly Vector3 DZ_ARROW_VECTOR = new Vector3(140.0f, 180.0f, 0.0f);

    public CZGirlFlickRect()
    {

    }

    /// <summary>
    /// Stays true until SLEEP rearms the target and clears it.
    /// </summary>
    public bool IsSuccess()
    {
        return m_bSuccess;
    }

    #region UNITY_CYCLE
    private void Awake()
    {
        m_eState = EZ_RECT_STATE.INIT;
        m_CharDisp = null;
        m_pTask = GetComponentInParent<CZTaskBtlUI>();
        // Requires a scene object named BtnEx holding a CZExButton.
        m_ExBtn = GameObject.Find("BtnEx").GetComponent<CZExButton>();
        m_FlickImage = this.GetComponent<UnityEngine.UI.Image>();
        m_FlickArrow = transform.FindChild("FlickArrow").GetComponent<UnityEngine.UI.Image>();
        m_iDragTime = 0;
        m_iAnimCount = 0;
        m_bDragging = false;
        m_bActive = true;
        m_bSuccess = false;
        // Starts true, so COOLTIME would return to SLEEP on its first check.
        m_bTransEnd = true;
    }

    private void Start()
    {
        m_Camera = m_pTask.GetMainCamera();
        m_FlickImage.enabled = false;
        m_FlickArrow.enabled = false;
    }

    private void Update()
    {
        switch (m_eState)
        {
		case EZ_RECT_STATE.INIT:
			// The target stays hidden until both are ready, and drags are ignored meanwhile.
			if (m_pTask.GetCharParam () != null && m_pTask.IsUIReady ()) {
				m_FlickArrow.sprite = Sprite.Create (m_pTask.GetBtlUITex () [1], m_pTask.GetBtlUISprRect2 (16), Vector2.zero);
				m_CharDisp = m_pTask.GetCharParam ().Disp;
				m_eState = EZ_RECT_STATE.SLEEP;
			}
			break;
            case EZ_RECT_STATE.RUN:
                // Assigned each frame from the character's manual flag.
                m_bActive = m_pTask.GetCharParam().IsManualActive;

                UpdateArrowPos();

                // If a trans starts by other means, the target hides and waits in COOLTIME.
                if(m_pTask.GetCharParam().IsTransing)
                {
                    SetActive(false);
                }
                break;

            case EZ_RECT_STATE.SLEEP:
                if (m_pTask.GetCharParam().IsTransGaugeFull && !m_pTask.GetCharParam().IsTransing)
                {
                    SetActive(true);
                    m_bSuccess = false;
                }
                break;

            case EZ_RECT_STATE.COOLTIME:

                // ClickEx is called again on each frame until it returns true.
                if (m_bTransEnd)
                {
                    m_eState = EZ_RECT_STATE.SLEEP;
                }
                else
                {
                    // クールタイム中
                    m_bTransEnd = m_ExBtn.ClickEx();
                }

                break;
        }

        UpdateRectPos();
    }

    //!< アッセンブリ位置の更新
    private void UpdateRectPos()
    {
        if (m_CharDisp == null) { return; }

        Vector3 vPos;

        vPos = new Vector3();
        // Scales from the 1136x640 layout to the screen and flips Y from a top-based value. For
        // example, PosY 100 on a 640-high screen gives y 540.
        vPos.x = (float)(Screen.width / 1136f) * m_CharDisp.PosX;
        vPos.y = (float)(Screen.height / 640f) * (640 - m_CharDisp.PosY);
        vPos = m_Camera.ScreenToWorldPoint(vPos);
        vPos.z = 0;
        vPos = transform.parent.InverseTransformPoint(vPos);
		// Lifts the target 96 local units above the character point.
		vPos.y += 96;
		vPos.z = 0;
		transform.localPosition = vPos;
    }

    //!< 動作状態
    private void SetActive(bool bActive)
    {
        if (bActive)
        {
            // 有効
            m_FlickImage.enabled = true;
            m_FlickArrow.enabled = true;
            m_eState = EZ_RECT_STATE.RUN;
            m_iAnimCount = 0;
        }
        else
        {
            // 無効
            m_FlickImage.enabled = false;
            m_FlickArrow.enabled = false;
            m_bActive = false;
            m_eState = EZ_RECT_STATE.COOLTIME;
        }
    }

    //!< アッセンブリ位置の更新
    private void UpdateArrowPos()
    {
        // fDelta rises from 0 to 1 over a cycle, and the square root eases the move while alpha
        // fades linearly. With DZ_ARROW_ANIM at 30 and the count at 15, the arrow sits near
        // (99,127) at alpha 0.5.
        float fDelta = m_iAnimCount / DZ_ARROW_ANIM;

        float fDelta2 = Mathf.Sqrt(fDelta);
        Vector3 vArr = DZ_ARROW_VECTOR * fDelta2;

        Color _col = m_FlickArrow.color;
        _col.a = 1f - fDelta;

        m_FlickArrow.transform.localPosition = vArr;
        m_FlickArrow.color = _col;

        // The count reaches DZ_ARROW_ANIM, where alpha is 0, and then wraps to 0.
        if ((++m_iAnimCount) > DZ_ARROW_ANIM)
        {
            m_iAnimCount = 0;
        }
    }

    #endregion

    //!< キャラ切り替え
    public void ChangeChara()
    {
        m_CharDisp = m_pTask.GetCharParam().Disp;
    }

    #region DRAG_FUNCTION
    //!< ドラッグ開始
    public void OnBeginDrag(PointerEventData e)
    {
        // Drags are accepted in every state except INIT; success still requires time and distance
        // below.
        if (EZ_RECT_STATE.INIT == m_eState)
        {
            return;
        }
        m_bDragging = true;
        m_iDragTime = 0;
        m_vBeginPos = e.position;
        // Converted into this rect's local space, like the end point, so the distance is compared
        // in local units.
        m_vBeginPos = m_Camera.ScreenToWorldPoint(m_vBeginPos);
        m_vBeginPos = transform.InverseTransformPoint(m_vBeginPos);
    }

    //!< ドラッグ中
    public void OnDrag(PointerEventData e)
    {
        if (m_bDragging)
        {
            ++m_iDragTime;
        }
    }

    //!< ドラッグ終了
    public void OnEndDrag(PointerEventData e)
    {
        if (m_bDragging)
        {
            if (m_iDragTime < DZ_FLICK_TIME) //!< ドラッグ時間が有効内
            {
                Vector3 vPos = e.position;
                vPos = m_Camera.ScreenToWorldPoint(vPos);
                vPos = transform.InverseTransformPoint(vPos);
                // Beyond 100 local units counts as a flick.
                if ((vPos - m_vBeginPos).magnitude > DZ_FLICK_DIST) //!< ドラッグ距離が有効内
                {
                    // A success needs no tutorial running, no pause and no multi-menu, unless the
                    // tutorial is waiting for a trans.
                    if (!gameSystem.CBtlTutorial.IsRun && ! m_pTask.GetCharParam().BattleBody.IsPause && !m_pTask.GetCharParam().BattleBody.MenuCtrl.IsMultiMenuAlive())
                    {
                        m_bSuccess = true;
                    }
                    else if (gameSystem.CBtlTutorial.IsWaitingTrans)
                    {
                        m_bSuccess = true;
                    }
                    if (m_bSuccess)
                    {
                        // If ClickEx already returns true, COOLTIME goes back to SLEEP on the next
                        // Update.
                        m_bTransEnd = m_ExBtn.ClickEx();
                        SetActive(false);
                    }
                }
                Debug.Log("(-_-)< DragDist = " + (vPos - m_vBeginPos).magnitude);
            }
            // Cleared whether or not the flick succeeded, so OnDrag stops counting until the next
            // begin.
            m_bDragging = false;
            Debug.Log("(-_-)< DragTime = " + m_iDragTime);
        }
    }
    #endregion
}
