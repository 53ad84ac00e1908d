/*
 * Manages how one battle character is shown on screen. It keeps a range of model slots that starts
 * at mObjIndex, a base transform, display offsets and accessors that read through to the
 * CBtlCharParam. Load stores the parameter and number and reads each model name into slot
 * mObjIndex + idx, from the bundle when a bundle name is given. It then wraps the object in the
 * first slot in a new parent GameObject and resets position, rotation and scale to the base
 * values. Finally it installs the animation table, selects object 0 and enters the Init state. The
 * accessors that read through Param dereference it, so they need Load (or another setter of Param)
 * to have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class gameSystem
{
	//********************************************************************
	// キャラ表示管理クラス
	//********************************************************************
	public partial class CBtlCharDisp : CBtlBase
	{
		/// <summary>
		/// Count of model names given to Load; the objects fill slots mObjIndex through mObjIndex +
		/// mObjLength - 1.
		/// </summary>
		protected int												mObjLength;
		/// <summary>
		/// Offset within that slot range of the object now shown; CurObjIndex adds it to mObjIndex.
		/// </summary>
		protected int												mCurObjNum;
		/// <summary>
		/// Wrapper created by Load as the parent of the first slot's object; a later Load destroys
		/// it and makes a new one.
		/// </summary>
		protected GameObject										mBaseObj;
		protected GameObject										mObj;
		protected CSpriteStudio[]									mSsObj;
		protected AudioClip[]										mClip;
		protected Dictionary<int, AudioClip>						mSeClip;
		protected CBattleSetting.AnimeTblRec[,]						mAnimationTbl;

		protected Vector3											mBasePos;
		protected Vector3											mBaseRot;
		protected Vector3											mBaseScale;
		protected Vector3											mHitPos;
		private   Vector3											mSpLastPos;
		protected Vector3											mEffectOffset;
		protected Vector3											mCursorOffset;
		protected Vector3											mHeadOffset;
		protected Vector3											mModelOffset;
		protected uint												mDonMoveFlg;
		protected EffectControl										EffectController;
		/// <summary>
		/// Stays -1 until Load sets the first slot number.
		/// </summary>
		protected int												mObjIndex    = -1;
		protected int												mCurAnimeTblNo = -1;
		protected int												mCurAnimeLayer = -1;
		protected CRandomEx											mRand = new CRandomEx();
		protected CCoroutine mCor = new CCoroutine( null );

		public CBtlCharDisp()
			: base()
		{
			// Unit scale, so a character that has not been loaded yet is not drawn at zero size.
			float mScaleBase = 1.0f;
			ScaleX = mScaleBase;
			ScaleY = mScaleBase;
			ScaleZ = mScaleBase;
		}

		//----------------------------------------------------------------
		// Accessor
		//----------------------------------------------------------------
		public CBtlCharParam Param				{ get; private set; }
		public CBtlCharParam.EType Type			{ get { return Param.Type; } }
		public bool IsPlayerSide				{ get { return Param.IsPlayerSide; } }
		public bool IsEnemySide					{ get { return Param.IsEnemySide; } }
		public bool IsDead						{ get { return Param.IsDead; } }
		public bool IsTransing					{ get { return Param.IsTransing; } }			// 変身フラグ
		public int No							{ get; private set; }								// 管理番号
		public int SerialNo						{ get { return Param.SerialNo; } }					// シリアルNo
		public float PosX						{ get; set; }										// 表示Ｘ位置
		public float PosY						{ get; set; }										// 表示Ｙ位置
		public float PosZ						{ get; set; }										// 表示Ｚ位置
		public float RotX						{ get; set; }										// 回転Ｘ
		public float RotY						{ get; set; }										// 回転Ｙ
		public float RotZ						{ get; set; }										// 回転Ｚ
		public float ScaleX						{ get; set; }										// 拡大率Ｘ
		public float ScaleY						{ get; set; }										// 拡大率Ｙ
		public float ScaleZ						{ get; set; }										// 拡大率Ｚ
		public float EffectPosX					{ get { return PosX; } }							// 魔法エフェクト呼出位置Ｘ
		public float EffectPosY					{ get { return PosY; } }							// 魔法エフェクト呼出位置Ｙ
		public float EffectPosZ					{ get { return PosZ; } }							// 魔法エフェクト呼出位置Ｚ
		/// <summary>
		/// Cursor position is the display position plus CursorOffset, e.g. PosY 1.0 with offset y
		/// 0.5 gives 1.5; Load resets every offset to zero.
		/// </summary>
		public float CursorPosX					{ get { return PosX + CursorOffset.x; } }			// カーソル表示Ｘ
		public float CursorPosY					{ get { return PosY + CursorOffset.y; } }			// カーソル表示Ｙ
		public float CursorPosZ					{ get { return PosZ + CursorOffset.z; } }			// カーソル表示Ｚ
		public Vector3 BasePos					{ get { return mBasePos; } }						// 基本位置
		public Vector3 BaseRot					{ get { return mBaseRot; } }						// 基本回転
		public Vector3 BaseScale				{ get { return mBaseScale; } }						// 基本拡大率
		public Vector3 EffectOffset				{ get { return mEffectOffset; } }					// 魔法エフェクト呼出位置オフセット
		public Vector3 CursorOffset				{ get { return mCursorOffset; } }					// カーソル表示位置オフセット
		public Vector3 HeadOffset				{ get { return mHeadOffset; } }						// 頭位置オフセット（状態ｉｃｏｎ用）
		public Vector3 ModelOffset				{ get { return mModelOffset; } }					// モデル位置オフセット
		public Vector3 HitPos					{ get { return mHitPos; } }							// ヒット座標
		public int ModelID						{ get; set; }										// モデルＩＤ
		public string[] ModelPath				{ get; set; }										// モデルのパス
		public string[] BundleName				{ get; set; }										// モデルブンドルの名前
		/// <summary>
		/// For example, mObjIndex 10 and mCurObjNum 2 give slot 12; between Load's reset to -1 and
		/// ChangeObj this would give 9.
		/// </summary>
		public int CurObjIndex					{ get { return mObjIndex + mCurObjNum; } }			// 現在表示しているオブジェクトのID
		public EState State						{ get; private set; }								// 状態;
		/// <summary>
		/// When a CSpriteStudio array is set, only its first entry's IsLoad is reported; otherwise
		/// this becomes true as soon as mObj is non-null.
		/// </summary>
		public bool IsLoad						{ get { return (mSsObj != null) ? mSsObj[0].IsLoad : (mObj != null); } }	// 読み込み処理中か
		public bool IsAppear					{ get; protected set; }  							// 0:消えている 1:出現しいている
		/// <summary>
		/// False while no object is assigned; otherwise it follows Unity's activeInHierarchy, which
		/// also depends on parent objects.
		/// </summary>
		public bool IsActive					{ get { return (mObj != null) ? mObj.activeInHierarchy : false; } }	// 表示フラグ
		public bool IsDonMove					{ get { return mDonMoveFlg != 0; } }				// ドン移動中フラグ
		public int ReflecEff					{ get; set; }										// リフレクエンビ

		//----------------------------------------------------------------
		// Method
		//----------------------------------------------------------------

		//----------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		//----------------------------------------------------------------
		public virtual void Create(CBtlCharParam aParam, int aNo, object aData) { }

		//----------------------------------------------------------------
		/// <summary>
		/// 読み込み
		/// </summary>
		//----------------------------------------------------------------
		public void Load(string bundle_name, CBtlCharParam aParam, int aNo, Vector3? aBasePos, Vector3? aBaseRot, Vector3? aBaseScale, int aObjIndex, string[] aModelName, CBattleSetting.AnimeTblRec[,] aAnimeTbl, string aAniConName = null, string aBaseName = null)
		{
			Param = aParam;
			No    = aNo;

			// 読み込み
			mObjIndex        = aObjIndex;
			// -1 means no object is selected yet; ChangeObj(0) at the end of Load picks the first
			// one.
			mCurObjNum       = -1;
			mObjLength       = aModelName.Length;
			for (int idx = 0; idx < mObjLength; idx++)
			{
				// Only a null bundle name takes the non-bundle read path; any other value is
				// passed as the bundle.
				if (bundle_name == null)
				{
					GSYS.fbx_data_read(mObjIndex + idx, aModelName[idx]);
				}
				else
				{
					GSYS.fbx_data_read_bundle(bundle_name, mObjIndex + idx, aModelName[idx]);
				}
				// The animation controller is applied to every loaded slot, and only when a
				// controller name is given.
				if (string.IsNullOrEmpty(aAniConName) == false)
				{
					g.M_setControllerF(mObjIndex + idx, aAniConName);
				}
			}

			// 読み込んだオブジェクトを引っ張ってくる
			// 拡縮を単体でかけるようにするため外部オブジェクト用意してそこに入れる
			GameObject mObjOrg = GSYS.cobj_data_obj[mObjIndex];
			// Only the object in the first slot is wrapped; if it is null, no wrapper is made and
			// any previous wrapper is kept.
			if (mObjOrg != null)
			{
				if (mBaseObj != null)
				{
					// Destroys the wrapper from an earlier Load so that a repeated Load does not
					// leave it behind in the scene.
					UnityEngine.Object.Destroy(mBaseObj);
				}

				// 外部オブジェクト作成
				mBaseObj = new GameObject(aBaseName);
				mObjOrg.transform.parent = mBaseObj.transform;

			}

			// Missing base values fall back to zero position, zero rotation and unit scale.
			mBasePos    = (aBasePos.HasValue)    ? aBasePos.Value    : new Vector3(0.0f, 0.0f, 0.0f);
			mBaseRot    = (aBaseRot.HasValue)    ? aBaseRot.Value    : new Vector3(0.0f, 0.0f, 0.0f);
			mBaseScale  = (aBaseScale.HasValue)  ? aBaseScale.Value  : new Vector3(1.0f, 1.0f, 1.0f);

			mEffectOffset = new Vector3(0.0f, 0.0f, 0.0f);
			mCursorOffset = new Vector3(0.0f, 0.0f, 0.0f);
			mHeadOffset   = new Vector3(0.0f, 0.0f, 0.0f);
			mModelOffset  = new Vector3(0.0f, 0.0f, 0.0f);
			// The hit position starts at the base position.
			mHitPos       = mBasePos;
			mSpLastPos    = new Vector3(0.0f, 0.0f, 0.0f);
			PosX          = mBasePos.x;
			PosY          = mBasePos.y;
			PosZ          = mBasePos.z;
			RotX          = mBaseRot.x;
			RotY          = mBaseRot.y;
			RotZ          = mBaseRot.z;
			ScaleX        = mBaseScale.x;
			ScaleY        = mBaseScale.y;
			ScaleZ        = mBaseScale.z;

			// The animation table is set before the first object is selected, and the state
			// becomes Init only after all transform values are in place.
			SetAnimationTbl(aAnimeTbl);
			ChangeObj(0);
			SetState(EState.Init);
		}
	}
}
