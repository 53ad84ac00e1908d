using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	バストアップ (BupGirlParam): faces and voices for a tap above and below height
	//-------------------------------------------------------------------------
	public class ParamBupGirl
	{
		public int id;
		public int height;
		public EBupFace[] face = new EBupFace[2];
		public int[] voice = new int[2];	// 0: random, n: voice n - 1

		public void Make(int aId, int aHeight, EBupFace aFaceUp, int aVoiceUp, EBupFace aFaceDown, int aVoiceDown)
		{
			id = aId;
			height = aHeight;
			face = new EBupFace[] { aFaceUp, aFaceDown };
			voice = new int[] { aVoiceUp, aVoiceDown };
		}
	}
}
