/// <summary>
/// Billing status values held in Binding.kakin_req_flg; the numbers are compared as ints, so they
/// must not be renumbered.
/// </summary>
public enum KakinStat
{
	KAKIN_NULL		= 0,	//! @brief 未生成
	KAKIN_REQ			= 1,	//! @brief 課金モジュール生成（コネクト中）
	KAKIN_START		= 2,	//! @brief 課金開始
	KAKIN_RESTORE_START	= 3,	//! @brief 課金復元（アプリケーションの再インストール時に使用）
	KAKIN_BUY_CHK		= 4,	//! @brief 課金アプリ　選択
	KAKIN_BUY_CANCEL	= 5,	//! @brief 課金アプリ　キャンセル（ユーザー自身でCancelを選択）
	KAKIN_BUY_OK		= 6,	//! @brief 課金アプリ　承認
	KAKIN_BUY_ALREADY	= 7,	//! @brief 課金アプリ　承認済み（注意） アイテムが残っている可能性がある
	KAKIN_RECEIPT_CHK	= 8,	//! @brief 課金存在チェック（注意） 通常は使用しない
	KAKIN_BUY_ERR		= 9,	//! @brief 課金アプリ　不能（課金エラー）
	KAKIN_BUY_NOT_SET	= 10,	//! @brief 課金アプリ　未登録（登録確認が必要）
	KAKIN_LIST_GET		= 11,	//! @brief 課金アプリ　リスト要求中
	KAKIN_LIST_OK		= 12,	//! @brief 課金アプリ　リスト要求成功
	KAKIN_LIST_ERR		= 13,	//! @brief 課金アプリ　リスト要求失敗
	KAKIN_LIST_EMPTY	= 14,	//! @brief 課金アプリ　リスト　空（開発キー誤り、登録無しにより情報が無い場合）
	KAKIN_WAIT_END		= 15,	//! @brief 課金完了待ち（操作不能状態　通信待機中）
	KAKIN_REST_ERR		= 16	//! @brief 復元エラー
}
