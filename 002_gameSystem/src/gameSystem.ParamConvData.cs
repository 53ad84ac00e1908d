using System;

public partial class gameSystem
{
	// How one column of a server list maps onto a parameter field (see ParseCsvBase.SetRow).
	public class ParamConvData
	{
		public string name;					// field path, e.g. "magicArray[]" or "attackMotion.move"
		public Predicate<string> ignore;	// a value it accepts is skipped
		public bool isClear;				// this column restarts the array

		public ParamConvData(string aName, Predicate<string> aIgnore, bool aIsClear)
		{
			name = aName;
			ignore = aIgnore;
			isClear = aIsClear;
		}
	}
}
