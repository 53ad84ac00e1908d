/*
 * Holds the visual side of event scripts: up to 16 3D models in _eveChr, named effects in _eveEfe,
 * two 2D and two 3D viewport rects, and a list of overlays keyed by kind and tag. Request methods
 * only record state or create GameObjects. event_3d_ctrl advances model moves, colour fades and 2D
 * viewport timers by a fixed 1/FPS per call. event_paint_ctrl draws one layer of overlays, fading
 * their alpha in over their time. event_3d_free destroys models, effects and overlay objects, and
 * event_3d_init calls it and resets every viewport to the full 1136x640.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	イベントの3Dキャラ・エフェクト・カメラと、画面に重ねる枠・窓・文字・矩形・スプライト
public partial class gameSystem
{
	/// <summary>
	/// One scripted model. mode is its model number; from/to with cnt/time drive a linear move, and
	/// colFrom/colTo with colCnt/colTime drive a colour fade.
	/// </summary>
	private class CEveChr
	{
		public GameObject obj;
		public int mode;
		public int layer;
		public Vector3 from, to;
		public Color colFrom, colTo;
		public float time, cnt;
		public float colTime, colCnt;
	}

	private class CEveOverlay
	{
		public string kind;				// WAKU / WINDOW / STR / PARA_WIN / RECT / SPRITE
		public string tag;
		public int layer;
		public RectInt rect;
		public int color;
		public int alpha;
		public int ds;					// 文字の描き方（eve_ds_type_get）
		public bool dark;				// 暗い窓
		public string text;
		public float time, cnt;
		public GameObject obj;
	}

	/// <summary>
	/// Sixteen model slots; a null entry is free.
	/// </summary>
	private CEveChr[] _eveChr = new CEveChr[16];
	private List<CEveOverlay> _eveOverlay = new List<CEveOverlay>();
	/// <summary>
	/// Each 2D viewport counts as finished once its count reaches its time.
	/// </summary>
	private Rect[] _eveView2d = new Rect[2];
	private float[] _eveView2dTime = new float[2];
	private float[] _eveView2dCnt = new float[2];
	private Rect[] _eveView3d = new Rect[2];
	/// <summary>
	/// Names returned by CBtlEffect.Play, kept so event_efe_kill and event_3d_free can stop them.
	/// </summary>
	private List<string> _eveEfe = new List<string>();

	private void event_3d_init()
	{
		// Freeing first means a second init does not leave old models or overlays behind.
		event_3d_free();
		for (int i = 0; i < _eveView2d.Length; i++)
		{
			_eveView2d[i] = new Rect(0, 0, 1136, 640);
			_eveView2dTime[i] = _eveView2dCnt[i] = 0;
			_eveView3d[i] = new Rect(0, 0, 1136, 640);
		}
	}

	private void event_3d_free()
	{
		for (int i = 0; i < _eveChr.Length; i++) event_chr_kill(i);
		foreach (string name in _eveEfe) CBtlEffect.Stop(name);
		_eveEfe.Clear();
		foreach (CEveOverlay o in _eveOverlay) if (o.obj != null) UnityEngine.Object.Destroy(o.obj);
		_eveOverlay.Clear();
	}

	//	aMode 0:キャラの移動・色を進める 1:2Dビューポートの時間を進める
	private void event_3d_ctrl(int aMode)
	{
		// The step is fixed rather than measured, so a 2-second move at 30 FPS takes 60 calls
		// however long the frames really take.
		float dt = 1f / Renvitor.Def.FPS;
		if (aMode == 0)
		{
			foreach (CEveChr c in _eveChr)
			{
				if (c == null || c.obj == null) continue;
				// A model that has never been given a move has time and cnt both 0 and is skipped.
				if (c.cnt < c.time)
				{
					c.cnt = Math.Min(c.cnt + dt, c.time);
					c.obj.transform.localPosition = Vector3.Lerp(c.from, c.to, c.cnt / c.time);
				}
				if (c.colCnt < c.colTime)
				{
					c.colCnt = Math.Min(c.colCnt + dt, c.colTime);
					// Only the first Renderer found under the model is recoloured.
					Renderer r = c.obj.GetComponentInChildren<Renderer>();
					if (r != null) r.material.color = Color.Lerp(c.colFrom, c.colTo, c.colCnt / c.colTime);
				}
			}
		}
		else
		{
			for (int i = 0; i < _eveView2dCnt.Length; i++)
			{
				if (_eveView2dCnt[i] < _eveView2dTime[i]) _eveView2dCnt[i] = Math.Min(_eveView2dCnt[i] + dt, _eveView2dTime[i]);
			}
		}
	}

	//	2Dビューポートの移動が終わっているか
	private bool eve_view2d_draw_chk(int aIdx)
	{
		// An index out of range counts as finished, so it never holds up a caller.
		return aIdx < 0 || aIdx >= _eveView2dCnt.Length || _eveView2dCnt[aIdx] >= _eveView2dTime[aIdx];
	}

	private void event_camera_set(Vector3 aPos, Vector3 aRot, float aFview, float aTime, string aEase)
	{
		set_3d_camera(aPos, aRot, aFview, aTime, 0, aEase);
	}

	private void eve_view3d_req(int aIdx, Rect aRect, float aTime, string aEase)
	{
		if (0 <= aIdx && aIdx < _eveView3d.Length) _eveView3d[aIdx] = aRect;
	}

	private void eve_view2d_req(int aIdx, Rect aRect, float aTime, string aEase)
	{
		if (0 <= aIdx && aIdx < _eveView2d.Length)
		{
			// A new request restarts the viewport timer from 0.
			_eveView2d[aIdx] = aRect;
			_eveView2dTime[aIdx] = aTime;
			_eveView2dCnt[aIdx] = 0;
		}
	}

	//	空き番号（aIndex 指定時はそのモデルの aIndex 番目）を返す
	private int event_chr_idx_get(int aMode, int aIndex = -1)
	{
		// With aIndex below 0, returns the first free slot. Otherwise returns the aIndex-th
		// (0-based) live slot whose mode equals aMode: with mode-7 models in slots 2 and 5, aIndex
		// 1 gives 5. Returns -1 when nothing matches.
		int n = 0;
		for (int i = 0; i < _eveChr.Length; i++)
		{
			if (aIndex < 0)
			{
				if (_eveChr[i] == null) return i;
			}
			else if (_eveChr[i] != null && _eveChr[i].mode == aMode)
			{
				if (n == aIndex) return i;
				n++;
			}
		}
		return -1;
	}

	private Vector3 event_chr_pos_get(float aX, float aY, float aZ)
	{
		return new Vector3(aX, aY, aZ);
	}
	private Vector3 event_chr_rot_get(float aRot)
	{
		return new Vector3(0, aRot, 0);
	}
	private Vector3 event_chr_sca_get(float aSca)
	{
		return new Vector3(aSca, aSca, aSca);
	}

	private void event_chr_make(int aIdx, int aMode, Vector3 aPos, Vector3 aRot, Vector3 aSca, int aFlg, int aType, int aLayer)
	{
		// An out-of-range slot is ignored, and any model already in the slot is destroyed first.
		if (aIdx < 0 || aIdx >= _eveChr.Length) return;
		event_chr_kill(aIdx);
		// Model 12 loads "cha/efe012", and the object is named "efe012".
		string name = mdl_dat_name_get(aMode);
		GameObject prefab = Resources.Load(name) as GameObject;
		// A missing prefab still yields an empty GameObject, so the slot is filled either way.
		GameObject obj = (prefab != null) ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		obj.name = mdl_chr_name_get(name);
		obj.transform.localPosition = aPos;
		obj.transform.localEulerAngles = aRot;
		obj.transform.localScale = aSca;
		obj.layer = aLayer;
		CEveChr c = new CEveChr();
		c.obj = obj;
		c.mode = aMode;
		c.layer = aLayer;
		// from and to are equal, so the model stays put until event_chr_mov_set.
		c.from = c.to = aPos;
		_eveChr[aIdx] = c;
	}

	private void event_chr_col_set(int aIdx, float aR, float aG, float aB, float aA, float aTime, string aEase)
	{
		CEveChr c = _eveChr[aIdx];
		if (c == null || c.obj == null) return;
		Renderer r = c.obj.GetComponentInChildren<Renderer>();
		// The fade starts from the current material colour, or from white when there is no
		// Renderer. Components given as 0–255 are divided by 255.
		c.colFrom = (r != null) ? r.material.color : Color.white;
		c.colTo = new Color(aR / 255f, aG / 255f, aB / 255f, aA / 255f);
		// At least one step, so the Lerp fraction never divides by zero.
		c.colTime = Math.Max(aTime, 1f / Renvitor.Def.FPS);
		c.colCnt = 0;
	}

	private void event_chr_mov_set(int aIdx, float aX, float aY, float aZ, float aTime, string aEase)
	{
		CEveChr c = _eveChr[aIdx];
		if (c == null || c.obj == null) return;
		c.from = c.obj.transform.localPosition;
		// The move is relative: a model at (0,1,0) moved by (2,0,0) ends at (2,1,0).
		c.to = c.from + new Vector3(aX, aY, aZ);
		c.time = Math.Max(aTime, 1f / Renvitor.Def.FPS);
		c.cnt = 0;
	}

	private void event_chr_layer_set(int aIdx, int aLayer)
	{
		CEveChr c = _eveChr[aIdx];
		if (c == null || c.obj == null) return;
		c.layer = aLayer;
		c.obj.layer = aLayer;
	}

	private void event_chr_vis(int aIdx, int aVis)
	{
		CEveChr c = _eveChr[aIdx];
		if (c != null && c.obj != null) c.obj.SetActive(aVis != 0);
	}

	private void event_chr_kill(int aIdx)
	{
		CEveChr c = _eveChr[aIdx];
		if (c != null && c.obj != null) UnityEngine.Object.Destroy(c.obj);
		// The slot is freed at once; Unity destroys the object at the end of the frame.
		_eveChr[aIdx] = null;
	}

	private void event_chr_anim_set(int aIdx, string aAnim)
	{
		CEveChr c = _eveChr[aIdx];
		if (c == null || c.obj == null) return;
		Animation anim = c.obj.GetComponentInChildren<Animation>();
		if (anim != null) anim.Play(aAnim);
	}

	//	"C" は画面中央、数値はそのまま
	private Vector2 event_2d_pos_get(string aX, string aY)
	{
		// "C" gives 568, 320, the centre of the 1136x640 screen.
		float x = aX.Equals("C") ? 568f : float_Parse(aX);
		float y = aY.Equals("C") ? 320f : float_Parse(aY);
		return new Vector2(x, y);
	}

	private void event_efe2d_req(int aNum, float aX, float aY, float aRot, float aSpeed, int aOrd)
	{
		// Only a non-empty name from CBtlEffect.Play is recorded for stopping later.
		string name = CBtlEffect.Play(aNum, (int)aX, (int)aY);
		if (!string.IsNullOrEmpty(name)) _eveEfe.Add(name);
	}

	private void event_efe3d_req(int aNum, Vector3 aPos, Vector3 aRot, float aSpeed, int aOrd)
	{
		string name = CBtlEffect.Play(aNum, (int)aPos.x, (int)aPos.y);
		if (!string.IsNullOrEmpty(name)) _eveEfe.Add(name);
	}

	private void event_efe_kill(string aName)
	{
		// Stops every effect whose name starts with aName. The list is walked backwards so
		// RemoveAt does not skip entries. Killing "efe012" stops "efe012_0" and "efe012_1".
		for (int i = _eveEfe.Count - 1; i >= 0; i--)
		{
			if (_eveEfe[i].StartsWith(aName))
			{
				CBtlEffect.Stop(_eveEfe[i]);
				_eveEfe.RemoveAt(i);
			}
		}
	}

	//---------------------------------------------------------------
	//	重ね描き
	//---------------------------------------------------------------
	private CEveOverlay _eveOverlayAdd(string aKind, string aTag, int aLayer, float aTime)
	{
		// An existing overlay with the same kind and tag is removed from any layer first, so there
		// is only ever one per kind and tag. A new overlay starts white at alpha 100; with time 0
		// it shows at once.
		_eveOverlayOff(aKind, aTag, -1);
		CEveOverlay o = new CEveOverlay();
		o.kind = aKind;
		o.tag = aTag;
		o.layer = aLayer;
		o.time = aTime;
		o.alpha = 100;
		o.color = 0xffffff;
		o.text = string.Empty;
		_eveOverlay.Add(o);
		return o;
	}
	private void _eveOverlayOff(string aKind, string aTag, int aLayer)
	{
		for (int i = _eveOverlay.Count - 1; i >= 0; i--)
		{
			CEveOverlay o = _eveOverlay[i];
			// A negative aLayer matches every layer.
			if (o.kind == aKind && o.tag == aTag && (aLayer < 0 || o.layer == aLayer))
			{
				if (o.obj != null) UnityEngine.Object.Destroy(o.obj);
				_eveOverlay.RemoveAt(i);
			}
		}
	}
	//	画面座標の物を作る（左上原点、下向きが +Y）
	private GameObject _eveOverlayObj(string aName, float aX, float aY)
	{
		GameObject obj = new GameObject(aName);
		// Y is negated, so screen coordinates with a top-left origin map onto Unity's upward Y.
		obj.transform.localPosition = new Vector3(aX, -aY, 0);
		return obj;
	}

	//	タップを促す枠
	private void eve_waku_req(string aType, RectInt aRect, RectInt aTapRect, int aIdx)
	{
		// aIdx becomes the layer. The drawn rect and the tap area registered as input area 10 are
		// separate rects.
		CEveOverlay o = _eveOverlayAdd("WAKU", aType, aIdx, 0);
		o.rect = aRect;
		mdInputAreaReq(10, aTapRect.x, aTapRect.y, aTapRect.width, aTapRect.height);
	}
	private void eve_waku_off(string aType)
	{
		_eveOverlayOff("WAKU", aType, -1);
	}

	private void eve_win_req(string aTag, Rect aRect, string aWinType, string aText, int aIdx)
	{
		CEveOverlay o = _eveOverlayAdd("WINDOW", aTag, aIdx, 0);
		o.rect = new RectInt((int)aRect.x, (int)aRect.y, (int)aRect.width, (int)aRect.height);
		o.text = aText;
		// The window is dark only when the type is exactly "DARK".
		o.dark = aWinType.Equals("DARK");
	}
	private void eve_win_off(string aTag)
	{
		_eveOverlayOff("WINDOW", aTag, -1);
	}

	private void eve_str_req(string aText, string aTag, Vector2 aPos, int aLine, int aSpeed, int aColTxt, int aColWaku, int aDsType, int aFontType, float aTime, string aEase)
	{
		// Text always goes on layer 2, and '/' becomes a line break.
		CEveOverlay o = _eveOverlayAdd("STR", aTag, 2, aTime);
		o.rect = new RectInt((int)aPos.x, (int)aPos.y, 0, 0);
		o.text = aText.Replace("/", "\n");
		o.color = aColTxt;
		o.ds = aDsType;
	}
	private void eve_str_off(string aTag)
	{
		_eveOverlayOff("STR", aTag, -1);
	}

	//	ステータス窓（プレハブ Prefabs/Pref_ParaWin_<種類>）
	private void eve_para_win_req(string aType, Vector2 aPos, int aAlpha, int aIdx, float aTime, string aEase)
	{
		// An out-of-range slot is ignored, and a window already in the slot is destroyed first.
		if (aIdx < 0 || aIdx >= eve_para_win_gobj.Length) return;
		if (eve_para_win_gobj[aIdx] != null) UnityEngine.Object.Destroy(eve_para_win_gobj[aIdx]);
		GameObject prefab = Resources.Load("Prefabs/Pref_ParaWin_" + aType) as GameObject;
		// A missing prefab gives an empty object at the same position instead.
		GameObject obj = (prefab != null) ? (GameObject)UnityEngine.Object.Instantiate(prefab) : _eveOverlayObj("ParaWin_" + aType, aPos.x, aPos.y);
		// The object is renamed to aType, and eve_para_win_off finds windows by that name, closing
		// every slot with it.
		obj.name = aType;
		obj.transform.localPosition = new Vector3(aPos.x, -aPos.y, 0);
		TextMesh text = obj.GetComponentInChildren<TextMesh>();
		// The first TextMesh under the window shows the script variable "ID".
		if (text != null) text.text = eve_hensu_get("ID").ToString();
		eve_para_win_gobj[aIdx] = obj;
	}
	private void eve_para_win_off(string aType)
	{
		for (int i = 0; i < eve_para_win_gobj.Length; i++)
		{
			if (eve_para_win_gobj[i] != null && eve_para_win_gobj[i].name == aType)
			{
				UnityEngine.Object.Destroy(eve_para_win_gobj[i]);
				eve_para_win_gobj[i] = null;
			}
		}
	}

	private void eve_rect_req(string aTag, RectInt aRect, int aArgb, int aIdx, float aTime, string aEase)
	{
		CEveOverlay o = _eveOverlayAdd("RECT", aTag, aIdx, aTime);
		o.rect = aRect;
		o.color = aArgb & 0xffffff;
		// The top byte of the ARGB value is scaled to 0–100 in integer maths: 0x80 gives
		// 128*100/255 = 50. The low 24 bits are the colour.
		o.alpha = ((aArgb >> 24) & 0xff) * 100 / 255;
	}
	private void eve_rect_off(string aTag)
	{
		_eveOverlayOff("RECT", aTag, -1);
	}

	//	名前の画像を画面に置く
	private void eve_sprite_req(string aName, Pos2Int aPos, int aCol, int aAlpha, int aVType, int aOrder, float aTime, string aEase)
	{
		// The sprite name is the tag and the order is the layer, so one sprite per name is kept.
		CEveOverlay o = _eveOverlayAdd("SPRITE", aName, aOrder, aTime);
		o.rect = new RectInt(aPos.x, aPos.y, 0, 0);
		o.color = aCol;
		o.alpha = aAlpha;
		o.obj = _eveOverlayObj(aName, aPos.x, aPos.y);
		SpriteRenderer sr = o.obj.AddComponent<SpriteRenderer>();
		sr.sprite = Resources.Load<Sprite>("event/" + aName);
		// The colour bytes and the 0–100 alpha are converted to 0–1 for the SpriteRenderer.
		sr.color = new Color(((aCol >> 16) & 0xff) / 255f, ((aCol >> 8) & 0xff) / 255f, (aCol & 0xff) / 255f, aAlpha / 100f);
		sr.sortingOrder = aOrder;
	}
	private void eve_sprite_off(string aName, int aOrder)
	{
		_eveOverlayOff("SPRITE", aName, -1);
	}

	//	重ね描きを層ごとに描く（0:背面 1:3Dの前 2:最前面）
	private void event_paint_ctrl(int aLayer)
	{
		float dt = 1f / Renvitor.Def.FPS;
		foreach (CEveOverlay o in _eveOverlay)
		{
			// The layer 2 pass also draws every overlay with a layer above 2. Kinds without a case
			// below, such as SPRITE, only have their fade counter advanced here.
			if (o.layer != aLayer && !(aLayer == 2 && o.layer > 2)) continue;
			int a = o.alpha;
			if (o.cnt < o.time)
			{
				o.cnt = Math.Min(o.cnt + dt, o.time);
				// The alpha fades in linearly: alpha 100 with time 0.5 at 30 FPS gives 20 after
				// three passes. The counter advances only in the pass for that overlay's layer.
				a = (int)(a * o.cnt / o.time);
			}
			switch (o.kind)
			{
			case "RECT":
				fillRect_halfRGB(o.rect.x, o.rect.y, o.rect.width, o.rect.height, o.color, a, 0);
				break;
			case "WAKU":
				// Frames are always drawn in 0xffff40; their alpha is not applied.
				__setColor(gameLibWork, 0xffff40);
				drawRectLine(o.rect.x, o.rect.y, o.rect.width, o.rect.height, 4);
				break;
			case "WINDOW":
				{
					MdWinDrawParts parts = new MdWinDrawParts(EWinType.WinZ1, o.dark ? EWinWall.Dark : EWinWall.Light);
					mdWindowDraw(o.rect.x, o.rect.y, o.rect.width, o.rect.height, ref parts, -1, a);
					if (o.text.Length > 0)
					{
						mdStringSize(KEY_DIR_10);
						mdStringColor(-1);
						// The window text is drawn at the window's centre point.
						mdStringDraw(o.text, o.rect.x + o.rect.width / 2, o.rect.y + o.rect.height / 2, 1);
					}
				}
				break;
			case "STR":
				mdStringSize(KEY_DIR_10);
				mdStringColor(o.color);
				mdStringDraw(o.text, o.rect.x, o.rect.y, o.ds & 1);
				break;
			}
		}
	}

	//---------------------------------------------------------------
	//	ガチャ演出
	//---------------------------------------------------------------
	//	引いた物を持ち物に入れ、代金を払ってからセーブする（終わりは GSYS.cgi_end_chk で待つ）
	private void event_gacya_save()
	{
		// Result and bonus items are added first, then the price is paid, and only then does
		// Save(false) start.
		GSYS.cgi_gacha_result.ForEach(gacya_result_get);
		GSYS.cgi_gacha_bonus.ForEach(gacya_result_get);
		gacya_pay(m_GacyaPay);
		data_download_now = true;
		CServerBridge.Save(false);
	}

	private void event_gacya_end()
	{
		// Script table, images and 3D objects are torn down before line_event_init.
		line_event_adv_clr();
		line_image_tbl_clr();
		event_3d_free();
		line_event_init(-1, false);
	}
}
