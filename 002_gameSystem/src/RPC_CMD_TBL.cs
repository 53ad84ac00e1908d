/*
 * Holds one command string paired with a callback and a fixed-capacity list of string parameters.
 * set_para_cnt allocates the slots, set_para fills them in order, and go_action passes this
 * entry's creation index to the callback.
 */
using UnityEngine;
using System;

//---------------------------------------------------
// コマンド管理テーブル
//---------------------------------------------------
class RPC_CMD_TBL {
	public string	com;	// コマンド文字列.

	private int	no;
	private int	pnum;
	private Action<int> cb;	// action

	private int	act_para_cnt;
	private int	act_para_max;
	private string[]	act_para = null;

	// constructor
	public RPC_CMD_TBL(string cmd, Action<int> act) {
		com = cmd;
		cb = act;
		this.act_para_init();
		// The index comes from a static counter shared by every instance, so the first entry built
		// gets 0, the next 1, and so on.
		this.tbl_idx = tbl_idx_cnt++;
	}

	private static int tbl_idx_cnt = 0;
	private int tbl_idx;

	// アクションメソッドセット
	public void set_action(Action<int> act)
	{ cb = act; }

	// （アクション）パラメータ処理系
	public void act_para_init()
	{
		this.act_para_cnt = 0;
		this.act_para_max = 0;
		this.act_para = null;
	}
	public void set_para_cnt(int max)
	{
		// Calling this again discards any parameters already stored.
		this.act_para_cnt = 0;
		this.act_para = null;
		this.act_para_max = max;
		this.act_para = new string[max];

	}
	// para = act_para[ 0, 1, 2 ...]
	public void set_para(string para) {
		// With max set to 2, a third set_para call is silently ignored.
		if ( act_para_cnt < act_para_max ) {
			act_para[act_para_cnt] = para;
			act_para_cnt++;
		}
	}
	public int get_act_para_cnt()
	{ return act_para_cnt; }
	public string get_act_para(int num)
	{ return act_para[num]; }

	// アクション実行
	public void go_action()
	{
		if ( cb != null )
		{
			cb(this.tbl_idx);
		}
	}
};
