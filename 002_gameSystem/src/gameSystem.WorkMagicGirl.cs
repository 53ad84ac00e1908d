using System;
using System.Collections.Generic;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	魔法少女WORK: the fields (the methods are in gameSystem.Work.cs)
	//-------------------------------------------------------------------------
	public partial struct WorkMagicGirl
	{
		public int id;
		public int beforeId;				// the girl before awakening
		public int level;
		public int hpAdd;					// raised on the sphere board
		public int mpAdd;
		public int maAdd;
		public int mdAdd;
		public int autoUpHp;				// raised by level
		public int autoUpMp;
		public int freeMagicMax;
		public int[] freeMagic;				// magicList index + 1 per slot (0: empty)
		public bool isFreeMagicExt;
		public int[] ability;
		public int[] abilityLv;
		public int attackLv;
		public int magicLv;
		public int superTransLv;
		public List<int> sphereList;		// spheres taken on the board
		public bool isLock;
		public bool isParty;
		public int publishNo;
		public DateTime publishDate;
		public bool isDisable;
		public bool isUseDream;
		public bool isBupTrans;
	}

	// A new girl of id aId at her first level.
	public static void _createWorkMagicGirl(out WorkMagicGirl aGirl, int aId, int aPublishNo, DateTime aPublishDate)
	{
		RareType rare = PARAM_MAGICGIRL[aId].rare;
		aGirl = new WorkMagicGirl(aId, rare, aPublishNo, aPublishDate);
		aGirl.ResetParam(rare);
	}
}
