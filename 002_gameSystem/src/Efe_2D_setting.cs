/*
 * Holds the placement settings for one 2D effect prefab and turns 2D screen coordinates into a
 * world position through the effect camera. MakePos chooses a base point by type, may mirror it
 * around x 488 and add 180 degrees of Y or Z rotation, adds depth and random spread, normalizes to
 * viewport space and converts through the camera; Move applies that result to the transform. Each
 * frame, Update runs mUpdateCallback if one is set and then turns the effect to face mCameraTrans.
 * MakePos also stores its input coordinates, which OnDestroy reuses to play nextEfe at the same
 * spot unless NextEfeCancel(true) was called.
 */
using System;
using UnityEngine;

/// <summary>
/// 2Dエフェクト設定
/// </summary>
public class Efe_2D_setting : MonoBehaviour {

	/// <summary>
	///  エフェクトタイプ
	/// </summary>
	public enum Type
	{
		Single,			// 自身が対象の魔法
		Party,			// パーティが対象のエフェクト(X軸反転有り)
		PartyAbs,		// パーティが対象のエフェクト(X座標絶対で指定/プレイヤー時反転有り)
		All,			// 全体が対象の魔法はX軸反転無し
		AllRev,			// 全体が対象の魔法でX軸反転有り
		None,			// 未設定
		UI,				// バトル外演出用
	};

	//エフェクトのテスト用座標.
	public enum EffectTestPos {
		魔法少女1の位置,
		魔法少女2の位置,
		魔法少女3の位置,
		魔法少女4の位置,
		敵1の位置,
		敵2の位置,
		敵3の位置,
		敵4の位置,
	};

	[HelpBox("2Dエフェクトは Transform.Position を無視します。",HelpBoxType.Info)]
	//-------------------------------------------------
	// 基本設定
	//-------------------------------------------------
	[Space(5)]
	[Header("エフェクトの用途：この設定でｵﾌｾｯﾄの扱いが変わります")]
	[Tooltip("用途で下のオフセットの扱いが変わります。\n\n"+
		"Single："+
		"単体対象用\n"+
		"Party：パーティ対象用\n"+
		"PartyAbs：パーティ対象(絶対位置)用\n"+
		"All：画面全体用\n"+
		"AllRev：画面全体魔法用(反転あり)\n"+
		"None：設定なし\n"+
		"UI：バトル外UI用")]
	public Type type;

	[Header("2D画面オフセット")]
	[Tooltip("単体用：キャラ足下からのオフセット\n"+
		"パーティ用：敵中央下(752,576)からのオフセット\n(プレイヤーが攻撃される場合X反転)\n"+
		"パーティ(絶対位置)用：X反転だけする絶対位置\n"+
		"画面全体用：中央下(488,576)からのオフセット\n"+
		"設定なし：オフセットではなく画面の絶対位置指定\n"+
		"UI：X,Yは無視(表示位置はプログラム側が指定)")]
	public int x;
	[Tooltip("単体用：キャラ足下からのオフセット\n"+
		"パーティ用：敵中央下(752,576)からのオフセット\n(プレイヤーが攻撃される場合X反転)\n"+
		"パーティ(絶対位置)用：X反転だけする絶対位置\n"+
		"画面全体用：中央下(488,576)からのオフセット\n"+
		"設定なし：オフセットではなく画面の絶対位置指定\n"+
		"UI：X,Yは無視(表示位置はプログラム側が指定)")]
	public int y;

	[Header("ばらつき具合")]
	[Tooltip("出現の度に-X～+Xまでの範囲で位置をばらつかせます。")]
	public int randomX;
	[Tooltip("出現の度に-Y～+Yまでの範囲で位置をばらつかせます。")]
	public int randomY;

	[Header("パーティ用で反転しない")]
	[Tooltip("Party用エフェクトを反転したくない時にチェックしてください。")]
	public bool isNoRot;
	[Tooltip("Party用エフェクトを反転させる時Y軸回転(左右反転)でなく、Z軸回転(上下反転)させます。")]
	[Header("反転時Z回転")]
	public bool isRotZ;

	[Header("接地")]
	[Tooltip("地面から出るようなエフェクトの場合に設定してください。\n" +
		"単体用エフェクトで敵設定のエフェクト位置(高さ)に影響されなくなります。")]
	public bool onGround;

	[Tooltip("キャラの背後に持ってきたいオブジェクトを設定してください。\n"+
		"エフェクト全体を背後にしたい場合は「eff○○」だけ設定すればOKです。\n"+
		"エフェクト内で前後に分けたい場合は背後に持って行きたいもののみ設定してください。")]
	[Header("背後用オブジェクト")]
	public GameObject[] bgObj;

	[Tooltip("メニューより前に出したいオブジェクトを設定してください。\n"+
		"エフェクト全体を最前面にしたい場合は「eff○○」だけ設定すればOKです。\n" +
		"エフェクト内で前後に分けたい場合は最前面に持って行きたいもののみ設定してください。")]
	[Header("最前面用オブジェクト")]
	public GameObject[] tmObj;

	[Tooltip("エフェクト消滅時に再生したいエフェクトの番号を指定してください。")]
	[Header("次再生エフェクト")]
	public int nextEfe = 0;
	/// <summary>
	/// Set through NextEfeCancel; when true, OnDestroy skips playing nextEfe.
	/// </summary>
	private bool mNextEfeCancel;

	//定数
	public const int PARTY_CENTER_X = 488;	//Partyの基準X座標(敵中心)
	public const int PARTY_BASE_X = 752;	//Partyの基準X座標(反転用)
	public const int PARTY_BASE_Y = 576;	//Partyの基準Y座標
	public const int ALL_BASE_X = 488;		//Allの基準X座標
	public const int ALL_BASE_Y = 576;		//Allの基準Y座標

	//自身のTransform.
	private Transform mMyTrans;

	// エフェクト用データ.
	[HideInInspector]public Camera mCamera;									// エフェクト用カメラ情報
	[HideInInspector]public Transform mCameraTrans;							// エフェクト用カメラの位置情報
	[HideInInspector]public Vector3 mRotAngle;								// ビルボード用角度情報.
	[HideInInspector]public Vector3 mPlayPos;								//エフェクト再生座標[2D座標], 汎用Efe-2D_for_UGUIスクリプトでリプレイ再生される
	[HideInInspector]public float mPlayOffsetY;								//エフェクト再生座標(キャラ高さによるYオフセット), 汎用Efe-2D_for_UGUIスクリプトでリプレイ再生される
	[HideInInspector]public float mScrMaxX;									//スクリーン最大サイズ X ("Effect_2D_camera"上の CamsManager.cs より設定)
	[HideInInspector]public float mScrMaxY;									//スクリーン最大サイズ Y ("Effect_2D_camera"上の CamsManager.cs より設定)
	/// <summary>
	/// Runs at the start of every Update with this component and its transform, before
	/// billboarding, so it can reposition the effect each frame.
	/// </summary>
	[HideInInspector]public System.Action<Efe_2D_setting,Transform> mUpdateCallback;	//座標計算
	//ビルボードスクリプト
	[Header("スケール調整")]
	[Tooltip("Z位置でエフェクトの大きさを調整しています。" +
		"\n値を大きくすると、エフェクトは小さくなります。")]
	public float z = 30.0f;
	[Header("ビルボード")]
	[Tooltip("常にカメラ方向を向かせる場合チェックしてください。")]
	public bool isBillborad = true;	//ビルボードするか否か

	[HideInInspector]public int bairitu = 100;

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Awake()
	{
		// The prefab's starting local angles are captured here so that billboarding can reapply
		// them as an offset.
		mMyTrans = transform;
		//エフェクトの角度を記憶.
		mRotAngle = transform.localEulerAngles;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// Effect-manager側で考慮していた座標系計算. UGUI対応でこちらへ移動. 
		if( mUpdateCallback != null ) {
			mUpdateCallback( this, mMyTrans );
		}

		//ビルボードの角度.
		if( isBillborad && mCameraTrans != null ){
			// LookAt a point one camera-to-effect step beyond the effect, which points the forward
			// axis straight away from the camera; the saved angles are then added on top.
			Vector3 relativePos = mMyTrans.position - mCameraTrans.position;
			mMyTrans.LookAt( mMyTrans.position + relativePos );
			mMyTrans.Rotate( mRotAngle );
		}
	}

	/// <summary>
	/// 破壊時処理
	/// </summary>
	void OnDestroy()
	{
		//次エフェクトがある場合は再生.
		if (nextEfe > 0 && mNextEfeCancel == false) {
			// Uses the coordinates stored by the last MakePos call, so an effect never placed
			// through MakePos starts its follow-up at zero.
			string playName = gameObject.name;
			gameSystem.CBtlEffect.Play ( nextEfe, mPlayPos.x, mPlayPos.y, mPlayPos.z, mPlayOffsetY, 1f, false, null, playName, 100 );
		}
	}

	/// <summary>
	/// 次エフェクトの発動のキャンセルをするか
	/// </summary>
	public void NextEfeCancel(bool aIsCancel)
	{
		mNextEfeCancel = aIsCancel;
	}

	/// <summary>
	/// レイヤーを再帰的に変更設定.
	/// </summary>
	/// <param name="aBgCam">背後用カメラ.</param>
	/// <param name="aFgCam">通常用の親オブジェクト.</param>
	/// <param name="aTmCam">前面用カメラ.</param>
	public void SetLayer(GameObject aBgCam, GameObject aFgCam, GameObject aTmCam)
	{
		//一旦全て通常エフェクト用レイヤーに設定.
		setChildrenLayer (transform, aFgCam.layer);

		//背後用エフェクトに設定されたオブジェクトは背後用カメラに写るレイヤーに.
		if (Array.IndexOf (bgObj, gameObject) >= 0) {
			// Layers are applied in the order normal, background, front. Listing the root moves
			// the whole hierarchy; otherwise only the listed objects and their children change. An
			// object in both lists ends on the front layer.
			setChildrenLayer( transform, aBgCam.layer );
		} else {
			foreach (GameObject tmp in bgObj) {
				setChildrenLayer (tmp.transform, aBgCam.layer );
			}
		}
		//前面用エフェクトに設定されたオブジェクトは前面用カメラに写るレイヤーに.
		if (Array.IndexOf (tmObj, gameObject) >= 0) {
			setChildrenLayer( transform, aTmCam.layer );
		} else {
			foreach (GameObject tmp in tmObj) {
				setChildrenLayer (tmp.transform, aTmCam.layer );
			}
		}
	}
	//子オブジェクトのレイヤー変更
	private void setChildrenLayer( Transform aTrans, int aLayer )
	{
		// The result includes aTrans itself. Inactive children are not returned by this overload,
		// so they keep their layer.
		Transform[] allChild = aTrans.GetComponentsInChildren<Transform> ();
		foreach (Transform tmp in allChild) {
			tmp.gameObject.layer = aLayer;
		}
	}

	public float GetDestroyTime()
	{
		// Takes the time from the first timer component found, checking EFE_destroyThisTimed
		// before EFE_ThisDestroy, and returns 0 when neither is attached.
		EFE_destroyThisTimed timed = gameObject.GetComponent<EFE_destroyThisTimed> ();
		if ( timed != null ) {
			return timed.destroyTime;
		}

		EFE_ThisDestroy timed2 = gameObject.GetComponent<EFE_ThisDestroy> ();
		if (timed2 != null) {
			return timed2.time;
		}

		return 0f;
	}

	/// <summary>
	/// 座標を算出
	/// </summary>
	/// <returns>The pos.</returns>
	/// <param name="aX">指定キャラのX座標.</param>
	/// <param name="aY">指定キャラのY座標.</param>
	/// <param name="aZ">指定キャラのZ座標.</param>
	/// <param name="aOffsetY">指定キャラの高さ分のYオフセット(足元座標からなので高さを足す).</param>
	/// <param name="aCam">エフェクトカメラ.</param>
	/// <param name="aRotY">Y座標の回転を変えたい場合.</param>
	/// <param name="aRotZ">Z座標の回転を変えたい場合.</param>
	/// <param name="aEnableRandm">ランダム有効.</param>
	public Vector3 MakePos( float aX, float aY, float aZ, float aOffsetY, ref float aRotY, ref float aRotZ, Camera aCam, bool aEnableRandm )
	{
		// The depth starts as aZ + 7 but is always overwritten below by aZ + z.
		Vector3 ret = new Vector3 ( aX, aY, aZ + 7 );

		//エフェクトを出す元の座標も保存しておく.
		mPlayPos.x = aX;
		mPlayPos.y = aY;
		mPlayPos.z = aZ;
		mPlayOffsetY = aOffsetY;

		//エフェクトのタイプを考慮して出す座標計算.
		switch (type) {
		//画面全体
		case Type.All:
			// All ignores the character and places the effect at the base (488, 576) plus the
			// offset.
			ret.x = ALL_BASE_X + x;
			ret.y = ALL_BASE_Y + y;
			break;

		//画面全体(反転あり)
		case Type.AllRev:
			ret.x = ALL_BASE_X + x;
			ret.y = ALL_BASE_Y + y;
			// Mirroring reflects X around 488 and applies only when the source character is left
			// of it.
			if (aX < PARTY_CENTER_X) {
				ret.x = PARTY_CENTER_X - (ret.x - PARTY_CENTER_X);
				if (isNoRot == false) {
					if (isRotZ == false) {
						aRotY = aRotY + 180f;
					} else {
						aRotZ = aRotZ + 180f;
					}
				}
			}
			break;

		//パーティ
		case Type.Party:
			ret.x = PARTY_BASE_X + x;
			ret.y = PARTY_BASE_Y + y;
			// Example: with x = 20 and aX = 300, X is 752 + 20 = 772, mirrored to 488 - (772 -
			// 488) = 204. aRotY gains 180 unless isNoRot is set, and isRotZ moves the flip to
			// aRotZ instead.
			if (aX < PARTY_CENTER_X) {
				ret.x = PARTY_CENTER_X - (ret.x - PARTY_CENTER_X);
				if (isNoRot == false) {
					//Y軸回転(左右反転)だったら.
					if (isRotZ == false) {
						aRotY = aRotY + 180f;
					//Z軸回転(上下反転)だったら.
					} else {
						aRotZ = aRotZ + 180f;
					}
				}
			}
			break;

		//パーティ(絶対指定)
		case Type.PartyAbs:
			ret.x = x;
			ret.y = y;
			// PartyAbs uses x and y as absolute screen coordinates but still mirrors them the same
			// way as Party.
			if (aX < PARTY_CENTER_X) {
				ret.x = PARTY_CENTER_X - (ret.x - PARTY_CENTER_X);
				if (isNoRot == false) {
					//Y軸回転(左右反転)だったら.
					if (isRotZ == false) {
						aRotY = aRotY + 180f;
						//Z軸回転(上下反転)だったら.
					} else {
						aRotZ = aRotZ + 180f;
					}
				}
			}
			break;

		//バトル外
		case Type.UI:
			//プログラム側で座標を出しておく.
			break;

		//その他(画面指定)
		case Type.None:
			// None uses x and y as absolute coordinates, with no mirroring.
			ret.x = x;
			ret.y = y;
			break;

		//通常は単体.
		default:
			// Single, and any type not listed above, offsets from the character's position;
			// aOffsetY lifts it from the feet unless onGround is set.
			ret.x += x;
			ret.y += y;
			if (onGround == false) {
				ret.y += aOffsetY;	//足元座標なので足す.
			}
			break;
		}
		//奥行き補正.
		ret.z = aZ + z;

		//ばらつかせるならランダムを足す.
		if (aEnableRandm) {
			// The integer Range excludes its upper bound, so randomX = 10 adds a value from -10
			// through 9.
			if (randomX != 0) {
				ret.x += (float)UnityEngine.Random.Range (-randomX,randomX);
			}
			if (randomY != 0) {
				ret.y += (float)UnityEngine.Random.Range (-randomY,randomY);
			}
		}

		//正規化.
		ret.x = ret.x / mScrMaxX;
		ret.y = (mScrMaxY - ret.y) / mScrMaxY;

		//カメラ指定があるならそのカメラをワールド座標変換に使う.
		if (aCam == null) {
			// Without an explicit camera, mCamera is used, so it must be set before MakePos runs.
			aCam = mCamera;
		}

		//ワールド座標.
		return aCam.ViewportToWorldPoint (ret);
	}

	/// <summary>
	/// 指定座標に移動.
	/// </summary>
	/// <param name="aX">指定キャラのX座標.</param>
	/// <param name="aY">指定キャラのY座標.</param>
	/// <param name="aZ">指定キャラのZ座標.</param>
	/// <param name="aOffsetY">指定キャラの高さ分のYオフセット(足元座標からなので高さを足す).</param>
	/// <param name="aRotY">Y座標の回転を変えたい場合.</param>
	public void Move( float aX, float aY, float aZ, float aOffsetY, float aRotY = 0f )
	{
		float zR = 0f;//未使用なので0設定.
		// Randomness is off and mCamera is used. Any rotation change MakePos makes is not applied
		// here; only the position is set.
		Vector3 ret = MakePos( aX, aY, aZ, aOffsetY, ref aRotY, ref zR, null, false );
		this.transform.position = ret;
	}
}
