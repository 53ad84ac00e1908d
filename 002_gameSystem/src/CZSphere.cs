/*
 * Drives one clickable node of a sphere board: it links itself to parent spheres, works out each
 * frame whether it can be taken, shows its effect text and color, and turns clicks into selection
 * changes on the shared board manager. Awake caches scene objects by name, and Start then builds
 * the parent list, draws link lines and picks a sprite. Update recomputes availability from the
 * parents, recolors the node and cancels selections whose parents are gone. Selection is held both
 * in the manager's selected list and in State and m_bSelected here, so the code changes them
 * together. TakeSphere writes the effect into the shared girl parameters and raises her level by
 * one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CZSphere : MonoBehaviour
{
	public enum EZ_SPHERE_STATE
	{
		NORMAL,
		TAKEN,
		SELECTED_NORMAL,
		SELECTED_TAKEN
	}

	public const int DZ_SPHERE_EFF_ABILITY_BEGIN = 5;
	public int m_iSphereId;
	/// <summary>
	/// Parent sphere ids; slots equal to CZSphereMng.DZ_SHPERE_INIT are empty and are skipped both
	/// when the parent list is built and when links are checked.
	/// </summary>
	public int[] m_aiParent;

	private GameObject m_PrefLink;
	private GameObject m_EffAlready;
	private Button m_Button;									// Mouseクリッカ
	/// <summary>
	/// Filled in m_aiParent order with only the non-empty ids, so UpdateLink can walk both in step.
	/// </summary>
	private List<GameObject> m_ParentList;
	/// <summary>
	/// One entry per parent in m_ParentList; stays null where the parent already lists this sphere
	/// and draws the shared link itself.
	/// </summary>
	private GameObject[] m_apLink;
	private bool m_bTaken;
	private bool m_bParentTaken;
	private bool m_bAvailable;
	private bool m_bLimited;
	private bool m_bStart;
	private bool m_bStonable;
	private bool m_bSelected;
	private int m_iEffectId;
	private int m_iEffectValue;
	private int m_iNeedPoint;
	private Color m_cTakenColor;
	private Color m_cAvailColor;
	private Color m_cDefaultColor;
	private TextMesh m_txEffectName, m_txEffectValue;
	private CZSphereMng m_pSphereMng;
	private CZTaskSphereBoard m_pTask;
	private Image m_SpriteRenderer;
	private string m_sEffectName;
	private string m_sEffectValue;

	public enum EZ_SPHERE_EFFECT_ID
	{
		EFF_NONE = 0,
		EFF_MA,				//Value:引数
		EFF_MD,				//Value:引数
		EFF_HP,				//Value:引数
		EFF_MP,				//Value:引数
		EFF_EQUIP,			//Value:マジックストーン
		EFF_TRANS_TIME,		//Value:引数
		EFF_MAUP_HPMAX,		//Value:引数
		EFF_MAUP_DEADLY,	//Value:引数
		EFF_FIRE_ATK,		//Value:引数
		EFF_WATER_ATK,		//Value:引数
		EFF_WIND_ATK,		//Value:引数
		EFF_LIGHT_ATK,		//Value:引数
		EFF_DARK_ATK,		//Value:引数
		EFF_REGENE_HP,		//Value:引数
		EFF_REGENE_MP,		//Value:引数
		EFF_CRITICAL_UP,	//Value:引数
		EFF_CRITICALED_DOWN,//Value:引数
		EFF_CRITICAL_DMG,	//Value:引数
		EFF_MAGIC_GAUGE,	//Value:引数
		EFF_BACK_REDUCE,	//Value:引数
		EFF_ATK_MPGAIN,		//Value:引数
		EFF_DMG_MPGAIN,		//Value:引数
		EFF_MONEY,			//Value:引数
		EFF_EXP,			//Value:引数
		EFF_DROP_CHANCE,	//Value:引数
		EFF_DROP_NUM,		//Value:引数
		EFF_DROP_RARITY,	//Value:引数
		EFF_ID_NUM
	}

	private Transform m_trSphereBG;
	private Vector3 m_vCenterPos;

	gameSystem.ParamSphereEff m_EffectParam;

	public int GetId(){return m_iSphereId;}
    public List<GameObject> GetParentList() { return m_ParentList; }
	public bool IsTaken(){return m_bTaken;}
	public bool IsParentTaken(){return m_bParentTaken;}

	/// <summary>
	/// 取得可能かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsAvailable(){return m_bAvailable;}
	public void SetAvailable(bool bAvailable){m_bAvailable = bAvailable;}

	/// <summary>
	/// 可/不可 | レベル条件でロックをかける
	/// </summary>
	/// <returns></returns>
	public bool IsLimited() { return m_bLimited; }
	public void SetLimited(bool bLimited) { m_bLimited = bLimited; }

	/// <summary>
	/// 可/不可 | 魔法石装着条件でロックをかける
	/// </summary>
	/// <returns></returns>
	public bool IsStonable() { return m_bStonable; }
	public void SetStonable(bool bAble) { m_bStonable = bAble; }

	/// <summary>
	/// 選択中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsSelected() { return m_bSelected; }

	public int GetNeedPoint() { return m_iNeedPoint; }
	public void SetNeedPoint(int iPoint) { m_iNeedPoint = iPoint; }
	public int GetEffectId() { return m_iEffectId; }
	public void SetEffectId(int iId) { m_iEffectId = iId; }
	public string GetEffectNameStr() { return m_sEffectName; }
	public string GetEffectValueStr() { return m_sEffectValue; }

	public int GetEffectValue() { return m_iEffectValue; }
	public void SetEffectValue(int iValue) { m_iEffectValue = iValue; }

	public bool IsStart() { return m_bStart; }

    public EZ_SPHERE_STATE State{ get; private set; }

    void Awake()
    {
		State		= EZ_SPHERE_STATE.NORMAL;

		m_PrefLink	= Resources.Load<GameObject>("Prefabs/Pref_Link");
		m_EffAlready = null;

		m_Button = GetComponent<Button>( );

		// Textオブジェクトを取得
		m_txEffectName	= transform.FindChild("Effect_Name").GetComponent<TextMesh>();
		m_txEffectValue	= transform.FindChild("Effect_Value").GetComponent<TextMesh>();

		m_pSphereMng		= GameObject.Find("SphereBoard").GetComponent<CZSphereMng>();
		m_pTask				= GameObject.Find("BackGround").GetComponent<CZTaskSphereBoard>();
		m_SpriteRenderer	= GetComponent<Image>();

		m_trSphereBG		= GameObject.Find("SphereBG").transform;
    }

	/// <summary>
	/// Start呼び出し
	/// </summary>
    void Start()
    {
		// Order matters: Initialize creates m_ParentList and sets m_bStonable, SetInitialSphere
		// fills the list and may set m_bStart, and InitSphereColor reads m_bStart to choose the
		// sprite.
		Initialize();
		SetInitialSphere();
		InitSphereColor();
    }

	/// <summary>
	/// 更新
	/// </summary>
    void Update()
    {
		UpdateLink();

		UpdateSphereColor();									// 更新


		m_txEffectName.renderer.enabled		= true;
		m_txEffectValue.renderer.enabled	= true;
		// When the manager shows ids, the value text shows the sphere id and the name text keeps
		// whatever it last held.
		if (m_pSphereMng.GetShowId() == false){
			SetSphereTxt();
			m_txEffectName.text		= m_sEffectName;
			m_txEffectValue.text	= m_sEffectValue;
		}
		else{
			m_txEffectValue.text	= m_iSphereId.ToString();
		}
		switch(State){
		case EZ_SPHERE_STATE.SELECTED_NORMAL:
			// A selected sphere stays selected only while some parent is selected or taken, so
			// cancelling one sphere cancels the spheres selected after it, one level per frame;
			// stonable spheres are exempt.
			bool bSelected = false;
			foreach(GameObject ParentObj in m_ParentList) {
				CZSphere pParent = ParentObj.GetComponent<CZSphere>();
				if(pParent.IsSelected( ) || pParent.IsTaken( )) {
					bSelected = true;
					break;
				}
			}
			if(bSelected==false) {
				if(m_bStonable == false) {
					CancelSphere(true);
				}
			}
			break;
		case EZ_SPHERE_STATE.SELECTED_TAKEN:
			// Leaves the taken-selected state once the board leaves TAKEN_SELECTED; m_bSelected is
			// not changed here.
			if( m_pSphereMng.GetBoardState() != CZSphereMng.EZ_BOARD_STATE.TAKEN_SELECTED )
			{
				State = EZ_SPHERE_STATE.TAKEN;
			}
			break;
		}

		//--- ダイアログ表示中・通信中は操作を受けないようにする
		m_Button.interactable = (m_pTask.DialogWin == null) && (m_pTask.GetSeq() != CZTaskSphereBoard.EZ_BOARD_SEQ.STEP_SERVER);
	}

	void OnApplicationPause(bool bPause)
	{
		// Clears both texts while the app is paused and rebuilds them from the effect table on
		// resume.
		if (bPause == false){
			SetSphereTxt();
			m_txEffectName.text		= m_sEffectName;
			m_txEffectValue.text	= m_sEffectValue;
		}
		else{
			m_txEffectName.text		= string.Empty;
			m_txEffectValue.text	= string.Empty;
		}
	}

	private void Initialize()
	{
		m_ParentList	= new List<GameObject>();
		m_bStart		= false;
		m_bTaken = m_bAvailable = m_bParentTaken = false;
		m_bStonable = false;
		// Stonable status comes only from the effect id, so the id must be set before Start runs.
		if(m_iEffectId == (int)EZ_SPHERE_EFFECT_ID.EFF_EQUIP)
			m_bStonable = true;
		m_bSelected = false;

		m_cTakenColor	= new Color(1.0f,1.0f,1.0f);
		// This grey matches m_cDefaultColor, so spheres that are available but not taken look the
		// same as unavailable ones, and only taken spheres turn white.
		m_cAvailColor	= new Color(0.5f, 0.5f, 0.5f);
		m_cDefaultColor = new Color(0.5f, 0.5f, 0.5f);
		GetComponent<Image>().color = m_cDefaultColor;

		m_EffAlready = null;
	}

	private void SetInitialSphere()
	{
		var iParentVal = 0;
		for(int i = 0; i < m_aiParent.Length; ++i)
		{
			if(m_aiParent[i] == CZSphereMng.DZ_SHPERE_INIT)
				continue;

			++iParentVal;
			m_ParentList.Add(m_pSphereMng.GetSphere(m_aiParent[i]));
		}

		// With no real parents the sphere is the board's start point: it counts as taken and
		// available, and its effect becomes EFF_NONE so it gives nothing.
		if(iParentVal == 0)
		{ // 親がない玉は初期位置
			m_bStart = true;
			m_bAvailable = m_bTaken = m_bParentTaken = true;
			m_iEffectId = (int)EZ_SPHERE_EFFECT_ID.EFF_NONE;
		}
		else
		{
			m_apLink = new GameObject[iParentVal];
			for(int i = 0; i < iParentVal; ++i)
			{
				var pParent = m_ParentList[i].GetComponent<CZSphere>();
				// If the parent also lists this sphere as a parent, the parent's existing link is
				// marked two-way and no second line is made.
				if(pParent.AreYouParent(this.m_iSphereId))
					pParent.SetLinkBoth(this.m_iSphereId);
				else
				{
					// The link sits at the midpoint and its x scale is half the distance, with the
					// prefab's local x axis turned along the line; spheres at (0,0,0) and (4,0,0)
					// give position (2,0,0) and x scale 2.
					Vector3 v3Pos = (transform.position + m_ParentList[i].transform.position) / 2;
					Vector3 v3FwdDir = (m_ParentList[i].transform.position - transform.position).normalized;
					float fDist = Vector3.Distance(m_ParentList[i].transform.position,transform.position);
					fDist *= 0.5f;
					m_apLink[i] = Instantiate (m_PrefLink, v3Pos, Quaternion.identity) as GameObject;
					m_apLink[i].transform.SetParent(m_pSphereMng.GetLinkParent( ));
					m_apLink[i].transform.localScale = new Vector3(fDist,1.0f,1.0f);
					m_apLink[i].transform.rotation = Quaternion.FromToRotation(Vector3.up, v3FwdDir) * Quaternion.Euler(0,0,-90);
					m_apLink[i].name	= "Link_" + m_iSphereId + "-" + pParent.GetId();
					m_apLink[i].GetComponent<CZLink>().SetMasterId(m_iSphereId);
					m_apLink[i].GetComponent<CZLink>().SetParentId(pParent.GetId());
				}
			}
		}
		// The effect table is indexed by effect id, so every id in use needs an entry in
		// GetEffectList.
		m_EffectParam		= m_pTask.GetEffectList()[m_iEffectId];
	}

	private void UpdateSphereColor()
	{
		if(m_bLimited){
			// A limited sphere stays greyed and unavailable until the level reaches levelMax-1, or
			// while another limited sphere is taken and this one is not.
			if(m_pTask.m_GirlParam.level < m_pTask.m_GirlOrigin.levelMax-1 ||
			   (m_pSphereMng.IsLimitedTaken() && m_bTaken==false)){
				m_bAvailable = false;
				GetComponent<Image>().color = m_cDefaultColor;
				return;
			}
		}
		// At the girl's max level every untaken sphere is greyed; these early returns also skip
		// the alpha pulse below.
		if(m_pTask.m_GirlParam.level == m_pTask.GetGirlMaxLv() && m_bTaken == false){
			m_bAvailable = false;
			GetComponent<Image>().color = m_cDefaultColor;
			return;
		}
		if(m_bTaken)
		{
			if(m_bStart == false)
				GetComponent<Image>().color = m_cTakenColor;
			else
				GetComponent<Image>().color = m_cTakenColor;
		}
		else if(m_bAvailable)
		{
			GetComponent<Image>().color = m_cAvailColor;
		}
		switch(State)
		{
		case EZ_SPHERE_STATE.SELECTED_NORMAL:
		case EZ_SPHERE_STATE.SELECTED_TAKEN:
			// Selected spheres pulse with a period of 30 counts: alpha =
			// (64*sin(2π*count/30)+191)/255, so count 0 gives 0.75, count 7.5 gives 1.0 and count
			// 22.5 gives about 0.5.
			float fAlpha = (64 * Mathf.Sin (2 * Mathf.PI * m_pSphereMng.GetCount() / 30) + 191)/255f;
			Color col		= m_SpriteRenderer.color;
			Color TextCol	= m_txEffectName.color;
			col.a		= fAlpha;
			TextCol.a	= fAlpha;
			m_SpriteRenderer.color		= col;
			m_txEffectName.color = m_txEffectValue.color	= TextCol;
			break;
		default:
			col			= m_SpriteRenderer.color;
			TextCol		= m_txEffectName.color;
			col.a		= 1.0f;
			TextCol.a	= 1.0f;
			m_SpriteRenderer.color		= col;
			m_txEffectName.color = m_txEffectValue.color	= TextCol;
			break;
		}
		if(!m_bTaken && m_EffAlready != null)
		{
			Destroy(m_EffAlready);
		}
	}

	private void UpdateLink()
	{
		var iList = 0;
		// Availability comes from the first parent that is taken, available and linked to a taken
		// parent. A sphere with no parents never enters the loop and keeps the flags it was given
		// in SetInitialSphere.
		for(var i = 0; i < m_aiParent.Length; ++i)
		{
			if(m_aiParent[i] == CZSphereMng.DZ_SHPERE_INIT)
				continue;
			var pParent = m_ParentList[iList++].GetComponent<CZSphere>();

			if(pParent.IsTaken() &&
				pParent.IsAvailable() &&
				pParent.IsParentTaken()){
				m_bAvailable = m_bParentTaken = true;
				break;
			}
			m_bAvailable = m_bParentTaken = false;
		}
		// Stonable spheres can be chosen whatever their parents are; ClickSphere then checks the
		// magic stone count.
		if(m_bStonable)
			m_bAvailable = true;
	}

	/// <summary>
	/// Setting taken overwrites any selected state, but m_bSelected is left unchanged.
	/// </summary>
	public void SetTaken(bool bTaken){
		m_bTaken = bTaken;

		if(bTaken) {
			State = EZ_SPHERE_STATE.TAKEN;
		}
		else {
			State = EZ_SPHERE_STATE.NORMAL;
		}
	}

	public void SetSelected(bool bSelected)
	{
		m_bSelected = bSelected;

		// Selecting a TAKEN sphere changes only m_bSelected; ClickSphere moves it to
		// SELECTED_TAKEN directly.
		switch(State) {
		case EZ_SPHERE_STATE.NORMAL:
			if(bSelected) {
				State = EZ_SPHERE_STATE.SELECTED_NORMAL;
			}
			break;
		case EZ_SPHERE_STATE.SELECTED_NORMAL:
			if(bSelected==false) {
				State = EZ_SPHERE_STATE.NORMAL;
			}
			break;
		case EZ_SPHERE_STATE.SELECTED_TAKEN:
			if(bSelected==false) {
				State = EZ_SPHERE_STATE.TAKEN;
				// Leaving taken-selected also resets the board state to NONE.
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NONE);
			}
		break;
		}
	}
	/// <summary>
	/// クリックされたことを確認する
	/// </summary>
	public void ClickSphere(){
		// Clicks are ignored while the task is inactive, when a tutorial blocks this position, and
		// on the start sphere.
		if (m_pTask.IsActive() == false) return;
		if (m_pTask.CheckTutorialBtn(this.transform.localPosition)) return;
		if (m_bStart) return;

		var bResetOn = false;
		var bAvailable = true;
		switch(State)
		{
		case EZ_SPHERE_STATE.SELECTED_NORMAL:
		case EZ_SPHERE_STATE.SELECTED_TAKEN:
			// キャンセル可能
			Velroren.SndDrv.se_req_num(302);
			CancelSphere(true);
			bResetOn = true;
			break;
		case EZ_SPHERE_STATE.TAKEN:
			// A taken sphere can be chosen for release only when nothing else is selected, and
			// only if no sphere in the girl's taken list has it as a parent.
			if(m_pSphereMng.GetSelectedList().Count > 0)
			{
				bAvailable = false;
			}
			else if(CZTaskSphereBoard.IndiResetAvailable)
			{
				var bUnTake = false;
				foreach(int iSphereId in m_pTask.m_GirlParam.sphereList)
				{
					var sphere = m_pSphereMng.GetSphere(iSphereId).GetComponent<CZSphere>();
					if(sphere.AreYouParent(this.m_iSphereId)){
						bUnTake = true;
						break;
					}
				}
				if(!bUnTake)
				{
					Velroren.SndDrv.se_req_num(301);
					bAvailable = false;
					State = EZ_SPHERE_STATE.SELECTED_TAKEN;
				}
			}
			break;
		case EZ_SPHERE_STATE.NORMAL:
			Velroren.SndDrv.se_req_num(301);
			if(m_bTaken || m_pTask.IsEnoughExp(0)==false)
			{
				bAvailable = false;
			}
			else if(m_bLimited)
			{
				// On the last quartz a limited sphere has to be selected alone: one other
				// selection is cleared, and two or more give an error.
				if(m_pTask.IsLastQuartz()){
					if(m_pSphereMng.GetSelectedList().Count == 1)
						m_pSphereMng.ClearAllSelectedSphere();
					if(m_pSphereMng.GetSelectedList().Count == 0)
					{
						if(m_pTask.IsLimitAvailable() && m_bAvailable)
							SelectSphere();
					}
					else
						ShowErrorBelt("複数選択時には取得できません", true);
				}
				else if(m_pSphereMng.GetSelectedList().Count != 0){
                        ShowErrorBelt(string.Format(Msg.MSG.SPHERE_ERROR_NOT_ENOUGH_LV, (m_pTask.GetGirlMaxLv() - 1)), true);
				}
			}
			else if(m_bStonable)
			{
				if(m_pSphereMng.GetSelectedList().Count == 0)
				{
					// With no taken parent, a stonable sphere needs at least one magic stone; it
					// can only be picked while nothing else is selected.
					if(m_bParentTaken==false && CZTaskSphereBoard.GameSys()._workUser.magicStone == 0){
						bAvailable = false;
					}
					else if(m_pTask.m_GirlParam.level < m_pTask.GetGirlMaxLv())
						SelectSphere();
				}
				else
					ShowErrorBelt("複数選択時には取得できません", true);
			}
			else
			{
				var bLinked	= false;
				foreach(GameObject ParentObj in m_ParentList)
				{
					CZSphere pParent = ParentObj.GetComponent<CZSphere>();
					if(pParent.IsTaken( ) || pParent.IsSelected( )){
						bLinked = true;
						break;
					}
				}
				// Checks only up to the first selected sphere that is stonable, limited or
				// taken-selected. A stonable one blocks this click, and the other two are
				// cancelled so an ordinary selection can go on.
				foreach(int i in m_pSphereMng.GetSelectedList())
				{
					var pSphere = m_pSphereMng.GetSphere(i).GetComponent<CZSphere>();
					if(pSphere.IsStonable())
					{
						ShowErrorBelt( pSphere.GetEffectNameStr() + pSphere.GetEffectValueStr() + " 選択時は他のクォーツは選択できません", true);
						bLinked = false;
						bAvailable = false;
						break;
					}
					else if(pSphere.IsLimited())
					{
						pSphere.CancelSphere( true ) ;
						break;
					}
					else if(pSphere.State == EZ_SPHERE_STATE.SELECTED_TAKEN)
					{
						pSphere.CancelSphere( true ) ;
						break;
					}
				}

				if(m_pSphereMng.GetSelectedList().Count > 0){
					// The planned level gain from the current selection plus the current level has
					// to stay below max-1 before another sphere is added.
					if(m_pSphereMng.GetUpdateParam().iLV + m_pTask.m_GirlParam.level < m_pTask.GetGirlMaxLv()-1)
					{
						if(m_bStonable==false && m_bLimited==false){
							if(bLinked){
								SelectSphere();
							}
						}
						else
							ShowErrorBelt("複数選択時には取得できません", true);
					}
					else if(m_pTask.m_GirlParam.level < m_pTask.GetGirlMaxLv())
					{
						ShowErrorBelt("これ以上選択できません", true);
					}
				}
				else if(m_pTask.m_GirlParam.level < m_pTask.GetGirlMaxLv() && bLinked){
					SelectSphere();
				}
			}
			break;
		}

		// The manager's focused sphere is updated unless the click was refused while other spheres
		// are selected.
		if(bAvailable || m_pSphereMng.GetSelectedList().Count ==0){
			m_pSphereMng.SetSelectedSphere(m_iSphereId);
		}

		// After a cancel the board state and detail step are left alone; otherwise the board mode
		// follows this sphere's new state.
		if(bResetOn == false)
		{
			switch(State)
			{
			case EZ_SPHERE_STATE.SELECTED_TAKEN:
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.TAKEN_SELECTED);
				break;
			default:
				m_pSphereMng.SetBoardState(CZSphereMng.EZ_BOARD_STATE.NORMAL_SELECTED);
				break;
			}
			m_pTask.SetDetailStep(0);
		}
	}

	public void TakeSphere(bool bForce = false){
		// A forced take applies the effect without checking availability and does not set the
		// manager's limited-taken flag.
		if(bForce){
			UpdateGirlParam(m_iEffectId, m_iEffectValue);
		}
		else if(m_bAvailable){
			if(m_bLimited)
				m_pSphereMng.SetLimitedTaken(true);

			UpdateGirlParam(m_iEffectId, m_iEffectValue);
		}
	}

	private void SetSphereTxt(){
		m_sEffectName		= m_EffectParam.abst_1;
		m_sEffectValue = m_EffectParam.abst_2;
		// A bare "+" gets the numeric value appended, so "+" with value 20 shows "+20"; other
		// table text is shown unchanged.
		if(m_sEffectValue == "+"){
			m_sEffectValue += m_iEffectValue.ToString();
		}
	}

	public string SetSphereDetailTxt()
	{
		string sValue = string.Empty;
		sValue = m_EffectParam.detail_1 + "\n";
		// Only the four base stats put their number between the two detail lines; value 15 gives
		// detail_1, a newline, "15 " and then detail_2.
		switch((EZ_SPHERE_EFFECT_ID)m_iEffectId)
		{
		case EZ_SPHERE_EFFECT_ID.EFF_MA:
		case EZ_SPHERE_EFFECT_ID.EFF_MD:
		case EZ_SPHERE_EFFECT_ID.EFF_HP:
		case EZ_SPHERE_EFFECT_ID.EFF_MP:
			sValue += m_iEffectValue.ToString() + " ";
			break;
		}
		sValue += m_EffectParam.detail_2;
		return sValue;
	}

	private void UpdateGirlParam(int iEffectId, int iEffectValue){
		switch(iEffectId){
		case (int)EZ_SPHERE_EFFECT_ID.EFF_NONE:	{break;}
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MA:	{m_pTask.m_GirlParam.maAdd	+= m_iEffectValue;break;}
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MD:	{m_pTask.m_GirlParam.mdAdd	+= m_iEffectValue;break;}
		case (int)EZ_SPHERE_EFFECT_ID.EFF_HP:	{m_pTask.m_GirlParam.hpAdd	+= m_iEffectValue;break;}
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MP:	{m_pTask.m_GirlParam.mpAdd	+= m_iEffectValue;break;}
		case (int)EZ_SPHERE_EFFECT_ID.EFF_EQUIP:{m_pTask.m_GirlParam.isFreeMagicExt = true;	break;}
		// Every effect id not listed above goes to AddAbility with the effect value.
		default:{
			m_pTask.m_GirlParam.AddAbility(iEffectValue);
			break;
		}
		}
			// Each take raises the level by one, including EFF_NONE, and the new level is then
			// written to the user's max-level record for this girl.
			m_pTask.m_GirlParam.LevelUp( 1 );
		
		Renvitor.Wk.game_system._workUser.MagicGirlMaxLevelUpdate( Renvitor.Wk.game_system._workUser.MagicGirlId(m_pTask.m_iGirlIndex), m_pTask.m_GirlParam.level);
	}

	/// <summary>
	/// スフィア色初期化
	/// </summary>
	private void InitSphereColor(){
		switch(m_iEffectId){
		case (int)EZ_SPHERE_EFFECT_ID.EFF_HP:
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MP:
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(2);break;
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MA:
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(1);break;
		case (int)EZ_SPHERE_EFFECT_ID.EFF_MD:
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(0);break;
		case (int)EZ_SPHERE_EFFECT_ID.EFF_EQUIP:
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(5);break;
		default:
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(4);break;
		}
		// The start and limited styles replace the effect sprite and set a fixed size; the start
		// style is checked first.
		if(m_bStart)
		{
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(6);
			GetComponent<RectTransform>().sizeDelta = new Vector2(96,96);
		}
		else if(m_bLimited)
		{
			m_SpriteRenderer.sprite = m_pSphereMng.GetSphereSpr(3);
			GetComponent<RectTransform>().sizeDelta = new Vector2(128,128);
		}
	}

	/// <summary>
	/// スフィアリセット
	/// </summary>
	public void ResetSphere()
	{
		// m_bSelected and m_bParentTaken are not cleared here; UpdateLink recomputes availability
		// on the next Update.
		m_bAvailable = m_bTaken = false;
		State = EZ_SPHERE_STATE.NORMAL;
		GetComponent<Image>().color = m_cDefaultColor;
	}

	/// <summary>
	/// 親探し
	/// </summary>
	/// <param name="iId"></param>
	/// <returns></returns>
	public bool AreYouParent(int iId)
	{
		// Does a linear search that includes empty DZ_SHPERE_INIT slots, so passing that value can
		// return true.
		foreach(int iParentId in m_aiParent){
			if(iParentId == iId)
				return true;
		}
		return false;
	}

	/// <summary>
	/// リンク両方向を引く
	/// </summary>
	/// <param name="iId"></param>
	public void SetLinkBoth(int iId){
		// Skips the null slots left for links drawn by the other side and marks only the first
		// link to the given parent.
		for(var i = 0; i < m_apLink.Length; ++i)
		{
			if(m_apLink[i] == null)continue;
			var pLink = m_apLink[i].GetComponent<CZLink>();
			if(pLink.GetParentId() == iId)
			{
				pLink.SetBothLink();
				break;
			}
		}
	}

	private void SelectSphere()
	{
		SetSelected(true);
		m_pSphereMng.AddSelected( m_iSphereId ) ;
	}

	public void CancelSphere(bool bRecalc = false)
	{
		// The id is removed from the manager's list even when this sphere is not selected; the
		// last-quartz info is refreshed only if it was selected.
		m_pSphereMng.DelSelected(m_iSphereId, bRecalc);
		if(m_bSelected)
			m_pSphereMng.ShowLastQuartzInfo();

		SetSelected(false);
	}

	void ShowErrorBelt(string sMsg,bool bBeltFlg=false) {
		// The shared error window is created the first time an error is shown.
		if(GSYS.error_window==null) {
			GSYS.error_window = new gameSystem.CErrorWindow();
		}

		GSYS.error_window.Open( sMsg ) ;
		if(bBeltFlg) {
			m_pSphereMng.BeBeltShown( );
		}
	}
}
