namespace EasyJSONU
{
	// The state of the current frame: start-up step, keys, the analog stick and the key message.
	public class GameWork
	{
		public int gameMode;		// 0..3: starting up, 4: running
		public long key;
		public long key_trg;
		public long up_key;
		public int key_dis;			// the stick's distance from its centre
		public int analog_gage_x;
		public string msg = "";
	}
}
