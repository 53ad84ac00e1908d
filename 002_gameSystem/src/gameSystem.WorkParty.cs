using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	パーティWORK: members are magicGirlList index + 1 (0: empty), the super
	//	magic superMagicList index + 1
	//-------------------------------------------------------------------------
	[Serializable]
	public struct WorkParty
	{
		public int[] member;
		public int superMagic;

		public void Init(int aLeader, int aMember2, int aMember3)
		{
			member = new int[] { aLeader, aMember2, aMember3 };
			superMagic = 0;
		}
	}
}
