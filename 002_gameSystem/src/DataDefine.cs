/*
 * Plain data classes nested inside GSYS hold enemy waves and stats, battle drops and results,
 * rewards, player and unit records, banners, gacha, friends and presents. Most constructors set
 * fields to zero, empty strings or DateTime.Now, so a fresh object is usable before anything is
 * filled in. Fixed-size arrays limit WAVESET to five waves, WAVE to four enemies and each DROPITEM
 * list to 100 drops. Count fields such as wave_num or drop_unit_cnt are separate ints, and nothing
 * here ties them to the array or list length. Only FRIEND and GACHA have methods, and both turn a
 * time difference from DateTime.Now into a display string.
 */
using System;
using System.Collections.Generic;

public partial class GSYS : Photon.MonoBehaviour {

	// ワールドパラメータ
	public class WPARAM {
		/// <summary>
		/// Each stat comes as a Min/Max pair. The magic ids and their icon effects are two parallel
		/// groups of ten numbered fields, not arrays, so code that loops over them must name each
		/// field.
		/// </summary>
		public int id;
		public int levelMin;
		public int levelMax;
		public int waitBase;
		public float waitAdjust;
		public int hpMin;
		public int hpMax;
		public int mpMin;
		public int mpMax;
		public int maMin;
		public int maMax;
		public int mdMin;
		public int mdMax;
		public int speed;
		public int attack;
		public int attackIconEff;
		public int magic_id_1;
		public int magic_id_2;
		public int magic_id_3;
		public int magic_id_4;
		public int magic_id_5;
		public int magic_id_6;
		public int magic_id_7;
		public int magic_id_8;
		public int magic_id_9;
		public int magic_id_10;
		public int magic_iconEff_1;
		public int magic_iconEff_2;
		public int magic_iconEff_3;
		public int magic_iconEff_4;
		public int magic_iconEff_5;
		public int magic_iconEff_6;
		public int magic_iconEff_7;
		public int magic_iconEff_8;
		public int magic_iconEff_9;
		public int magic_iconEff_10;
		public int attr;
		public float waitMin;
		public float waitMax;
		public float resistHpPoison;
		public float resistMaMinus;
		public float resistMdMinus;
		public float resistCritMinus;
		public float resistCritDmgMinus;
		public float resistDeCritPlus;
		public float resistChinmoku;
		public float resistSuimin;
		public float resistTouketu;
		public float resistKonran;
		public float resistNoHitDamage;
	}

	/// <summary>
	/// The motion data is ten numbered move_N/no_N field pairs plus one attack pair. Adding an
	/// eleventh slot means adding fields here and in every place that reads them by name.
	/// </summary>
	public class WMODEL {
		public int id;
		public string name;
		public int voice;
		public int modelNo;
		public float prefabScale;
		public int attackMotion_move;
		public int attackMotion_no;
		public int move_1;
		public int no_1;
		public int move_2;
		public int no_2;
		public int move_3;
		public int no_3;
		public int move_4;
		public int no_4;
		public int move_5;
		public int no_5;
		public int move_6;
		public int no_6;
		public int move_7;
		public int no_7;
		public int move_8;
		public int no_8;
		public int move_9;
		public int no_9;
		public int move_10;
		public int no_10;
		public int shadowPos;
		public int underPos;
		public int centerPos;
		public int targetCursorPos;
		public int headPos;
		public int size;
	}
	
	public class WENE {
		public int level;
		public int x;
		public int y;
		public int modelId;
		public int paramId;
		public int aiActionNo;
		public int aiConditionNo;
		public int drop0;
		public int drop1;
		public int drop2;
		public int drop3;
		public int drop4;
		public int drop5;
		public int drop6;
		public int drop7;
		public int drop8;
		public int drop9;
		public int drop_cnt;
		public int isBoss;
		public int isHide;
	    /// <summary>
	    /// All ten drop slots, drop_cnt and the isBoss/isHide int flags start at 0, so a new enemy
	    /// has no drops and neither flag is set.
	    /// </summary>
	    public WENE()
	    {
	        drop0 = drop1 = drop2 = drop3 = drop4 = drop5 = drop6 = drop7 = drop8 = drop9 = 0;
	        drop_cnt = 0;
	        isBoss = 0;
	        isHide = 0;
	    }

	    ~WENE()
	    {
	    }	

	}
	
	public class WAVE {
		public WENE[]	ene_tbl;
		public int	enemy_num;
		public int	enemy_set_id;	
	    public WAVE()
	    {
			enemy_num	= 0;
			enemy_set_id	= 0;
	        // The array has four slots, but each one is a null reference until a WENE is assigned
	        // to it. Writing to index 4 or higher throws IndexOutOfRangeException.
	        ene_tbl	= new WENE[4];
	    }
	};

	public class WAVESET {
		public string	battle_id;	
		public int	wave_num;	
		public WAVE[]	wave_tbl;
	    public WAVESET()
	    {
	        wave_num = 0;
	        // Like ene_tbl, the five WAVE slots start as null. wave_num starts at 0 and does not
	        // track how many slots are filled.
	        wave_tbl = new WAVE[5];
	    }
	};

	public class DROP
	{
		public int unit_id; 
		public int rarity; 
		public int num; 
	    public DROP()
	    {
			// A fresh slot has unit_id -1 and num 1, which sets it apart from a zeroed record.
			unit_id = -1;
			rarity = 0;
			num = 1;                    
	    }
	}

	public class DROPITEM
	{
		public int	money	;  
		public int	gacha_pt	;  
		public int	growth_pt;			//2015/6/01 GROW
		public int	event_pt	;  
		public int	wallet	;  
		public int	ether	;  
		public int UnitTicket; 
		public int MagicTicket;
		public int dreamBook;
		public int drop_unit_cnt;
		public int drop_magic_cnt;
		public int evGacyaPtType;	// ドロップイベントガチャポイント種別
		public int evGacyaPt;		// ドロップイベントガチャポイント枚数
		public int live2d;
		public int drop_item_cnt;
		public DROP[] drop_unit;	//ユニット配列
		public DROP[] drop_magic;	//マジック配列
		public DROP[] drop_item;    //アイテム配列

    	public DROPITEM()
    	{
			money		= 0;
			gacha_pt	= 0;
			growth_pt	= 0;	//2015/6/01 GROW
			event_pt	= 0;
			wallet		= 0;
			ether		= 0;
			UnitTicket  = 0;
			MagicTicket = 0;
			dreamBook   = 0;
			
			drop_unit_cnt = 0;
			drop_magic_cnt = 0;
			// Here the event gacha point fields start at -1. PRESENT and RELIST start the same
			// fields at 0, so code that moves values between these types should not assume a
			// shared default.
			evGacyaPtType	= -1;
			evGacyaPt		= -1;
			live2d		= 0;
			
			drop_item_cnt = 0;
			// Each list gets 100 slots, and the loop fills every slot with its own DROP object.
			// Unlike WAVE, any index from 0 to 99 can be written without a null check. The *_cnt
			// fields still start at 0.
			drop_unit = new DROP[100];
			drop_magic  = new DROP[100];
			drop_item  = new DROP[100];
			for(int i = 0; i<100; i++)
			{
				drop_unit[i] = new DROP();
				drop_magic[i] = new DROP();
				drop_item[i] = new DROP();
			}
		}

		~DROPITEM()
		{
			if (drop_unit != null){
				for (int i=0; i<drop_unit.Length; i++){
					drop_unit[i] = null;
				}
			}
			drop_unit = null;
			
			if (drop_magic != null){
				for (int i=0; i<drop_magic.Length; i++){
					drop_magic[i] = null;
				}
			}
			drop_magic = null;						

			if (drop_item != null){
				for (int i=0; i<drop_item.Length; i++){
					drop_item[i] = null;
				}
			}
			drop_item = null;						
		}
	}

	public class RESULT
	{
		public DROPITEM	first_drop; 
		public DROPITEM	clear_drop; 
		public DROPITEM	normal_drop;
		public DROPITEM	event_drop;   
		public int money;
		public int growth_pt;	//カンストでもらえるグロースポイント.
		public RESULT()
		{
			// Each DROPITEM creates 300 DROP objects, so one RESULT allocates 4 × 300 = 1200 DROPs
			// up front.
			first_drop = new DROPITEM();
			clear_drop = new DROPITEM();
			normal_drop = new DROPITEM();
			event_drop = new DROPITEM();
			money		= 0;
		    growth_pt	= 0;	//カンストでもらえるグロースポイント.
		}

		~RESULT()
		{
			first_drop = null;
			clear_drop = null;
			normal_drop = null;
			event_drop = null;			
		}
	}

	public class BANNER
	{
		public int id;
		public string title;
		public string banner_url;
		public int show_flg;
		public string jmp_url;
		public int pri;
		public DateTime start_time;
		public DateTime end_time;
		public int type;
		public int world_id;
		public int stage_id;
		public int quest_id;
	    public BANNER()
	    {
	    	id = 0;
			title		= string.Empty;
			banner_url	= string.Empty;
			show_flg = 0;
			jmp_url = string.Empty;
			pri = 0;
			// start_time and end_time both default to the moment of construction, so an unfilled
			// banner has a zero-length window.
			start_time = DateTime.Now;
			end_time = DateTime.Now;
			type = 0;
			world_id = 0;
			stage_id = 0;
			quest_id = 0;
		}
	}

	public class CHRLIST
	{
		public string chr_id;
		public CHRLIST()
		{
			chr_id		= string.Empty;
		}
	}

	public class FRIEND
	{
		public int mid;
		public int unit_id;
		public string name;
		public int level;
		public DateTime date;
		public int status;
		public int friend;
		public string message;
		public FRIEND()
		{
			mid			= 0;
			unit_id		= 0;
			name		= string.Empty;
			level		= 0;	
		    // Defaulting to the current time means GetPassedTime on an unfilled FRIEND reports a
		    // few seconds ago.
		    date        = DateTime.Now;
		    status      = 0;
		    friend      = 0;
		    message     = string.Empty;
		}
	
	    //申請時間の表示
	    public string    GetPassedTime()
	    {
	        string  str  = string.Empty;
	        DateTime    now  = DateTime.Now;
	        // dif is the time elapsed from date until now. The branches below pick only the
	        // largest nonzero unit. For example, 1 day 3 hours gives "1 日前" and drops the hours,
	        // while 45 seconds falls through days, hours and minutes to "45 秒前".
	        TimeSpan    dif  = now - date;
	        
	        // A date later than the current clock makes dif negative. That case returns the fixed
	        // login label rather than a negative count.
	        if( TimeSpan.Compare( dif, TimeSpan.Zero ) < 0 )
	        {
	            str = "ログイン中";
	        }
	        else if( dif.Days > 365 )
	        {
	            str = "1 年以上前";
	        }
	        else if( dif.Days > 0 )
	        {
	            str = dif.Days.ToString() + " 日前";
	        }
	        else if( dif.Hours > 0 )
	        {
	            str = dif.Hours.ToString() + " 時間前";
	        }
	        else if( dif.Minutes > 0 )
	        {
	            str = dif.Minutes.ToString() + " 分前";
	        }
	        else
	        {
	            str = dif.Seconds.ToString() + " 秒前";
	        }
	        
	        return str;
	    }
	}

	public class TRANS
	{
		public string code;
		public string outcode;
		public string disp_id;
		public string mid_key;
		public string mid;
		public DateTime date;
		public TRANS()
		{
			// Guid.ToString() returns the 36-character hyphenated form whose first hyphen is at
			// index 8. The length check therefore always leaves limit at 7, and code becomes the
			// first seven hex characters.
			Guid guid  = System.Guid.NewGuid();
			string _code  = guid.ToString();
			int limit = _code.Length;
			if(limit > 7)
				limit = 7;
			code = _code.Substring(0,limit);
			code = code.Replace("A","X");
			outcode		= string.Empty;
			disp_id		= string.Empty;
			mid_key		= string.Empty;
			mid			= string.Empty;
			// date records when this object was created, not a server time.
			date        = DateTime.Now;
		}
	}

	public class GACHA
	{
		public int id;
		public string name;
		public DateTime start_time;
		public DateTime end_time;
		public string image_url;
		public string setumei_url;
		public int is_set;
		public int set_num;
		public int is_ticket;
		public int wallet_type;
		public int event_id;			//Event ID (0 以下は無し)
		public int pay_wallet;			//ガチャ単発時のエーテル価格
		public int set_pay_wallet;		//ガチャ10連時のエーテル価格
		public int is_countdown;		//フロントにの表示を判別する用(0:非表示, 1:表示)
	    public GACHA()
	    {
			id			= 0;
			name		= string.Empty;
			start_time	= DateTime.Now;
			end_time	= DateTime.Now;
			image_url	= string.Empty;
			setumei_url		= string.Empty;
			is_set		= 0;
			set_num		= 0;
			is_ticket	= 0;
			wallet_type = 0;
			event_id	= 0;
			pay_wallet	= 0;
			set_pay_wallet	= 0;
			// With is_countdown at 0, GetRemainTime returns an empty string until the field is set
			// to 1.
			is_countdown	= 0;
	    }
	    	public string    GetRemainTime()
	    {
	        string  str  = string.Empty;
	        DateTime    now  = DateTime.Now;
	        // dif is the time left until end_time. The countdown check comes first, so a hidden
	        // countdown stays empty even after the end time has passed.
	        TimeSpan    dif  = end_time - now;
	        
	        if( is_countdown == 0 )
	        {
				//表示なし
	            str = string.Empty;
	        }
	        else if( dif < TimeSpan.Zero )
	        {
	            str = "終了";
	        }
	        else if( dif.Days > 0 )
	        {
	            str = "あと " + dif.Days.ToString() + " 日";
	        }
	        else if( dif.Hours > 0 )
	        {
	            str = "あと " + dif.Hours.ToString() + " 時間";
	        }
	        else
	        {
	            // There is no seconds branch, so anything under one minute shows "あと 0 分". For
	            // example, 2 hours 30 minutes left gives "あと 2 時間", because Days is 0 and Hours is
	            // 2.
	            str = "あと " + dif.Minutes.ToString() + " 分";
	        }	
	        return str;
	    }
	}

	//プレイヤー詳細
	public class USER_DETAIL
	{
		public int mid;
		public string disp_id;
		public string nickname;
		public int action_pt;
		public int action_max;
		public int money;
		public int gacha_pt;
		public int unit_cnt;
		public int unit_max;
		public int friend_cnt;
		public int friend_max;
		public int magic_cnt;
		public int magic_max;
		public int age_type;			//ゲーム開始前が 0:設定なし 1:１２以下 2: 13歳 <= X < 20歳 3: 20歳<= X
		public int wallet_charge;
		public int wallet_free;
		public int level;
		public int growth_pt;
	    public USER_DETAIL()
	    {
	    	mid			= 0;
			disp_id		= string.Empty;
			nickname	= string.Empty;
			action_pt	= 0;
			action_max	= 0;
			money		= 0;
			gacha_pt	= 0;
			unit_cnt	= 0;
			unit_max	= 0;
			friend_cnt	= 0;
			friend_max	= 0;
			magic_cnt	= 0;
			magic_max	= 0;
			age_type	= 0;
			wallet_charge	= 0;
			wallet_free	= 0;
			level = 0;
			growth_pt	= 0;
	    }
	}

	public class USER_HELP
	{
		public string	IsAwake;
		public int		level;
		public int		hpAdd;
		public int		mpAdd;
		public int		maAdd;
		public int		mdAdd;
		public int		freeMagicCnt;			// フリーマジックの現状数
		public int		abilityCnt;
		public int		abilityLvCnt;
		
		public int		GetFreeMagicMax;		// 使用フリーマジック数（ユニットのフリーマジック掲示板から算出）
		public int		freeMagicMax;			// フリーマジック最大数
		public int[]	freeMagic;

		public int[]	ability;
		public string	isLock;
		public string	isParty;
		public int		publishNo;
		public string	isDisable;
		public int		id;
		public int		attackLv;
		public int		magicLv;
		public int		superTransLv;
		public int[]	abilityLv;
		public string	isUseDream;		// ドリームブックを使用しているかどうか
		
		//戦闘準備誤差対策
		public int		autoUpHp;
		public int		autoUpMp;
		
		public string isFreeMagicExt;
		
		public USER_HELP()
		{
			IsAwake			= string.Empty;
			level			= 0;
			hpAdd			= 0;
			mpAdd			= 0;
			maAdd			= 0;
			mdAdd			= 0;
			freeMagicCnt	= 0;
			abilityLvCnt	= 0;
			abilityCnt		= 0;
			GetFreeMagicMax	= 0;
			freeMagicMax	= 0;
			// freeMagic always has 32 entries, no matter what freeMagicMax or GetFreeMagicMax
			// hold.
			freeMagic		= new int[32];
			// ability and abilityLv both get four more entries than CGameSetting.AbilityMax, so
			// both arrays have the same length.
			ability			= new int[gameSystem.CGameSetting.AbilityMax+4];
			isLock			= string.Empty;
			isParty			= string.Empty;
			publishNo		= 0;
			isDisable		= string.Empty;
			id				= 0;
			attackLv		= 0;
			magicLv			= 0;
			superTransLv	= 0;
			abilityLv		= new int[gameSystem.CGameSetting.AbilityMax+4];
			isUseDream	    = string.Empty;
			
			//戦闘準備誤差対策
			autoUpHp = 0;
			autoUpMp = 0;
			
			isFreeMagicExt	= string.Empty;
		}

	}

	public class SPC_HELP
	{
		public int		level;
		public string	isLock;
		public string	isEquip;
		public int		publishNo;
		public string	isDisable;
		public int		id;
		public int		exp;
		public int		id2;

		public SPC_HELP()
		{
			level		= 0;
			isLock		= string.Empty;
			isEquip		= string.Empty;
			publishNo	= 0;
			isDisable	= string.Empty;
			id			= 0;
			exp			= 0;
			id2			= 0;
		}
	}

	// プレゼント
	public class PRESENT 
	{
		public int id;
		public int type;
		public int unit_id;
		public int num;
		public int evGacyaPtType;	// Event Gacya Pt Type
		public int evGacyaPt;		// Event Gacya Pt
		public DateTime send_date;
		public DateTime limit_date;
		public string message;
		public PRESENT()
		{
			// Unlike DROPITEM, the event gacha point fields start at 0 here.
			evGacyaPtType = 0;
			evGacyaPt = 0;
			id = 0;
			type = 0;
			unit_id = 0;
			num = 0;
			send_date = DateTime.Now;
			limit_date = DateTime.Now;
			message = string.Empty;
		}
	}

	public class CharacterMessage
	{
		public int id;
		public string words;
		public CharacterMessage()
		{
			id			= 0;
			words		= string.Empty;
		}
	}


	// サーバユニット情報
	public class SERVER_TIME {
		public int epoch;
		public DateTime now;
		public int week;		// 曜日(0-6、0-sunday、6-saturday)
	    public SERVER_TIME()
	    {
	    	epoch		= 0;
			// now starts as the local device time until server data replaces it. epoch and week
			// start at 0.
			now			= DateTime.Now;
			week		= 0;
		}
	}

	public class REITEM {
		public int unit_id;
		public int rarity;
		public int num;

	    public REITEM()
	    {
		   	unit_id      = 0;
			rarity		 = 0;
			num			 = 0;
        }
	}

	public class RELIST {
		public int is_receive;
		public int money;
		public int gacha_pt;
		public int growth_pt;
		public int event_pt;
		public int wallet;
		public int ether;
		public int UnitTicket; 
		public int MagicTicket;
		public int dreamBook;
		/// <summary>
		/// The reward lists start empty, and each *_cnt field starts at 0. The counts are plain
		/// ints that are not updated when items are added to a list.
		/// </summary>
		public List<REITEM> reward_magic_girl;
		public int reward_magic_girl_cnt;
		public List<REITEM> reward_magic;
		public int reward_magic_cnt;
		public List<REITEM> reward_item;
		public int reward_item_cnt;
		public int point;		
		public int evGacyaPt;		// イベントガチャ専用ポイント
		public int evGacyaPtType;	// イベントガチャ専用ポイント種類
		public int live2d;
		
	    public RELIST( )
	    {
	    	point = 0;
		   	is_receive   = 0;
			money		 = 0;
		   	gacha_pt     = 0;
		   	growth_pt    = 0;
		   	event_pt     = 0;
		   	wallet       = 0;
		   	ether        = 0;
		   	UnitTicket   = 0;
		   	MagicTicket  = 0;
		   	dreamBook    = 0;
			evGacyaPt	 = 0;
			evGacyaPtType  = 0;
			this.live2d  = 0;

			reward_magic_girl	= new List<REITEM>();
			reward_magic	= new List<REITEM>();
			reward_item	= new List<REITEM>();
	    }

		~RELIST()
		{
			reward_magic_girl.Clear();
			reward_magic_girl = null;
			reward_magic.Clear();
			reward_magic = null;
			reward_item.Clear();
			reward_item = null;
		}
		
	}
	
	public class REWARD {
		public int id;
		public int point;
		public int reward_cnt;
		/// <summary>
		/// reward holds one RELIST per entry, and reward_cnt, like the RELIST counts, is kept apart
		/// from reward.Count.
		/// </summary>
		public List<RELIST>  reward;
		
	    public REWARD( )
	    {
	    	reward_cnt = 0;
		   	id    = 0;
			point = 0;
			reward	= new List<RELIST>();
	    }

		~REWARD()
		{
			reward.Clear();
			reward = null;
		}
	}
	
/// <summary>
/// Despite its indentation, this class sits inside GSYS's braces, so it is the nested type
/// GSYS.DAYBONUS like the others.
/// </summary>
public class DAYBONUS
{
	public int type;
	public int unit_id;
	public int num;
	public int is_receive;
	public int days;
    public DAYBONUS()
    {
    	type			= 0;
		unit_id			= 0;
		num				= 0;
		is_receive		= 0;
		days			= 0;
	}
}		

public class FRIENDINF
{
	public int mid;
	public int friend;
	public int is_approval;
	public string message;
	public FRIENDINF()
	{
		mid			= 0;
		friend		= 0;
		is_approval	= 0;
		message		= string.Empty;
	}
}	

	public class CShopCheckSave
	{
		public int limit;
		public DateTime dt;
		/// <summary>
		/// The constructor sets nothing, so limit is 0 and dt is default(DateTime), which is
		/// DateTime.MinValue, not the DateTime.Now used elsewhere.
		/// </summary>
		public CShopCheckSave()
		{
		}
	}
	
	public class CgiItem
	{
		public int id;
		public int num;
		/// <summary>
		/// A bare id/num pair whose fields both start at 0.
		/// </summary>
		public CgiItem()
		{
			id			= 0;
			num			= 0;
		}
		~CgiItem()
		{
		}
	}

}
