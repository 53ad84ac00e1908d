/*
 * Runs the transformation ("Ex") button as a per-frame state machine driven by the character's
 * trans gauge. Each frame the gauge is turned into a 0–100 target, and the shown charge climbs one
 * step per frame toward it until it is full, which makes the button AVAILABLE. ClickEx asks the
 * character parameters to select a transformation; when the character later reports it is
 * transforming, Update starts the effects on all targets through CZTaskBtlUI and holds TRANS until
 * it ends. Separately, the button's sprite and a glowing max effect follow whether the current
 * element spell can be used.
 */
using UnityEngine;
using UnityEngine.UI;

public class CZExButton : MonoBehaviour 
{
    /// <summary>
    /// Full charge, in the same percent units as m_iDstCharge.
    /// </summary>
    private const int DZ_CT = 100;
    private const int DZ_CIRCLE_BASE_INDEX = 0;
    private const int DZ_CIRCLE_ATTR_INDEX = 2;

    private enum EZ_EX_STATE
    {
        IDLE,
        CHARGE,
        AVAILABLE,
        TRANS,
        DISABLE,
        READY,
    }

    private readonly Rect mc_BaseRect = new Rect(472.0f, 452.0f, 124.0f, 124.0f);
    private readonly Rect mc_BtnRect = new Rect(598.0f, 487.0f, 89.0f, 89.0f);

    private EZ_EX_STATE m_eState;
    private int m_iCurCharge;
    private int m_iDstCharge;
    private GameObject m_MaxEffectObj;

    private Button m_CmdBtn;
    private Image m_CircleTimer;
    private Image m_OuterGauge;
    private Sprite[] m_aBtnAttrSprite;
    private Sprite m_BtnBaseSprite;

    private CZTaskBtlUI m_pTask;

    public bool IsChangable()
    {
        return m_eState == EZ_EX_STATE.AVAILABLE;
    }
    void Awake()
    {
        m_pTask = GetComponentInParent<CZTaskBtlUI>();
        m_CmdBtn = GetComponent<Button>();
        m_CircleTimer = transform.FindChild("CircleTimer").GetComponent<Image>();
        m_MaxEffectObj = null;

        m_aBtnAttrSprite = new Sprite[6];

        // READY makes the first Update build the sprites before normal charging starts.
        m_eState = EZ_EX_STATE.READY;
        m_iCurCharge = 0;
        m_iDstCharge = 0;
    }
    void Start () 
    {
        m_CircleTimer.fillAmount = 1.0f;
	}
	void Update () 
    {
        if (m_pTask.GetCharParam() != null)
        {
            // Scales the gauge to a percentage and truncates it: a gauge of 45 out of 60 gives 75.
            m_iDstCharge = (int)(m_pTask.GetCharParam().TransGauge / m_pTask.GetCharParam().TransGaugeMax * 100.0f);
        }
	
        switch(m_eState)
        {
            case EZ_EX_STATE.IDLE:
                {
                    if (m_iCurCharge < m_iDstCharge)
                    {
                        m_eState = EZ_EX_STATE.CHARGE;
                    }

					// 게이지가 가득 차 있을 때 바이탈 소모하지 않도록
					if (m_pTask.GetCharParam().IsTransGaugeFull)
					{
						FillCharge();
					}
                }
                break;

            case EZ_EX_STATE.CHARGE:
                {
					// A full gauge skips the step-by-step climb and makes the button available at
					// once.
					if (m_iCurCharge >= DZ_CT || m_pTask.GetCharParam().IsTransGaugeFull)
                    {
                        FillCharge();
                    }
                    else
                    {
                        // The climb overshoots the target by one before returning to IDLE: from 70
                        // toward 75 it stops at 76.
                        if (++m_iCurCharge > m_iDstCharge)
                        {
                            m_eState = EZ_EX_STATE.IDLE;
                        }
                        UpdateCircleTimer();
                    }
                }
                break;

            case EZ_EX_STATE.AVAILABLE:
                {
                    // Waits for the character to report it is transforming, which ClickEx's
                    // SelectTrans can bring about, before starting the effects.
                    if (m_pTask.GetCharParam().IsTransing)
                    {
                        m_pTask.StartTransEffectAll();
                        m_eState = EZ_EX_STATE.TRANS;
                    }
                }
                break;

            case EZ_EX_STATE.TRANS:
                {
                    float iRemainTime = m_pTask.GetCharParam().TransRemainPercent;
                    if (!m_pTask.GetCharParam().IsTransing)
                    {
                        m_pTask.EndTransEffectAll();
                        m_eState = EZ_EX_STATE.IDLE;
                    }
                }
                break;

            case EZ_EX_STATE.DISABLE:
                {}
                break;

            case EZ_EX_STATE.READY:
                {
                    SetSprite();
                    m_eState = EZ_EX_STATE.IDLE;
                }
                break;
        }
        // Mirrors the element burst button, so both are enabled and disabled together.
        m_CmdBtn.interactable = m_pTask.GetElmBurstBtn().interactable;
        UpdateBtnSprite();
    }

    private void UpdateCircleTimer()
    {
    }

    private void SetSprite()
    {
        Image pInnerBase = null;
        if (m_pTask.ExBaseObj != null)
        {
            pInnerBase = m_pTask.ExBaseObj.GetComponent<Image>();
            // Atlas slices come from GetESCircleRect: index 0 is the inner base, 1 the button base
            // and 2 to 7 the six attribute sprites; a zero pivot anchors each sprite at its
            // bottom-left corner.
            Sprite pSpr = Sprite.Create(m_pTask.GetBtlUITex()[(int)RenvitorGlobal.E_ATLAS_TEXTURE.BTN_SMALL], m_pTask.GetESCircleRect(DZ_CIRCLE_BASE_INDEX), Vector2.zero);
            pInnerBase.sprite = pSpr;
        }

        for (int i = 0; i < 6; i++)
        {
            Rect pRect = m_pTask.GetESCircleRect(DZ_CIRCLE_ATTR_INDEX + i);
			m_aBtnAttrSprite[i] = Sprite.Create(m_pTask.GetBtlUITex()[(int)RenvitorGlobal.E_ATLAS_TEXTURE.BTN_SMALL], pRect, Vector2.zero);
        }
		m_BtnBaseSprite = Sprite.Create(m_pTask.GetBtlUITex()[(int)RenvitorGlobal.E_ATLAS_TEXTURE.BTN_SMALL], m_pTask.GetESCircleRect(DZ_CIRCLE_BASE_INDEX + 1), Vector2.zero);

        pInnerBase = this.GetComponent<Image>();
        pInnerBase.sprite = m_BtnBaseSprite;
    }
    private void UpdateBtnSprite()
    {
        if (m_pTask.GetCharParam() == null)
        {
            return;
        }
        gameSystem.CBtlCharParam.ElementSpell scElementSpell = m_pTask.GetCurES();

        // With no current element spell the sprite and effect are left as they were.
        if (scElementSpell != null)
        {
            if (scElementSpell.canUse && !scElementSpell.isVoid)
            {
                int iAttrIndex = (int)scElementSpell.attr;
                // Attribute values outside the six built sprites keep the previous sprite but
                // still show the max effect.
                if(0 <= iAttrIndex && iAttrIndex < m_aBtnAttrSprite.Length)
                {
					this.GetComponent<Image> ().sprite = m_aBtnAttrSprite [iAttrIndex];
				}
                CreateMaxEffect();
            }
            else
            {               
                this.GetComponent<Image> ().sprite = m_BtnBaseSprite;
                DeleteMaxEffect();
            }
        }

    }
    private void CreateMaxEffect()
    {
        if (m_pTask.GetExMaxEffect() != null)
        {
            // Created at most once; DeleteMaxEffect clears the reference so it can be made again.
            if (m_MaxEffectObj == null)
            {
                m_MaxEffectObj = Instantiate(m_pTask.GetExMaxEffect()) as GameObject;
                m_MaxEffectObj.transform.parent = this.transform;
                // z of -1 places the effect just in front of the button in its local space.
                m_MaxEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                m_MaxEffectObj.transform.localScale = Vector3.one;
                ChangeLayer(m_MaxEffectObj);
            }
        }
    }

    public void DeleteMaxEffect()
    {
        if (m_MaxEffectObj != null)
        {
            Destroy(m_MaxEffectObj);
            m_MaxEffectObj = null;
        }
    }

    private void ChangeLayer(GameObject pObj)
    {
        int iBtlUILayer = LayerMask.NameToLayer("BtlUI");
        pObj.layer = iBtlUILayer;
        // GetComponentsInChildren already returns the object and its active descendants, so every
        // active transform under pObj ends on the "BtlUI" layer.
        foreach (Transform pTrans in pObj.GetComponentsInChildren<Transform>())
        {
            pTrans.gameObject.layer = iBtlUILayer;
            foreach (Transform pTransChild in pTrans.GetComponentsInChildren<Transform>())
            {
                pTransChild.gameObject.layer = iBtlUILayer;
            }
        }
    }
    public void BurstCharge(int iCharge)
    {
    }

    public void FillCharge()
    {
        m_iCurCharge = DZ_CT;
        // An empty circle timer marks full charge; ClickEx refills it to 1 when charge is spent.
        m_CircleTimer.fillAmount = 0.0f;
        m_eState = EZ_EX_STATE.AVAILABLE;
    }

    public bool ClickEx()
    {
        if (m_eState != EZ_EX_STATE.AVAILABLE)
        {
            return false;
        }
        // On success charge and target reset to zero, but the state stays AVAILABLE until Update
        // sees the transformation start.
        bool bTransCheckSuccess = m_pTask.GetCharParam().SelectTrans();

        if(bTransCheckSuccess)
        {
            m_CircleTimer.fillAmount = 1.0f;
            m_iCurCharge = 0;
            m_iDstCharge = 0;
        }
        return bTransCheckSuccess;
    }
}
