using UnityEngine;
using System.Threading;


/// <summary>
/// Static bridge to the Android plugins and the store billing wrapper; all state is static and
/// shared across callers.
/// </summary>
public class Binding
{
	/*! @brief プラグイン動作許可 */

	public static int enable_flg = 0;
	/*! @brief リクエストコード */
	public static string kakin_req_id;

	public static int kakin_req_mode;
	//! @brief 課金待機
	public static int kakin_wai_cnt;
	//! @brief 課金モード
	public static int kakin_chk_mode;
	//! @brief 解除キー取得
	public static string game_unlock_key = "unlock_hermit";
	//! @brief ゲーム名取得
	public static string game_name = "UnluckyHero";

	private static AndroidJavaClass	plugin = null;

	private static AndroidJavaObject	currentActivity = null;

	// サンドボックスパス
	private static string	galaxy_sd = string.Empty;
	// 自作プラグイン
	private static AndroidJavaObject	exe_plugin = null;
	public static int kakin_req_flg;

	public static string kakin_receipt;

	/// <summary>
	/// Polls enable_flg up to 300 times at 50 ms, so it blocks the calling thread for at most about
	/// 15 seconds, and returns silently whether or not the flag was set.
	/// </summary>
	public static void kakin_enable_wait() {
		for (int i = 0; i < 300; i++) {
			if (Binding.enable_flg != 0) {
				break;
			}
			Thread.Sleep(50);
		}
	}

	//! @brief 課金モジュール要求
	public static void kakin_module_req(string str, int mode) {
		// Fields are reset before kakin_req so a caller polling the status never sees the previous
		// request's values alongside the new id.
		kakin_chk_mode = mode;
		kakin_wai_cnt = 0;
		kakin_req_id = str;
		kakin_req_mode = 0;
		kakin_req(kakin_req_id);
	}

	//! @brief 課金モジュール要求の完了を待つ
	/*! @return モジュール応答ステータス */
	public static int kakin_module_req_wait(int rest_flg) {
		// rest_flg is not read; this returns the current status at once rather than waiting.
		int stat = kakin_stat_get();
		return stat;
	}

	//! @brief 課金モジュール解放
	/*! @return なし */
	public static void kakin_module_release() {
		kakin_release();
	}

	//! @brief 課金状態設定
	/*! @param[in] stat 課金状態 */
	public static void kakin_stat_set(int stat)
	{
		// Stores any int; callers are expected to pass KakinStat values.
		kakin_req_flg = stat;
	}

	//! @brief アイテムの消費を完了する
	/*! @param[in] id アイテムid */
	public static void kakin_item_complete(string id) {
		GoogleIAB.consumeProduct(id);
	}

	//! @brief 自作プラグインの初期化
	public static void exe_plugin_init() {
		exe_plugin = new AndroidJavaObject( "com.bradezo.plugin.plugin", new object[0] );
	}

	//! @brief GalaxyS 判定
	public static bool galaxy_chk() {
		bool ret = false;
		// Every exe_plugin wrapper returns a default (false, null or 0) until exe_plugin_init has
		// run, or after exe_plugin_end.
		if (exe_plugin != null) {
			ret = exe_plugin.Call<bool>("galaxy_chk");
		}
		return ret;
	}

	//! @brief サンドボックスパスの取得
	public static string get_sdcard_path() {
		string ret = null;
		if (exe_plugin != null) {
			ret = exe_plugin.Call<string>("get_sdcard_path");
		}
		return ret;
	}

	//! @brief サンドボックスを読み込む前にチェックする
	public static bool sdcard_read_chk() {
		bool ret = false;
		if (exe_plugin != null) {
			ret = exe_plugin.Call<bool>("sdcard_read_chk");
		}
		return ret;
	}

	//! @brief メモリパスの取得
	public static string get_mem_path() {
		string ret = null;
		if (exe_plugin != null) {
			ret = exe_plugin.Call<string>("get_mem_path");
		}
		return ret;
	}

	//! @brief 自作プラグイン。メモリ情報の取得
	public static long get_used_heap(long[] ret_data) {
		long ret = 0;
		if (exe_plugin != null) {
			// The plugin is expected to return at least two values; ret_data must be at least as
			// long as the returned array or the copy throws.
			long[] data = exe_plugin.Call<long[]>("get_used_heap");
			if (data != null) {
				for (int i = 0; i < data.Length; i++) {
					ret_data[i] = data[i];
				}
				// Total is the sum of the first two entries, e.g. {3000, 500} gives 3500.
				ret = (data[0] + data[1]);
			}
		}
		return ret;
	}

	//! @brief 自作プラグイン終了
	public static void exe_plugin_end() {
		if (exe_plugin != null) {
			// Dispose releases the Java-side reference; nulling afterwards makes later wrapper
			// calls fall back to their defaults.
			exe_plugin.Dispose();
			exe_plugin = null;
		}
	}

	//! @brief お問い合わせ
	/*! @param[in] appId アプリケーションID */
	public static void otoiawase_req(string appId)
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("sendMail", appId);
		}
	}

	//! @brief ニュース表示
	/*! @param[in] x 表示X座標
	 *  @param[in] y 表示Y座標 */
	public static void news_req(int x, int y)
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("showNews", x, y);
		}
	}

	//! @brief ニュース解放
	public static void news_release()
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("hideEverything");
		}
	}

	//! @brief 公式ページへのジャンプ設定2
	/*! @param[in] url URLのポインタ
	 *  @param[in] err_url Error時のページURLポインタ
	 *  @retval 0 成功
	 *  @retval -1 失敗 */
	public static int jump_web_page2(string url, string err_url)
	{
		int ret = -1;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<int>("jump_web_page2", url, err_url);
		}
		return ret;
	}

	//! @brief クラック判定
	/*! @retval 1 yes
	 *  @retval 0 no */
	public static int crack_chk()
	{
		// Defaults to 1 (yes) when no activity is available, unlike the other checks, which
		// default to 0 or false.
		int ret = 1;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<int>("crack_chk");
		}
		return ret;
	}

	//! @brief 拡張Play-Licensing-API取得
	public static int xplay_chk()
	{
		int ret = 0;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<int>("xplay_chk");
		}
		return ret;
	}

	//! @brief 拡張Play-Licensing-API機種名取得
	public static string model_name_get()
	{
		// Placeholder strings such as "Null" and "x.x.x" are returned, not null, when no activity
		// exists.
		string model = "Null";
		if (Binding.currentActivity != null) {
			model = Binding.currentActivity.Call<string>("model_name_get");
		}
		return model;
	}

	//! @brief 拡張Play-Licensing-API認証key
	public static int xplay_key_chk()
	{
		int ret = 0;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<int>("xplay_key_chk");
		}
		return ret;
	}

	//! @brief アプリケーションバージョン取得
	public static string ver_str_get()
	{
		string ver = "x.x.x";
		if (Binding.currentActivity != null) {
			ver = Binding.currentActivity.Call<string>("ver_str_get");
		}
		return ver;
	}

	public static bool isEnglishMode()
	{
		bool ret = false;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<bool>("isEnglishMode");
		}
		return ret;
	}

	//! @brief ネットワーク接続チェック
	public static bool netWorkCheck()
	{
		bool ret = false;
		if (Binding.currentActivity != null) {
			ret = Binding.currentActivity.Call<bool>("netWorkCheck");
		}
		return ret;
	}

	//! @brief 解析用データ作成
	public static void analytics_create()
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("analytics_create");
		}
	}

	//! @brief 解析用データ破棄
	public static void analytics_destroy()
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("analytics_destroy");
		}
	}

	//! @brief プレイログ用イベントデータ送信
	/*! @param[in] category カテゴリー
	 *  @param[in] action ゲーム内処理実施内容
	 *  @param[in] label ゲーム内処理実施時の付帯情報
	 *  @param[in] value カウント式計測データ用任意数値 */
	public static void analytics_send(string category, string action, string label, long value)
	{
		if (Binding.currentActivity != null) {
			Binding.currentActivity.Call("analytics_send", category, action, label, value);
		}
	}

	//! @brief アプリケーションパッケージ名取得
	public static string get_package_name()
	{
		string package_name = null;
		if (exe_plugin != null) {
			package_name = exe_plugin.Call<string>("get_package_name");
		}
		return package_name;
	}

	//! @brief 課金初期化
	public static void kakin_init()
	{
		// Status is cleared before init so a stale result from an earlier session is not read as
		// the new state.
		kakin_req_flg = (int)KakinStat.KAKIN_NULL;
		kakin_receipt = string.Empty;
		// sec_key must be set by kakin_list_set before this, otherwise init receives an empty key.
		GoogleIAB.init(sec_key);
		// The inventory query starts right after init, so the status moves to KAKIN_LIST_GET
		// before kakin_init returns.
		kakin_list_get();
	}

	//! @brief 課金使用可能状態の取得
	/*! @retval true 使用可能
	 *  @retval false 使用不能 */
	public static bool kakin_use_chk()
	{
		bool	ret = true;
		// Only the result of areSubscriptionsSupported decides availability; the initial true is
		// overwritten.
		ret = GoogleIAB.areSubscriptionsSupported();
		if (ret == false) {
			kakin_req_flg = (int)KakinStat.KAKIN_BUY_NOT_SET;
		}
		return ret;
	}

	private static string sec_key = string.Empty;
	public static string[] g_skus;

	//! @brief 課金アイテム設定
	/*! @param[in] key_str アイテムキーリスト
	 *  @param[in] sec セキュリティキー */
	public static void kakin_list_set(string[] key_str, string sec)
	{
		int loop;
		sec_key = sec;

		// Copied into a new array so later changes to the caller's array do not alter the SKU
		// list.
		g_skus = new string[key_str.Length];

		for (loop = 0; loop < key_str.Length; loop++) {
			g_skus[loop] = key_str[loop];
		}
	}

	//! @brief 課金アイテム情報取得
	public static void kakin_list_get()
	{
		// With no list set, a single placeholder SKU is queried so the call still has a non-empty
		// array.
		if (g_skus == null) {
			g_skus = new string[1];
			g_skus[0] = "test";
		}
		kakin_req_flg = (int)KakinStat.KAKIN_LIST_GET;
		GoogleIAB.queryInventory(g_skus);
	}

	//! @brief 課金要求
	/*! @param[in] str 要求アイテム名 */
	public static void kakin_req(string str)
	{
		kakin_req_flg = (int)KakinStat.KAKIN_START;
		GoogleIAB.purchaseProduct(str);
	}

	//! @brief 課金回復要求
	public static void kakin_restore_get()
	{
	}

	//! @brief 課金状態取得
	/*! @return KakinStat  */
	public static int kakin_stat_get()
	{
		return kakin_req_flg;
	}

	//! @brief 課金停止
	public static void kakin_release()
	{
		GoogleIAB.unbindService();
		// Status resets only after unbinding, so polling code sees KAKIN_NULL once the service is
		// released.
		kakin_req_flg = (int)KakinStat.KAKIN_NULL;
	}

	//! @brief リクエストの結果、取得し終え使用できるようになった、
	//! 決済店舗サーバーからのトランザクションデータまたは
	//! その取得処理がエラーになった場合、そのエラー詳細データを返す
	//! @return 決済店舗サーバーからのトランザクションデータ/取得エラー時は空文字作
	public static string kakin_receipt_get()
	{
		return kakin_receipt;
	}
}
