/*
 * Builds and runs a board of sphere objects. Once a nonzero sphere count is set, Update reads a
 * topology binary and a content binary, taking them from an asset bundle when it can and from
 * Resources otherwise, and creates one sphere per record. On the next frame it marks the spheres
 * listed in the owning task's girl parameters as taken. From then on, each frame handles
 * two-finger pinch zoom and a deferred detail refresh. Selection is kept as a list of sphere IDs
 * whose summed effects are recomputed into a parameter struct, which TakeAllSelectedSphere applies
 * to the girl parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ionic.Zlib;
using UnityEngine.UI;


/// <summary>球体集合体の管理クラス</summary>
public class CZSphereMng : MonoBehaviour
{
	/* データ定数 */
	private const int DZ_TOPOLOGY_SIZE			= 17;		/* トポロジー読み込みのステップ数 */
	/// <summary>
	/// Bytes per content record: offset 0 is the ID, 1 the effect ID, 2–5 the effect value, 6 the
	/// limit flag, 7–10 the needed points, and 11 is skipped.
	/// </summary>
	private const int DZ_CONTENT_SIZE			= 12;		/* 効果読み込みのステップ数 */
	/// <summary>
	/// The same value is written into any parent slot that points past the loaded sphere count.
	/// </summary>
	public const int DZ_SHPERE_INIT			= 0xff;		/* 親なし */

	/// <summary>
	/// The pinch zoom clamps each axis of the SphereBG local scale between this limit and
	/// DZ_MIN_SCALE.
	/// </summary>
	private const float DZ_MAX_SCALE			= 2.0f;		/* ボードの拡大限界 */
	private const float DZ_MIN_SCALE			= 0.5f;		/* ボードの縮小限界 */

	/* 球体Obj/EFF定数 */
	private GameObject m_PrefSphere;						/* 球体Obj */
	/// <summary>
	/// Loaded in Awake; this class only hands it out through GetTakeEff.
	/// </summary>
	private GameObject m_PrefEffTake;						/* 取得エフェクト */

	/* ボード管理オブジェ */
	private CZTaskSphereBoard m_pSphereTask;				/* 親タスク */

	/* 球体情報一時格納変数 */
	private int m_iSeqStep;									/* シーケンスステップ */
	/// <summary>
	/// Scratch holder for the four parent IDs of the record being parsed. CreateSphere copies them
	/// element by element, so the array can be reused for every record.
	/// </summary>
	private int[] m_aiCurParent = new int[4];				/* 角の親球 */
	private int m_iCurId;									/* 現在のIDを格納 */
	private Vector3 m_vCurPos;								/* ローカル座標値を格納 */

	/* 球体オブジェリスト */
	private List<GameObject> m_SphereList;					/* 全球体リスト */

	/* 制限球 */
	private bool m_bLimitedTaken;							/* 制限球を選択したか */

	/* 詳細表示 */
	private EZ_BOARD_STATE m_eBoardState;					/* ボードの状態の保存 */
	/// <summary>
	/// Reset to 255 by Initialize and ResetAllSphere.
	/// </summary>
	private int m_iSelectedSphere;							/* 詳細表示中の球体のID */

	/// <summary>
	/// Update stays in the load step while this is zero. ReadBinData then caps it to the number of
	/// whole topology records, and it also bounds the parent IDs and the number of content records
	/// read. Changing it after loading has no effect on which spheres exist.
	/// </summary>
	private int m_iSphereNum;								/* 球体の遷移时のみの数 */

	/// <summary>
	/// Set to -1 in Awake, then overwritten in Initialize from the girl origin. Only a value set
	/// after Start and before loading reaches the file name.
	/// </summary>
	private int m_iTopologyId;								/* 球体トポロジーのID（引数用） */
	private int m_iContentsId;								/* 球体効果のID（引数用） */

	private bool m_bShowId;									/* IDの表示 */

	/* 装着関連 */
	private SZSelectedParam m_sUpdateParam;					/* 選択中の球体の装着更新用 */
	/// <summary>
	/// Sphere IDs in the order they were added, with no duplicates, because AddSelected checks
	/// before adding.
	/// </summary>
	private List<int> m_SelectedList;						/* 選択中の球体のIDリスト */

	/// <summary>
	/// Counts every Update call, including the frames spent in the load and init steps.
	/// </summary>
	private int m_iCount;									/* 仮のタイマー */

	/// <summary>
	/// Set by BeBeltShown and consumed in the run step once the error window is no longer active.
	/// </summary>
	private bool m_bErrBelt;								/* ベルトが切れた時の処理 */

	private int m_iFixedSphere;

	/* for分散/集中 */
	private float m_fCurDist;								/* 現在の2本指の距離 */
	/// <summary>
	/// Finger distance at the last processed move, or at the moment the second finger touched.
	/// </summary>
	private float m_fOldDist;								/* 前回の2本指の距離 */
	/// <summary>
	/// Screen midpoint of the two fingers, converted to world x/y when the pinch begins.
	/// </summary>
	private Vector2 m_vCenter;								/* 分散の中心の座標 */

	/* コンポーネント関連 */
	private ScrollRect m_ScrollRect;						/* ScrollRectを操作権が操作可能 */
	/// <summary>
	/// Used only to convert the pinch midpoint into world space.
	/// </summary>
	private Camera m_MainCamera;							/* 二本指の計算のためにカメラを取得 */
	private Transform m_trBackGround;						/* 背景の親 */
	/// <summary>
	/// The node that the pinch scales and shifts; every created sphere is parented under an object
	/// of the same name.
	/// </summary>
	private Transform m_trSphereBG;							/* 球体の親 */
	private Transform m_trLinkParent;						/* 線の親 */

	/* AssetBundle格納用 */
	private AssetBundle m_SphereBundle;


	/* for スライド用座標格納 */
	private bool m_bFirstTouch = false;						/* 1本目のタッチ判定 */
	private bool m_bSecondTouch = false;					/* 2本目のタッチ判定 */

	private Vector2 m_vFirstPos;							/* 1本目の座標 */
	private Vector2 m_vSecondPos;							/* 2本目の座標 */


	/***********************************************************************
	 * タッチ関連メソッド
	 * 制限球かどうか
	 ***********************************************************************/

	public bool IsLimitedTaken()				{return this.m_bLimitedTaken;}
	public void SetLimitedTaken(bool bTaken)	{this.m_bLimitedTaken = bTaken;}

	/***********************************************************************
	 * AbilityPopup表示関連メソッド
	 * 現在のボードの状態
	 ***********************************************************************/

	public EZ_BOARD_STATE GetBoardState()				{return this.m_eBoardState;}
	public int GetSelectedSphere()						{return this.m_iSelectedSphere;}
	public void SetSelectedSphere(int iId)				{this.m_iSelectedSphere = iId;}

	/***********************************************************************
	 * AbilityBoardMネジャー関連メソッド
	 * 現在のボードの状態
	 ***********************************************************************/
	public int GetSphereNum()			{return this.m_iSphereNum;}

	/// <summary>
	/// Setting a nonzero value is what lets Update leave the load step.
	/// </summary>
	public void SetSphereNum(int iNum)	{this.m_iSphereNum = iNum;}

	public void SetTopologyId(int iId)	{this.m_iTopologyId = iId;}

	public void SetContentsId(int iId)	{this.m_iContentsId = iId;}

	public bool GetShowId()				{return this.m_bShowId;}

	public void SetShowId(bool bShow)	{this.m_bShowId = bShow;}

	/// <summary>
	/// Returns the sequence step as an int matching EZ_SPHERE_MNG_SEQ.
	/// </summary>
	public int GetSeqId()				{return this.m_iSeqStep;}

	public Transform GetLinkParent()	{return this.m_trLinkParent;}

	public GameObject GetTakeEff()		{return this.m_PrefEffTake;}

	public SZSelectedParam GetUpdateParam()		{return this.m_sUpdateParam;}
	public List<int> GetSelectedList()			{return this.m_SelectedList;}

	public int GetCount()				{return this.m_iCount;}

	/// <summary>
	/// Defers the refresh done by ShowLastQuartzInfo until the error window closes.
	/// </summary>
	public void BeBeltShown()			{this.m_bErrBelt = true;}

	/***********************************************************************
	 * 成長盤が開かれたときに強制選択されるクォーツのID取得
	 ***********************************************************************/
	public int GetFixedSphere()				{return this.m_iFixedSphere;}

	public void SetFixedSphere(int iSphere)	{this.m_iFixedSphere = iSphere;}


	/***********************************************************************
	 * 球体情報のクラス列挙体
	 * クラスメソッド
	 * クラス呼出ゲッター/セッター
	 ***********************************************************************/

	public enum EZ_BOARD_STATE
	{
		NONE = 0,
		NORMAL_SELECTED,
		TAKEN_SELECTED,
	};

	/// <summary>
	/// Sums for the currently selected spheres. Because this is a struct, GetUpdateParam returns a
	/// copy of the ints, but the copy shares the same aiAbility list.
	/// </summary>
	public struct SZSelectedParam
	{
		public int iLV, iHP, iMP, iMA, iMD;
		public List<int> aiAbility;
		public int iReqExp;

		public SZSelectedParam(int iParam)
		{
			this.iLV = this.iHP = this.iMP = this.iMA = this.iMD = iParam;
			this.aiAbility = new List<int>();
			this.iReqExp = iParam;
		}

		/// <summary>
		/// Zeroes the sums in place and keeps the existing list object, only clearing it.
		/// </summary>
		public void Init()
		{
			iLV = 0;
			iHP = 0;
			iMP = 0;
			iMA = 0;
			iMD = 0;
			if(aiAbility != null)
			{
				aiAbility.Clear();
			}
			else
			{
				aiAbility = new List<int>();
			}
			iReqExp = 0;
		}
	}

	/// <summary>
	/// SPHERE_COLOR_NUM comes last, so its value equals the number of colour entries before it.
	/// </summary>
	public enum EZ_SPHERE_COLOR_ID
	{
		COLOR_MD = 0,
		COLOR_MA,
		COLOR_HPMP,
		COLOR_LIMIT,
		COLOR_ABILITY,
		COLOR_STONE,
		COLOR_START,
		SPHERE_COLOR_NUM,
	};

	/// <summary>
	/// Stored as an int in m_iSeqStep and advanced with ++, so the order of these members is the
	/// order of execution.
	/// </summary>
	public enum EZ_SPHERE_MNG_SEQ
	{
		STEP_LOAD = 0,
		STEP_INIT,
		STEP_RUN
	};

	public List<GameObject> SphereList			{get {return this.m_SphereList;}}

	/* 起動時 */
	private void Awake()
	{
		// Scene objects are looked up by name, so BackGround, LinkParent, Main Camera and the
		// SphereBG child must exist before this component wakes.
		m_PrefEffTake = Resources.Load<GameObject>("data/efe/ef065");

		m_pSphereTask = GameObject.Find("BackGround").GetComponent<CZTaskSphereBoard>();

		m_trBackGround = GameObject.Find("BackGround").transform;
		m_trSphereBG = transform.FindChild("SphereBG");
		m_trLinkParent = GameObject.Find("LinkParent").transform;

		m_ScrollRect = this.GetComponent<ScrollRect>();

		m_MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

		// Starts with a non-null list so that later Init calls only clear it.
		m_sUpdateParam = new SZSelectedParam(0);

		this.m_iCount = 0;

		this.m_SelectedList = new List<int>();

		this.m_iTopologyId = -1;
		this.m_iContentsId = -1;
		this.m_iFixedSphere = -1;
	}
	
	void OnDestroy()
	{
		if(m_SphereBundle != null)
		{
			// Passing true also unloads the objects that were loaded from the bundle.
			m_SphereBundle.Unload(true);
		}

		Resources.UnloadUnusedAssets();
	}

	/* 開始時 */
	void Start()
	{
		// Runs after Awake, which Initialize relies on for m_pSphereTask.
		Initialize();
	}

	/* 更新時 */
	void Update()
	{
		switch(this.m_iSeqStep)
		{
		case (int)EZ_SPHERE_MNG_SEQ.STEP_LOAD:
			// Loading waits until some caller supplies a nonzero sphere count.
			if(this.m_iSphereNum != 0)
			{
				ReadBinData();
				this.m_iSeqStep++;
			}
			break;
		case (int)EZ_SPHERE_MNG_SEQ.STEP_INIT:
			// Runs exactly one frame after loading. Each ID in the girl's sphere list is looked up
			// among the created spheres and flagged as taken.
			foreach(int i in m_pSphereTask.m_GirlParam.sphereList)
			{
				GetSphere(i).GetComponent<CZSphere>().SetTaken(true);
			}
			this.m_iSeqStep++;
			break;
		case (int)EZ_SPHERE_MNG_SEQ.STEP_RUN:
			ScaleBoard();

			// The pending refresh fires only after the error window has closed.
			if(m_bErrBelt && !GSYS.error_window.IsActive())
			{
				ShowLastQuartzInfo();
				m_bErrBelt = false;
			}

			break;
		}
		this.m_iCount++;
	}





	/* ***************************************************************
	 *   初期化関連
	 *************************************************************** */

	/* シーン起動時処理 */
	/* クォーツボード情報バイナリ読み込み */
	private void Initialize()
	{
		/* 玉・表示情報バイナリ読み込み */
		this.m_PrefSphere = Resources.Load<GameObject>("Prefabs/Pref_Sphere");

		/* ステートの初期化 */
		this.m_iSeqStep = 0;
		// An existing list is kept rather than replaced.
		if(this.m_SphereList == null)
		{
			this.m_SphereList = new List<GameObject>();
		}
		this.m_bLimitedTaken = false;
		this.m_iSelectedSphere = 255;
		this.m_eBoardState = EZ_BOARD_STATE.NONE;
		this.m_bShowId = false;
		m_bFirstTouch = m_bSecondTouch = false;

		// These override the -1 values from Awake.
		this.m_iTopologyId = m_pSphereTask.m_GirlOrigin.spherePos;
		this.m_iContentsId = m_pSphereTask.m_GirlOrigin.sphereEff;
	}

	/* 外部バイナリ読みこみ */
	private void ReadBinData()
	{
		string bundleName;
		string topologyName;
		string contentsName;

		bundleName = gameSystem.getBundleName(10);

		topologyName = gameSystem.get_file_name("SphereBoardtopology_" + this.m_iTopologyId);
		contentsName = gameSystem.get_file_name("SphereBoardcontent_" + this.m_iContentsId);

		// With no bundle name, loading falls through to the built-in Resources data.
		if(bundleName == null)
		{
			Debug.Log("bundle null!!");
		}
		else
		{
			m_SphereBundle = AssetBundle.CreateFromFile(bundleName);
		}

		TextAsset bin = null;
		byte[] bytes = null;
		byte[] size = new byte[4];

		if(m_SphereBundle != null)
		{
			bin = m_SphereBundle.Load(topologyName) as TextAsset;

			if(bin != null)
			{
				byte[] preBinSphereTopology = null;
				preBinSphereTopology = bin.bytes;
				// Bundle asset bytes are Base64-encoded into a string, passed through
				// DecryptString, and the result is parsed as hex back into bytes.
				string byteStr = Convert.ToBase64String(preBinSphereTopology);
				byteStr = gameSystem.Encryption.DecryptString(byteStr);
				bytes = gameSystem.BytesConvert.FromHexString(byteStr);

				preBinSphereTopology = null;
			}
		}

		if(m_SphereBundle == null || bin == null)
		{
			// The fallback always uses topology 1, whatever m_iTopologyId is.
			bin = Resources.Load("Parameter/SphereParam/SphereBoardtopology_1") as TextAsset;
			bytes = bin.bytes;
		}

		// Integer division drops a trailing partial record: 350 bytes / 17 = 20 records (340
		// bytes), and the last 10 bytes are ignored.
		int iLoopWidth = bytes.Length / DZ_TOPOLOGY_SIZE;
		
		if(this.m_iSphereNum > iLoopWidth)
		{
			this.m_iSphereNum = iLoopWidth;
		}
		
		/* 球体情報読み込みループ */
		for(int i = 0; i < iLoopWidth; i++)
		{
			// Cases 1, 5 and 9 each read four bytes, which is why offsets 2–4, 6–8 and 10–12 have
			// no reads of their own.
			for(int n = 0; n < DZ_TOPOLOGY_SIZE; n++)
			{
				int iStep = (i * DZ_TOPOLOGY_SIZE) + n;
				
				switch(n)
				{
				case 0: /* ID */
					// A single byte, so IDs range from 0 to 255.
					this.m_iCurId = bytes[iStep];
					break;
				case 1: /* X */
					size[0] = bytes[iStep];
					size[1] = bytes[iStep + 1];
					size[2] = bytes[iStep + 2];
					size[3] = bytes[iStep + 3];
					// BitConverter reads in the machine's byte order.
					this.m_vCurPos.x = BitConverter.ToSingle(size, 0);
					break;
				case 2: /* DUMMY */
					break;
				case 3: /* DUMMY */
					break;
				case 4: /* DUMMY */
					break;
				case 5: /* Y */
					size[0] = bytes[iStep];
					size[1] = bytes[iStep + 1];
					size[2] = bytes[iStep + 2];
					size[3] = bytes[iStep + 3];
					this.m_vCurPos.y = BitConverter.ToSingle(size, 0);
					break;
				case 9: /* Z */
					size[0] = bytes[iStep];
					size[1] = bytes[iStep + 1];
					size[2] = bytes[iStep + 2];
					size[3] = bytes[iStep + 3];
					this.m_vCurPos.z = BitConverter.ToSingle(size, 0);
					break;
				case 13: /* 親0 */
				case 14: /* 親1 */
				case 15: /* 親2 */
				case 16: /* 親3 */
					// Offsets 13–16 map to parent slots 0–3.
					this.m_aiCurParent[n - 13] = bytes[iStep];
					break;
				}
			}
			/* 待避領域使用を除外 */
			for(int l = 0; l < 4; l++)
			{
				// With 20 spheres loaded, a parent ID of 25 becomes 0xff, while IDs 0–19 are kept.
				if(this.m_aiCurParent[l] >= this.m_iSphereNum)
				{
					this.m_aiCurParent[l] = 0xff;
				}
			}

			// Since the count was capped above, the loop stops after exactly m_iSphereNum records.
			if(i < this.m_iSphereNum)
			{
				/* ボード画面作成 */
				this.m_SphereList.Add(CreateSphere(this.m_iCurId, this.m_vCurPos, this.m_aiCurParent));
			}
			else
			{
				break;
			}

		}



		TextAsset bin2 = null;

		if(m_SphereBundle != null)
		{
			bin2 = m_SphereBundle.Load(contentsName) as TextAsset;
			
			if(bin2 != null)
			{
				byte[] preBinSphereContent = null;
				preBinSphereContent = bin2.bytes;
				string byteStr = Convert.ToBase64String(preBinSphereContent);
				byteStr = gameSystem.Encryption.DecryptString(byteStr);
				bytes = gameSystem.BytesConvert.FromHexString(byteStr);

				preBinSphereContent = null;
			}
		}

		// The fallback always uses content 1.
		if(m_SphereBundle == null || bin2 == null)
		{
			bin2 = Resources.Load("Parameter/SphereParam/SphereBoardContent_1") as TextAsset;
			bytes = bin2.bytes;
		}
		
		// The content data must hold at least m_iSphereNum records, or indexing runs past the
		// array.
		for(int j = 0; j < this.m_iSphereNum; j++)
		{
			int iId = 0;
			CZSphere pParam = null;

			for(int k = 0; k < DZ_CONTENT_SIZE; k++)
			{
				int iStep = (j * DZ_CONTENT_SIZE) + k;
				switch(k)
				{
				case 0: /* id */
					iId = bytes[iStep];
					// Records are matched to spheres by their ID byte, not by their position in
					// the file.
					pParam = GetSphere(iId).GetComponent<CZSphere>();
					break;
				case 1: /* effectID */
					pParam.SetEffectId(bytes[iStep]);
					break;
				case 2: /* effectValue */
					size[0] = bytes[iStep];
					size[1] = bytes[iStep + 1];
					size[2] = bytes[iStep + 2];
					size[3] = bytes[iStep + 3];
					pParam.SetEffectValue(BitConverter.ToInt32(size, 0));
					break;
				case 6: /* limit */
					// Any nonzero byte sets the flag, while zero leaves the sphere's flag
					// unchanged.
					if(bytes[iStep] != 0)
					{
						pParam.SetLimited(true);
					}
					break;
				case 7: /* lostPoint */
					size[0] = bytes[iStep];
					size[1] = bytes[iStep + 1];
					size[2] = bytes[iStep + 2];
					size[3] = bytes[iStep + 3];
					pParam.SetNeedPoint(BitConverter.ToInt32(size, 0));
					break;
				case 11: /* spDummy */
					break;
				}
			}
		}
	}





	/* ***************************************************************
	 *   ボード取得/表示情報反映
	 *************************************************************** */

	/* 球体作成 */
	private GameObject CreateSphere(int iId, Vector3 vPos, int[] aiParent)
	{
		GameObject objSphere = Instantiate(m_PrefSphere, vPos, Quaternion.identity) as GameObject;

		if(objSphere == null)
		{
			Debug.Log("Create Failed: NULL Sphere!");
		}
		else
		{
			objSphere.GetComponent<CZSphere>().m_iSphereId = iId;
			for(int i = 0; i < aiParent.Length; i++)
			{
				objSphere.GetComponent<CZSphere>().m_aiParent[i] = aiParent[i];
				objSphere.name = "Sphere_" + iId;
			}
			// The parent is attached first, so vPos ends up as the position local to SphereBG.
			objSphere.transform.SetParent(GameObject.Find("SphereBG").transform);
			objSphere.transform.localPosition = vPos;
			objSphere.transform.localScale = Vector3.one;
		}
		return objSphere;
	}

	/// <summary>
	/// Linear search by m_iSphereId that returns the first match, or null when the ID was not
	/// created.
	/// </summary>
	public GameObject GetSphere(int iId)
	{
		for(int i = 0; i < this.m_SphereList.Count; i++)
		{
			if(this.m_SphereList[i].GetComponent<CZSphere>().m_iSphereId == iId)
			{
				return this.m_SphereList[i];
			}
		}
		return null;
	}

	private void ScaleBoard()
	{
		// Zooming is disabled during the tutorial.
		if(CZTaskSphereBoard.IsTutorial())
		{
			return;
		}

		// Scrolling is turned off while two or more fingers are down so the board does not pan
		// during a pinch, and it is turned back on when fewer fingers remain.
		if(Input.touchCount > 1)
		{
			/* スクロールを止める */
			this.m_ScrollRect.enabled = false;


			/* ２本指対応 */
			Touch[] touch = new Touch[2];
			for(int i = 0; i < 2; i++)
			{
				touch[i] = Input.GetTouch(i);
			}


			/*現在の2本指の距離を取る*/
			m_fCurDist = Vector2.Distance(touch[0].position, touch[1].position);
			// Only the first two touches are used, and the second finger's phase decides the
			// action.
			switch(touch[1].phase)
			{
			/*2本目の指が触れたとき*/
			case TouchPhase.Began:
				/*前の距離と今の2本指の距離を同一とする*/
				m_fOldDist = m_fCurDist;

				m_vCenter = (touch[0].position + touch[1].position) * 0.5f;
				Vector3 vBoardPos = m_MainCamera.ScreenToWorldPoint( new Vector3( m_vCenter.x, m_vCenter.y, 0) );
				m_vCenter.Set( vBoardPos.x, vBoardPos.y) ;
				break;

			/*2本目の指が動いているとき*/
			case TouchPhase.Moved:
				if(touch[0].phase == TouchPhase.Moved)
				{
					/*指と指の差を求める*/
					float f = (m_fOldDist - m_fCurDist) / 500.0f;
					if(f != 0.0f)
					{
						f = 1.0f - f;

						Vector3 vScale = m_trSphereBG.localScale;
						vScale *= f;

						vScale.x = Mathf.Clamp(vScale.x, DZ_MIN_SCALE, DZ_MAX_SCALE);
						vScale.y = Mathf.Clamp(vScale.y, DZ_MIN_SCALE, DZ_MAX_SCALE);
						vScale.z = Mathf.Clamp(vScale.z, DZ_MIN_SCALE, DZ_MAX_SCALE);

						Vector3 vPos = m_trSphereBG.position;
						// The offset from the board to the pinch centre is scaled by f and negated
						// when shrinking, then subtracted from the local position.
						Vector2 vResult = m_vCenter - new Vector2(vPos.x, vPos.y);
						vResult *= f;

						if(f < 1.0f)
						{
							vResult *= -1.0f;
						}

						float fScale = m_trSphereBG.localScale.x;
						// Using the x scale only, a change is applied when the board is above the
						// minimum or growing, and below the maximum or shrinking. At a limit, only
						// a move away from it goes through.
						if(DZ_MIN_SCALE < fScale || 1.0f < f)
						{
							if(fScale < DZ_MAX_SCALE || f < 1.0f)
							{
								m_trSphereBG.localScale = vScale;
								m_trSphereBG.localPosition -= new Vector3(vResult.x, vResult.y, 0.0f);
							}
						}
					}
					/*一時保存*/
					m_fOldDist = m_fCurDist;
				}
				break;
			}
		}
		else
		{
			this.m_ScrollRect.enabled = true;
		}

	}

	/// <summary>
	/// Clears the selection state and resets every sphere except the one whose GetId is 0.
	/// </summary>
	public void ResetAllSphere()
	{
		this.m_bLimitedTaken = false;
		this.m_iSelectedSphere = 255;
		this.m_eBoardState = EZ_BOARD_STATE.NONE;
		for (int i = 0; i < this.m_SphereList.Count; i++)
		{
			if(this.m_SphereList[i].GetComponent<CZSphere>().GetId () != 0)
			{
				this.m_SphereList[i].GetComponent<CZSphere>().ResetSphere();
			}
		}
	}

	public Sprite GetSphereSpr(int iId)
	{
		return m_pSphereTask.GetSphereSpr(iId);
	}

	public Sprite GetLinkSpr(int iId)
	{
		return m_pSphereTask.GetLinkSpr(iId);
	}


	/* リスト操作 */
	public void AddSelected(int iId)
	{
		if(!this.m_SelectedList.Contains(iId))
		{
			this.m_SelectedList.Add(iId);
		}

		CalcSelectedParam();
	}

	/// <summary>
	/// Passing false leaves m_sUpdateParam stale until CalcSelectedParam is called.
	/// </summary>
	public void DelSelected(int iId, bool bAutoCalc = true)
	{
		if(this.m_SelectedList.Contains(iId))
		{
			this.m_SelectedList.Remove(iId);
		}

		if(bAutoCalc)	CalcSelectedParam();
	}

	/// <summary>
	/// Rebuilds the sums from scratch. Each selected sphere adds one level: two HP spheres worth 50
	/// and 30 give iLV 2 and iHP 80.
	/// </summary>
	public void CalcSelectedParam()
	{
		/* 成長盤更新用パラメータ計算 */
		m_sUpdateParam.Init();

		foreach(int i in this.m_SelectedList)
		{
			CZSphere pParam = GetSphere(i).GetComponent<CZSphere>();

			m_sUpdateParam.iLV++;

			switch((CZSphere.EZ_SPHERE_EFFECT_ID)pParam.GetEffectId())
			{
			case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_NONE:
				break;
			case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_HP:
				m_sUpdateParam.iHP += pParam.GetEffectValue();
				break;
			case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MP:
				m_sUpdateParam.iMP += pParam.GetEffectValue();
				break;
			case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MA:
				m_sUpdateParam.iMA += pParam.GetEffectValue();
				break;
			case CZSphere.EZ_SPHERE_EFFECT_ID.EFF_MD:
				m_sUpdateParam.iMD += pParam.GetEffectValue();
				break;
			default:
				// Any other effect ID appends the effect value to the ability list.
				m_sUpdateParam.aiAbility.Add(pParam.GetEffectValue());
				break;
			}
			// チュートリアル時はpointを0
			if(gameSystem.CMenuTutorial.IsClear( gameSystem.GameClearFlg.TUTO_MENU_GROW))
			{
				/* 親が白塗りの場合の成長にかかる経験値計算 */
				if( pParam.IsStonable() && !pParam.IsParentTaken() )
				{
					m_sUpdateParam.iReqExp = 0;
				}
				else
				{
					m_sUpdateParam.iReqExp += pParam.GetNeedPoint();
				}
			}
			else
			{
				// Before the tutorial is cleared, the cost stays 0.
				m_sUpdateParam.iReqExp = 0;
			}
		}

	}


	/// <summary>
	/// Applies whatever m_sUpdateParam last held, so CalcSelectedParam must have run after the
	/// latest list change. It neither clears the selection nor marks spheres as taken.
	/// </summary>
	public void TakeAllSelectedSphere()
	{
		foreach(int i in this.m_SelectedList)
		{
			CZSphere pParam = GetSphere(i).GetComponent<CZSphere>();

			if(pParam.IsLimited())
			{
				this.m_bLimitedTaken = true;
			}

			// Effect ID 5 also sets isFreeMagicExt on the girl parameters.
			if(pParam.GetEffectId() == 5)
			{
				m_pSphereTask.m_GirlParam.isFreeMagicExt = true;
			}
		}

		/* HP/MP最大値変更は即時反映 */
		this.m_pSphereTask.m_GirlParam.maAdd += this.m_sUpdateParam.iMA;
		this.m_pSphereTask.m_GirlParam.mdAdd += this.m_sUpdateParam.iMD;
		this.m_pSphereTask.m_GirlParam.hpAdd += this.m_sUpdateParam.iHP;
		this.m_pSphereTask.m_GirlParam.mpAdd += this.m_sUpdateParam.iMP;

		foreach(int i in this.m_sUpdateParam.aiAbility)
		{
			this.m_pSphereTask.m_GirlParam.AddAbility(i);
		}

		// The level rises by the number of selected spheres.
		this.m_pSphereTask.m_GirlParam.LevelUp(this.m_sUpdateParam.iLV);
	
		//UserInfoに、成長盤MAX回数のカウンタを追加したので、MAX時でセーブ
		Renvitor.Wk.game_system._workUser.MagicGirlMaxLevelUpdate(Renvitor.Wk.game_system._workUser.MagicGirlId(this.m_pSphereTask.m_iGirlIndex), this.m_pSphereTask.m_GirlParam.level);
	}

	/// <summary>
	/// Deselects each listed sphere, empties the list and zeroes the sums.
	/// </summary>
	public void ClearAllSelectedSphere()
	{
		foreach(int i in this.m_SelectedList)
		{
			CZSphere pParam = GetSphere(i).GetComponent<CZSphere>();
			pParam.SetSelected(false);
		}

		this.m_SelectedList.Clear();
		this.m_sUpdateParam.Init();
	}

	/* 壊すと修理不能になるクォーツの情報を表示 */
	public void ShowLastQuartzInfo()
	{
		// Uses the most recently added selection.
		if(this.GetSelectedList().Count > 0)
		{
			int iCount = this.GetSelectedList().Count - 1;
			CZSphere pSelectedSelect = GetSphere(this.GetSelectedList()[iCount]).GetComponent<CZSphere>();

			/* 詳細表示をこれに変更 */
			m_iSelectedSphere = pSelectedSelect.GetId();
			m_pSphereTask.SetDetailStep(0);

			/* パラメータを更新 */
			CalcSelectedParam();

			/* ステータス表示更新 */
			m_pSphereTask.UpdateSphereDetail(pSelectedSelect);
		}
		else
		{
			// An empty selection drops the board to NONE, which also clears the selection.
			SetBoardState(EZ_BOARD_STATE.NONE);
		}
	}

	/// <summary>
	/// Only NONE has a side effect, which is clearing the selection.
	/// </summary>
	public void SetBoardState(EZ_BOARD_STATE eState)
	{
		this.m_eBoardState = eState;
		switch(this.m_eBoardState)
		{
		case EZ_BOARD_STATE.NONE:
			ClearAllSelectedSphere();
			break;
		case EZ_BOARD_STATE.NORMAL_SELECTED:
			break;
		case EZ_BOARD_STATE.TAKEN_SELECTED:
			break;
		}
	}

	public void CancelSelectAll()
	{
	}
}
