/*
 * Holds the game's fixed settings and shared global state. Def supplies readonly capacities and
 * code numbers. Wk keeps mutable static references to scene objects and other values for the whole
 * run. GTbl lists audio resources as pairs of a path and a flag: entries under sound/bgm use
 * AudioTable.AFLG_BGM, and all the others use AudioTable.AFLG_VOI. None of these types holds logic
 * beyond static initialization, so any code can read or write their members without an instance.
 * GTbl's array is built when GTbl is first touched.
 */
using UnityEngine;

using Renvitor;
using Env;
using Velroren;
    
namespace Renvitor
{
	//----- Define ------

	public class Def
	{
		//--- 
		public static readonly int	NUL	 			= -1;
		/// <summary>
		/// Def members are static readonly rather than const, so they are read at run time and
		/// can't serve as switch case labels or attribute arguments. At this rate, 120 frames equal
		/// 2 seconds.
		/// </summary>
		public static readonly int	FPS				= 60;			//	60fps @ 1F = 0.016s
		/// <summary>
		/// TexMax caps textures at 80. SprMax below caps general sprites at 1200, independently of
		/// this cap.
		/// </summary>
		public static readonly int	TexMax			= 80;
		public static readonly int	SprMax			= 1200;
		/// <summary>
		/// Font sprites and fill sprites each have their own cap of 256, kept apart from the 1200
		/// general sprite cap on the line above.
		/// </summary>
		public static readonly int	FontSprMax		= 256;
		public static readonly int	FillSprMax		= 256;
		/// <summary>
		/// MAP_PARTS_MAX also happens to equal 256, but it is a separate constant, so changing one
		/// of these caps does not change the others.
		/// </summary>
		public static readonly int	MAP_PARTS_MAX	= 256;
		
		//---	サウンド関連
		public static readonly int	BgmMax	= 50;		// BGM
		public static readonly int	SeMax	= 100;		// 効果音
		public static readonly int	BVoiMax	= 107;		// ボイス
		/// <summary>
		/// Static initializers run in textual order, so BgmMax, SeMax and BVoiMax must stay above
		/// this line. If they were moved below it, they would still read 0 here. As written, the
		/// sum is 50 + 100 + 107 = 257.
		/// </summary>
		public static readonly int	SeMax2	= BgmMax + SeMax + BVoiMax;
		/// <summary>
		/// ChMax (4) is not included in SeMax2, so changing it leaves the sound totals above
		/// unchanged.
		/// </summary>
		public static readonly int	ChMax	= 4;

		/// <summary>
		/// Copies SeMax2 (257) during type initialization, so it must stay below SeMax2. Any change
		/// to the three sound counts flows through to this value.
		/// </summary>
		public static readonly int	SoundFileMax	= SeMax2;

		//---
		public static readonly int TEXT_FLG_SHADOW   = (1 << 0);

		/// <summary>
		/// The four blend codes run from 0 to 3 with no gaps, so each one is distinct and callers
		/// compare them by value.
		/// </summary>
		public static readonly int SPR_BLEND_NORMAL		= 0;
		public static readonly int SPR_BLEND_HALF		= 1;
		public static readonly int SPR_BLEND_ADD		= 2;
		public static readonly int SPR_BLEND_LIGHT_OFF	= 3;

		/// <summary>
		/// The map set indices run from 0 to 3. IMG_MAP_SET_MAX, at 4, is one past the last index
		/// and equals the number of sets, so a loop over the sets runs while the index is less than
		/// it.
		/// </summary>
		public static readonly int IMG_MAP_SET_BTL		= 0;
		public static readonly int IMG_MAP_SET_FONT		= 1;
		public static readonly int IMG_MAP_SET_JYOU		= 2;
		public static readonly int IMG_MAP_SET_HIJYOU	= 3;
		public static readonly int IMG_MAP_SET_MAX		= 4;

		//---

		public static readonly int TexPar = 100;
	}

	//----- WorkRandam ------

	public class Wk
	{
		/// <summary>
		/// Starts at Def.NUL (-1) and keeps that value until something assigns a mode.
		/// </summary>
		public static int GameMode		= Def.NUL;

		/// <summary>
		/// Wk fields are static and belong to no instance, so they keep their values across scene
		/// loads. After Unity destroys an object that one of these fields points to, the field
		/// compares equal to null.
		/// </summary>
		public static GameObject sys_object;		//	Ｔっぷクラスを持っているゲームオブジェクト
		public static GameObject stop_object;		//	ゲーム停止用

		public static GameObject base_camera;		//	基本カメラ
		public static GameObject title_camera;		//	ゲームを描画するカメラ
		public static GameObject base_light;		//	基本ライト
		public static GameObject base_atlas;		//	ゲームタイトル画像
		public static GameObject base_font_sprite;	//	フォント画像
		public static GameObject fill_object;		//	画像塗りつぶし
		public static GameObject audio_object;		//	音用
		/// <summary>
		/// Unlike its neighbours, this field holds a Camera component rather than a GameObject, so
		/// callers can use it without calling GetComponent.
		/// </summary>
		public static Camera main_camear;			//	カメラ
		public static GameObject map_sprite;		//	マップスプライト

		/// <summary>
		/// A second map sprite reference, stored separately from map_sprite, so the two can point
		/// at different objects.
		/// </summary>
		public static GameObject map_sprite_clip;	//	マップスプライト

		//------
		public static int sys_error_flg;			//	エラーあり
		/// <summary>
		/// This field and touch_particle below are null until assigned, so anything that reads them
		/// before then must check for null.
		/// </summary>
		public static gameSystem game_system = null;	// ゲームシステムクラス
		public static ParticleScript touch_particle = null;

		/// <summary>
		/// A plain mutable static that starts at 13 and is shared by every reader.
		/// </summary>
		public static int rnd_num = 13;

		public static string app_dir = string.Empty;

		/// <summary>
		/// These two flags are ints starting at 0 rather than bools, so they can hold values other
		/// than 0 and 1.
		/// </summary>
		public static int mv_req_flg	= 0;
		public static int mv_nexus_flg	= 0;
	}
}

namespace Renvitor
{
	//------

	public class GTbl
	{
		//------

		public static AudioTable[] sample_table = new AudioTable[]{
			new AudioTable("sound/bgm/BGM000",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM001",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM002",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM003",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM004",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM005",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM006",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM007",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM008",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM009",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM010",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM011",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM012",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM013",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM014",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM015",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM016",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM017",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM018",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM019",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM020",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM021",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM022",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM023",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM024",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM025",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM026",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM027",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM028",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM029",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM030",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM031",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM032",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM033",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM034",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM035",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM036",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM037",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM038",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM039",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM040",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM041",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM042",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM043",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM044",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM045",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM046",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM047",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM048",	AudioTable.AFLG_BGM),
			new AudioTable("sound/bgm/BGM049",	AudioTable.AFLG_BGM),

			new AudioTable("se_00",	AudioTable.AFLG_VOI),
			new AudioTable("se_01",	AudioTable.AFLG_VOI),
			new AudioTable("se_02",	AudioTable.AFLG_VOI),
			new AudioTable("se_03",	AudioTable.AFLG_VOI),
			new AudioTable("se_04",	AudioTable.AFLG_VOI),
			new AudioTable("se_05",	AudioTable.AFLG_VOI),
			new AudioTable("se_06",	AudioTable.AFLG_VOI),
			new AudioTable("se_07",	AudioTable.AFLG_VOI),
			new AudioTable("se_08",	AudioTable.AFLG_VOI),
			new AudioTable("se_09",	AudioTable.AFLG_VOI),
			new AudioTable("se_10",	AudioTable.AFLG_VOI),
			new AudioTable("se_11",	AudioTable.AFLG_VOI),
			new AudioTable("se_12",	AudioTable.AFLG_VOI),
			new AudioTable("se_13",	AudioTable.AFLG_VOI),
			new AudioTable("se_14",	AudioTable.AFLG_VOI),
			new AudioTable("se_15",	AudioTable.AFLG_VOI),
			new AudioTable("se_16",	AudioTable.AFLG_VOI),
			new AudioTable("se_17",	AudioTable.AFLG_VOI),
			new AudioTable("se_18",	AudioTable.AFLG_VOI),
			new AudioTable("se_19",	AudioTable.AFLG_VOI),
			new AudioTable("se_20",	AudioTable.AFLG_VOI),
			new AudioTable("se_21",	AudioTable.AFLG_VOI),
			new AudioTable("se_22",	AudioTable.AFLG_VOI),
			new AudioTable("se_23",	AudioTable.AFLG_VOI),
			new AudioTable("se_24",	AudioTable.AFLG_VOI),
			new AudioTable("se_25",	AudioTable.AFLG_VOI),
			new AudioTable("se_26",	AudioTable.AFLG_VOI),
			new AudioTable("se_27",	AudioTable.AFLG_VOI),
			new AudioTable("se_28",	AudioTable.AFLG_VOI),
			new AudioTable("se_28",	AudioTable.AFLG_VOI),
			new AudioTable("se_29",	AudioTable.AFLG_VOI),
			new AudioTable("se_30",	AudioTable.AFLG_VOI),
			new AudioTable("se_31",	AudioTable.AFLG_VOI),
			new AudioTable("se_32",	AudioTable.AFLG_VOI),
			new AudioTable("se_33",	AudioTable.AFLG_VOI),
			new AudioTable("se_34",	AudioTable.AFLG_VOI),
			new AudioTable("se_35",	AudioTable.AFLG_VOI),
			new AudioTable("se_36",	AudioTable.AFLG_VOI),
			new AudioTable("se_37",	AudioTable.AFLG_VOI),
			new AudioTable("se_38",	AudioTable.AFLG_VOI),
			new AudioTable("se_39",	AudioTable.AFLG_VOI),
			new AudioTable("se_40",	AudioTable.AFLG_VOI),
			new AudioTable("se_41",	AudioTable.AFLG_VOI),
			new AudioTable("se_42",	AudioTable.AFLG_VOI),
			new AudioTable("se_43",	AudioTable.AFLG_VOI),
			new AudioTable("se_44",	AudioTable.AFLG_VOI),
			new AudioTable("se_45",	AudioTable.AFLG_VOI),
			new AudioTable("se_46",	AudioTable.AFLG_VOI),
			new AudioTable("se_47",	AudioTable.AFLG_VOI),
			new AudioTable("se_48",	AudioTable.AFLG_VOI),
			new AudioTable("se_49",	AudioTable.AFLG_VOI),

			new AudioTable("SE0000",	AudioTable.AFLG_VOI),
			new AudioTable("SE0001",	AudioTable.AFLG_VOI),
			new AudioTable("SE0002",	AudioTable.AFLG_VOI),
			new AudioTable("SE0003",	AudioTable.AFLG_VOI),
			new AudioTable("SE0004",	AudioTable.AFLG_VOI),
			new AudioTable("SE0005",	AudioTable.AFLG_VOI),
			new AudioTable("SE0006",	AudioTable.AFLG_VOI),
			new AudioTable("SE0007",	AudioTable.AFLG_VOI),
			new AudioTable("SE0008",	AudioTable.AFLG_VOI),
			new AudioTable("SE0009",	AudioTable.AFLG_VOI),
			new AudioTable("SE0010",	AudioTable.AFLG_VOI),
			new AudioTable("SE0011",	AudioTable.AFLG_VOI),
			new AudioTable("SE0012",	AudioTable.AFLG_VOI),
			new AudioTable("SE0013",	AudioTable.AFLG_VOI),
			new AudioTable("SE0014",	AudioTable.AFLG_VOI),
			new AudioTable("SE0015",	AudioTable.AFLG_VOI),
			new AudioTable("SE0016",	AudioTable.AFLG_VOI),
			new AudioTable("SE0017",	AudioTable.AFLG_VOI),
			new AudioTable("SE0018",	AudioTable.AFLG_VOI),
			new AudioTable("SE0019",	AudioTable.AFLG_VOI),
			new AudioTable("SE0020",	AudioTable.AFLG_VOI),
			new AudioTable("SE0021",	AudioTable.AFLG_VOI),
			new AudioTable("SE0022",	AudioTable.AFLG_VOI),
			new AudioTable("SE0023",	AudioTable.AFLG_VOI),
			new AudioTable("SE0024",	AudioTable.AFLG_VOI),
			new AudioTable("SE0025",	AudioTable.AFLG_VOI),
			new AudioTable("SE0026",	AudioTable.AFLG_VOI),
			new AudioTable("SE0027",	AudioTable.AFLG_VOI),
			new AudioTable("SE0028",	AudioTable.AFLG_VOI),
			new AudioTable("SE0028",	AudioTable.AFLG_VOI),
			new AudioTable("SE0029",	AudioTable.AFLG_VOI),
			new AudioTable("SE0030",	AudioTable.AFLG_VOI),
			new AudioTable("SE0031",	AudioTable.AFLG_VOI),
			new AudioTable("SE0032",	AudioTable.AFLG_VOI),
			new AudioTable("SE0033",	AudioTable.AFLG_VOI),
			new AudioTable("SE0034",	AudioTable.AFLG_VOI),
			new AudioTable("SE0035",	AudioTable.AFLG_VOI),
			new AudioTable("SE0036",	AudioTable.AFLG_VOI),
			new AudioTable("SE0037",	AudioTable.AFLG_VOI),
			new AudioTable("SE0038",	AudioTable.AFLG_VOI),
			new AudioTable("SE0039",	AudioTable.AFLG_VOI),
			new AudioTable("SE0040",	AudioTable.AFLG_VOI),
			new AudioTable("SE0041",	AudioTable.AFLG_VOI),
			new AudioTable("SE0042",	AudioTable.AFLG_VOI),
			new AudioTable("SE0043",	AudioTable.AFLG_VOI),
			new AudioTable("SE0044",	AudioTable.AFLG_VOI),
			new AudioTable("SE0045",	AudioTable.AFLG_VOI),
			new AudioTable("SE0046",	AudioTable.AFLG_VOI),
			new AudioTable("SE0047",	AudioTable.AFLG_VOI),
			new AudioTable("SE0048",	AudioTable.AFLG_VOI),
			new AudioTable("SE0049",	AudioTable.AFLG_VOI),
		};
	}
}
