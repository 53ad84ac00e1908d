using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	魔法少女パラメータ (MagicGirlParam)
	//-------------------------------------------------------------------------
	public class ParamMagicGirl
	{
		public int id;
		public string name = "";
		public RareType rare;
		public MagickAttr attr;
		public int resId;					// model and art number (0: same as id)
		public int pictureBookNo;
		public bool isRelease;
		public int levelMin = 1;
		public int levelMax = 1;
		public int hp;
		public int mp;
		public int ma;
		public int md;
		public int autoUpHpBase;			// hp gained from level 1 to levelMax
		public int autoUpMpBase;
		public int attack;					// normal attack action
		public int magic;					// native magic action
		public int esId1;					// element spells
		public int esId2;
		public int transEsId;
		public int superTransTurn;
		public int superTransHp;
		public int superTransMa;
		public int superTransMd;
		public int transBgmId;
		public float prefabScale = 1f;
		public int[] leaderSkill = new int[0];
		public LSType lsType;
		public int lsTeamID;
		public MagickAttr lsAttr;
		public WeaponType lsWeaponType;
		public int teamID;
		public WeaponType weaponType;
		public int sellPrice;				// per level
		public int awakeId;					// the girl she becomes on awakening (0: none)
		public int[] awakeItemId = new int[0];
		public int[] awakeItemNum = new int[0];
		public int spherePos;				// sphere board topology
		public int sphereEff;				// sphere board contents
		public int sphereNum;
		public int memoryBookMax;
		public int episodeEx;				// extra episode number (0: the one after the memory books)
		public GirlEquip[] eq = new GirlEquip[0];	// free magic slots
		public GirlEquip releaseEq = new GirlEquip();	// a slot not yet opened

		public int GetResId()
		{
			return (resId != 0) ? resId : id;
		}

		public bool IsRare()
		{
			return rare >= RareType.SR;
		}

		public int GetEpisodeEx()
		{
			return (episodeEx != 0) ? episodeEx : memoryBookMax + 1;
		}
	}

	//-------------------------------------------------------------------------
	//	魔法少女の装備枠: which free magic a slot takes
	//-------------------------------------------------------------------------
	public class GirlEquip
	{
		public bool isActive;
		public RareType rareMin = RareType.N;
		public RareType rareMax = RareType.UR;
		public MagickAttr attr;				// Nothing: any attribute

		public bool RareCheck(RareType aRare)
		{
			return rareMin <= aRare && aRare <= rareMax;
		}

		public bool AttrCheck(MagickAttr aAttr)
		{
			return attr == MagickAttr.Nothing || attr == aAttr;
		}
	}
}
