using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class gameSystem
{
	/*******************************/
	/* 描画リクエスト層 : 画面・カメラ */

	private const int REQ_MAX = 8192;		// 1レイヤーのリクエスト数
	private const int LAYER_MAX = 32;		// カメラレイヤー数 ( Unity のレイヤー数 ) 31 はミラー用
	private const int TEX_MAX = 1024;		// tex_tbl : 0-597 画像 598 キャプチャ 599- フォント 640- mdSprite
	private const int MD_TEX_TOP = 640;

	public int screen_width = 1136;
	public int screen_height = 640;
	public int screen_ofx;
	public int screen_ofy;
	public int screen_rotate;
	public int disp_size_ofs;
	public int disp_width;
	public int disp_height;
	public int x_max = 1136;
	public int y_max = 640;
	public float view_scale = 1f;
	public float view_x;
	public float view_y;
	public float draw_ofx;
	public float draw_ofy;
	public float pofs;
	public float draw_pofs;
	public int draw_pos_bai_flg;
	public int draw_cut_bai_flg;
	public int chr_draw_scale_half_flg;
	public static int sprite_hanten_flg;
	public static int sys_draw_image_alpha_flg;
	public static int dynamic_recalc_flg;

	public int cam_layer = 1;
	public int end_cam_layer = 1;
	public float[] layer_zoom = new float[LAYER_MAX] { 1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1 };
	public GameObject gcam;
	public GameObject gobj2d;
	public GameObject[] gcam_tbl = new GameObject[LAYER_MAX];
	public GameObject[] gobj2d_tbl = new GameObject[LAYER_MAX];
	private List<GameObject>[] req_obj_pool = new List<GameObject>[LAYER_MAX];
	public int g3d_req_cnt;

	// リクエスト : 頂点４つ・色・UV・テクスチャ番号 ( -1 で塗り ) ・文字列
	public int req_cnt;
	public Vector3[][] req_vert = req_new<Vector3>();
	public Color[][] req_col = req_new<Color>();
	public Vector2[][] req_uv = req_new<Vector2>();
	public int[] req_vcnt = new int[REQ_MAX];
	public int[] req_flg = new int[REQ_MAX];
	public int[] req_tno = req_tno_new();
	private string[] req_str = new string[REQ_MAX];
	private int[] req_fsize = new int[REQ_MAX];
	public Color req_col2 = Color.white;

	public int clip_x, clip_y, clip_w = 1136, clip_h = 640;
	public bool clip_enable_flg = true;
	public int[][] save_clip = new int[16][] { new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4], new int[4] };
	public int save_clip_idx;
	public int[] e_pos = new int[2];
	public static long BFIXED;
	public float PI = (float)Math.PI;
	public int search_fixpi = 12867;		// π ( 4096 倍 : _atan2 の単位 )
	public int[] sin90_tbl = sin90_make();	// sin 0～90 度 ( _KEY_DIR_4 倍 )
	public static int[] num_keta_tbl;
	public float[] next_icon_alpha = new float[4];

	private static T[][] req_new<T>()
	{
		var a = new T[REQ_MAX][];
		for (int i = 0; i < REQ_MAX; i++) a[i] = new T[4];
		return a;
	}

	private static int[] sin90_make()
	{
		var a = new int[91];
		for (int i = 0; i <= 90; i++) a[i] = (int)Math.Round(Math.Sin(i * Math.PI / 180.0) * _KEY_DIR_4);
		return a;
	}

	private static int[] req_tno_new()
	{
		var a = new int[REQ_MAX];
		for (int i = 0; i < REQ_MAX; i++) a[i] = -1;
		return a;
	}

	/// <summary>
	/// Finds or makes the camera ("camera N") and the 2D object parent of every layer and works out
	/// the scale from the w x h game screen to the device screen, kept centred.
	/// </summary>
	public void g2d_init(int w, int h)
	{
		disp_width = camera.pixelWidth;
		disp_height = camera.pixelHeight;
		view_scale = Math.Min((float)disp_width / w, (float)disp_height / h);
		view_x = (disp_width - w * view_scale) / 2;
		view_y = (disp_height - h * view_scale) / 2;

		for (int i = 0; i < LAYER_MAX; i++)
		{
			GameObject c = GameObject.Find("camera " + i);
			if (c == null)
			{
				c = new GameObject("camera " + i);
				c.AddComponent<Camera>();
				c.SetActive(false);
			}
			gcam_tbl[i] = c;
			gobj2d_tbl[i] = new GameObject("gobj2d " + i);
			gobj2d_tbl[i].layer = i;
			req_obj_pool[i] = new List<GameObject>();
		}
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];
	}

	/// <summary>Starts a frame: nothing drawn yet, the first layer, the whole screen as clip.</summary>
	public void req_init()
	{
		for (int i = 0; i < LAYER_MAX; i++)
		{
			if (req_obj_pool[i] == null) continue;
			foreach (GameObject o in req_obj_pool[i]) if (o != null && o.activeSelf) o.SetActive(false);
		}
		req_cnt = 0;
		cam_layer = 1;
		g3d_req_cnt = 0;
		md_frame++;
		save_clip_idx = 0;
		setClip2(-screen_ofx, -screen_ofy, screen_width, screen_height);
	}

	public void g2d_req_init(float zoom)
	{
		g2d_req_init(zoom, -draw_ofx, -draw_ofy, screen_width, screen_height, screen_width / 2 - draw_ofx, screen_height / 2 - draw_ofy, 1);
	}

	/// <summary>
	/// Sets the orthographic camera of the current layer over the w x h area at (x, y), y going
	/// down as in the game. With mode 1 the camera looks at (cx, cy); with 0 at the middle of the
	/// area. zoom 2 shows everything twice as big.
	/// </summary>
	public void g2d_req_init(float zoom, float x, float y, float w, float h, float cx, float cy, int mode)
	{
		if (gcam_tbl[cam_layer] == null) return;
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];
		if (mode == 0)
		{
			cx = x + w / 2;
			cy = y + h / 2;
		}
		if (zoom <= 0) zoom = 1;

		Camera cam = gcam.GetComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = h / 2 / zoom;
		cam.depth = cam_layer * 10;
		cam.cullingMask = 1 << cam_layer;
		cam.clearFlags = CameraClearFlags.Depth;
		float rx = Mathf.Clamp01((view_x + (x + draw_ofx) * view_scale) / disp_width), ry = Mathf.Clamp01((disp_height - view_y - (y + draw_ofy + h) * view_scale) / disp_height);
		cam.rect = new Rect(rx, ry, Math.Min(1 - rx, w * view_scale / disp_width), Math.Min(1 - ry, h * view_scale / disp_height));
		// Turned over on x so that y grows downwards on the screen, as the game counts it.
		cam.transform.position = new Vector3(cx, cy, 1000);
		cam.transform.rotation = Quaternion.Euler(180, 0, 0);
		gcam.SetActive(true);
		gobj2d.SetActive(true);
	}

	/// <summary>
	/// Puts the requests of the current layer on its objects and moves on to the next layer.
	/// mode 1 moves on only when something was requested; mode 2 always does, so that what is put
	/// on the layer by other means (particles) stays under what comes next.
	/// </summary>
	public void req_flush(int mode)
	{
		if (req_cnt == 0 && mode != 2) return;
		List<GameObject> pool = req_obj_pool[cam_layer];
		int n = 0;
		if (pool != null)
		{
			for (int i = 0; i < req_cnt; i++)
			{
				if (req_vcnt[i] == 0) continue;
				req_obj_put(req_obj_get(pool, n, req_str[i] != null), i, n);
				n++;
			}
			for (int i = n; i < pool.Count; i++) if (pool[i].activeSelf) pool[i].SetActive(false);
		}
		for (int i = 0; i < req_cnt; i++)
		{
			req_vcnt[i] = 0;
			req_tno[i] = -1;
			req_str[i] = null;
		}
		req_cnt = 0;
		if (cam_layer < LAYER_MAX - 2) cam_layer++;
	}

	private GameObject req_obj_get(List<GameObject> pool, int n, bool text)
	{
		GameObject o = n < pool.Count ? pool[n] : null;
		if (o != null && (o.GetComponent<TextMesh>() != null) != text)
		{
			UnityEngine.Object.Destroy(o);
			o = null;
		}
		if (o == null)
		{
			o = new GameObject(text ? "text" : "quad");
			o.transform.parent = gobj2d_tbl[cam_layer].transform;
			if (text)
			{
				o.AddComponent<MeshRenderer>();
				o.AddComponent<TextMesh>().anchor = TextAnchor.UpperLeft;
			}
			else
			{
				o.AddComponent<MeshFilter>().mesh = new Mesh();
				o.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprites/Default"));
			}
			if (n < pool.Count) pool[n] = o; else pool.Add(o);
		}
		o.layer = cam_layer;
		if (!o.activeSelf) o.SetActive(true);
		return o;
	}

	private static readonly int[] quad_tri = { 0, 1, 2, 0, 2, 3 };
	private static readonly int[] tri_tri = { 0, 1, 2 };

	/// <summary>Request i onto object o: its place is its first corner; order n is its draw order.</summary>
	private void req_obj_put(GameObject o, int i, int n)
	{
		Vector3 p = req_vert[i][0];
		o.transform.localPosition = p;
		MeshRenderer mr = o.GetComponent<MeshRenderer>();
		mr.sortingOrder = cam_layer * REQ_MAX + n;
		if (req_str[i] != null)
		{
			TextMesh tm = o.GetComponent<TextMesh>();
			o.name = req_str[i];
			tm.text = req_str[i];
			tm.fontSize = req_fsize[i];
			tm.color = req_col[i][0];
			if (tex_font_res != null && tex_font_res[0] != null) tm.font = tex_font_res[0];
			return;
		}
		int vc = req_vcnt[i];
		var v = new Vector3[vc];
		var uv = new Vector2[vc];
		var c = new Color[vc];
		for (int k = 0; k < vc; k++)
		{
			v[k] = req_vert[i][k] - p;
			uv[k] = req_uv[i][k];
			c[k] = req_col[i][k];
		}
		Mesh m = o.GetComponent<MeshFilter>().mesh;
		m.Clear();
		m.vertices = v;
		m.uv = uv;
		m.colors = c;
		m.triangles = vc == 3 ? tri_tri : quad_tri;
		Texture2D tex = req_tno[i] >= 0 ? tex_tbl[req_tno[i]] : null;
		mr.material.mainTexture = tex;
		mr.material.color = c[0];
		// 0x10 is the additive blend flag (see fillTriangle).
		mr.material.renderQueue = (req_flg[i] & KEY_DIR_4) != 0 ? 3100 : 3000;
		o.name = tex != null ? tex.name : "fill #" + col_hex(c[0].r) + col_hex(c[0].g) + col_hex(c[0].b) + col_hex(c[0].a);
	}

	private static string col_hex(float v) { return Mathf.RoundToInt(Mathf.Clamp01(v) * 255).ToString("x2"); }

	/// <summary>Rotates the corners by deg degrees about (cx, cy), anticlockwise as seen on the screen.</summary>
	private void roll_vert(Vector3[] vert, float deg, float cx, float cy)
	{
		double r = deg * Math.PI / 180.0;
		float s = (float)Math.Sin(r), c = (float)Math.Cos(r);
		for (int i = 0; i < 4; i++)
		{
			float dx = vert[i].x - cx, dy = vert[i].y - cy;
			vert[i] = new Vector3(cx + dx * c + dy * s, cy - dx * s + dy * c, vert[i].z);
		}
	}

	private void set_vert(Vector3[] vert, float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
	{
		set_vert(vert, x0, y0, 0, x1, y1, 0, x2, y2, 0, x3, y3, 0);
	}

	public void set_draw_ofs(int x, int y)
	{
		draw_ofx = x;
		draw_ofy = y;
	}

	/*********************/
	/* 塗り・線・ポリゴン */

	/// <summary>
	/// A w x h quad at (x, y) with a colour a corner, cut to the clip rectangle while clipping is
	/// on. Colours go top-left, top-right, bottom-right, bottom-left.
	/// </summary>
	private void fillRect(float x, float y, float w, float h, int flg, Color col0, Color col1, Color col2, Color col3)
	{
		float x1 = x + w, y1 = y + h;
		if (req_cnt >= REQ_MAX) return;
		if (clip_enable_flg)
		{
			if (x1 < clip_x || y1 < clip_y || x > clip_x + clip_w || y > clip_y + clip_h) return;
			x = Math.Max(x, clip_x);
			y = Math.Max(y, clip_y);
			x1 = Math.Min(x1, clip_x + clip_w);
			y1 = Math.Min(y1, clip_y + clip_h);
		}
		set_vert(req_vert[req_cnt], x, y, x1, y, x1, y1, x, y1);
		req_col[req_cnt][0] = col0;
		req_col[req_cnt][1] = col1;
		req_col[req_cnt][2] = col2;
		req_col[req_cnt][3] = col3;
		req_tno[req_cnt] = -1;
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = flg;
		req_cnt++;
	}

	/// <summary>A one-pixel outline of the w x h box at (x, y).</summary>
	private void drawRect(float x, float y, float w, float h, Color col)
	{
		fillRect(x, y, w, 1, 0, col, col, col, col);
		fillRect(x, y + h - 1, w, 1, 0, col, col, col, col);
		fillRect(x, y, 1, h, 0, col, col, col, col);
		fillRect(x + w - 1, y, 1, h, 0, col, col, col, col);
	}

	/// <summary>
	/// Sets the current colour for fills and text: col is 0xAARRGGBB, and an alpha byte of 0 means
	/// opaque (plain 0xRRGGBB values).
	/// </summary>
	private void __setColor(GameLib app, int col)
	{
		int a = (col >> 24) & 0xff;
		setColor(col & 0xffffff, a == 0 ? 255 : a);
		shared_data.now_col = col;
	}

	/// <summary>Sets the colour of the outline that bold text (bold_type 1) is drawn with.</summary>
	private void setHutiColor(GameLib app, int col)
	{
		bold_col = col;
	}

	/// <summary>flg 1 draws at half alpha, 2 adds the colour (additive blend); others plain.</summary>
	private Color poly_col(int color, int flg, out int blend)
	{
		blend = flg == 2 ? KEY_DIR_4 : 0;
		return new Color(((color >> 16) & 0xff) / 255f, ((color >> 8) & 0xff) / 255f, (color & 0xff) / 255f, flg == 1 ? 0.5f : 1f);
	}

	private void drawLinePoly(int x0, int y0, int x1, int y1, int z, int color, int flg)
	{
		int blend;
		Color c = poly_col(color, flg, out blend);
		drawLine(x0, y0, x1, y1, c, 1, blend);
	}

	private void fillRectPoly(int x, int y, int z, int w, int h, int color, int flg)
	{
		fillRectPolyAng(x, y, z, w, h, color, flg, 0);
	}

	/// <summary>
	/// The part of the ellipse with radii rx, ry about (cx, cy) from angle st to ed (degrees,
	/// 0 to the right, 90 downwards), as a fan of triangles of at most 10 degrees.
	/// </summary>
	private void fillCirclePoly(int rx, int ry, int cx, int cy, int z, int color, int st, int ed, int flg)
	{
		int blend;
		Color c = poly_col(color, flg, out blend);
		for (int a = st; a < ed; a += 10)
		{
			int b = Math.Min(a + 10, ed);
			fillTriangle(cx, cy, cx + rx * cos_f(a), cy + ry * sin_f(a), cx + rx * cos_f(b), cy + ry * sin_f(b), blend, c, c, c);
		}
	}

	private void drawCirclePoly(int rx, int ry, int cx, int cy, int z, int color, int st, int ed, int flg)
	{
		int blend;
		Color c = poly_col(color, flg, out blend);
		for (int a = st; a < ed; a += 10)
		{
			int b = Math.Min(a + 10, ed);
			drawLine(cx + rx * cos_f(a), cy + ry * sin_f(a), cx + rx * cos_f(b), cy + ry * sin_f(b), c, 1, blend);
		}
	}

	private static float cos_f(int deg) { return (float)Math.Cos(deg * Math.PI / 180.0); }
	private static float sin_f(int deg) { return (float)Math.Sin(deg * Math.PI / 180.0); }

	/***************/
	/* 画像 */

	/// <summary>
	/// Draws the w x h cut at (cutx, cuty) of texture no at (x, y), scaled by zx, zy and turned by
	/// turn degrees (clockwise) about (cenx, ceny) of the cut. Colours go top-left, top-right,
	/// bottom-right, bottom-left; hanten mirrors it left to right. Unrotated images are cut to the
	/// clip rectangle.
	/// </summary>
	public void drawImage(int no, float x, float y, float cutx, float cuty, float w, float h, float zx, float zy,
		float turn, float cenx, float ceny, Color col0, Color col1, Color col2, Color col3, int flg, int hanten)
	{
		if (no < 0 || no >= TEX_MAX || tex_tbl[no] == null || req_cnt >= REQ_MAX) return;
		float tw = Math.Max(1, tex_tbl[no].width), th = Math.Max(1, tex_tbl[no].height);
		float x1 = x + w * zx, y1 = y + h * zy;
		float u0 = cutx / tw, u1 = (cutx + w) / tw, v0 = 1 - cuty / th, v1 = 1 - (cuty + h) / th;
		float px = x + cenx * zx, py = y + ceny * zy;
		if (hanten != 0) { float t = u0; u0 = u1; u1 = t; }

		if (turn == 0 && clip_enable_flg)
		{
			if (x1 < clip_x || y1 < clip_y || x > clip_x + clip_w || y > clip_y + clip_h) return;
			float cx0 = Math.Max(x, clip_x), cy0 = Math.Max(y, clip_y);
			float cx1 = Math.Min(x1, clip_x + clip_w), cy1 = Math.Min(y1, clip_y + clip_h);
			if (x1 > x)
			{
				float du = (u1 - u0) / (x1 - x);
				u1 = u0 + (cx1 - x) * du;
				u0 = u0 + (cx0 - x) * du;
			}
			if (y1 > y)
			{
				float dv = (v1 - v0) / (y1 - y);
				v1 = v0 + (cy1 - y) * dv;
				v0 = v0 + (cy0 - y) * dv;
			}
			x = cx0; y = cy0; x1 = cx1; y1 = cy1;
		}
		set_vert(req_vert[req_cnt], x, y, x1, y, x1, y1, x, y1);
		if (turn != 0) roll_vert(req_vert[req_cnt], -turn, px, py);
		req_uv[req_cnt][0] = new Vector2(u0, v0);
		req_uv[req_cnt][1] = new Vector2(u1, v0);
		req_uv[req_cnt][2] = new Vector2(u1, v1);
		req_uv[req_cnt][3] = new Vector2(u0, v1);
		req_col[req_cnt][0] = col0;
		req_col[req_cnt][1] = col1;
		req_col[req_cnt][2] = col2;
		req_col[req_cnt][3] = col3;
		req_tno[req_cnt] = no;
		req_vcnt[req_cnt] = 4;
		req_flg[req_cnt] = flg;
		req_cnt++;
	}

	/// <summary>Draws pattern ptn of app's pattern table (see draw_ptn_sub2) at (x, y), full size.</summary>
	private void draw_ptn(GameLib app, int ptn, int x, int y)
	{
		draw_ptn_sub2(app, ptn, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>Draws the w x h cut at (cx, cy) of the sheet in mdSprite slot idx at (x, y).</summary>
	public void SprReq(int idx, int x, int y, int cx, int cy, int w, int h)
	{
		Color c = Color.white;
		drawImage(MD_TEX_TOP + idx, x, y, cx, cy, w, h, 1, 1, 0, 0, 0, c, c, c, c, 0, 0);
	}

	private void image_ptn_set_name(GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
	{
		java_image_ptn_set_file(app, file, imgIdx, ptnTbl, ptnIdx, pal, cen_flg);
	}

	private void image_ptn_set_name_png(GameLib app, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
	{
		java_image_ptn_set_file_png(app, file, imgIdx, ptnTbl, ptnIdx, pal, cen_flg);
	}

	private void image_ptn_set_name_png_assets(GameLib app, string bundle_name, string file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg)
	{
		java_image_ptn_set_file_png_assets(app, bundle_name, file, imgIdx, ptnTbl, ptnIdx, pal, cen_flg);
	}

	/*************/
	/* テクスチャ */

	public Texture2D[] tex_tbl = new Texture2D[TEX_MAX];
	public int[] img_load_type = new int[512];
	// app_image_load / FontReq で読むシステム画像の名前 ( 空は無し )
	public string[] texture_tbl = new string[10] { "", "", "", "", "", "", "", "", "", "" };

	public int tex_getWidth(int no)
	{
		return (no >= 0 && no < TEX_MAX && tex_tbl[no] != null) ? tex_tbl[no].width : 0;
	}

	public int tex_getHeight(int no)
	{
		return (no >= 0 && no < TEX_MAX && tex_tbl[no] != null) ? tex_tbl[no].height : 0;
	}

	private int tex_set(int no, Texture2D tex)
	{
		if (no < 0 || no >= TEX_MAX || tex == null) return -1;
		tex_tbl[no] = tex;
		return no;
	}

	/// <summary>Makes texture no from image file bytes (PNG/JPG); returns no, or -1.</summary>
	public int makeTexture(int no, byte[] data, int mip)
	{
		var tex = new Texture2D(2, 2);
		if (data == null || !tex.LoadImage(data)) return -1;
		tex.name = "image" + no;
		return tex_set(no, tex);
	}

	/// <summary>Registers a texture made elsewhere as texture no (freed with deleteTexture3).</summary>
	public int makeTexture(int no, Texture2D tex, int mip)
	{
		return tex_set(no, tex);
	}

	public int makeTexture(int no, string fname, int mip)
	{
		return makeTexture_png(no, fname, mip);
	}

	/// <summary>Loads texture no from Resources, else from the file fname (or fname.png).</summary>
	public int makeTexture_png(int no, string fname, int mip)
	{
		if (string.IsNullOrEmpty(fname)) return -1;
		Texture2D tex = Resources.Load(fname, typeof(Texture2D)) as Texture2D;
		if (tex != null) return tex_set(no, tex);
		string path = File.Exists(fname) ? fname : fname + ".png";
		if (!File.Exists(path)) return -1;
		int r = makeTexture(no, File.ReadAllBytes(path), mip);
		if (r != -1) tex_tbl[no].name = fname;
		return r;
	}

	/// <summary>Frees a texture made from bytes.</summary>
	public void deleteTexture(int no)
	{
		if (no < 0 || no >= TEX_MAX || tex_tbl[no] == null) return;
		UnityEngine.Object.Destroy(tex_tbl[no]);
		tex_tbl[no] = null;
	}

	/// <summary>Lets go of a texture loaded from Resources (unloaded with the unused assets).</summary>
	public void deleteTexture2(int no)
	{
		if (no < 0 || no >= TEX_MAX) return;
		tex_tbl[no] = null;
	}

	/// <summary>Lets go of a texture registered with makeTexture(no, tex): its owner frees it.</summary>
	public void deleteTexture3(int no)
	{
		deleteTexture2(no);
	}
}
