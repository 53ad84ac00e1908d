/*
 * Holds the game's user-facing Japanese text as public static string fields of one internal static
 * class, grouped by screen and feature: errors, boot and title prompts, headers, bottom-of-screen
 * hints, dialog lines, battle and shop texts, item names and a few web addresses. No method is
 * declared; callers read a field directly, as in MSG.dialog_ok. Many entries carry
 * composite-format placeholders such as {0} and {1} for string.Format. Others are sentence
 * fragments that read correctly only when joined in a fixed order with names or numbers. All
 * initializers run once during type initialization, including the two that call string.Format.
 */
namespace Msg
{
	/// <summary>
	/// Being static, the class cannot be instantiated or inherited. Being internal, it is readable
	/// only inside its own assembly. The fields are neither const nor readonly: their values are
	/// set at type initialization, and an assignment anywhere else would change the text for every
	/// later reader.
	/// </summary>
	internal static class MSG
    {
        //
        //	エラーメッセージ系
        //
        //	マジック・ワールド（Magic・World）1000番台
        //	アウェイク（Awake）2000番台
        //	マジック造形（Magic FACE）2100番台

        //	1100番台：スーパーマジック -1000
        //	2100番台：マジック造形（Magic FACE）
        //	3100番台：マジック・アウェイク -200
        //	3200番台：ガールズ・バンク -200
        //	4100番台：マジカルストックガチャ -1000
        //		ガールズガチャ 4110番台
        //		スーパーマジックガチャ 4120番台
        //		イベントガチャ 4130番台

        //	サーバからの返却エラーコードそのまま
	    public static string ERROR_MAGIC_CANT_EVOLUTION = "進化できる魔法がありません";	//	MAGIC_FACE_IN_NOT_EVOLUTION

	    //	マジック・ワールド（Magic・World）
		public static string ERROR_WORLD_NO_WANT_USER = "募集しているユーザーがいません";	//	WORLD_NOT_WANT_MGS
		/// <summary>
		/// Recruit and join failures are the two multiplayer-room messages in this group. The text
		/// names the action that failed, so the caller must pick the one that matches the request
		/// it made.
		/// </summary>
		public static string ERROR_WORLD_WANT_FAILURE = "募集に失敗しました";	
		public static string ERROR_WORLD_JOIN_FAILURE = "参加に失敗しました";	

		/// <summary>
		/// Each resource below comes as a pair. The NOT_FOUND text says the item does not exist,
		/// and the FAILURE text says retrieval failed, so a screen can tell an empty result apart
		/// from a failed request.
		/// </summary>
		public static string ERROR_WORLD_WORLD_NOT_FOUND = "ワールドがありません";	//	WANT_WORLD_NOT
		public static string ERROR_WORLD_WORLD_FAILURE = "ワールドの取得に失敗しました";	//	WANT_WORLD_ERROR
		public static string ERROR_WORLD_STAGE_NOT_FOUND = "ステージがありません";	//	STAGE_NOT
		public static string ERROR_WORLD_STAGE_FAILURE = "ステージの取得に失敗しました";	//	STAGE_ERROR

		public static string ERROR_WORLD_QUEST_NOT_FOUND = "クエストがありません";
		public static string ERROR_WORLD_QUEST_FAILURE = "クエストの取得に失敗しました";

		/// <summary>
		/// WAVE stays in Latin capitals inside the Japanese sentence. The string has no
		/// placeholder, so it is shown exactly as written.
		/// </summary>
		public static string ERROR_WORLD_WAVE_FAILURE = "WAVEの取得に失敗しました";	

		public static string ERROR_WORLD_HELPER_FAILURE = "サポートの取得に失敗しました";	//	HELPER_NOT
		public static string ERROR_WORLD_HELPER_DETAIL_FAILURE = "サポートの詳細情報取得に失敗しました";	//	HELPER_DETAIL_NOT

		public static string ERROR_WORLD_REWARD_FAILURE = "報酬の取得に失敗しました";	

		public static string ERROR_WORLD_MEMORYSRECORD_FAILURE = "メモリーズ・レコードの取得に失敗しました";	

		public static string ERROR_WORLD_LOGINBONUS_FAILURE = "ログインボーナスの取得に失敗しました";	

		/// <summary>
		/// Reports failure of the complete data download as a whole, as opposed to the per-resource
		/// failures above.
		/// </summary>
		public static string ERROR_WORLD_ALL_DATA_FAILURE = "全データダウンロードに失敗しました";	
	
		//	アウェイク（Awake）
		public static string ERROR_AWAKE_CANT_AWAKE = "まだ覚醒できません";	//	AWAKE_CANTAWAKE_ERR
		/// <summary>
		/// The two awake errors differ by state: the first says awakening is not possible yet, and
		/// this one says it has already happened.
		/// </summary>
		public static string ERROR_AWAKE_ALREADY = "すでに覚醒しています";	//	AWAKE_ALREADY_ERR

		/// <summary>
		/// A generic server-communication failure with no detail or placeholder; cgi_default_err
		/// further down reports a communication error in different words.
		/// </summary>
		public static string ERROR_SERVER_TRANS = "サーバー通信に失敗しました";	

        //
        //	確認アラート
        //
        //	起動シーン
        public static string BOOT_NOW_DOWNLOADING = "初期データをダウンロード中…";
		public static string BOOT_DOWNLOAD_ERROR = "ダウンロードに失敗しました\u3000リトライします";
        /// <summary>
        /// Ends in a slash, so a page name can be appended directly; adding a leading slash to the
        /// appended part would give a double slash.
        /// </summary>
        public static string BOOT_NOTICE_URL = "http://dev.api.pmd.example/www/information/";
        
		//	タイトルシーン
		public static string TITLE_UPDATE_DOWNLOAD = "アップデートをデータダウンロード中…";
        /// <summary>
        /// Prompt and rejection for name entry on the title screen. The rejection says the name is
        /// invalid without a reason, while msg_error1_name1 to msg_error1_name3 further down give
        /// the invalid-character wording.
        /// </summary>
        public static string TITLE_INPUT_USER_NAME = "ユーザー名を入力してください";
        public static string TITLE_INVALID_USER_NAME = "ユーザー名が無効です";	
		public static string TITLE_APP_EXIT_CHECK = "アプリを終了しますか？";	//	CHECK_END
		public static string TITLE_UPDATE_NOTICE = "アップデートのお知らせ";		//	DATA_TITLE_08

		/// <summary>
		/// The succession texts run in dialog order: data not found, ask whether to transfer, ask
		/// for the code, reject over two lines, then confirm success. The _1 and _2 suffixes mark
		/// lines of the same dialog, not alternatives.
		/// </summary>
		public static string TITLE_CHECK_SUCCESSION_1 = "あなたのユーザーデータが見つかりません";	//	PARENT_DATA_01
		public static string TITLE_CHECK_SUCCESSION_2 = "データの引き継ぎを行いますか？";	//	PARENT_DATA_02
		public static string TITLE_INPUT_SUCCESSION = "引き継ぎコードを入力してください";	//	PARENT_DATA_03
		public static string TITLE_ERROR_SUCCESSION_1 = "無効な引き継ぎコードです";	//	PARENT_DATA_04
		public static string TITLE_ERROR_SUCCESSION_2 = "入力しなおしてください";	//	PARENT_DATA_05
		public static string TITLE_SUCCESS_SUCCESSION = "データの引き継ぎが完了しました！";	//	PARENT_DATA_06

		/// <summary>
		/// Three lines of one confirmation: announce the re-download, warn that it may take a long
		/// time, then ask whether to proceed.
		/// </summary>
		public static string TITLE_RE_DOWNLOAD_1 = "データの再取得を行います";	//	RE_DATA_01
		public static string TITLE_RE_DOWNLOAD_2 = "この処理は非常に時間がかかる可能性があります";	//	RE_DATA_02
		public static string TITLE_RE_DOWNLOAD_3 = "よろしいですか？";	//	RE_DATA_03


		//	メニューシーン
        public static string MENU_LODING = "データのダウンロード中…";
		//	汎用
		public static string MENU_CONNECT_1 = "CONNECTING";
		/// <summary>
		/// Together with MENU_CONNECT_1 these form three frames ending in zero, one and two
		/// ellipsis characters, so reading them in order shows dots being added. Each frame is its
		/// own field and must be edited separately.
		/// </summary>
		public static string MENU_CONNECT_2 = "CONNECTING…";
		public static string MENU_CONNECT_3 = "CONNECTING……";
		/// <summary>
		/// The DOWNLOADING frames follow the same three-step pattern as the CONNECTING frames:
		/// zero, one and two ellipsis characters.
		/// </summary>
		public static string MENU_LOADING_1 = "DOWNLOADING";
		public static string MENU_LOADING_2 = "DOWNLOADING…";
		public static string MENU_LOADING_3 = "DOWNLOADING……";

		/// <summary>
		/// Asks the user to contact user support. It has no placeholder and ends with its own full
		/// stop, so text joined before it should not add extra punctuation.
		/// </summary>
		public static string REQ_OTOIAWASE = "ユーザサポートにお問い合わせください。";

		//追加分
		public static string STATUS_WIN_USER_NAME = "ユーザー名";
		/// <summary>
		/// Same text as NAME_STAMINA below. The two fields are independent, so changing the stamina
		/// wording in one place leaves the other unchanged.
		/// </summary>
		public static string STATUS_WIN_STAMINA = "残存魔力";	//	PARMA_02
		public static string STATUS_WIN_RAID_STAMINA = "レイドＰ";	//	RAID_PARMA_02
		public static string NAME_MAGICSTONE = "魔石";	//	ITEM_01
		/// <summary>
		/// Paid and free stones have their own names beside the combined NAME_MAGICSTONE;
		/// COMMON_STONE_NOTICE further down tells the player that free stones are spent first.
		/// </summary>
		public static string NAME_STONE_CHARGE = "有償魔石";	//	ITEM_11
		public static string NAME_STONE_FREE = "無償魔石";	//	ITEM_12
		public static string NAME_EXP = "グロウスポイント";	//	ITEM_02
		public static string NAME_GACHAPOINT_FREE = "召喚ポイント";	//	ITEM_08
		public static string NAME_MONEY = "金貨";	//	ITEM_09
		public static string NAME_GACHATICKET_GIRL = "ガチャチケット";	//	ITEM_06
		public static string NAME_GACHATICKET_MAGIC = "魔法チケット";	//	ITEM_07
		public static string NAME_STAMINA = "残存魔力";	//	ITEM_10
		public static string NAME_RAID_STAMINA = "レイドポイント";	//	RAIDPOINT
		public static string NAME_STAMINA_ITEM = "エーテル";	//	JEWELITEM_01 : STAMINA_ITEM
		public static string NAME_AWAKE_FIRE = "焔";	//	JEWELITEM_02
		public static string NAME_EVENT_POINT = "イベントポイント";	//	EVENTPOINT
		public static string NAME_FREE_MAGIC = "装備魔法";	//	ORGINAL_MAGIC
		public static string NAME_MAGIC_GIRL = "魔法少女";	//	ITEM_MAGIC_GIRL
		public static string NAME_SUPER_MAGIC = "エレメントスペル";	//	SUPER_MAGIC
		public static string NAME_AWAKE_ITEM = "覚醒素材";	//	AWAKE_ITEM
		public static string NAME_LIVE2D = "ナビ";	//	LIVE2D_TALK_DEFAULT

		/// <summary>
		/// Header titles for screens reached from the menu. Each is a bare title with no
		/// placeholder, so none needs formatting.
		/// </summary>
		public static string MENU_HEADER_SELECT_WORLD = "ワールド選択";	//	SV_WORLD_SELECT_WORLD
		public static string MENU_HEADER_SELECT_CHR = "キャラ選択";	//	PMG_CHR_TITLE
		public static string MENU_HEADER_SELECT_EVENT = "イベント選択";	//	SV_SELECT_EVENT
		public static string MENU_HEADER_SELECT_STAGE = "ステージ選択";	//	SV_WORLD_SELECT_STAGE
		public static string MENU_HEADER_SELECT_QUEST = "クエスト選択";	//	SV_WORLD_SELECT_QUEST
		public static string MENU_HEADER_SELECT_SCENARIO = "シナリオ選択";	//	SV_WORLD_SELECT_SCENARIO
		public static string MENU_HEADER_SELECT_HELPER = "サポート選択";	//	ALWAYS_SV_WORLD_SELECT_HELPER
		public static string MENU_HEADER_SELECT_PARTY = "パーティ選択";	//	SV_WORLD_SELECT_PARTY
		public static string MENU_HEADER_SELECT_USER = "ユーザー選択";	//	ALWAYS_SV_WORLD_SELECT_USER
		public static string MENU_HEADER_SELECT_MULTI = "マルチ選択";	//	ALWAYS_SV_WORLD_SELECT_MULTI
		public static string MENU_HEADER_WAIT_JOIN = "参加待機";	//	ALWAYS_SV_WORLD_WAIT_JOIN
		public static string MENU_HEADER_WAIT_WANT = "募集開始";	//	ALWAYS_SV_WORLD_WAIT_WANT
		public static string MENU_HEADER_REWARD_LIST = "報酬一覧";	//	SV_WORLD_REWARD_LIST
		public static string MENU_HEADER_FRIEND_REQUEST = "フレンド申請";	//	SV_FRIEND_INVI
		public static string MENU_HEADER_CHR_STORY = "キャラクターストーリー";	//	PMG_GIRL_3_HEAD
		public static string MENU_HEADER_MAGIC_GIRL_LIST = "魔法少女一覧";	//	PMG_GIRL_TITLE
		public static string MENU_HEADER_COMPOSE_GIRL = "固有魔法強化";	//	PMG_GIRL_KYOKA
		public static string MENU_HEADER_SELECT_MATERIAL = "素材選択";	//	SV_GIRL_SELECT_HEAD
		public static string MENU_HEADER_EQUIP_MAGIC = "魔法装備";	//	PMG_GIRL_EQUIP
		public static string MENU_HEADER_SELECT_MAGIC = "魔法選択";	//	ALWAYS_SV_GIRL_SELECT_MAGIC
		public static string MENU_HEADER_ORGANIZE_PARTY = "パーティ編成";	//	PMG_GIRL_PARTY
		public static string MENU_HEADER_SELECT_SUPER_MAGIC = "シェアスペル選択";	//	ALWAYS_SV_GIRL_SELECT_SUPER_MAGIC
		public static string MENU_HEADER_GIRL_DETAIL = "魔法少女詳細";	//	PMG_GIRL_DETAIL_TITLE
		/// <summary>
		/// Same text as MENU_HEADER_SELECT_MAGIC, so both screens show an identical header even
		/// though they read separate fields.
		/// </summary>
		public static string MENU_HEADER_SELECT_FREE_MAGIC = "魔法選択";	//	SV_MAGIC_SELECT_HEAD
		public static string MENU_HEADER_COMPOSE_MAGIC = "魔法融合";	//	PMG_MAGIC_YUGOU
		public static string MENU_HEADER_EVOLUTION_MAGIC = "魔法進化";	//	PMG_MAGIC_SINKA
		public static string MENU_HEADER_MAGIC_LIST = "装備魔法一覧";	//	PMG_MAGIC
		public static string MENU_HEADER_PRESENT_BOX = "プレゼント";	//	PMG_GIRL_PRESENT
		public static string MENU_HEADER_MEMORYS_RECORD = "メモリーズ・レコード";	//	PMG_GIRL_MEMORYS_RECORD
		public static string MENU_HEADER_AWAKE = "覚醒";	//	PMG_MAGIC_AWAKE
		public static string MENU_HEADER_AWAKE_ITEM = "覚醒素材一覧";	//	PMG_GIRL_AWAKE_ITEM

		/// <summary>
		/// Headers for the secondary section: friends, catalogues, terms of use and profile
		/// settings.
		/// </summary>
		public static string OTHER_HEADER_FRIEND_TOP = "フレンド";	//	PMG_FRIEND_TOP
		public static string OTHER_HEADER_FRIEND_LIST = "フレンドリスト";	//	PMG_FRIEND_FRIENDLIST
		public static string OTHER_HEADER_FRIEND_APPROVAL = "フレンド承認";	//	PMG_FRIEND_APPROVAL
		public static string OTHER_HEADER_FRIEND_INVITE = "友達招待";	//	PMG_FRIEND_INVITE
		public static string OTHER_HEADER_CATALOGUE_TOP = "図鑑";	//	PMG_CATALOGUE_TOP
		public static string OTHER_HEADER_ADV_CATALOGUE = "シナリオ図鑑";	//	PMG_CATALOGUE_ADV
		public static string OTHER_HEADER_GIRL_CATALOGUE = "魔法少女図鑑";	//	PMG_CATALOGUE_GIRL
		public static string OTHER_HEADER_MAGIC_CATALOGUE = "装備魔法図鑑";	//	PMG_CATALOGUE_MAGIC
		public static string OTHER_HEADER_ENEMY_CATALOGUE = "ナイトメア図鑑";	//	PMG_CATALOGUE_ENEMY
		public static string OTHER_HEADER_AGREEMENT_TOP = "利用規約";	//	PMG_AGREEMENT_TOP
		public static string OTHER_HEADER_PROFILE_TOP = "ユーザー設定";	//	PMG_PROFILE_TOP
		public static string OTHER_HEADER_PROFILE_WORDS = "セリフ変更";	//	PMG_PROFILE_WORDS

		/// <summary>
		/// Headers for the gacha selection and result screens.
		/// </summary>
		public static string MENU_HEADER_SELECT_GACYA = "ガチャ選択";	//	SV_GACYA_SELECT
		public static string MENU_HEADER_RESULT_GACYA = "ガチャ結果";	//	SV_GACYA_RESULT

		public static string MULTI_SERVER_GET = "サーバーに問い合わせ中です";
		/// <summary>
		/// MULTI_SERVER_START and MULTI_SERVER_WAIT hold identical text, so the player sees the
		/// same waiting message in both cases. Only MULTI_SERVER_GET differs: it says the server is
		/// being queried.
		/// </summary>
		public static string MULTI_SERVER_START = "全員が揃うのを待っています";	//	WAIT_MGS_02
		public static string MULTI_SERVER_WAIT = "全員が揃うのを待っています";

		/// <summary>
		/// Confirms receipt of the login-bonus present; it takes no count or item name.
		/// </summary>
		public static string LOGINBONUS_PRESENT_GET = "プレゼントを受け取りました！";	//	LOGIN_BONUS_PRESENT_MSG

		//戦闘レジューム開始時チェック
		public static string BATTLERESUME_1 = "中断されたクエスト：{0}";	//	BATTLE_RESUME_01
		/// <summary>
		/// Continues BATTLERESUME_1. It has no placeholder and begins with the object particle, so
		/// it reads correctly only right after the formatted quest line, as in
		/// string.Format(BATTLERESUME_1, questName) followed by this text.
		/// </summary>
		public static string BATTLERESUME_2 = "を再開しますか？";	//	BATTLE_RESUME_02
		/// <summary>
		/// {0} takes the maximum resume count, so string.Format(BATTLERESUME_3, 3) says resuming
		/// the same quest is possible up to 3 times.
		/// </summary>
		public static string BATTLERESUME_3 = "中断からの再開は同クエストで{0}回まで可能です";	//	BATTLE_RESUME_03
		/// <summary>
		/// {0} takes the remaining count; formatting with 2 says 2 more resumes are possible.
		/// </summary>
		public static string BATTLERESUME_4 = "残り{0}回再開可能です";	//	BATTLE_RESUME_04

//PRESENT_BOX URL-> 3000番台

		//プレゼントボックスフル
		public static string BOX_OVER_MAGIC_GIRL = "魔法少女が多すぎて入りません";	//	MAGIC_GIRL_BOX_OVER_MGS
		/// <summary>
		/// Bracketed count labels shown with the overflow messages. They carry no number, so the
		/// count itself is displayed separately.
		/// </summary>
		public static string BOX_OVER_MAGIC_GIRL_COUNT = "【魔法少女の数】";	//	MAGIC_GIRL_BOX_OVER_COUNT_MGS
		public static string BOX_OVER_MAGIC = "魔法が多すぎて入りません";	//	MAGIC_BOX_OVER_MGS
		public static string BOX_OVER_MAGIC_COUNT = "【装備魔法の数】";	//	MAGIC_BOX_OVER_COUNT_MGS
		/// <summary>
		/// Button captions for the full-box dialog. _00 opens the list and _01 expands the
		/// capacity, first for magical girls and then for equipment magic.
		/// </summary>
		public static string BOX_OVER_BTN_MAGIC_GIRL_00 = "魔法少女一覧";	//	GOTO_GIRL_LIST
		public static string BOX_OVER_BTN_MAGIC_GIRL_01 = "魔法少女枠拡張";	//	GO_EXPAND_GIRL_BOX
		public static string BOX_OVER_BTN_MAGIC_00 = "装備魔法一覧";	//	GOTO_MAGIC_LIST
		public static string BOX_OVER_BTN_MAGIC_01 = "装備魔法枠拡張";	//	GO_EXPAND_MAGIC_BOX

		//ワールド選択画面
		public static string WORLD_CHR_STORY_HEAD = "キャラクタ ストーリー";//CHR_STORY

		//画面右下
		public static string BTM_HOME_PRESENT = "受け取り期限が過ぎたプレゼントは削除されます。";
		/// <summary>
		/// Home-screen hint next to BTM_HOME_PRESENT, which warns that presents past their deadline
		/// are deleted.
		/// </summary>
		public static string BTM_HOME_MEMORIES = "魔法少女たちとの絆を深めよう！";

		//ワールド選択画面
		public static string BTM_WORLD_WORLD_SELECT = "ワールドを選択してください。画面右手のタブでストーリーやイベントのワールドと切り替える事ができます。";//SELECT_WORLD
		/// <summary>
		/// The world hints follow the selection order: world, stage, quest, support character,
		/// party, then the room and waiting states below.
		/// </summary>
		public static string BTM_WORLD_STAGE_SELECT = "ステージを選択してください。";//SELECT_AREA
		public static string BTM_WORLD_QUEST_SELECT = "クエストを選択してください。";//SELECT_STAGE
		public static string BTM_WORLD_HELPER_SELECT = "サポートキャラクターを選択してください。";//SELECT_HELPER	（ガールの編成から移行してきた）
		public static string BTM_WORLD_PARTY_SELECT = "パーティを選択してください。";//SELECT_PARTY　（ガールの編成から移行してきた）
		/// <summary>
		/// Tells the player to type the password first and then press re-search to join a protected
		/// party.
		/// </summary>
		public static string BTM_WORLD_ROOM_SELECT = "パスワードのかかったパーティに参加する場合は、パスワード入力後に再検索を押してください。";//SELECT_ROOM
		public static string BTM_WORLD_RECRUIT_WAIT = "メンバーが揃い次第、出発しよう！";//SELECT_WAIT
		public static string BTM_WORLD_JOIN_WAIT = "メンバーが揃うのを待っています。";//JOIN_WAIT	（新規文言）
		public static string BTM_WORLD_REWORD_CHECK = "イベントで獲得できる報酬です。";//REWORD_EVENT
		
		//魔法少女系統書き換え
		public static string BTM_GIRL_LIST_TOP = "仲間になっている魔法少女たちです。";//BTM_GIRL_LIST
		/// <summary>
		/// BTM_GIRL_LIST and BTM_MAGIC_LIST hold identical long-press hints; each is a separate
		/// field.
		/// </summary>
		public static string BTM_GIRL_LIST = "アイコンを長押しで詳細画面を表示します。";//GIRL_LIST
		public static string BTM_GIRL_PARTY_TOP = "パーティを編成する事ができます。";//GIRL_PARTY = PARTY_TOP
		public static string BTM_GIRL_PARTY_MAGIC = "セットするエレメントスペルを選択してください。";//PARTY_MAGIC
		public static string BTM_GIRL_COMPOSE = "固有魔法を強化する事ができます。";//GIRL_COMPOSE
		public static string BTM_GIRL_SPHERE = "クォーツを取得して魔法少女を育成しよう！";//GIRL_SPHERE
		public static string BTM_GIRL_AWAKE_LIST = "条件を満たすことで、覚醒する事ができる魔法少女たちです。";//GIRL_AWAKE_MAIN
		public static string BTM_GIRL_AWAKE_MAIN = "魔法少女の覚醒条件を確認する事ができます。";//GIRL_AWAKE_CHECK
		public static string BTM_GIRL_AWAKE_ITEM = "覚醒素材やその他のアイテムを確認できます。";//GIRL_AWAKE_ITEM
		public static string BTM_GIRL_DETAIL_PARAM = "魔法少女のステータスを確認する事ができます。";//GIRL_DETAIL_PARAM
		public static string BTM_GIRL_DETAIL_PROFILE = "魔法少女のプロフィールを確認する事ができます。";//GIRL_DETAIL_PROFILE
		public static string BTM_GIRL_DETAIL_EQUIP = "魔法少女に魔法を装備する事ができます。";//GIRL_DETAIL_EQUIP

		//装備魔法系統書き換え
		public static string BTM_MAGIC_LIST_TOP = "現在所持している装備魔法を確認する事ができます。";//BTM_MAGIC_LIST
		public static string BTM_MAGIC_LIST = "アイコンを長押しで詳細画面を表示します。";//MAGIC_LIST
		public static string BTM_MAGIC_COMPOSE = "魔法を融合する事で魔法を強化する事ができます。";//MAGIC_COMPOSE
		public static string BTM_MAGIC_EVOLUTION = "魔法進化";//MAGIC_EVOLUTION

		//ショップ系統画面
		public static string BTM_SHOP_TOP = "魔石の使い過ぎには注意しよう！";//BTM_SHOP_TOP

		//ガチャ系統画面
		public static string BTM_GACHA_TOP = "魔法少女たちを仲間に加えよう！";//BTM_GACHA_TOP

		//ねっと系統画面
		public static string BTM_OTHER_FRIEND_TOP = "フレンドを増やしてサポートしてもらおう！";//BTM_OTHER_FRIEND_TOP
		/// <summary>
		/// Friend-screen hints for the friend list, pending incoming requests and invitations.
		/// </summary>
		public static string BTM_OTHER_FRIEND_LIST = "フレンド一覧です。";//BTM_OTHER_FRIEND_LIST
		public static string BTM_OTHER_FRIEND_YET = "フレンド依頼を送ってきているユーザーに一覧です。";//BTM_OTHER_FRIEND_YET
		public static string BTM_OTHER_FRIEND_INVITE = "友達をマギアコネクトに招待しよう！";//BTM_OTHER_FRIEND_INVITE
		public static string BTM_OTHER_CATALOGUE_TOP = "各種図鑑を閲覧する事ができます！ コンプリートを目指しましょう！";//BTM_OTHER_CATALOGUE_TOP
		/// <summary>
		/// The catalogue hints cover world selection and then the scenario, girl, magic and enemy
		/// catalogues.
		/// </summary>
		public static string BTM_OTHER_CATALOGUE_ADV_WORLD = "閲覧したいワールドを選択してください。";//BTM_OTHER_CATALOGUE_ADV_WORLD
		public static string BTM_OTHER_CATALOGUE_ADV_SCENE = "体験済みのシナリオを閲覧する事ができます。";//BTM_OTHER_CATALOGUE_ADV_SCENE
		public static string BTM_OTHER_CATALOGUE_GIRL = "今までに出会った魔法少女を閲覧する事ができます。";//BTM_OTHER_CATALOGUE_GIRL
		public static string BTM_OTHER_CATALOGUE_MAGIC = "今までに入手した事のある装備魔法を閲覧する事ができます。";//BTM_OTHER_CATALOGUE_GIRL
		public static string BTM_OTHER_CATALOGUE_ENEMY = "討伐した事のあるナイトメアを閲覧する事ができます。";//BTM_OTHER_CATALOGUE_ENEMY
		public static string BTM_OTHER_AGREEMENT = "各種規約を閲覧する事ができます。";//BTM_OTHER_AGREEMENT
		public static string BTM_OTHER_PROFILE_TOP = "ユーザー名や一言メッセージの内容を変更する事ができます。";//BTM_OTHER_PROFILE_TOP

		//ステージ情報画面
		public static string STAGE_INFO_MEMORY_STONE = "記憶石獲得情報";
		/// <summary>
		/// Ends in a full-width colon, so the remaining time is appended after it.
		/// </summary>
		public static string STAGE_INFO_REMAIN_DAY = "残り：";

		//クエスト情報画面
		public static string QUEST_INFO_FREE_LEVEL = "レベル {0} になると解放されます";
		/// <summary>
		/// Cost labels for the two stamina kinds, matching the wording of STATUS_WIN_STAMINA and
		/// STATUS_WIN_RAID_STAMINA; the raid label uses a full-width P.
		/// </summary>
		public static string QUEST_INFO_STAMINA = "消費魔力";
		public static string QUEST_INFO_RAID_P = "消費レイドＰ";
		public static string QUEST_INFO_ATTRIBUTE = "有効属性";
		/// <summary>
		/// Difficulty names run beginner, intermediate, advanced, then two higher tiers.
		/// QUEST_INFO_LEVEL_UNKNOWN gives question marks for a level outside these five.
		/// </summary>
		public static string QUEST_INFO_LEVEL_1 = "初級";
		public static string QUEST_INFO_LEVEL_2 = "中級";
		public static string QUEST_INFO_LEVEL_3 = "上級";
		public static string QUEST_INFO_LEVEL_4 = "激級";
		public static string QUEST_INFO_LEVEL_5 = "超級";
		public static string QUEST_INFO_LEVEL_UNKNOWN = "？？";
		public static string QUEST_RAID_POINT = "レイドポイント";
		/// <summary>
		/// QUEST_EVENT_POINT_U and _D split the phrase event point into two words, so each can be
		/// placed separately.
		/// </summary>
		public static string QUEST_EVENT_POINT_U = "イベント";
		public static string QUEST_EVENT_POINT_D = "ポイント";

		//サポート情報画面
		public static string HELPER_INFO_LEVEL = "レベル：";
		/// <summary>
		/// Label for a support character who is a friend; HELPER_INFO_LEVEL above ends in a colon
		/// so the level is appended after it.
		/// </summary>
		public static string HELPER_INFO_FRIEND = "フレンド";

		//パーティ画面
		public static string PARTY_HEAD_MEMBER = "メンバー";
		/// <summary>
		/// Party-screen column headers for members, support and share spell.
		/// PARTY_INFO_SUPER_MAGIC_NOSET fills the share-spell slot when none is set.
		/// </summary>
		public static string PARTY_HEAD_GUEST = "サポート";
		public static string PARTY_HEAD_PES = "シェアスペル";
		public static string PARTY_INFO_SUPER_MAGIC_NOSET = "未設定";
		public static string PARTY_INFO_LAST_CHECK = "このパーティで向かいますか？";
		public static string QUEST_INFO_LAST_CHECK = "このクエストを始めますか？";
		/// <summary>
		/// Shortage texts for the two stamina kinds, paired with QUEST_ASK_RECOVER. The raid notice
		/// says raid points can be recovered only here.
		/// </summary>
		public static string QUEST_NO_STAMINA = "残存魔力が足りません！";
		public static string QUEST_NO_STAMINA_RAID = "レイドポイントが足りません！";
		public static string QUEST_ASK_RECOVER = "回復しますか？";
		public static string QUEST_RAID_STAMINA_NOTICE = "※レイドポイントはここでのみ回復できます";
		public static string QUEST_RAID_STAMINA_HEAL = "レイドポイントを全回復します";
		public static string QUEST_GO_SHOP = "ショップへ行く";
		public static string QUEST_HEAL_STONE = "魔石で回復";


		//	待機画面
		public static string WAIT_SETTING_TITLE = "募集内容設定";	//	SV_SET_WANT_MENU
		/// <summary>
		/// Recruitment settings: member restriction (anyone or friends only), an optional password
		/// and an optional grade limit. WAIT_SETTING_RANK_OVER follows the chosen grade to mean
		/// that grade or above.
		/// </summary>
		public static string WAIT_SETTING_MEMBER = "募集メンバー";	//	LIMIT_HEAD  
		public static string WAIT_SETTING_MEMBER_EVERYONE = "誰でもOK";	//	LIMIT_FREE
		public static string WAIT_SETTING_MEMBER_FRIEND = "フレンドのみ";	//	LIMIT_FRIEND
		public static string WAIT_SETTING_PASSWORD = "パスワード";	//	PASS_HEAD
		public static string WAIT_SETTING_PASSWORD_SET = "設定する";	//	PASS_ENABLE
		public static string WAIT_SETTING_RANK_LIMIT = "グレード制限";	//	RANK_HEAD
		public static string WAIT_SETTING_RANK_LIMIT_SET = "設定する";	//	RANK_ENABLE
		public static string WAIT_SETTING_RANK_OVER = "以上";	//	RANK_SELECT

		//	マルチ画面
		public static string MULTI_WAIT_START_WAIT = "バトル開始待ち";
		public static string MULTI_WAIT_JOIN_WAIT = "参加待ち";
		/// <summary>
		/// {0} takes the participant count, and a full-width space separates it from the label, so
		/// string.Format(MULTI_USER_MEMBER_COUNT, 3) ends in 3 followed by the counter for people.
		/// </summary>
		public static string MULTI_USER_MEMBER_COUNT = "現在参加人数\u3000{0}人";	// MAX_JOIN -> リソース外にしていたがリソース内に移動
        public static string MULTI_USER_PASSWORD_INPUT = "パスワードを入力して下さい";
		
		//記号
		public static string SYMBOL_LEVEL = "Lv";	//	PMG_SYMBOL1;
		/// <summary>
		/// Half-width stat abbreviations. COMMON_LIT_* further down holds full-width forms of the
		/// same letters.
		/// </summary>
		public static string SYMBOL_HP = "HP";	//	PMG_SYMBOL2;
		public static string SYMBOL_MP = "MP";	//	PMG_SYMBOL3;
		public static string SYMBOL_MA = "MA";	//	PMG_SYMBOL4;
		public static string SYMBOL_MD = "MD";	//	PMG_SYMBOL5;
		public static string SYMBOL_SPEED = "SPD";	//	PMG_SYMBOL6;
		/// <summary>
		/// Dotted prefixes placed before a number, so appending 12 to SYMBOL_LEVEL_DOT gives Lv.12.
		/// </summary>
		public static string SYMBOL_LEVEL_DOT = "Lv.";	
		public static string SYMBOL_RANK_DOT = "グレード.";	

		//属性
		public static string ATTRIBUTE_NOTING = "無属性";	//	PMG_ATTR_0;
		public static string ATTRIBUTE_FIRE = "火属性";	//	PMG_ATTR_1;
		public static string ATTRIBUTE_WATER = "水属性";	//	PMG_ATTR_2;
		public static string ATTRIBUTE_WIND = "風属性";	//	PMG_ATTR_3;
		public static string ATTRIBUTE_LIGHT = "光属性";	//	PMG_ATTR_4;
		public static string ATTRIBUTE_DARK = "闇属性";	//	PMG_ATTR_5;

		//	ガール詳細情報
		public static string GIRL_DETAIL_AGE = "年齢：";	//	PMG_GIRL_DETAIL_AGE;
		/// <summary>
		/// The label text is ＣＶ with a full-width colon, not a height label. Like the age, wish and
		/// personality labels around it, the value is appended after it.
		/// </summary>
		public static string GIRL_DETAIL_HEIGHT = "ＣＶ：";	//	PMG_GIRL_DETAIL_HEIGHT;
		public static string GIRL_DETAIL_HOPE = "願望：";	//	PMG_GIRL_DETAIL_HOPE;
		public static string GIRL_DETAIL_PERSONAL = "性格：";	//	PMG_GIRL_DETAIL_PERSONAL;
		public static string GIRL_LIST_TOTAL_CNT = "魔法少女数";	//	PMG_GIRL_CNT;
		public static string GIRL_LIST_SALE_EXP = "獲得";
		public static string GIRL_LIST_MEET_COUNT = "出会った少女";
		public static string GIRL_LIST_COMPOSE_RATE = "強化成功率";
		public static string GIRL_LIST_LONG_TAP = "アイコン長押しで詳細を表示します";	//	PMG_GIRL_LIST_TOUCH_HOLD
		public static string GIRL_DETAIL_HEAD_TRANS = "マギアコネクト";	//	PMG_GIRL_DETAIL_HEAD_TRANS
		public static string GIRL_DETAIL_HEAD_ES = "エレメントスペル";	//	MAGIC_SPELL_H
		public static string GIRL_DETAIL_HEAD_MAGIC = "固有魔法";	//	PMG_GIRL_DETAIL_HEAD_MAGIC
		public static string GIRL_DETAIL_HEAD_PARAMETER = "パラメータ";	//	PMG_GIRL_DETAIL_HEAD_PARAMETER
		public static string GIRL_DETAIL_HEAD_ABILITY = "アビリティ";	//	HEAD_ABILITY
		/// <summary>
		/// {0} takes the ability slot number; string.Format(GIRL_DETAIL_HEAD_ABILITY_NUM, 2) yields
		/// アビリティ 2.
		/// </summary>
		public static string GIRL_DETAIL_HEAD_ABILITY_NUM = "アビリティ {0}";	//	PMG_GIRL_DETAIL_HEAD_ABILITY
		public static string GIRL_DETAIL_HEAD_BOOK = "追憶のクリスタル";	//	PMG_BOOK_TITLE
		public static string GIRL_DETAIL_HEAD_PROFILE = "キャラクタープロフィール";	//	HEAD_PROFILE
		public static string GIRL_DETAIL_HEAD_PET = "使い魔";	//	PET_02
		public static string GIRL_DETAIL_ABILITY_NONE = "なし";	//	PMG_LIMIT_NONE;
		/// <summary>
		/// {0} takes the number of turns; formatting with 3 gives a duration of 3 turns.
		/// </summary>
		public static string GIRL_DETAIL_TRANS_TURN = "継続ターン数 {0}ターン";	//	PMG_GIRL_DETAIL_TURN
		public static string GIRL_DETAIL_MSG_LOCK = "ロックしました";
		public static string GIRL_DETAIL_MSG_UNLOCK = "ロックを解除しました";

		//	グレード
		public static string GIRL_RANK_BRONZE = "ブロンズ";
		/// <summary>
		/// Five grade names from bronze through silver, gold and platinum to mithril.
		/// </summary>
		public static string GIRL_RANK_SILVER = "シルバー";
		public static string GIRL_RANK_GOLD = "ゴールド";
		public static string GIRL_RANK_PLATINA = "プラチナ";
		public static string GIRL_RANK_MITHRIL = "ミスリル";

		//ガールパーティ
		public static string GIRL_PARTY_HEADER = "パーティ  {0} / {1}";	//	PMG_GIRL_LIST_FORMAT_02
		public static string GIRL_PARTY_RESET_LAST_CHECK = "リーダー以外のメンバーを外しますか？";

		//ガール売却系統メッセージ
		public static string GIRL_SALE_LAST_CHECK = "で売れます\u3000本当に売りますか？";
		/// <summary>
		/// The rarity warning for selling girls, the counterpart of MAGIC_SALE_ALERT_RARE.
		/// </summary>
		public static string GIRL_SALE_ALERT_RARE = "ランクの高い魔法少女があります！";	//	MODE_RARE
		/// <summary>
		/// Nine full-width spaces leave a blank gap inside the sentence. The string has no
		/// placeholder, so nothing is inserted there by string.Format, and changing the number of
		/// spaces changes the width of the gap.
		/// </summary>
		public static string GIRL_SALE_RESULT = "魔法少女を売却して\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000になりました";
		public static string GIRL_SALE_MESSAGE = "魔法少女を売却しました";

		//スフィアメッセージ
		public static string SPHERE_ABILITY_NONE = " - - - - - ";
		/// <summary>
		/// The quartz-screen parameter labels use full-width letters and a full-width colon, and
		/// each is followed by its value.
		/// </summary>
		public static string SPHERE_PARAM_LV = "ＬＶ：";
		public static string SPHERE_PARAM_HP = "ＨＰ：";
		public static string SPHERE_PARAM_MP = "ＭＰ：";
		public static string SPHERE_PARAM_MA = "ＭＡ：";
		public static string SPHERE_PARAM_MD = "ＭＤ：";
		public static string SPHERE_PARAM_CUR_EXP = "現在ＧＰ：";
		public static string SPHERE_PARAM_REQ_EXP = "消費ＧＰ：";
		public static string SPHERE_PARAM_REM_EXP = "残りＧＰ：";
		/// <summary>
		/// Errors for taking a quartz: already taken, already at maximum level, or not linked to
		/// the board.
		/// </summary>
		public static string SPHERE_ERROR_ALREADY_TAKE = "すでに取得済みです";	//	SPHERE_GOT_ALREADY
		public static string SPHERE_ERROR_ALREADY_MAX_LV = "最大ＬＶです これ以上取得できません";	//	HAVE_GOT_SPHERE_MAX
		public static string SPHERE_ERROR_NO_LINK = "リンクがつながっていません";	//	SPHERE_NO_BOARD_LINK

		public static string SPHERE_ERROR_OTHER_LIMIT = "他のリミットクォーツを取得済みです";
		/// <summary>
		/// {0} takes the required level; formatting with 20 says the quartz can be taken at level
		/// 20.
		/// </summary>
		public static string SPHERE_ERROR_NOT_ENOUGH_LV = "レベル {0} になると取得できます";	//	SPHERE_CANT_GET_ALREADY
		public static string SPHERE_ERROR_NOT_ENOUGH_EXP = "グロウスポイントが足りません";
		public static string SPHERE_ERROR_NOT_ENOUGH_STONE = "魔石が足りません";

		/// <summary>
		/// \n inserts a line break, so the notice is shown on two lines wherever the display honors
		/// newline characters.
		/// </summary>
		public static string SPHERE_NOTICE_LIMIT_RELEASE = "おめでとうございます！\nリミットクォーツが解放されました！";	//	SPHERE_RELEASE_LIMIT
		public static string SPHERE_NOTICE_BOARD_RESET = "グロウススティグマが\nリセットされました";	//	SPHERE_RESET
		public static string SPHERE_NOTICE_INDI_RESET = "クォーツの取得を取り消しました";	//	CANCEL_SPHERE_MGS

		/// <summary>
		/// The confirmations cover a normal take, a take of several selected quartzes, a limit
		/// quartz, the last takeable quartz and a take paid with one stone.
		/// </summary>
		public static string SPHERE_ASK_TAKE_SPHERE = "このクォーツを取得します\nよろしいですか？";	//	SPHERE_GET_NORMAL_QESTION
		public static string SPHERE_ASK_TAKE_SPHERE_MULTI = "選択されたクォーツを取得します\nよろしいですか？";
		public static string SPHERE_ASK_TAKE_LIMIT = "これはリミットクォーツです\n本当によろしいですか？";	//	SPHERE_GET_LIMIT_QESTION
		public static string SPHERE_ASK_TAKE_LAST = "これが最後に取得できるクォーツです\n本当によろしいですか？";	//	SPHERE_GET_LAST_QESTION
		public static string SPHERE_ASK_USE_STONE = "魔石を 1 つ使って\nこのクォーツを取得します\nよろしいですか？";	//	SPHERE_GET_COST_QESTION
		/// <summary>
		/// SPHERE_ASK_RESET_1 to _3 form a three-step confirmation, and _1 takes the stone count as
		/// {0}. The color tags are markup stored inside the string, so opening and closing tags
		/// must stay paired. Any literal brace added here must be doubled, because string.Format
		/// treats braces as placeholder delimiters.
		/// </summary>
		public static string SPHERE_ASK_RESET_1 = "グロウススティグマをリセットします\n<color=red>リセットには魔石が {0} 個必要です</color>\nよろしいですか？";	//	SPHERE_RESET_QESTION_01
		public static string SPHERE_ASK_RESET_2 = "<color=red>！！消費した GP や魔石は\nすべて還ってきません！！</color>\n本当によろしいですか？";	//	SPHERE_RESET_QESTION_02
		public static string SPHERE_ASK_RESET_3 = "最終確認です\n本当にリセットしてよろしいですか？";	//	SPHERE_RESET_QESTION_03
		/// <summary>
		/// Cancelling a single quartz costs one stone, and that count is written into the text.
		/// </summary>
		public static string SPHERE_ASK_INDI_RESET = "魔石を 1 つ使って\nこのクォーツの取得を取り消します\n本当によろしいですか？";

		//マジック
		public static string MAGIC_LIST_TOTAL_CNT = "魔法数";
		/// <summary>
		/// Magic-type words: for casting, for equipping, for boosting, for evolution and for
		/// selling.
		/// </summary>
		public static string MAGIC_DETAIL_TYPE_SPELL = "詠唱用";
		public static string MAGIC_DETAIL_TYPE_EQUIP = "装備用";
		public static string MAGIC_DETAIL_TYPE_BOOST = "強化用";
		public static string MAGIC_DETAIL_TYPE_EVOLUTION = "進化用";
		public static string MAGIC_DETAIL_TYPE_SALE = "売却用";
		public static string MAGIC_DETAIL_FREE_MAGIC = "魔法";	//	COMPOSEABLE_1
		public static string MAGIC_DETAIL_MP_COST = "消費MP";	//	COMPOSEABLE_2
		public static string MAGIC_DETAIL_EQUIP_EFFECT = "装備効果";	//	MAGIC_BUNOGU_DETAIL
		public static string MAGIC_DETAIL_BATTLE_EFFECT = "魔法データ";	//	MAGIC_SPELL_DETAIL
		public static string MAGIC_DETAIL_NO_EFFECT = "なし";	//	MAGIC_NO_EFFECT_MSG

		public static string MAGIC_LIST_SALE_PRIZE = "獲得";	//	MAGIC_GOLD
		public static string MAGIC_SALE_LAST_CHECK = "で売れます\u3000本当に売りますか？";
		public static string MAGIC_EQUIP_HEADER = "装備している魔法";	//	PMG_EQUIP_THIS_MAGIC
		public static string MAGIC_EQUIP_ALREADY_EQUIP = "すでに装備しています";	//	EQUIP_ALREADY
		/// <summary>
		/// {0} takes the name and {1} the level of the girl already equipping the magic.
		/// string.Format(MAGIC_EQUIP_OTHER_EQUIP_0, name, 30) reads as the name, then Lv.30, then
		/// says it is equipped.
		/// </summary>
		public static string MAGIC_EQUIP_OTHER_EQUIP_0 = "{0} Lv.{1} が装備しています";	//	MODE_EQUIP
		public static string MAGIC_EQUIP_OTHER_EQUIP_1 = "装備を付け替えますか？";	//	LAST_CHECK_MSG1
		public static string MAGIC_EQUIP_OTHER_EQUIP_2 = "自身が別の装備枠に装備しています";	//	EQUIP_SELF
		public static string MAGIC_LIST_LONG_TAP = "アイコン長押しで詳細を表示します";	//	MAGIC_LIST_TOUCH_HOLD
		public static string MAGIC_SALE_ALERT_EQUIP = "装備中の装備魔法があります！";	//	MODE_EQUIP
		public static string MAGIC_SALE_ALERT_RARE = "ランクの高い装備魔法があります！";	//	MODE_RARE
		/// <summary>
		/// Like MAGIC_SALE_RESULT's girl counterpart, nine full-width spaces leave a gap with no
		/// placeholder, so the gap width depends on the space count alone.
		/// </summary>
		public static string MAGIC_SALE_RESULT = "装備魔法を売却して\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000になりました";	//	MAGIC_HAVE_GOLD
		public static string MAGIC_SALE_MESSAGE = "装備魔法を売却しました";

		//作成画面
		public static string COMPOSE_GIRL_BASE_HEAD = "強化元魔法少女";
		public static string COMPOSE_GIRL_MAT_HEAD = "強化素材少女";
		/// <summary>
		/// _0 and _1 are two lines of one tap prompt: tap, then select a girl. The magic compose
		/// pair below repeats the first line.
		/// </summary>
		public static string COMPOSE_GIRL_TAP_MSG_0 = "タップして";	//	TAP_SELECT_01
		public static string COMPOSE_GIRL_TAP_MSG_1 = "少女を選択";	//	TAP_SELECT_02
		public static string COMPOSE_GIRL_NOW_LEVEL = "現在Lv";	//	NOW_LV
		public static string COMPOSE_GIRL_COMPOSE_LEVEL = "成功時Lv";	//	AFTER_LV

		public static string COMPOSE_MAGIC_BASE_HEAD = "融合元魔法";
		public static string COMPOSE_MAGIC_MAT_HEAD = "融合素材魔法";
		public static string COMPOSE_MAGIC_TAP_MSG_0 = "タップして";	//	TAP_SELECT_01
		public static string COMPOSE_MAGIC_TAP_MSG_1 = "魔法を選択";	//	TAP_SELECT_02
		/// <summary>
		/// Label placed before the amount still needed to reach the next level.
		/// </summary>
		public static string COMPOSE_MAGIC_NEXT_LEVEL = "次のLvまであと";	//	NEXT_LV_GOLD（後者は文字列指定を考慮する）
		public static string COMPOSE_MAGIC_NOW_LEVEL = "現在Lv";	//	NOW_LV
		public static string COMPOSE_MAGIC_COMPOSE_LEVEL = "融合後Lv";	//	AFTER_LV

		public static string EVOLUTION_MAGIC_BASE_HEAD = "進化元魔法";
		public static string EVOLUTION_MAGIC_MAT_HEAD = "進化素材魔法";
		public static string EVOLUTION_MAGIC_EVO_HEAD = "進化後魔法";
		public static string EVOLUTION_MAGIC_NOT_LEVEL_MAX = "魔法が最大レベルではありません！";	//	MAX_LV_NOT
		public static string EVOLUTION_MAGIC_NO_MATERIAL = "素材魔法が不足しています！";	//	LOW_MATELIAL

		public static string COMPOSE_ITEM_NEED_MEDAL = "必要";	//	COMPOSE_GOLD
		public static string COMPOSE_ITEM_GET_EXP = "獲得";	//	COMPOSE_EXP
		/// <summary>
		/// Two full-width spaces leave a gap between the owned label and the words "is not enough".
		/// The string has no placeholder.
		/// </summary>
		public static string COMPOSE_NOT_ENOUGH_MEDAL = "所持\u3000\u3000が足りません！";	//	SPEC_LOW
		public static string COMPOSE_NATIVE_MAGIC_LEVEL_MAX = "固有魔法は最大レベルです！";	//	NATIVE_MAX_LV_NOT
		public static string COMPOSE_MAGIC_LEVEL_MAX = "魔法は最大レベルです！";	//	MAGIC_MAX_LV_NOT
		public static string COMPOSE_ORIGINAL_MAGIC = "融合元魔法";	//	BASE_MAGIC
		public static string COMPOSE_MATRIAL_MAGIC = "融合素材";	//	MAT_MAGIC
		public static string COMPOSE_ITEM_SCCESS_RATE = "成功確率";	//	SUCCESS_RATE
		public static string COMPOSE_ITEM_NEED_EXP = "獲得経験値";	//	NEED_EXP
		/// <summary>
		/// {0} takes the gold amount. EVOLUTION_NEED_SPEC has the same text but is a separate
		/// field.
		/// </summary>
		public static string COMPOSE_NEED_SPEC = "金貨が {0} 必要です";	//	COMPOSE_USE_GOLD
		public static string COMPOSE_MAGIC_LAST_CHECK = "本当に融合しますか？";	//	LAST_CHECK
		public static string COMPOSE_GIRL_LAST_CHECK = "本当に強化しますか？";	//	LAST_CHECK
		public static string COMPOSE_ALERT_EQUIP = "装備中の装備魔法があります！";	//	MODE_EQUIP
		public static string COMPOSE_ALERT_RARE = "ランクの高い装備魔法があります！";	//	MODE_RARE
		public static string COMPOSE_ALERT_GIRL_RARE = "ランクの高い魔法少女があります！";	//	MODE_RARE_GIRL
		/// <summary>
		/// Warns that the materials include a girl at level 2 or higher. The threshold is written
		/// into the text, so a different threshold means editing this string.
		/// </summary>
		public static string COMPOSE_ALERT_GIRL_GROW = "レベルが 2 以上の魔法少女が含まれています！";	//	MODE_GROWED

		//進化画面
		public static string EVOLUTION_NEED_SPEC = "金貨が {0} 必要です";	//	SINKA_USE_GOLD
		/// <summary>
		/// The evolution texts mirror the compose texts above: last check, base magic, material
		/// magic, resulting magic, and the same two alerts.
		/// </summary>
		public static string EVOLUTION_LAST_CHECK = "本当に進化しますか？";	//	SINKA_LAST_CHECK
		public static string EVOLUTION_ORIGINAL_MAGIC = "進化させる元の魔法";	//	BASE_ATTACK_MAGIC
		public static string EVOLUTION_MATRIAL_MAGIC = "進化に必要な素材魔法";	//	SINKA_MAT_CHECK
		public static string EVOLUTION_AFTER_MAGIC = "進化後の魔法";	//	AFTER_SINKA_MAGIC
		public static string EVOLUTION_ALERT_EQUIP = "装備中の装備魔法があります！";	//	MODE_EQUIP
		public static string EVOLUTION_ALERT_RARE = "ランクの高い装備魔法があります！";	//	MODE_RARE

		//覚醒画面
		public static string AWAKE_NOTICE_NOT_ENOUGH = "覚醒条件を満たしていません！";	//	AWAKE_CANT
		public static string AWAKE_NOTICE_LIMIT = "この少女は覚醒できません！";	//	AWAKE_CANT_ALWAYS
		/// <summary>
		/// {00:D2} is index 0 with format D2, which pads an integer to at least two digits, so
		/// string.Format(AWAKE_NOTICE_AVAILABLE, 5, 10) gives 05 → 10. D applies only to integral
		/// types, so passing a float or double throws FormatException.
		/// </summary>
		public static string AWAKE_NOTICE_AVAILABLE = "レベル上限解放: {00:D2} → {01:D2}";	//	AWAKE_NOW_RELEASE

	    //
	    // アイテムリスト
	    //
	    public static string ITEM_LIST_TOTAL_CNT = "覚醒素材数";	//	PMG_AWAKE_ITEM_CNT
	    /// <summary>
	    /// Item-list labels; the description texts name the item they belong to.
	    /// </summary>
	    public static string ITEM_LIST_HAVE = "所持数";	//	ITEM_HAVE_DETAIL
	    public static string ITEM_LIST_STAMINA_ITEM_DESC = "エーテルの説明";	//	ITEM_DETAIL_01
		public static string ITEM_LIST_GACHATICKET_GIRL_DESC = "ガチャチケットの説明";	//	ITEM_DETAIL_06
		public static string ITEM_LIST_GACHATICKET_MAGIC_DESC = "魔法チケットの説明";	//	ITEM_DETAIL_07

		public static string GACYA_LIST_NULL = "ガチャがありませんでした。";	//	MGS_GACHAOFF
		public static string GACYA_BTN_N_CNT = "{0}回引く";
		/// <summary>
		/// A bare {0}, so formatting returns the argument's text unchanged. GACYA_CHECK_SETUMEI2
		/// works the same way for the caution text.
		/// </summary>
		public static string GACYA_CHECK_SETUMEI1 = "{0}";	//	DETAIL_DESCRIPTION（説明文の穴埋め）
		public static string GACYA_CHECK_SETUMEI2 = "{0}";	//	CAUTION_DESCRIPTION（注意文の穴埋め）
		public static string GACYA_CHECK_SETUMEI3 = "ガチャを引きますか？";	//	CONFIRM_DESCRIPTION
		public static string NAME_GACHA_TICKET = "チケット";	//	ITEM_14
		/// <summary>
		/// {0} takes the name of the lacking currency, and GACYA_NOT_ENOUGH_2 follows as the
		/// purchase question.
		/// </summary>
		public static string GACYA_NOT_ENOUGH_1 = "{0}が不足しています。";	//	NOT_ENOUGH_MSG_01
		public static string GACYA_NOT_ENOUGH_2 = "魔石を購入しますか？";	//	NOT_ENOUGH_MSG_02

	    //
	    // プレゼントBOX_
	    //
	    public static string PRESENT_FIRST_MSG_0 = "プレゼントを一括で受け取れます";	//	PRESENT_FIRST_MSG1
	    /// <summary>
	    /// States a limit of 20 presents per bulk receipt. The number is part of the text.
	    /// </summary>
	    public static string PRESENT_FIRST_MSG_1 = "（同時に受け取れるのは20個までです）";	//	PRESENT_FIRST_MSG2
	    public static string PRESENT_FIRST_MSG_2 = string.Empty;
	    public static string PRESENT_FIRST_MSG_3 = "プレゼントを受け取りますか？";	//	PRESENT_FIRST_MSG3
	    /// <summary>
	    /// The follow-up prompt when presents remain after a bulk receipt, ending with
	    /// PRESENT_NEXT_MSG_2's question.
	    /// </summary>
	    public static string PRESENT_NEXT_MSG_0 = "まだプレゼントが残っています";	//	PRESENT_NEXT_MSG1
	    public static string PRESENT_NEXT_MSG_1 = string.Empty;
	    public static string PRESENT_NEXT_MSG_2 = "続けて受け取りますか？";	//	PRESENT_NEXT_MSG3
	    public static string PRESENT_NOT_EXIST = "プレゼントはありません";	//	no_present_sentence01_pc
	    
	    //
	    // メモリーズ・レコード
	    //
	    public static string MEMORY_BOOK_TOTAL_CNT = "追憶のクリスタル";	//	CRYSTAL_CNT
	    /// <summary>
	    /// Ends with the multiplication sign and a space, so a count appended directly reads as ×
	    /// 3.
	    /// </summary>
	    public static string MEMORY_BOOK_GET_CNT = "【追憶のクリスタル】× ";
	    
	    //
	    // 報酬一覧
	    //
	    public static string REWARD_LIST_GET_POINT = "獲得ポイント :";	//	WIN_POINT
	    /// <summary>
	    /// The point and defeat-count labels end in a colon and take a value after them.
	    /// </summary>
	    public static string REWARD_LIST_GET_WIN = "撃退数 :";	//	WIN_NUM
	    public static string REWARD_LIST_NOW_POINT = "現在のポイント";	//	NOW_WIN_POINT
	    public static string REWARD_LIST_NOW_WIN = "現在の撃退数";	//	NOW_WIN_NUM
	    public static string REWARD_LIST_DETAIL = "獲得報酬の詳細";	//	WIN_DETAIL
	    
	    //
	    // バトルメッセージ
	    //
	    public static string BATTLE_SUPER_TRANS_REMAIN = "後";	//	SHARE_TRANSFORM_END_01
	    public static string BATTLE_COMMAND_PASS = "パス";
	    public static string BATTLE_COMMAND_ESCAPE = "逃亡";	// image:/Graphics/UI/battle_btn_escape_20150715
        public static string BATTLE_MENU_BATTLE_EXIT = "このバトルを中止しますか？";	//	CANCEL_BATTLE_MESSAGE1
        /// <summary>
        /// _0 and _1 form one warning over two lines: cancelling the battle forfeits the drop items
        /// gathered so far.
        /// </summary>
        public static string BATTLE_MENU_CANT_TAKE_DROP0 = "※バトルを中止すると、";	//	CANCEL_BATTLE_MESSAGE2
        public static string BATTLE_MENU_CANT_TAKE_DROP1 = "今まで獲得したドロップアイテムは受け取れません";	//	CANT_TAKE_DROP_ITEM
        
            //
	    // コンティニュー
	    //
	    public static string BATTLE_CONTINUE_MESSAGE = "復活しますか？";	//	CONTINUE_MESSAGE
	    public static string BATTLE_CONTINUE_LAST_CHECK = "このバトルを本当に諦めますか？";	//	LAST_CHECK
	    /// <summary>
	    /// MYSELF and MEMBER tell apart the player being knocked out and a party member being
	    /// knocked out.
	    /// </summary>
	    public static string BATTLE_CONTINUE_MYSELF = "戦闘不能です";	//	CONTINUE_MEMBER1
	    public static string BATTLE_CONTINUE_MEMBER = "メンバーが戦闘不能です";	//	CONTINUE_MEMBER2
	    public static string BATTLE_CONTINUE_REMAIN_TIME = "残り時間";	//	CONTINUE_MEMBER3
	    public static string BATTLE_CONTINUE_WAIT_MEMBER = "メンバーの選択完了を待っています";	//	CONTINUE_MEMBER_MSG
	    public static string BATTLE_CONTINUE_GET_PRIZE = "ここまでに獲得した報酬";	//	BATTLE_CONTINUE_MSG_03
	    /// <summary>
	    /// The continue cost of one stone is written into the text.
	    /// </summary>
	    public static string BATTLE_CONTINUE_USE_STONE = "魔石を 1 つ消費してコンティニューしますか？";	//	CONTINUE_MSG	（"MG14","BATTLE_CONTINUE_MSG"と思われるが？）
	    
	    //
	    // バトルリザルト
	    //
	    public static string BATTLE_RESULT_TITLE = "バトルリザルト";	//	BATTLE_RESULT
	    /// <summary>
	    /// Result-screen labels and the names of each reward kind shown in the battle result.
	    /// </summary>
	    public static string BATTLE_RESULT_GET_HEAD = "獲得";
	    public static string BATTLE_RESULT_GET_ITEM = "ドロップ";	//	USER_TAKE_DROP_ITEM
	    public static string BATTLE_RESULT_GET_EXP = "獲得GP";	//	GET_EXP
	    public static string BATTLE_RESULT_GET_ADD_ITEM = "報酬一覧";	//	GET_ADD_ITEMS
	    public static string BATTLE_RESULT_STONE = "魔石";	//	JEWEL_01
	    public static string BATTLE_RESULT_ETHER = "エーテル";	//	JEWEL_02
	    public static string BATTLE_RESULT_GIRL_GACYA = "ガチャチケット";	//	JEWEL_03
	    public static string BATTLE_RESULT_MAGIC_GACYA = "魔法チケット";	//	JEWEL_04
	    public static string BATTLE_RESULT_FREE_GACYA = "召喚ポイント";	//	JEWEL_05
	    public static string BATTLE_RESULT_MAGIC_GIRL = "魔法少女";	//	JEWEL_06
	    public static string BATTLE_RESULT_MAGIC = "魔法";	//	JEWEL_07
	    public static string BATTLE_RESULT_SUPER_MAGIC = "シェアスペル";	//	JEWEL_08
	    public static string BATTLE_RESULT_EVENT_POINT = "ポイント";	//	JEWEL_10
	    public static string BATTLE_RESULT_DREAM_BOOK = "焔";	//	JEWEL_AWAKE_FIRE
	    /// <summary>
	    /// {0} takes the count, and the text begins with ×, so it is appended right after an item
	    /// name. A name followed by string.Format(BATTLE_RESULT_GET_NUMBER_MSG, 3) reads name× 3
	    /// obtained; BATTLE_RESULT_GET_MSG is the form without a count.
	    /// </summary>
	    public static string BATTLE_RESULT_GET_NUMBER_MSG = "× {0} が手に入りました。";	//	ITEM_GET
	    public static string BATTLE_RESULT_GET_MSG = "が手に入りました。";	//	ITEM_GET2
	    public static string DUMMY_PLAYER_NAME = "プレイヤー";
	    public static string DUMMY_ENEMY_NAME = "敵";
	    public static string DUMMY_BATTLE_CHAT = "いっきまーす！";
	    public static string DUMMY_STRING_4 = "？？？？";
	    public static string DUMMY_STRING_3 = "？？？";

	    //
	    // 共通
	    //
	    public static string COMMON_ONES_MEDAL = "所持";
	    /// <summary>
	    /// Full-width counterparts of the SYMBOL_* abbreviations.
	    /// </summary>
	    public static string COMMON_LIT_Lv = "Ｌｖ";
	    public static string COMMON_LIT_HP = "ＨＰ";
	    public static string COMMON_LIT_MP = "ＭＰ";
	    public static string COMMON_LIT_MA = "ＭＡ";
	    public static string COMMON_LIT_MD = "ＭＤ";
	    public static string COMMON_LIT_SPD = "ＳＰＤ";
	    public static string COMMON_LIT_No = "Ｎｏ";
	    public static string COMMON_LIT_GP = "ＧＰ";
	    public static string COMMON_JAP_RANK = "ランク";
	    public static string COMMON_JAP_RARITY = "レアリティ";
	    public static string COMMON_JAP_OBTAIN = "入手";
	    public static string COMMON_JAP_ATTR = "属性";
	    public static string COMMON_JAP_AWAKE = "覚醒";
	    public static string COMMON_JAP_PERIOD = "期限";
	    public static string COMMON_JAP_TYPE = "タイプ";
	    public static string COMMON_JAP_SORT = "ソート";
	    public static string COMMON_JAP_PRICE = "売却値";
	    public static string COMMON_JAP_SYNTHESIS = "合成";
	    public static string COMMON_JAP_EXP = "経験値";
	    public static string COMMON_JAP_CHR_STORY = "キャラクターストーリー";
        public static string COMMON_JAP_CURRENT = "所持";
	    public static string COMMON_JAP_REQUIRE = "必要";
	    /// <summary>
	    /// string.Format runs once during type initialization, so the field holds finished text
	    /// with 10 in it. Changing the limit means editing the literal argument here; nothing
	    /// elsewhere updates this label later.
	    /// </summary>
	    public static string COMMON_NAME_LENGTH = string.Format("（最大 {0} 文字）", 10); // image:/Graphics/UI/label_name_length_20150714 [text:（最大 10 文字）]
        public static string COMMON_GREET_LENGTH = string.Format("（最大 {0} 文字）", 20); // image:/Graphics/UI/label_greet_length_20150714 [text:（最大 20 文字）]
        /// <summary>
        /// The three EVGACYA fields share one path and differ only in host. Each ends in a slash so
        /// an icon file name can be appended.
        /// </summary>
        public static string COMMON_OFFICIAL_SITE = "http://www.game-site.example/";
	    public static string COMMON_EVGACYA_BASE = "http://dev.www.pmd.example/app/img/event/gacha/point/icon/";
	    public static string COMMON_EVGACYA_TEST = "http://test.www.pmd.example/app/img/event/gacha/point/icon/";
	    public static string COMMON_EVGACYA_MASTER = "http://www.game-site.example/app/img/event/gacha/point/icon/";
	    public static string COMMON_STONE_NOTICE = "※魔石を消費するときは\u3000無償魔石から先に消費されます";

	    //
	    // 本
	    //
	    public static string OTHER_FRIEND_LIST = "フレンドリスト";	//	PMG_FRIENDLIST_TITLE
	    /// <summary>
	    /// Titles for the friend, catalogue and profile sub-screens, followed by the two list-count
	    /// labels.
	    /// </summary>
	    public static string OTHER_FRIEND_APPROVAL = "フレンド承認";	//	PMG_APPROVAL_TITLE
	    public static string OTHER_FRIEND_SEARCH = "フレンド検索";	//	PMG_FRIENDSEARCH_TITLE
	    public static string OTHER_FRIEND_INVITE = "友達招待";	//	PMG_INVITE_TITLE
	    public static string OTHER_CATALOGUE_SCENARIO = "シナリオ図鑑";	//	PMG_ADV_TITLE
	    public static string OTHER_CATALOGUE_GIRL = "魔法少女図鑑";	//	PMG_GIRL_TITLE2
	    public static string OTHER_CATALOGUE_MAGIC = "装備魔法図鑑";	//	PMG_MAGIC_TITLE
	    public static string OTHER_CATALOGUE_MONSTER = "ナイトメア図鑑";	//	PMG_ENEMY_TITLE
	    public static string OTHER_PROFILE_USERNAME = "ユーザー名変更";	//	PMG_USERNAME_TITLE
	    public static string OTHER_PROFILE_GREETING = "メッセージ変更";	//	PMG_GREETING_TITLE
	    public static string OTHER_FRIEND_LIST_NUM = "フレンド数";	//	FRIEND_LIST_NUM
	    public static string OTHER_APPLOVAL_LIST_NUM = "申請者数";	//	APPLOVAL_LIST_NUM

	    /// <summary>
	    /// msg_mail_subject and msg_mail_body make up an invitation mail. The body needs two
	    /// arguments: {0} goes first and {1} after the friend-code sentence. Formatting with only
	    /// one argument throws FormatException, because index 1 has no value.
	    /// </summary>
	    public static string msg_mail_subject = "いっしょにマギコネしようよ！";
	    public static string msg_mail_body = "{0}\nスマホRPGは今これをやってるよ。私のフレンドコードはこれ！\n{1}";
	    /// <summary>
	    /// Each msg_torrenia_* title is paired with the url_torrenia_* field after it;
	    /// msg_torrenia_syouhou pairs with url_torrenia_shouhou.
	    /// </summary>
	    public static string msg_torrenia_hogo = "プライバシーポリシー";
	    public static string url_torrenia_hogo = "http://dev.www.pmd.example/app/kiyaku/kiyaku2.html";
	    public static string msg_torrenia_kiyaku = "利用規約";
	    public static string url_torrenia_kiyaku = "http://dev.www.pmd.example/app/kiyaku/kiyaku1.html";
	    public static string msg_torrenia_syouhou = "特定商取引法に基づく表記";
	    public static string url_torrenia_shouhou = "http://dev.www.pmd.example/app/kiyaku/kiyaku3.html";
	    public static string msg_torrenia_sikin = "資金決済法に基づく表記";
	    public static string url_torrenia_sikin = "http://dev.www.pmd.example/app/kiyaku/kiyaku4.html";
	    public static string msg_torrenia_maseki = "魔石利用規約";
	    public static string url_torrenia_maseki = "http://dev.www.pmd.example/hp/";
	    public static string msg_req_sirial = "お問い合わせ";
	    public static string url_req_sirial = "http://dev.www.pmd.example/app/help/index.html";
	    public static string msg_credit = "スタッフクレジット";
	    public static string url_credit = "http://dev.www.pmd.example/app/credit/";
	    public static string url_twitter = "https://twitter.com/sample_game_account";
	    /// <summary>
	    /// invite_twitter ends in a query parameter name and invite_line in a question mark, so
	    /// message text is appended to them. That text must be percent-encoded wherever it contains
	    /// characters not allowed in a URI query.
	    /// </summary>
	    public static string invite_twitter = "http://twitter.com/intent/tweet?text=";
	    public static string invite_line = "http://line.naver.jp/R/msg/text/?";
	    public static string msg_def_ask = "よろしいですか？";
	    /// <summary>
	    /// _1 and _2 are the two lines of the invalid-name message, and _3 holds both lines joined
	    /// by \n for a single string. The serifu set below follows the same pattern for a spoken
	    /// line.
	    /// </summary>
	    public static string msg_error1_name1 = "無効な文字が含まれています";
	    public static string msg_error1_name2 = "別の名前を入力してください";
	    public static string msg_error1_name3 = "無効な文字が含まれています\n別の名前を入力してください";
	    public static string msg_error2_serifu1 = "無効な文字が含まれています";
	    public static string msg_error2_serifu2 = "別のセリフを入力してください";
	    public static string msg_error2_serifu3 = "無効な文字が含まれています\n別のセリフを入力してください";
	    /// <summary>
	    /// The hikitugi set repeats that pattern: two separate lines, then the same two joined by
	    /// \n.
	    /// </summary>
	    public static string msg_ask_hikitugi1 = "引き継ぎ設定をおこないます";
	    public static string msg_ask_hikitugi2 = "よろしいですか？";
	    public static string msg_ask_hikitugi3 = "引き継ぎ設定をおこないます\nよろしいですか？";
	    /// <summary>
	    /// Fragments of the succession-code dialog. msg_succession_code_4 begins with a space, so a
	    /// number placed before it reads as a day count, as in 30 followed by this text.
	    /// </summary>
	    public static string msg_succession_code_1 = "引き継ぎコードは";
	    public static string msg_succession_code_2 = "引き継ぎコードをクリップボードにコピーしますか？";
	    public static string msg_succession_code_3 = "コピーできます";
	    public static string msg_succession_code_4 = " 日間です";
	    public static string msg_ask_twitter1 = "マギアコネクトの";
	    public static string msg_ask_twitter2 = "twitter アカウントを表示します";
	    public static string msg_ask_twitter3 = "よろしいですか？";
	    public static string msg_ask_search1 = "検索するユーザー ID を入力してください";
	    public static string msg_ask_search2 = "※自分のユーザー ID： ";
	    public static string msg_ask_sirial1 = "シリアルコードを入力してください";
	    public static string msg_ask_new_name1 = "新しいユーザー名を入力してください";
	    public static string msg_ask_get_serifu1 = "のセリフを入力してください";
	    /// <summary>
	    /// Remove, agree and reject each have three steps. The _1_1 fragment starts with a space
	    /// and follows the friend's name, _1_2 states the action, 2 asks for confirmation, and 3_1
	    /// with 3_2 reports the outcome. For a name A, A plus msg_ask_remove_friend1_1 reads A との.
	    /// </summary>
	    public static string msg_ask_remove_friend1_1 = " との";
	    public static string msg_ask_remove_friend1_2 = "フレンド関係を解消します";
	    public static string msg_ask_remove_friend2 = "本当によろしいですか？";
	    public static string msg_ask_remove_friend3_1 = " との";
	    public static string msg_ask_remove_friend3_2 = "フレンド関係を解消しました";
	    public static string msg_ask_agree_friend1_1 = " を";
	    public static string msg_ask_agree_friend1_2 = "フレンドとして承認します";
	    public static string msg_ask_agree_friend2 = "よろしいですか？";
	    public static string msg_ask_agree_friend3_1 = " を";
	    public static string msg_ask_agree_friend3_2 = "フレンドとして承認しました！";
	    public static string msg_ask_reject_friend1_1 = " の";
	    public static string msg_ask_reject_friend1_2 = "フレンド申請を拒否します";
	    public static string msg_ask_reject_friend2 = "よろしいですか？";
	    public static string msg_ask_reject_friend3_1 = " の";
	    public static string msg_ask_reject_friend3_2 = "フレンド申請を拒否しました";
	    /// <summary>
	    /// Search text is built by joining result_1, the ID, result_2, then one of found, wait or
	    /// not_found. For ID 123 the found case reads ID 123 のユーザー が見つかりました！
	    /// </summary>
	    public static string msg_friend_search_result_1 = "ID ";
	    public static string msg_friend_search_result_2 = " のユーザー";
	    public static string msg_friend_search_found = " が見つかりました！";
	    public static string msg_friend_search_wait = " を検索中です";
	    public static string msg_friend_search_not_found = " が見つかりませんでした";
	    public static string msg_friend_request_ask = "フレンド申請を行いますか？";
	    public static string msg_friend_request_result = "フレンド申請を行いました！";
	    public static string msg_friend_request_reject_1 = "フレンドリストがいっぱいなので";
	    public static string msg_friend_request_reject_2 = "申請できません！";
	    public static string msg_bgm = "BGM";
	    public static string msg_se = "SE";
	    public static string msg_voice = "VOICE";
	    /// <summary>
	    /// msg_last_login goes before a value and msg_time_before after a minute count, so 5
	    /// followed by msg_time_before gives 5分前.
	    /// </summary>
	    public static string msg_last_login = "最終ログイン：";
	    public static string msg_time_before = "分前";
	    public static string msg_wait_accept = "※相手の承認待ちです";
	    public static string msg_friend_max = "※フレンドリストがいっぱいです！";
	    public static string msg_error_no_input = "入力が無効です";
	    public static string msg_check_age1 = "年齢確認を行います";
	    public static string msg_check_age2 = "下から適切なものを選んでください";
	    /// <summary>
	    /// Purchase text is joined around numbers: price 120 and 5 stones give 120 円で魔石を 5 個購入します.
	    /// msg_buy_maseki3 and 4 form the variant without a stone count.
	    /// </summary>
	    public static string msg_buy_maseki1 = " 円で魔石を ";
	    public static string msg_buy_maseki2 = " 個購入します";
	    public static string msg_buy_maseki3 = " 円で";
	    public static string msg_buy_maseki4 = " 購入します";
	    /// <summary>
	    /// Four confirmation groups for spending a stone: stamina recovery, girl box expansion,
	    /// magic box expansion and friend list expansion. In groups 2 to 4, the second line's {0}
	    /// is the expansion amount. The third line takes the old capacity as {0} and the new one as
	    /// {1}, e.g. 100 and 105.
	    /// </summary>
	    public static string msg_use1_maseki0 = "残存魔力を回復しますか？";
	    public static string msg_use1_maseki1_1 = "魔石を 1 つ消費して";
	    public static string msg_use1_maseki1_2 = "エーテルを 1 つ消費して";
	    public static string msg_use1_maseki2 = "残存魔力を全回復します";
	    /// <summary>
	    /// {0} takes the number of ethers owned, shown beside the ether alternative in
	    /// msg_use1_maseki1_2.
	    /// </summary>
	    public static string msg_use1_maseki3 = "※エーテル所持数：{0}";
	    public static string msg_use2_maseki1 = "魔石を 1 つ消費して";
	    public static string msg_use2_maseki2 = "魔法少女枠を {0} 人分拡張します";
	    public static string msg_use2_maseki3 = "※魔法少女枠：{0} → {1}";
	    public static string msg_use3_maseki1 = "魔石を 1 つ消費して";
	    public static string msg_use3_maseki2 = "装備魔法枠を {0} 個分拡張します";
	    public static string msg_use3_maseki3 = "※装備魔法枠：{0} → {1}";
	    public static string msg_use4_maseki1 = "魔石を 1 つ消費して";
	    public static string msg_use4_maseki2 = "フレンドリストを {0} 人分拡張します";
	    public static string msg_use4_maseki3 = "※フレンドリスト：{0} → {1}";
	    public static string msg_bought_maseki = "魔石を購入しました！";
	    public static string msg_bought_stamina = "残存魔力を回復しました！";
	    public static string msg_bought_box = "魔法少女枠を拡張しました！";
	    public static string msg_bought_free_box = "装備魔法枠を拡張しました！";
	    public static string msg_bought_friend = "フレンドリストを拡張しました！";
	    /// <summary>
	    /// The notices wrap amounts: msg_buy_notice_1_1, the monthly limit, then
	    /// msg_buy_notice_1_2. Likewise 3_1 and 3_2 wrap this month's spending.
	    /// </summary>
	    public static string msg_buy_notice_1_1 = "1ヶ月のご利用限度額は ";
	    public static string msg_buy_notice_1_2 = " 円です";
	    public static string msg_buy_notice_2 = "ご注意ください";
	    public static string msg_buy_notice_3_1 = "今月のご利用額：";
	    public static string msg_buy_notice_3_2 = " 円";
	    public static string msg_buy_reject_1 = "1ヶ月のご利用限度額を超えてしまいます";
	    public static string msg_buy_reject_2 = "これ以上購入できません";
	    /// <summary>
	    /// Each is a one-argument format: the stone count for the amount and the price for
	    /// msg_shopstone_price.
	    /// </summary>
	    public static string msg_shopstone_amount = "魔石 {0} 個";
	    public static string msg_shopstone_price = "{0} 円";
	    public static string msg_no_stone = "魔石が足りません！";
	    public static string msg_no_ether = "エーテルが足りません！";
	    public static string msg_stamina_max = "魔力はこれ以上回復できません！";
	    public static string msg_box_max = "これ以上拡張できません！";
	    public static string msg_girl_count = "魔法少女数";
	    public static string msg_magic_count = "魔法数";
	    public static string msg_enemy_count = "魔物数";
	    public static string msg_serial_gift = "次の特典を受け取りました！";
	    public static string msg_no_data = "表示できるデータがありません";
	    /// <summary>
	    /// Dialog button captions. dialog_retry stays in Latin capitals like the CONNECTING frames.
	    /// </summary>
	    public static string dialog_ok = "はい";
	    public static string dialog_cancel = "いいえ";
	    public static string dialog_retry = "RETRY";
	    public static string dialog_title = "タイトルへ戻る";
	    public static string dialog_store = "ストアに行く";
	    public static string dialog_enquiry = "問い合わせへ";
	    public static string cgi_default_err = "通信エラーです";
	    public static string download_err = "ダウンロードに失敗しました";
	    public static string delete_room = "何らかの問題により、ルームが削除されました";
	    /// <summary>
	    /// Begins with a particle and follows a player's name, so a name plus this text says that
	    /// player left.
	    /// </summary>
	    public static string delete_user = "が離脱";
	    public static string disconnect_room = "何らかの問題により、接続が解除されました";
	    /// <summary>
	    /// The two server-disconnect texts differ only in the verb: cut off versus released.
	    /// </summary>
	    public static string disconnect_room_from_photon1 = "対戦サーバより、接続が切断されました";
	    public static string disconnect_room_from_photon2 = "対戦サーバより、接続が解除されました";
	    /// <summary>
	    /// \n breaks split the text into six lines within one dialog.
	    /// </summary>
	    public static string dialog_first_msg = "このゲームを始めるには\nデータの初回ダウンロードが必要です\n初回ダウンロードは Wi-Fi または\nLTE 回線のご利用を推奨しています\nSTART ボタンをタップすると\n初回ダウンロードを開始します";
	    public static string dialog_first_agree_1 = "このゲームを遊んでいただくには";
	    public static string dialog_first_agree_2 = "以下のゲーム利用規約に同意する必要があります";
	    public static string dialog_first_agree_3 = "よろしいですか？";
	    /// <summary>
	    /// The two-line notice shown when data cannot be saved to storage, split by \n.
	    /// </summary>
	    public static string free_area_notenough = "ストレージに保存できません\n空き容量をチェックしてください";
	    /// <summary>
	    /// Store page address for the app, alongside the dialog_store button caption.
	    /// </summary>
	    public static string URL_STORE = "https://play.google.com/store/apps/details?id=com.example.game";


    }
}
