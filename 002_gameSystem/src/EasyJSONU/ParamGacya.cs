namespace EasyJSONU
{
	// A gacha of the master data: what one draw costs and what it can give.
	public class ParamGacya
	{
		public int id;
		public gameSystem.GacyaType type;
		public string name = "";
		public int price;				// magic stones a draw
		public int[] itemArray = new int[0];	// girl or magic ids it draws from
		public int[] rateArray = new int[0];	// their weights
	}
}
