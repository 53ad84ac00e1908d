public partial class gameSystem
{
	// Sprite numbers of the common menu sheet (menu/sys00, numbers 40 to 299) that the result,
	// reward and friend screens draw by name.
	public enum EMenuSprite
	{
		INDEX_MENU_HEADER_COMMON = 100,
		INDEX_MENU_HEADER_ZENI,
		INDEX_MENU_HEADER_EXP,
		INDEX_MENU_HEADER_PIRIKA,
		INDEX_MENU_HEADER_ETHER,
		INDEX_MENU_HEADER_GACYA_GIRL,
		INDEX_MENU_HEADER_GACYA_MAGIC,
		INDEX_MENU_HEADER_GACYA_FREE,
		INDEX_MENU_HEADER_GACYA_EV_POINT,
		INDEX_MENU_HEADER_MAGIC_BOOK,
		INDEX_MENU_HEADER_BOX_BRONZE,	// + EDropRank: bronze, silver, gold
		INDEX_MENU_HEADER_FIRST = INDEX_MENU_HEADER_BOX_BRONZE + 3,
		INDEX_MENU_HEADER_EVENT,
		INDEX_MENU_FRIEND_LIST,
		INDEX_MENU_FRIEND_LIST_SMIRK,
		INDEX_MENU_BTN_WAKU_NORMAL,
		INDEX_MENU_BTN_WAKU,
	}

	// アイコンの種類 (mdIconFullDraw)
	public struct SIconCtrl
	{
		public enum EType
		{
			Chr,
			Magic,
			Item,
		}
	}
}
