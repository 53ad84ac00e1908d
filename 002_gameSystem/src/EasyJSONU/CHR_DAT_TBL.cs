namespace EasyJSONU
{
	// A named character model of the event scenes and its number.
	public class CHR_DAT_TBL
	{
		public string name;
		public int no;

		public CHR_DAT_TBL(string aName, int aNo)
		{
			name = aName;
			no = aNo;
		}
	}

	// A named animation: clip number, loop (1) or once (0), and speed.
	public class ANIM_TBL
	{
		public string name;
		public int no;
		public int loop;
		public float speed;

		public ANIM_TBL(string aName, int aNo, int aLoop, float aSpeed)
		{
			name = aName;
			no = aNo;
			loop = aLoop;
			speed = aSpeed;
		}
	}
}
