/*
 * Drives one element orb on the battle UI through a per-frame state machine that Update steps once
 * per frame. An orb grows in (BORN), then travels along a quadratic Bezier curve with a random
 * control point, and can later shrink away (DIE), swap its attribute sprite (CHANGE) or bob in
 * place (FLOW). MAIN orbs fly to their destination while shrinking (LIE), register with
 * CZElementMng, then sit hidden. Other orbs stay visible and idle, and turn into a new element
 * when the pointer passes over them while the manager is idle. m_iAnimCount is the frame counter
 * shared by every timed state; each transition resets it to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CZElementOrb : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler
{
	/// <summary>
	/// The frame counters in Update switch on this state; KillElement, ChangeElement and the BORN
	/// branch are the only code shown that sets it from outside the switch.
	/// </summary>
	public enum EZ_ELEMENT_STATE
	{
        BORN = 0,
        IDLE,
        DIE,
        LIE,
        CHANGE,
        FLOW
    }
    public enum EZ_ELEMENT_TYPE
    {
        MAIN = 0,
        SUB_COMPANION,
        SUB_FAIRY,
    }

    /// <summary>
    /// Local position that a dying, non-waste orb is retargeted to in AnimDie.
    /// </summary>
    public readonly Vector3 DZ_BURST_POS = new Vector3(-238.0f, -50.0f, 0.0f);
    /// <summary>
    /// Frame budgets are seconds multiplied by Renvitor.Def.FPS, so at 30 FPS the birth lasts 15 frames
    /// and the death about 7.5.
    /// </summary>
    private readonly float DZ_BORN_TIME = 0.5f * Renvitor.Def.FPS;
    private readonly float DZ_DIE_TIME = 0.25f * Renvitor.Def.FPS;
    private readonly int DZ_ALT_DIE_TIME = 1 * Renvitor.Def.FPS;
    private readonly float DZ_CHANGE_TIME = Renvitor.Def.FPS / 3.0f;
    private readonly int DZ_FLOW_TIME = 1 * Renvitor.Def.FPS;
    private readonly int DZ_EFF_ANIM_CYCLE = 1 * Renvitor.Def.FPS;
    private readonly float DZ_BEZIER_TIME = 0.5f * Renvitor.Def.FPS;

    protected gameSystem.MagickAttr m_eAttr;
    protected EZ_ELEMENT_STATE m_eState;
    protected int m_iElmId;
    protected int m_iAnimCount;
    /// <summary>
    /// Bezier parameter from 0 to 1, advanced by MoveElement in real time rather than frames;
    /// AnimDie also reads it to size a LIE orb.
    /// </summary>
    protected float m_fTime;
    protected GameObject m_ElementObj;
    protected Image m_ElementImg;
    protected CZElementMng m_ElementMng;
    protected CZBezier m_Bezier;

	private EZ_ELEMENT_TYPE m_eType;
    private Button m_ElementBtn;
    private Camera m_BtlUICamera;
    private Image m_EffectImg;
    /// <summary>
    /// When false, AnimDie also retargets the orb to DZ_BURST_POS while it shrinks.
    /// </summary>
    private bool m_bWaste;
    private bool m_bDragging;
    private Vector3 m_vDefPos;
    private Vector3 m_vCurPos;
    private Vector3 m_vDstPos;
    private Sprite m_AltSprite;
    int m_iEffAnimCount;

    public void SetElmType(EZ_ELEMENT_TYPE eType)
    {
        m_eType = eType;
    }
    public int GetElmId()
    {
        return m_iElmId;
    }
    public void SetElmId(int iId)
    {
        m_iElmId = iId;
    }
    public gameSystem.MagickAttr GetElmAttr()
    {
        return m_eAttr;
    }
    public void SetElmAttr(gameSystem.MagickAttr eAttr)
    {
        m_eAttr = eAttr;
    }
    #region Curpos_Setting
    public void SetCurPos(Vector3 vPos)
    {
        // Setting both ends to the same point means a later Bezier built before SetDstPos has a
        // zero-length path.
        m_vCurPos = m_vDstPos = vPos;
    }
    public void SetDstPos(Vector3 vPos)
    {
        m_vDstPos = vPos;
    }
    #endregion
    private void Awake()
    {
        m_ElementObj = this.gameObject;
        m_ElementImg = GetComponent<Image>();
        m_ElementBtn = GetComponent<Button>();
        m_ElementMng = GameObject.Find("BtlUICanvas").GetComponent<CZElementMng>();
        m_EffectImg = transform.FindChild("Effect").GetComponent<Image>();

        m_eAttr = gameSystem.MagickAttr.Nothing;
        m_eState = EZ_ELEMENT_STATE.BORN;
        m_eType = EZ_ELEMENT_TYPE.MAIN;
        m_iAnimCount = 0;
        m_fTime = 0.0f;
        // Starts at zero scale so the BORN growth animation is the first thing seen.
        transform.localScale = Vector3.zero;
        m_bWaste = false;
        m_bDragging = false;
    }
    private void Start()
    {
        m_BtlUICamera = m_ElementMng.GetCamera();
    }
    protected virtual void Update()
    {
        switch (m_eState)
        {
            case EZ_ELEMENT_STATE.BORN:
                {
                    if (++m_iAnimCount > DZ_BORN_TIME)
                    {
                        // Bounds the random control point so that, added to the parent's local
                        // position, it lies within x -568..568 and y -320..320 of the parent's own
                        // space.
                        float fRight = 568.0f - transform.parent.localPosition.x;
                        float fLeft = -568.0f - transform.parent.localPosition.x;
                        float fTop = 320.0f - transform.parent.localPosition.y;
                        float fBottom = -320.0f - transform.parent.localPosition.y;

                        float fX = Random.Range(fLeft, fRight); //베지어 제어점 X 랜덤
                        float fY = Random.Range(fBottom, fTop); //베지어 제어점 Y 랜덤

                        Vector3 vCtrlPoint = new Vector3(fX, fY, 0.0f);
                        m_Bezier = new CZBezier(m_vCurPos, vCtrlPoint, m_vDstPos);

                        // MAIN orbs fly and shrink before joining the manager's count; other types
                        // go straight to IDLE and follow the curve there.
                        if (m_eType == EZ_ELEMENT_TYPE.MAIN)
                        {
                            m_bWaste = true;
                            m_eState = EZ_ELEMENT_STATE.LIE;
                        }
                        else
                        {
                            m_eState = EZ_ELEMENT_STATE.IDLE;
                        }
                        m_iAnimCount = 0;
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        AnimBorn();
                    }
                }
                break;

            case EZ_ELEMENT_STATE.IDLE:
                {
                    if (!m_bDragging)
                    {
                        MoveElement();
                    }
                }
                break;

            case EZ_ELEMENT_STATE.DIE:
                {
                    // At 30 FPS DZ_DIE_TIME is 7.5, so the orb is destroyed on frame 8 after seven
                    // shrinking frames.
                    if (++m_iAnimCount > DZ_DIE_TIME)
                    {
                        Destroy(m_ElementObj);
                    }
                    else
                    {
                        AnimDie();
                    }
                }
                break;

            case EZ_ELEMENT_STATE.LIE:
                {
                    // MoveElement returns true only on the call after the curve parameter has
                    // reached 1, so the orb is registered once, then hidden and left idle at zero
                    // scale.
                    if (MoveElement())
                    {
                        m_ElementMng.AddElmCount(this);
                        GetComponent<Image>().enabled = false;
                        m_eState = EZ_ELEMENT_STATE.IDLE;
                        transform.localScale = Vector3.zero;
                    }
                    else
                    {
                        ++m_iAnimCount;
                        // The nonzero argument only switches AnimDie to sizing from the curve
                        // parameter instead of the die counter.
                        AnimDie(DZ_ALT_DIE_TIME);
                    }
                }
                break;

            case EZ_ELEMENT_STATE.CHANGE:
                {
                    if (++m_iAnimCount > DZ_CHANGE_TIME)
                    {
                        m_eState = EZ_ELEMENT_STATE.IDLE;
                        m_iAnimCount = 0;
                    }
                    // At 30 FPS DZ_CHANGE_TIME is 10, so the sprite is swapped on frame 5, when
                    // AnimChange has shrunk the orb to zero scale.
                    if (m_iAnimCount == DZ_CHANGE_TIME / 2.0f)
                    {
                        if (m_AltSprite != null)
                        {
                            GetComponent<Image>().sprite = m_AltSprite;
                        }
                    }
                    AnimChange();
                }
                break;

            case EZ_ELEMENT_STATE.FLOW:
                {
                    // Leaves FLOW once the stored position is within 0.2 units of the destination.
                    if ((m_vCurPos - m_vDstPos).magnitude < 0.2f)
                    {
                        m_eState = EZ_ELEMENT_STATE.IDLE;
                        m_iAnimCount = 0;
                    }
                    else
                    {
                        AnimFlow();
                    }
                }
                break;
        }
        if (m_eType != EZ_ELEMENT_TYPE.MAIN)
        {
            // Non-MAIN orbs can be collected only while the manager reports it is idle.
            m_ElementBtn.interactable = m_ElementMng.IsIdle();
        }
        if (m_eType == EZ_ELEMENT_TYPE.MAIN)
        {
            AnimEffect();
        }
    }
    private void AnimBorn()
    {
        // Eases in with a quarter sine: at 30 FPS, frame 5 of 15 gives sin(π/6), so scale 0.5.
        float fTime = m_iAnimCount / DZ_BORN_TIME;
        float fScale = Mathf.Sin(fTime * Mathf.PI * 0.5f);
        Vector3 vScale = new Vector3(fScale, fScale, 1.0f);
        transform.localScale = vScale;
    }
    private void AnimDie(int iAltTime = 0)
    {
        float fTime = m_iAnimCount / DZ_DIE_TIME;
        if (iAltTime != 0)
        {
            // The clamp keeps the scale from reaching zero: at m_fTime 0.7 the scale is 1 -
            // sin(0.35π), about 0.11.
            fTime = Mathf.Clamp(m_fTime, 0.0f, 0.7f);
        }
        float fScale = 1.0f - Mathf.Sin(fTime * Mathf.PI * 0.5f);
        Vector3 vScale = new Vector3(fScale, fScale, 1.0f);
        transform.localScale = vScale;

        if (!m_bWaste)
        {//버리는(사용) 오브가 아니면!
            // MoveElement still follows the stored Bezier; the new destination only matters when
            // MoveElement snaps m_vCurPos to m_vDstPos at the end of the curve.
            m_vDstPos = DZ_BURST_POS;
            MoveElement();
        }
    }
    private void AnimChange()
    {
        if(m_AltSprite != null)
        {
            // Over the whole change the argument runs from 0 to 2, so the scale falls from 1 to 0
            // at the midpoint and rises back to 1, hiding the sprite swap.
            float fTime = m_iAnimCount / (DZ_CHANGE_TIME * 0.5f);
            float fScale = 1.0f - Mathf.Sin(fTime * Mathf.PI * 0.5f);
            Vector3 vScale = new Vector3(fScale, fScale, 1.0f);
            transform.localScale = vScale;
        }
    }
    private void AnimFlow()
    {
        float fTime = (float) m_iAnimCount / (float) DZ_FLOW_TIME;
        // Vertical bob of ±12 units with one full sine period every DZ_FLOW_TIME frames; m_vCurPos
        // itself is not changed.
        float fOfsY = Mathf.Sin(fTime * Mathf.PI * 2.0f) * 12.0f;
        Vector3 vCurPos = m_vCurPos;
        vCurPos.y += fOfsY;
        transform.localPosition = vCurPos;
        m_iAnimCount++;
    }
    private bool MoveElement()
    {
        if (m_Bezier != null)
        {   //제어점 걸어서 이동하기
            // Once the parameter has reached 1, snaps to the destination and reports arrival
            // without moving the transform.
            if (Mathf.Abs(m_fTime - 1.0f) < 0.001f)
            {
                m_vCurPos = m_vDstPos;
                return true;
            }
            // Advances at twice per second, so a full curve takes about half a second whatever the
            // frame rate.
            m_fTime += 2.0f * Time.deltaTime;
            m_fTime = Mathf.Clamp01(m_fTime);
            if (m_fTime <= 1.0f)
            {
                m_vCurPos = m_Bezier.GetPointAtTime_Lite(m_fTime);
            }
            transform.localPosition = m_vCurPos;
        }
        // Also returns false when no curve has been built yet, so the orb stays in place.
        return false;
    }
    private void AnimEffect()
    {
        float fTime = (float) m_iEffAnimCount / (float) DZ_EFF_ANIM_CYCLE;
        // Alpha swings between 0 and 1 around 0.5; because the counter resets only after passing
        // the cycle length, one period lasts one frame longer than DZ_EFF_ANIM_CYCLE.
        float fAlpha = Mathf.Sin(fTime * Mathf.PI * 2.0f) * 0.5f + 0.5f;
        
        Color color = m_EffectImg.color;
        color.a = fAlpha;
        m_EffectImg.color = color;

        if (++m_iEffAnimCount > DZ_EFF_ANIM_CYCLE)
        {
            m_iEffAnimCount = 0;
        }
    }
    /// <summary>
    /// Restarts the die counter so the shrink always begins from full scale.
    /// </summary>
    public void KillElement(bool bWaste = false)
    {
        m_bWaste = bWaste;
        m_iAnimCount = 0;
        m_eState = EZ_ELEMENT_STATE.DIE;
    }
    public virtual void ChangeElement(gameSystem.MagickAttr eAttr)
    {
        if (m_ElementMng.GetElmSprite() != null)
        {
            // The manager's sprite array is indexed by the attribute's enum value.
            m_AltSprite = m_ElementMng.GetElmSprite()[(int)eAttr];
            m_eAttr = eAttr;
            m_iAnimCount = 0;
            m_eState = EZ_ELEMENT_STATE.CHANGE;
        }
    }
    public void SetWorldPos(Vector3 vPos, float fOfsY = 96)
    {
        // Converts a world position into this orb's local space, then lifts it by fOfsY (96 by
        // default) and flattens z before applying it.
        transform.position = vPos;
        m_vCurPos = transform.localPosition;
        m_vCurPos.y += fOfsY;
        m_vCurPos.z = 0.0f;
        transform.localPosition = m_vCurPos;
    }
    public void SetEffectSprite(Sprite pSprite)
    {
        m_EffectImg.sprite = pSprite;
    }
    public void ClickSubElement()
    {
        // A tutorial button hit at the orb's position in its parent's space consumes the click
        // before any other check.
        if (m_ElementMng.GetTask().CheckTutorialBtn(transform.localPosition + transform.parent.localPosition))
            return;

        if (m_eType == EZ_ELEMENT_TYPE.MAIN)
        {
            return;
        }
        if (m_eState != EZ_ELEMENT_STATE.IDLE)
        {
            return;
        }
        if (m_ElementMng.GetTask().IsUIBack())
        {
            return;
        }
        // The new element is created at the orb's world position before the sub element is deleted
        // by id.
        m_ElementMng.CreateElement(m_eAttr, transform.parent.TransformPoint(transform.localPosition));
		m_ElementMng.GetTask().GetCharParam().AddElementFromSub(m_eAttr);
        m_ElementMng.DeleteSubElm(m_iElmId);
    }
    #region Drag_StuffMana
    public void OnBeginDrag(PointerEventData e)
    {
    }
    public void OnDrag(PointerEventData e)
    {
    }
    public void OnEndDrag(PointerEventData e)
    {
    }
    /// <summary>
    /// Hovering alone collects the sub element, so the button must be interactable, which Update
    /// ties to the manager being idle.
    /// </summary>
    public void OnPointerEnter(PointerEventData e)
    {
        if (m_ElementBtn && m_ElementBtn.interactable)
        {
            ClickSubElement();
        }
    }
    #endregion
}
