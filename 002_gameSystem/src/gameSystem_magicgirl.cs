/*
 * Loads, draws and releases a magical girl's portrait sprites and voice clips through gameSystem's
 * sprite and sound routines. Make, MakeBtl and MakeHermes each free any earlier load, store the
 * image slot and first pattern index, and register a sprite sheet with a pattern table; only Make
 * also loads voices. The Draw methods draw the body at _ptnTop and, when Face is set, a face
 * pattern offset from it. Release frees the voices and the slot, and Change reloads into the slot
 * kept from an earlier load.
 */
using UnityEngine;

public partial class gameSystem {

	// Magication girl 立ち絵レイアウト/アニメーション モジュール
	public partial class CMagicGirlImage{
		/// <summary>
		/// -1 means nothing is loaded; Make, Release and Change compare it with 0.
		/// </summary>
		private int		_imgIdx;		// スプライト画像格納エリア番号
		/// <summary>
		/// Body pattern; the face patterns follow at +1 to +5 and the pet pattern at +6.
		/// </summary>
		private int		_ptnTop;		// 転送先パターン番号の先頭パターンインデックス
		private int		_faceX;			// 感情スプライト表示座標X
		private int		_faceY;			// 感情スプライト表示座標Y
		/// <summary>
		/// Set to true only by MakeBtl.
		/// </summary>
		private bool	bBtlCutIn;		// バトルカットイン用の立絵か

		public CMagicGirlImage()
		{
			Face = EFace.Nil;
			Id = 0;
			_imgIdx = -1;
			_ptnTop = -1;
			_faceX = _faceY = 0;
			OffsetX = OffsetY = 0;
			bBtlCutIn = false;
		}

		/// <summary>
		/// Shorthand for the shared gameSystem object that all sprite calls go through.
		/// </summary>
		private static gameSystem		g => Renvitor.Wk.game_system;


		// スプライト確定用のパターン定義
		static short[] _sprite_ptn = 	{
			0,	0,	760,	760,		// 大
			768,	256,256,	256,	// 大*3	
			768,	512,256,	256,	// 大*5
			0,		768,	256,	256,	// 大*0
			256,	768,	256,	256,	// 大*1
			512,	768,	256,	256,	// 大*2
			768,		768,	256,	256	// 大*3
		};

		// バトルカットイン用。
		static short[] _simple_ptn = {
			0,	0,	760,	760,		// 大
			768,	512,256,	256,	// 大*5
		};
		
		// プロパティ
		public EFace Face {get;set;}
		/// <summary>
		/// Added to every draw position; each load method resets both to 0.
		/// </summary>
		public int OffsetX {get;set;}
		public int OffsetY {get;set;}		
		/// <summary>
		/// Holds the resource id taken from PARAM_MAGICGIRL, not the index passed to Make.
		/// </summary>
		public int Id {get;set;}
		
		// 画像データの作成
		public bool Make(
			int aId
			, bool aIsTrans
			, int aImgIdx	// スプライト画像格納エリア番号 
			, int aPtnTop	// 転送先パターン番号の先頭パターンインデックス 
			, int aFaceX = 252	// 感情スプライト表示座標X。初期値は小顔が大顔に隠れないようにするための値。
			, int aFaceY = 164	// 感情スプライト表示座標Y。初期値は小顔が大顔に隠れないようにするための値。
			, int voi = 1	// ボイス読み込み用フラグ
		){
			// Returns false and changes nothing when aId is outside PARAM_MAGICGIRL.
			if (ArrayExtension.IsAccess(PARAM_MAGICGIRL, aId)) {
			    if(0 <= _imgIdx){
					// 初期化可能にして2度目を助ける
					Release();
				}			
				Face = EFace.Nil;
			
				// 魔法少女IDから引けるリソースIDを保持しておく
				Id = gameSystem.PARAM_MAGICGIRL[aId].GetResId();
			
			    // パート番号　保持しておいて呼出し元からのパート移動、差し替えを可能に
				_imgIdx = aImgIdx;
			
				// パターン先頭インデックス
				// 結果からの再設定しか受け付けないようにして不整合を防ぐ
				_ptnTop = aPtnTop;
					
				// 顔座標保存
				_faceX = aFaceX;
				_faceY = aFaceY;

				// ゲーム画面の別角度頭身はオフセット0に戻す
				OffsetX = 0;
				OffsetY = 0;

				bBtlCutIn = false;

				// 引数で対象ボディデータを切り替える	// 0:通常画像/ 1;変身後画像
				string spr_name;
				string bundle_name;
				if( aIsTrans ){
					// D4 pads the id to four digits, so id 12 gives player_bustup_B_0012. The
					// bundle name is looked up from the id plus a fixed offset, which differs
					// between the two images.
					spr_name = string.Format("player_bustup_B_{0:D4}",Id);
					bundle_name = gameSystem.getBundleName(Id + 8000);
				}else{
					spr_name = string.Format("player_bustup_A_{0:D4}",Id);
					bundle_name = gameSystem.getBundleName(Id + 7000);
				}
				// Registers the sheet with the seven-entry pattern table into slot _imgIdx,
				// starting at pattern _ptnTop.
				g.mdSpriteEntry_assets(_imgIdx, bundle_name, spr_name, _sprite_ptn, _ptnTop);	// 立絵ロード

				// ボイスも読んでおく
				if( voi != 0 ){
					// Voices are loaded only when voi is not zero.
					LoadVoice( Id );
				}

				return true;
			}

			return false;
		}
		
		//====================================================================
		/// Summary	バトルカットイン用の立絵ロード.
		///	ボイスは読まずに通常立絵と感情立絵の数を縮小して読み込む.
		//====================================================================
		public bool MakeBtl(
			int aId
			, bool aIsTrans
			, int aImgIdx	// スプライト画像格納エリア番号 
			, int aPtnTop	// 転送先パターン番号の先頭パターンインデックス 
			, int aFaceX = 252	// 感情スプライト表示座標X。初期値は小顔が大顔に隠れないようにするための値。
			, int aFaceY = 164	// 感情スプライト表示座標Y。初期値は小顔が大顔に隠れないようにするための値。
		) {
			if (ArrayExtension.IsAccess(PARAM_MAGICGIRL, aId)) {
			    if(0 <= _imgIdx){
					// 初期化可能にして2度目を助ける
					Release();
				}			
				Face = EFace.Nil;

				// 魔法少女IDから引けるリソースIDを保持しておく
				Id = gameSystem.PARAM_MAGICGIRL[aId].GetResId();
			
			    // パート番号　保持しておいて呼出し元からのパート移動、差し替えを可能に
				_imgIdx = aImgIdx;
			
				// パターン先頭インデックス
				// 結果からの再設定しか受け付けないようにして不整合を防ぐ
				_ptnTop = aPtnTop;

				// 顔座標保存
				_faceX = aFaceX;
				_faceY = aFaceY;

				// ゲーム画面の別角度頭身はオフセット0に戻す
				OffsetX = 0;
				OffsetY = 0;

				// Marks this load as the battle cut-in variant.
				bBtlCutIn = true;

				// 引数で対象ボディデータを切り替える	// 0:通常画像/ 1;変身後画像
				string spr_name;
				string bundle_name;
				if( aIsTrans ){
					spr_name = string.Format("player_bustup_B_{0:D4}",Id);
					bundle_name = gameSystem.getBundleName(Id + 8000);
				}else{
					spr_name = string.Format("player_bustup_A_{0:D4}",Id);
					bundle_name = gameSystem.getBundleName(Id + 7000);
				}
				// Uses the two-entry table, so fewer patterns are registered than in Make.
				g.mdSpriteEntry_assets(_imgIdx, bundle_name, spr_name, _simple_ptn, _ptnTop);	// 立絵ロード

				// バトルの場合はボイスはオミット

				return true;
			}

			return false;
		}

		public bool MakeHermes(
				int aImgIdx	// スプライト画像格納エリア番号 
			,	int aPtnTop	// 転送先パターン番号の先頭パターンインデックス 
		) {
			// Loads a fixed resource id with the default face position and the non-transformed
			// image, with no PARAM_MAGICGIRL check and no voices.
			if(0 <= _imgIdx){
				// 初期化可能にして2度目を助ける
				Release();
			}			
			Face = EFace.Nil;
			
			// ヘルメス用固定ダミーデータ.
			Id = 998;
			// パート番号　保持しておいて呼出し元からのパート移動、差し替えを可能に
			_imgIdx = aImgIdx;
			// パターン先頭インデックス
			// 結果からの再設定しか受け付けないようにして不整合を防ぐ
			_ptnTop = aPtnTop;
			// 顔座標保存
			_faceX = 252;
			_faceY = 164;

			// ゲーム画面の別角度頭身はオフセット0に戻す
			OffsetX = 0;
			OffsetY = 0;

			bBtlCutIn = false;

			string spr_name;
			string bundle_name;
			spr_name = string.Format("player_bustup_A_{0:D4}",Id);
			bundle_name = gameSystem.getBundleName(Id + 7000);

			g.mdSpriteEntry_assets(_imgIdx, bundle_name, spr_name, _sprite_ptn, _ptnTop);	// 立絵ロード

			// ボイスは読まない
			return true;
		}

		// データ確保領域を開放する
		public void Release(){
			// Acts only while a slot is held; the voices are unloaded before the sprite slot is
			// freed.
			if(0 <= _imgIdx){
				// ロードしたボイスを解放する
				UnloadVoice();
				
				// スプライトソース開放
				g.mdSpriteFree( _imgIdx );
				// 他を元に戻す
				_imgIdx = -1;
			}
		}
		
		//=============================================================
		// Summary		立絵の着せ替え
		//=============================================================
		public bool Change( int aId, bool aIsTrans, int aFaceX = 252, int aFaceY = 164  ){
			// Needs an earlier load: it reuses the stored slot and pattern index, and returns true
			// whenever a slot is held, whatever Make returns.
			if(0 <= _imgIdx){
				// 魔法少女IDが指定された
				Make( aId, aIsTrans, _imgIdx, _ptnTop, aFaceX, aFaceY );
				
				return true;
			}
			return false;
		}

		// 57対策でリソース57の属性に変更
		public void ChangeDef(){
			// Reloads resource index 57 into the current slot with the default face position.
			Make( 57, false, _imgIdx, _ptnTop, 252, 164 );
		}


		// 描画
		public void Draw(int aX, int aY, int aScaleX = 100, int aScaleY = 100)
		{
			// White tint at full alpha, without additive blending.
			Draw(aX, aY, unchecked((int)0xFFFFFFFF), 100, aScaleX, aScaleY, false);
		}

		//! Magica クラス用スプライト表示 
		public void Draw(int aX, int aY, int aRGB, int aAlpha = 100, int aScaleX = 100, int aScaleY = 100, bool aIsAlphaAdd = false)
		{
			int lX = aX + OffsetX;
			int lY = aY + OffsetY;

			// 一応、パターンのスタートは0以上か調べておく
			if (_ptnTop < 0)
			{
				// Nothing is drawn until a pattern index has been set.
				return;
			}

			// 描画
			g.mdSpriteDrawColor( _ptnTop, lX, lY, aRGB, aAlpha, aScaleX, aScaleY, aIsAlphaAdd );		// 体

			int	lFacePtn = -1;	// 感情画像なしは-1
			switch ( Face )
			{
				case EFace.Nil:			break;
				case EFace.Grad:		lFacePtn = 1;		break;
				case EFace.Angry:		lFacePtn = 2;		break;
				case EFace.Shy:			lFacePtn = 3;		break;
				case EFace.Surpriz:		lFacePtn = 4;		break;
				case EFace.Sad:			lFacePtn = 5;		break;
			}

			if( 0 <= lFacePtn){
				// The face offset scales with the sprite: at scale 50 the default 252,164 becomes
				// 126,82 from the body position, with integer division.
				int	lFaceX = lX + _faceX*aScaleX/100;
				int	lFaceY = lY + _faceY*aScaleY/100;
				g.mdSpriteDrawColor( _ptnTop + lFacePtn, lFaceX, lFaceY, aRGB, aAlpha, aScaleX, aScaleY, aIsAlphaAdd);		 // 小顔
				
			}
		}

		// テクスチャの一部分を切り出して表示する機能 上とおんなじ描画だけど、部分切り.
		public void DrawRange(int aX, int aY, int aW, int aH ){
			int lX = aX + OffsetX;
			int lY = aY + OffsetY;
			// Draws only an aW by aH part of the body pattern, in white at full alpha.
			g.mdSpriteDrawRangeG( _ptnTop, lX, lY, aW, aH, unchecked((int)0xFFFFFFFF), 100 , false );		//  0:体を表示、左上表示
		}

		//! ペット用スプライト表示
		public void PetDraw(int aX, int aY, int aScaleX = 100, int aScaleY = 100)
		{
			PetDraw(aX, aY, unchecked((int)0xFFFFFFFF), 100, aScaleX, aScaleY, false);
		}

		//! ペット用スプライト表示
		public void PetDraw(int aX, int aY, int aRGB, int aAlpha = 100, int aScaleX = 100, int aScaleY = 100, bool aIsAlphaAdd = false)
		{
			int lX = aX + OffsetX;
			int lY = aY + OffsetY;
			int	lAlpha = aAlpha;

			// The pet is pattern _ptnTop + 6.
			g.mdSpriteDrawColor( _ptnTop+6, lX, lY, aRGB, lAlpha, aScaleX, aScaleY, aIsAlphaAdd );		// ペット描画.
		}

		// ボイス関連
		//============================================================
		//summary=各ボイスデータリクエスト
		// aVoiceNo = 喋らせたいボイス番号
		//============================================================
		public void VoiceReq(int aVoiceNo){
			// ゲーム用のボイスリソース読み込んでない場合は何もしない
			if (
					null != _audioClip
				&&	ArrayExtension.IsAccess(_audioClip, aVoiceNo)
			){
				// Does nothing when the clip array is missing, the index is out of range, or that
				// clip failed to load; any voice that is playing is stopped first.
				if( _audioClip[aVoiceNo] != null ){
					Velroren.SndDrv.voice_stop();
					Velroren.SndDrv.voice_req_clip( _audioClip[aVoiceNo] );
				}
			}
		}

		// 立ち絵ボイスロード.
		AudioClip[]		_audioClip;

		// v2.9.0 asset bundle対応
		// v2.9.8.0 アペンドデータファイルのアセットバンドル化に対応.
		// ボイスを読んでおく.
		private void LoadVoice( int aId ){
			// The bundle name comes from Id plus an offset, as with the images.
			string bundle_name = gameSystem.getBundleName(Id + 5000);

			// Holds KEY_DIR_18 clips named from 01 upward, so index 0 holds clip 01.
			_audioClip = new AudioClip[KEY_DIR_18];
			for( int lCnt = 0; lCnt < _audioClip.Length; ++lCnt ){
				string voiceName = string.Format("{0:00}",lCnt+1);	// 頭に0のついた01〜
				_audioClip[lCnt] = Velroren.SndDrv.voi_load_name( bundle_name, voiceName );
				// Falls back to the name with the voice_ prefix; a clip missing under both names
				// is logged and left null, which VoiceReq skips.
				if( _audioClip[lCnt] == null ){
					// 読み込めなければ voice_ の付いた旧名称で読み直す.
					voiceName = string.Format("voice_{0:00}",lCnt+1);
					_audioClip[lCnt] = Velroren.SndDrv.voi_load_name( bundle_name, voiceName );
					if( _audioClip[lCnt] == null ){
						MdDebug.Log("ERROR:LoadVoice "+gameSystem.get_file_name(bundle_name)+" / "+voiceName+" 読み込み失敗");
					}
				}
			}
		}
	}
}
