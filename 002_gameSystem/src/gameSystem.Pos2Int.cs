public partial class gameSystem
{
	// 整数の座標
	public struct Pos2Int
	{
		/// <summary>
		/// The fields are public and can be changed, and the default value is (0, 0).
		/// </summary>
		public int x;
		public int y;

		public Pos2Int(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	// 整数の矩形 (左上と幅・高さ)
	public struct RectInt
	{
		/// <summary>
		/// The default value is an empty rect at (0, 0), and width and height are stored exactly as
		/// given.
		/// </summary>
		public int x;
		public int y;
		public int width;
		public int height;

		public RectInt(int x, int y, int width, int height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
