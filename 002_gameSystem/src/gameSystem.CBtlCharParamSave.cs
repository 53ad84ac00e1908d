using System;

public partial class gameSystem
{
	/// <summary>
	/// 途中セーブ: one magical girl's state at the start of the saved wave (WorkQuest.paramSave).
	/// </summary>
	[Serializable]
	public class CBtlCharParamSave
	{
		public bool mIsEnable;
		public int mGirlID;
		public int mNo;
		public int mSerialNo;
		public int mHp;
		public int mMp;
		public int mTransStep;
		public int mTransRemainFrame;
		public float mTransGauge;
		public int mElementsFire;
		public int mElementsWater;
		public int mElementsWind;
		public int mElementsLight;
		public int mElementsDark;
	}
}
