/*
 * Shows a native web view over the game screen through CWebView, and drives one SpriteStudio
 * prefab instance through CSpriteStudio with a queue of motions. CWebView keeps its single live
 * view in static fields, so Open does nothing until Close has cleared them. CSpriteStudio.Make
 * instantiates the prefab under the shared "CameraSS2D/View" object and attaches
 * CSpriteStudioSupport. The support component's Update waits for the parts root to appear, hands
 * it to OnLoad, and then calls Run every frame. Run starts the next queued motion once the playing
 * one has ended, and passes on the user-data events that the SpriteStudio callbacks collected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// ゲーム共通関数群
public partial class gameSystem {

	// ネイティブWebView.
	public partial class CWebView : MonoBehaviour {
		/// <summary>
		/// Chooses how Open handles messages posted from the page: MODE_NORMAL opens them as URLs,
		/// and MODE_GIFT stores them in msgText.
		/// </summary>
		public enum EZ_WEB_INIT{
			MODE_NORMAL = 0,
			MODE_GIFT,
		};

		// Webビューの描画.
		public static void Open( string aUrl, int aMarginLeft, int aMarginTop, int aMarginRight, int aMarginBottom,EZ_WEB_INIT eMode=EZ_WEB_INIT.MODE_NORMAL ) {
			// 新規に立ち上げる時だけ処理する。既に立ち上がってる時は何もしない.
			if (_instance == null) {
				// Set to 1 here and back to 0 in Close, so it marks that a view is open.
				web_view_active = 1;
				// Rewrites host substrings in the given URL before loading it; Replace changes
				// every exact occurrence and leaves the rest of the URL as it is.
				aUrl = aUrl.Replace( "dev.www.stage.example" , "www.service.example");
				aUrl = aUrl.Replace( "dev.api.stage.example" , "api.service.example");
				_url = aUrl;
				// 他の部品に合わせて解像度補正を行う
				float a = Renvitor.Wk.game_system.view_scale;
				// Only the top margin is converted here: the screen_ofy offset is added and the
				// sum is multiplied by view_scale. For example, top 40, offset 10 and scale 1.5
				// give 75. The other three margins are scaled later, in SetMargins.
				_ml = aMarginLeft;
				_mt = (int)( ((float)aMarginTop+(float)Renvitor.Wk.game_system.screen_ofy)*a );
				_mr = aMarginRight;
				_mb = aMarginBottom;

				// Ratios of the real screen size to 1136 by 640; on a screen 2272 pixels wide
				// _scaleX is 2, so a left margin of 10 becomes 20.
				_scaleX = (float)Screen.width / 1136.0f;
				_scaleY = (float)Screen.height / 640.0f;

				// One GameObject carries both this component (kept in _instance, which works as
				// the open flag) and the WebViewObject plugin, so Close destroys both.
				_obj = new GameObject("CWebView");
				_instance = _obj.AddComponent<CWebView>();				
				_webView = _obj.AddComponent<WebViewObject>();

				switch( eMode ){
				case EZ_WEB_INIT.MODE_NORMAL:
					// Messages from the page are opened by the system browser.
					_webView.Init(cb: (msg)=>{
						Application.OpenURL(msg);
						});
					break;					
				case EZ_WEB_INIT.MODE_GIFT:
					// NativeActivityはDo_GiftCodeのスクリプトに任せる.
					_webView.Init(cb: (msg)=>{
						// Only the latest message is kept; Close empties it again.
						msgText = msg;
						});
					break;
				}

				// Loads the rewritten URL with the disp_id value appended as a query parameter.
				_webView.LoadURL( _url + "?disp_id="+GSYS.get_disp_id() );
				// Left, right and bottom are scaled per axis here; the top margin was already
				// converted above, so it is passed as it is.
				_webView.SetMargins(
					(int)(_ml * _scaleX), 
					_mt, 
					(int)(_mr * _scaleX), 
					(int)(_mb * _scaleY)
					);
				_webView.SetVisibility(true);
				// スマホアンドロイド対策で裏面を黒クリアする為の処理
				Renvitor.Wk.game_system.mdHideBtmText( true );
				// WebがへんてこUVで表示するので、SilentGirlを抑止.
				Renvitor.Wk.game_system.SilentGirl = true;
			}	
		}

		// Webの描画は背面ネイティブプラグインがやるのでここではクリアだけ行う
		public static void Draw() {
			// 固定で描画領域の裏面を真っ黒クリアする
			Renvitor.Wk.game_system.fillRectRGB( 0, 0, 1136, 640, unchecked((int)0xFF000000), 0, 1 );
		}

		// Webビューを閉じる.
		public static void Close() {
			// Does nothing unless Open created a view. The plugin is hidden before it is
			// destroyed, then msgText, the component and the GameObject are cleared so that a
			// later Open can start again.
			if (_instance != null) {
	            if (_webView != null) {
	                _webView.SetVisibility(false);
	                Destroy(_webView);
	                _webView = null;
	            }
				if( msgText != string.Empty ){
					msgText = string.Empty;
				}

				Destroy (_instance);
				_instance = null;
				Destroy (_obj);
				_obj = null;
				// Reverses the flag set in Open.
				web_view_active = 0;
				// WebがへんてこUVで表示するので、SilentGirlを抑止した分を元に戻す
				Renvitor.Wk.game_system.SilentGirl = false;
			}
		}
	}



	// SpriteStudioをアサインするオブジェクトのサポート
	// SpriteStudioのキャラクタ表示計算が終わった後の制御用
	public class CSpriteStudioSupport : MonoBehaviour {
		// メンバ変数
		private CSpriteStudio	mCSS;						// SpriteStudios
		/// <summary>
		/// When set, the whole object is deactivated just after the first successful load, once Run
		/// has been called a single time.
		/// </summary>
		private bool			mIsHideOnLoad;				// Loadが完了したらObjectを非表示にする

		// コンストラクタ
		public CSpriteStudioSupport() : base(){}

		// 公開メンバ
		public bool IsLoad{ get; private set; }				// Load状態取得
		public Script_SpriteStudio_PartsRoot SSPartsRoot { get; private set; }

		// サポートするCSSのセット
		public void SetCSS( CSpriteStudio aCSS, bool aIsHideOnLoad ){ mCSS = aCSS; mIsHideOnLoad = aIsHideOnLoad; }

		// Load完了まで呼び出されるUpdate、Loadされたら通常のCSS更新を行う
		private void Update(){
			// Nothing happens until SetCSS has been called; Make calls it right after
			// AddComponent.
			if( mCSS != null ){
				if( !IsLoad ){
					// サポートがLoadされていない、まだLoadされていないかをチェックし、Loadされていればサポートを行う
					Script_SpriteStudio_PartsRoot lSSPartsRoot = base.GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
					if( lSSPartsRoot != null ){
						// OnLoad must run first: it connects AnimeEnd and CallBackUserData to the
						// root before Run can start a motion.
						mCSS.OnLoad( lSSPartsRoot );
						IsLoad = true;
						mCSS.Run();
						if( mIsHideOnLoad ){
							// Unity stops calling Update on an inactive object, so Run is not
							// called again until the object is reactivated.
							base.gameObject.SetActive( false );
						}
					}
				}else{
					mCSS.Run();
				}
			}
		}
	}

	// SpriteStudioクラス
	public class CSpriteStudio {
		// コンストラクタ
		public CSpriteStudio(){
			// Looks up and caches the shared camera and view objects. The result is ignored here,
			// and Make later uses _viewObj directly.
			_getSSCamera();
			MotionNo		= -1;
			Instance		= null;
			CallBack		= null;
			UserDataCallBack= null;
			NonAnimeCallBack= null;
			SSPartsRoot		= null;

			// Both records start as the default MotionEntryRec (motion -1, rate 1.0), so SetMotion
			// has something to copy from on its first call.
			CurAnimeReq		= new MotionEntryRec();
			BeforeAnimeReq	= new MotionEntryRec();
		}
		// メンバEnum/Class
		public class MotionEntryRec {
			/// <summary>
			/// One queued or played motion. NextMotionEntry fills either motionNo or motionName,
			/// and Run uses the name whenever it is not null.
			/// </summary>
			public MotionEntryRec( int motionNo, string motionName, int timesPlay, float rateTime, object callbackArg ){
				this.motionNo =  motionNo;
				this.motionName =  motionName;
				this.timesPlay =  timesPlay;
				this.rateTime =  rateTime;
				this.callbackArg =  callbackArg;
			}
			/// <summary>
			/// Defaults: motion -1, an empty name, one play and normal speed.
			/// </summary>
			public MotionEntryRec(){
				this.motionNo = -1;
				this.motionName = String.Empty;
				this.timesPlay = 1 ;
				this.rateTime = 1.0f;
				this.callbackArg = null;
			}
			public int			motionNo;
			public string		motionName;
			public int			timesPlay;
			public float		rateTime;
			public object		callbackArg;
		}
		// CSS親のオブジェクト
		private static GameObject _camaraObj = null;
		/// <summary>
		/// Snapshot of one user-data key reached during playback; CallBackUserData queues it and
		/// Run delivers it.
		/// </summary>
		public class SSUserData{
			public GameObject		obj;
			public string		objName;
			public string		partsName;

			public string		text;
			public uint		number;

			public int			animationNo;
			public int			frameNoDecode;
			public int			frameNoKeyData;
		}
		// メンバ変数
		private LinkedList<MotionEntryRec>	_AnimeList          = new LinkedList<MotionEntryRec>();
		private List<SSUserData>			_userDataList		= new List<SSUserData>();
		/// <summary>
		/// True while no motion is playing. Make and AnimeEnd set it, and Run and SetMotion clear
		/// it when they start a motion.
		/// </summary>
		private bool						_isAnimeEnd;

		// メンバ定数
		private static GameObject			_viewObj;
		/// <summary>
		/// Static, so it is shared by every instance; _getSSCamera fills it.
		/// </summary>
		private static Camera				_camera;
		private static int					_camNo;
		// 公開メンバ
		public static GameObject View{ get{ return _viewObj; } }

		public Script_SpriteStudio_PartsRoot 	SSPartsRoot { get; private set; }
		public Script_SpriteStudio_PartsRoot.ColorBlendOverwrite Blender { get; private set; }
		public GameObject 		Instance { get; private set; }	// 自インスタンス
		public MotionEndCallBack CallBack { get; set; }
		public Action<SSUserData> UserDataCallBack { get; set; }
		public Action<Script_SpriteStudio_PartsRoot, int, object > NonAnimeCallBack { get; set; }
		public CSpriteStudioSupport Support { get; private set; }
		/// <summary>
		/// False until the Support component has found the parts root.
		/// </summary>
		public bool 			IsLoad{ get{ return ( Support != null ) ? Support.IsLoad : false; }  }
		public int				PosX { get { return (int)PosXF; } }
		public int				PosY { get { return (int)PosYF; } }
		public float			PosXF { get; private set; }
		public float			PosYF { get; private set; }
		public float			PosZF { get; private set; }
		public int				MotionNo { get; private set; }
		/// <summary>
		/// Number of playable animations in the loaded root, or 0 while nothing is loaded.
		/// </summary>
		public int				MotionMax { get { return ( SSPartsRoot == null ) ? 0 : ( (SSPartsRoot.ListInformationPlay == null) ? 0 : SSPartsRoot.ListInformationPlay.Length ); } }
		public MotionEntryRec	CurAnimeReq { get; private set; }
		public MotionEntryRec	BeforeAnimeReq { get; private set; }
		/// <summary>
		/// Read by SetScale, which negates the Y scale while it is set.
		/// </summary>
		public bool				VReverse { get; set; }
		public bool				HReverse { get; set; }

		// v2.9.0 SpriteStudio.AssetBundle化
		public AssetBundle		CSpriteBundle;
		/// <summary>
		/// Returns the bundle, or null when it cannot be loaded from the path; the bundle stays in
		/// CSpriteBundle until CloseCSpriteBundle unloads it.
		/// </summary>
		public AssetBundle CSpriteBundleGet( string path ){
			CSpriteBundle = AssetBundle.CreateFromFile( path );
			if( CSpriteBundle != null ) return CSpriteBundle;
			return null;
		}
		public void CloseCSpriteBundle(){
			// Unload(false) frees the bundle itself but keeps any assets already loaded from it.
			CSpriteBundle.Unload( false );
			CSpriteBundle = null;
		}

		// メンバ関数
		// Instance作成
		public bool Make( string aName, int aX, int aY, float aScale=1.0f, bool aHReverse=false, bool aIsEssential=true, bool aIsHideOnLoad=false, GameObject aParent=null ){
			GameObject	lPrefab;
			// Loads the prefab from Resources by name and returns false when it is not found.
			lPrefab = 	(GameObject)Resources.Load( aName );
			if( lPrefab != null ){
				return Make( lPrefab, aX, aY, aScale, aHReverse, aIsEssential, aIsHideOnLoad, aParent );
			}
			return false;
		}

		// v2.9.7.0 Asset bundle化対応：うちの仕様ではCSSファイルは1bundle 1CSSファイル
		public bool Make( string assets_bundle, string aName, int aX, int aY, float aScale=1.0f, bool aHReverse=false, bool aIsEssential=true, bool aIsHideOnLoad=false, GameObject aParent=null ) {
			// A null bundle name falls back to the Resources overload.
			if( assets_bundle == null ) return Make( aName, aX, aY, aScale,  aHReverse, aIsEssential, aIsHideOnLoad, aParent );
			bool ret=false;

			// Returns false when either the bundle or the named prefab cannot be loaded; each step
			// is written to the log file.
			AssetBundle asset_bundle = gameSystem.get_AssetsBundle( assets_bundle );
			GSYS.LogFile("#### get_AssetsBundle="+asset_bundle );
			if( asset_bundle != null ) {
				GSYS.LogFile("#### Bundle OK");
				GameObject	prefab;
				prefab = 	(GameObject)asset_bundle.Load( aName );
				GSYS.LogFile("#### Bundle Pre="+prefab );
				if( prefab != null ){
					GSYS.LogFile("#### Make");
					ret = Make( prefab, aX, aY, aScale, aHReverse, aIsEssential, aIsHideOnLoad, aParent );
					GSYS.LogFile("#### Make ret ="+ret);
				}
			}
			return ret;
		}
		
		// CSS作成メイン
		public bool Make( GameObject aPrefab, int aX, int aY, float aScale=1.0f, bool aHReverse=false, bool aIsEssential=true, bool aIsHideOnLoad=false, GameObject aParent=null ){
			// Only one instance per object: a second Make returns false until Free clears
			// Instance.
			if( Instance == null ){
				// スプライトスタジオのオブジェクト作成
				Instance =  (GameObject)UnityEngine.Object.Instantiate( aPrefab );
				// The support component drives loading and the per-frame Run, so nothing plays
				// until it finds the parts root.
				Support = Instance.AddComponent<CSpriteStudioSupport>();
				Support.SetCSS( this, aIsHideOnLoad );
				HReverse = aHReverse;
				if( aParent == null ){
					Instance.transform.parent = _viewObj.transform;
					SetPos( aX, aY, 0 );
					SetRot( 0 , 0 , 0 );
					SetScale( aScale, aScale, aScale );
				}else{
					// The given parent is itself moved under the shared view object and the
					// instance goes under that parent, so position, rotation and scale are local
					// to the parent.
					aParent.transform.parent = _viewObj.transform;
					Instance.transform.parent = aParent.transform;
					SetPos( aX, aY, 0 );
					SetRot( 0 , 0 , 0 );
					SetScale( aScale, aScale, aScale );
				}
				// Marks nothing as playing, so the first Run after loading can take a queued
				// motion.
				_isAnimeEnd = true;
				MotionNo = -1;
				return true;
			}
			return false;
		}

		// SpriteStudioPartsRootの保持
		public void OnLoad( Script_SpriteStudio_PartsRoot aRoot ){
			SSPartsRoot = aRoot;
			// Replacing these root callbacks sends motion-end and user-data events to this object.
			Blender		= SSPartsRoot.DataGetColorBlendOverwrite();
			SSPartsRoot.FunctionPlayEnd	= AnimeEnd;
			SSPartsRoot.FunctionUserData	= CallBackUserData;
		}

		// Instance解放
		public void Free(){
			// Unity's Destroy takes effect at the end of the frame, but the references here are
			// cleared at once.
			if( Instance != null ){
				UnityEngine.Object.Destroy( Instance );
			}
			Support			= null;
			Instance		= null;
			CallBack		= null;
			UserDataCallBack= null;
			NonAnimeCallBack= null;
			SSPartsRoot		= null;
			CurAnimeReq		= null;
			BeforeAnimeReq	= null;
			MotionNo		= -1;
		}

		// Instance更新
		public void Run(){
			// Example: with A and then B queued, the first Run after loading starts A and removes
			// it. AnimeEnd then sets _isAnimeEnd, and the next Run starts B.
			if( _isAnimeEnd ){
				if( _AnimeList.Count > 0 ){
					MotionEntryRec	lAnimeReq = _AnimeList.First.Value;
					// An entry whose name cannot be found, or that has no name and a negative
					// number, is removed without playing anything.
					_isAnimeEnd = false;
					if( lAnimeReq.motionName != null ){
						SetMotion( lAnimeReq.motionName, lAnimeReq.timesPlay, lAnimeReq.rateTime, lAnimeReq.callbackArg );
					}else if( lAnimeReq.motionNo >= 0 ){
						SetMotion( lAnimeReq.motionNo, lAnimeReq.timesPlay, lAnimeReq.rateTime, lAnimeReq.callbackArg );
					}
					_AnimeList.RemoveFirst();
				}else{
					// 消去予定かチェック
					if( MotionNo >= 0 ){
						if( NonAnimeCallBack != null ){
							NonAnimeCallBack( SSPartsRoot, CurAnimeReq.motionNo, CurAnimeReq.callbackArg );
						}
					}
				}
			}
			// Events are delivered in the order they arrived. The list is emptied even when no
			// UserDataCallBack is set, so those events are dropped rather than kept.
			if( _userDataList.GetCount() > 0 ){
				if( UserDataCallBack != null ){
					foreach( var lUserData in _userDataList ){
						UserDataCallBack( lUserData );
					}
				}
				_userDataList.Clear();
			}
		}

		// 座標設定
		public void SetPos( int aX, int aY ){ SetPos( aX, aY, PosZF ); }
		/// <summary>
		/// Keeps X and Y and changes only the depth.
		/// </summary>
		public void SetPosZ( float aZ ){ SetPos( PosXF, PosYF, aZ ); }
		public void SetPos( float aX, float aY, float aZ ){
			if( Instance != null ){
				PosXF			= aX;
				PosYF			= aY;
				PosZF			= aZ;
				// Y is negated, so callers pass coordinates in which Y grows downward.
				Instance.transform.localPosition = new Vector3( PosXF, -PosYF, PosZF  );
			}
		}

		// 座標回転設定
		public void SetRot( float aX, float aY, float aZ ){
			if( Instance != null ){
				Instance.transform.localRotation = Quaternion.Euler( new Vector3( aX, aY, aZ ) );
			}
		}

		// スケール設定
		public void SetScale( float aX, float aY, float aZ ){
			if( Instance != null ){
				// The flip flags are applied on top of the requested values: SetScale(2,2,2) with
				// HReverse set gives (-2,2,2).
				if( VReverse ){
					aY = -aY;
				}
				if( HReverse ){
					aX = -aX;
				}
				Instance.transform.localScale = new Vector3( aX, aY, aZ );
			}
		}

		// 左右反転設定
		public void SetHReverse( bool aHReverse ){
			// Changes the sign of the current X scale only when it does not already match the
			// flag, so calling it twice with the same value changes nothing.
			if( Instance != null ){
				Vector3 lScale = Instance.transform.localScale;
				HReverse = aHReverse;
				if( aHReverse ){
					if( lScale.x > 0.0f ){
						lScale.x = -lScale.x;
						Instance.transform.localScale = lScale;
					}
				}else{
					if( lScale.x < 0.0f ){
						lScale.x = -lScale.x;
						Instance.transform.localScale = lScale;
					}
				}
			}
		}

		// アニメーション次再生予約
		public void NextMotionEntry( bool aIsClear, int aMotionNo, int aTimesPlay=1, float aRateTime=1.0f, object aCallbackArg=null ){
			// With aIsClear the new entry replaces everything queued; otherwise it is added at the
			// end.
			if( aIsClear ){
				_AnimeList.Clear();
			}
			// The name is left null, so Run plays this entry by number.
			_AnimeList.AddLast( new MotionEntryRec( aMotionNo, null, aTimesPlay, aRateTime, aCallbackArg ) );
		}
		// アニメーション次再生予約
		public void NextMotionEntry( bool aIsClear, string aMotionName, int aTimesPlay=1, float aRateTime=1.0f, object aCallbackArg=null ){
			if( aIsClear ){
				_AnimeList.Clear();
			}
			_AnimeList.AddLast( new MotionEntryRec( -1,aMotionName, aTimesPlay, aRateTime, aCallbackArg ) );
		}
		// 次の再生予約をクリア
		public void ClrNextMotionEntry(){
			_AnimeList.Clear();
		}
		// 前のアニメを次の再生予約に入れる
		public void SetBeforeMotionToNext( bool aIsClear ){
			// Queues again the motion that SetMotion saved in BeforeAnimeReq; only the number is
			// used, never a name.
			NextMotionEntry( aIsClear, BeforeAnimeReq.motionNo, BeforeAnimeReq.timesPlay, BeforeAnimeReq.rateTime, BeforeAnimeReq.callbackArg );
		}

		// アニメーション再生(番号指定)
		public float SetMotion( int aMotionNo, int aTimesPlay=1, float aRateTime=1.0f, object aCallbackArg=null  ){
			if( SSPartsRoot != null ){
				// A request for the motion already set, at the same rate, is ignored and returns
				// 0; a different rate restarts even the same motion.
				if( MotionNo != aMotionNo || CurAnimeReq.rateTime != aRateTime ){
					MotionNo							= aMotionNo;
					_isAnimeEnd							= false;
					// The fields are copied rather than the references swapped, so the two records
					// stay separate objects.
					BeforeAnimeReq.motionNo				= CurAnimeReq.motionNo;
					BeforeAnimeReq.timesPlay			= CurAnimeReq.timesPlay;
					BeforeAnimeReq.rateTime				= CurAnimeReq.rateTime;
					BeforeAnimeReq.callbackArg			= CurAnimeReq.callbackArg;
					CurAnimeReq.motionNo				= aMotionNo;
					CurAnimeReq.timesPlay				= aTimesPlay;
					CurAnimeReq.rateTime				= aRateTime;
					CurAnimeReq.callbackArg				= aCallbackArg;
					SSPartsRoot.AnimationPlay( aMotionNo  , aTimesPlay, -1, aRateTime, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue );
					// Returns the motion's length in seconds.
					return GetMotionTime( aMotionNo );
				}
			}
			return 0.0f;
		}
		// アニメーション再生(名前指定)
		public float SetMotion( string aMotionName, int aTimesPlay=1, float aRateTime=1.0f, object aCallbackArg=null  ){
			if( SSPartsRoot != null ){
				// Returns 0 without playing when the name is not found, even after the lower-case
				// and upper-case retries.
				int lAnimationNo = _animationGetIndexNo( aMotionName );
				if( lAnimationNo >= 0 ){
					return SetMotion( lAnimationNo, aTimesPlay, aRateTime, aCallbackArg );
				}
			}
			return 0.0f;
		}
		public int GetMotionNo( string aMotionName ){
			if( SSPartsRoot != null ){
				return _animationGetIndexNo( aMotionName );
			}
			return -1;	// 該当なし
		}

		// モーションの時間を得る
		public float GetMotionTime( int aMotionNo ){
			float lRet = 0.0f;
			if( SSPartsRoot != null ){
				if( SSPartsRoot.ListInformationPlay.IsAccess(aMotionNo) ){
					// The length in seconds is (FrameEnd - FrameStart) / FramePerSecond; for
					// example, frames 0 to 60 at 30 fps give 2.0. An index that fails IsAccess
					// gives 0.
					int	lLength = SSPartsRoot.ListInformationPlay[aMotionNo].FrameEnd-SSPartsRoot.ListInformationPlay[aMotionNo].FrameStart;
					lRet = (float)lLength/(float)SSPartsRoot.ListInformationPlay[aMotionNo].FramePerSecond;
				}
			}
			return lRet;
		}
		public float GetMotionTime( string aMotionName ){
			float lRet = 0.0f;
			if( SSPartsRoot != null ){
				// Same calculation as the number overload, after resolving the name; an unknown
				// name gives -1, which IsAccess rejects.
				int	lAnimationNo = _animationGetIndexNo( aMotionName );
				if( SSPartsRoot.ListInformationPlay.IsAccess(lAnimationNo) ){
					int	lLength = SSPartsRoot.ListInformationPlay[lAnimationNo].FrameEnd-SSPartsRoot.ListInformationPlay[lAnimationNo].FrameStart;
					lRet = (float)lLength/(float)SSPartsRoot.ListInformationPlay[lAnimationNo].FramePerSecond;
				}
			}
			return lRet;
		}

		// モーションの有無
		public bool HaveMotion( string aMotionName ){
			if( SSPartsRoot != null ){
				return _animationGetIndexNo( aMotionName ) >= 0;
			}
			return false;
		}

		// ポーズ
		public void Pause( bool aIsPause ){
			if( SSPartsRoot != null ){
				SSPartsRoot.AnimationPause( aIsPause );
			}
		}

		// ポーズチェック
		public bool IsPause(){
			if( SSPartsRoot != null ){
				return SSPartsRoot.AnimationCheckPause();
			}
			return false;
		}

		// SpriteStudio関連
		// objectはGameObjectが返ってくる
		private bool AnimeEnd( UnityEngine.GameObject aObject ){
			// Flags the end for Run, which starts the next queued motion on its next call.
			_isAnimeEnd = true;
			if( CallBack != null ){
				// Passes MotionNo, which SetMotion set to the motion that has just ended.
				CallBack( aObject, MotionNo );
			}
			return true;
		}

		// アニメ中のユーザーイベント
		private void CallBackUserData( GameObject aObjectControl, string aPartsName, Library_SpriteStudio.AnimationData aAnimationDataParts, int aAnimationNo, int aFrameNoDecode, int aFrameNoKeyData, Library_SpriteStudio.KeyFrame.ValueUser.Data aData, bool aFlagWayBack ){
			// 登録するか取捨選択, アニメ終了の-1 FrameがFrameNoStartと同じでかつFrameDecodeと差があった時に処理行うとおかしくなるので弾く
			if( SSPartsRoot.FrameNoStart == aFrameNoKeyData && aFrameNoDecode != aFrameNoKeyData ){
				return;
			}
			// Events are only queued here; Run hands them to UserDataCallBack.
			_userDataList.Add( new SSUserData{
				obj					= aObjectControl,
				objName				= aObjectControl.name,
				partsName			= aPartsName,
				text				= aData.Text,
				number				= aData.Number,
				animationNo			= aAnimationNo,
				frameNoDecode		= aFrameNoDecode,
				frameNoKeyData		= aFrameNoKeyData
			} );
		}

		// アニメーション番号取得(拡張)
		private int _animationGetIndexNo( string aMotionName ){
			// Tries the exact name, then all lower case, then all upper case, and returns -1 when
			// none matches or no root is loaded; a mixed-case name matches only when spelled
			// exactly.
			int	lMotionNo = -1;
			if( SSPartsRoot != null ){
				lMotionNo = SSPartsRoot.AnimationGetIndexNo( aMotionName );
				// 見つからなければ小文字、大文字でも検索する
				if( lMotionNo < 0 ){
					lMotionNo = SSPartsRoot.AnimationGetIndexNo( aMotionName.ToLower() );
				}
				if( lMotionNo < 0 ){
					lMotionNo = SSPartsRoot.AnimationGetIndexNo( aMotionName.ToUpper() );
				}
			}
			return lMotionNo;
		}

		// カメラセットバック
		public static void SetCameraLayer( int aLayer ){
			// Puts the camera object and the view object on one layer, makes the camera render
			// only that layer, and clears only depth, so whatever lies beneath stays visible.
			if( _getSSCamera() ){
				_camaraObj.layer = aLayer;
				_viewObj.layer = aLayer;
				_camera.clearFlags = CameraClearFlags.Depth;
				_camera.cullingMask = 1 << aLayer;
			}
		}
		// カメラの描画優先度の付与.
		public static void SetCameraDepth(float aDepth ){
			if( _getSSCamera() ){
				// A camera with a higher depth draws after cameras with a lower depth.
				_camera.depth = aDepth;
			}
		}

		// SpriteStudioの親からオブジェクトの相対位置を求める
		public static Vector3 GetPositionInViewLocal( GameObject aObj ){
			Vector3 ret;
			ret = new Vector3(0,0,0);	// ダミー初期化
			if( _getSSCamera() ){
				// Offset in world space from the view object, not converted to its local axes; it
				// stays zero when the camera objects are not found.
				ret = aObj.transform.position - _viewObj.transform.position;
			}
			return ret;
		}

		// CSS親のオブジェクト取得
		private static bool _getSSCamera(){
			// Each lookup is cached in a static field, so later calls skip GameObject.Find. It
			// returns false at the first object that cannot be found and tries again on the next
			// call.
			if( _camaraObj == null ){
				// Viewオブジェクト、カメラの検索
				_camaraObj = GameObject.Find( "CameraSS2D" );
				if( _camaraObj == null ){
					return false;
				}
			}
			if( _viewObj == null ){
				// Viewオブジェクト、カメラの検索
				_viewObj = GameObject.Find( "CameraSS2D/View" );
				if( _viewObj == null ){
					return false;
				}
			}
			if( _camera == null ){
				_camera = _camaraObj.GetComponent<Camera>();
				if( _camera == null ){
					return false;
				}
			}
			return true;
		}
	}
}
