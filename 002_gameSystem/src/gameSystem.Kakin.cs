// The state of a purchase through Binding's billing (google_kakin_req_ctrl / _wait_ctrl) and its dialog text.
public partial class gameSystem
{
	public bool		receipt_req_flg;	// the receipt has been sent to the server
	public int		kakin_req_flg;		// 0 none, 1 start, 2 list wait, 4 purchase wait, 5 done, 6 error
	public int		kakin_req_wait;
	public string	kakin_req_name;		// the item id being bought
	public int		kakin_rest_flg;
	public int		kakin_add_price;
	public int		kakin_add_amount;
	public int		kakin_ans_flg;		// 1: the purchase was granted
	public int		kakin_cancel_flg;	// 1: the purchase was cancelled
	public int		kakin_req_mode;		// index of the item in kakin_req_tbl
	public string[]	kakin_req_tbl;		// the item ids of the shop (kakin_req_tbl_get)
	public static string[][]	deb_kakin_req_tbl;

	// In the dialog: connecting, with the dots counting up.
	private void kakin_wait_disp(GameLib app, int mode)
	{
		string[] msg = { Msg.MSG.MENU_CONNECT_1, Msg.MSG.MENU_CONNECT_2, Msg.MSG.MENU_CONNECT_3 };
		mdStringSize(KEY_DIR_12);
		mdStringColor(-1);
		mdStringDraw(msg[game_timer / 20 % 3], 568, 300, 1);
	}

	// In the dialog: the purchase ended, bought or not, or failed (tap to close).
	private void kakin_err_disp(GameLib app, int code)
	{
		mdStringSize(KEY_DIR_12);
		mdStringColor(-1);
		mdStringDraw(kakin_ans_flg == 1 ? Msg.MSG.msg_bought_maseki : Msg.MSG.cgi_default_err, 568, 300, 1);
	}
}
