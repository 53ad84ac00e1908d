/*
 * Holds an inspector-edited list of rules, each matching incoming user data by its text, by the
 * sending part's name or by both. Each rule then creates an effect, deletes one, or sets the
 * return position of a special motion. For a created effect, a rule also sets where it spawns, how
 * many copies are made, how it moves, and which model and motion it plays. Start and Update are
 * empty, so nothing in this class reads the list or the fixed coordinates. RequireComponent makes
 * Unity add EFE_ThisDestroy to the same object.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * ユーザーデータ処理設定
 */
[RequireComponent(typeof(EFE_ThisDestroy))]
public class Efe_UserData_setting : MonoBehaviour
{
    /// <summary>
    /// Fixed pixel positions. All three centers share Y 304, so only X separates the enemy side
    /// (800), the girl side (264) and the screen center (520).
    /// </summary>
    public const int ENEMY_CENTER_X = 800;          // 敵側の中心のX座標
    public const int ENEMY_CENTER_Y = 304;          // 敵側の中心のY座標
    public const int GIRL_CENTER_X = 264;          // 魔法少女側の中心のX座標
    public const int GIRL_CENTER_Y = 304;        // 魔法少女側の中心のY座標
    public const int CENTER_X = 520;      // 画面中心のX座標
    public const int CENTER_Y = 304;        // 画面中心のY座標
    /// <summary>
    /// Vertical shift of -70 for effect centers; nothing in this class applies it.
    /// </summary>
    public const int EFE_CENTER_OFFSET_Y = -70;     // エフェクトの中心位置をずらしたい場合

    /// <summary>
    /// Entries are not sorted, deduplicated or validated here, so two entries may match the same
    /// user data.
    /// </summary>
    [Header("ユーザーデータ処理設定")]
    public List<Data> dataList;

    /*
     * ユーザーデータ処理設定
     */
    [System.Serializable]
    public class Data
    {
        // ユーザーデータを何を契機に処理するかを指定
        public enum CompareType
        {
            TextOnly,               // ユーザーデータの文字列のみ
            PartsNameOnly,          // パーツ名のみ
            /// <summary>
            /// Only this mode needs both partsName and userDataText filled in; the other two modes
            /// each compare a single field.
            /// </summary>
            PartsNameAndText,       // パーツ名とユーザーデータの文字列両方が一致した場合
        }

        // 生成個数を指定
        public enum CreateNum
        {
            TargetNum,     // 対象数分同時に生成
            One,           // 1つ生成
        }

        // 生成場所を指定
        public enum CreatePos
        {
            /// <summary>
            /// Zero is also the default for a new entry, so an unset createPos means the current
            /// position.
            /// </summary>
            CurrentPos=0,    // 現在の位置
            PartsPos,      // パーツ位置
            TargetCenter,   // 対象パーティの中心
            EnemyCenter,   // 敵側パーティの中心
            GirlCenter,    // 魔法少女側パーティの中心
            Center,         // 中心
        }

        // 移動方法を指定
        public enum MoveType
        {
            /// <summary>
            /// As the first member, DonMove is what a new entry gets, and moveTime is then ignored.
            /// </summary>
            DonMove,       // 固定
            MoveToTarget,  // ターゲットに移動
            MoveToMe,      // 自分のところに飛んでくる
            MoveToTargetCenter, // 対象パーティの中心
            MoveToEnemyCenter,  // 敵側パーティの中心
            MoveToGirlCenter,   // 魔法少女側パーティの中心
            MoveToCenter,   // 中心
            FollowParts,    // ・パーツの追従
        }
        // 実行内容を指定
        public enum ExecType
        {
            CreateEffect,           // エフェクトを生成する
            DeleteEffect,           // エフェクトを削除する
            SetSpLastPos,           // スペシャルモーションの戻り位置を設定
        }

        // ユーザーデータを何を契機に処理するかを指定
        [Header("実行タイミング")]
        [Tooltip("ユーザーデータの何を契機に処理を実行するかを指定します。\nTextOnly:ユーザーデータ内の「文字列」が一致する場合実行します。\nPartsNameOnly:ユーザーデータを送ってきたパーツの名前が一致する場合実行します。\nPartsNameAndText:パーツ名と「文字列」の両方が一致する時のみ実行します。")]
        public CompareType compareType;
        [Tooltip("ユーザーデータの「文字列」と比較する値を指定します。")]
        public string userDataText;
        [Tooltip("ユーザーデータを送ってきたパーツ名を指定します。")]
        public string partsName;

        // 処理内容
        [Header("処理内容")]
        [Tooltip("CreateEffect:エフェクトを生成します。\n同じモデルの場合はモーション変更になります。\n" +
                    "DeleteEffect:CreateEffectで生成したエフェクトを消去します。\n"+
                    "SetSpLastPos:スペシャルモーションの終点が原点から離れている場合、終点位置にパーツを置き、SetSpLastPosで位置をセットする事により、戻りモーション(27_Eleave)がその位置から開始する様になります。")]
        public ExecType execType;
        /// <summary>
        /// Entries that share a number address the same effect instance, so a later entry can swap
        /// its model or motion.
        /// </summary>
        [Tooltip("エフェクトの管理番号です。\n管理番号は好きな数字を割り振る事が出来ます。\n" +
                "同じ管理番号のモデルを変えたり、モーションを変えたりします。\n" +
                "複数のエフェクトを同時に発生させたい場合は管理番号を変えてください。")]
        public int no;
        /// <summary>
        /// Used only when an effect is first created, not when its motion changes or it is deleted.
        /// </summary>
        [Tooltip("エフェクトの生成位置設定です。\nモーション変更時や消去時は使われません。\n" +
                    "CurrentPos:現在位置\nPartsPos:partsNameで指定したパーツの位置\nTargetCenter:対象パーティの中心\nEnemyCenter:敵側パーティの中心\nGirlCenter:魔法少女側パーティの中心\nCenter:画面中心")]
        public CreatePos createPos;         // エフェクトの生成位置
        [Tooltip("エフェクトの生成個数です。\nTargetNum:対象者の数分同時に生成します。\n" +
                    "複数対象の魔法で、個別の敵へ弾が飛んでいく様な場合に指定します。\nOne:1つだけ生成します。\n" +
                    "複数対象の魔法で、全体にエフェクトを表示する様な場合に指定します。")]
        public CreateNum createNum;         // エフェクトの生成個数（対象者ごとに作るか一つにするか）
        [Tooltip("生成位置からオフセット分だけ移動させます。\n位置の微調整用に用意しています。")]
        public int offsetX;       // 位置補正
        public int offsetY;

        /// <summary>
        /// Give the name without the .ssae extension.
        /// </summary>
        [Tooltip("スプライトスタジオのモデル名(～.ssae)です。\n指定時には拡張子(.ssae)は不要です。\n" +
                "このモデルを読み込み生成します。\n" +
                "同じ管理番号で生成済みのモデルと違うモデルが指定された場合には、新しいモデルに切り替わります。")]
        public string modelName;		// スプライトスタジオのモデル名(指定時には拡張子(.ssae)は不要)
        [Tooltip("スプライトスタジオのモーション名です。\nこのモーションに変更します。")]
        public string motionName;		// スプライトスタジオの再生モーション名
        [Tooltip("モーションがループするかどうかです。")]
        public bool	isMotionLoop;		// モーションをループさせるかどうか
        /// <summary>
        /// Has no effect when isMotionLoop is set.
        /// </summary>
        [Tooltip("モーション終了時に自動的にモデルを消去するかどうかです。\nループの場合はチェックしても自動消去されません。")]
        public bool isAutoDelete;       // モーション終了時に自動的に消すかどうか

        // 移動に関する設定
        [Tooltip("エフェクトの移動設定です。\nDonMove:現在位置から動きません。\nMoveToTarget:対象へ飛んでいきます。\nMoveToMe:自身へ飛んでいきます。\nMoveToTargetCenter:対象パーティの中心へ飛んでいきます。\n" +
                    "MoveToEnemyCenter:敵側パーティの中心へ飛んでいきます。\nMoveToGirlCenter:魔法少女側パーティの中心へ飛んでいきます。\n" +
                    "MoveToCenter:画面中心へ飛んでいきます。\nFollowParts:partsNameで指定したパーツに追従します。")]
        public MoveType moveType;               // スプライトの移動方法
        [Tooltip("移動に掛かる秒数です。\n移動しない場合は無視されます。")]
        public float moveTime;          // 移動に掛かる秒数（移動しない場合は無視される）
        [Tooltip("移動の加速や減速を指定します。\nUnityのiTweenのEaseTypeです。")]
        public EaseType easeType = EaseType.easeOutBack;          // イージングタイプ
    }

    /*
     * 初期化
     */
    void Start()
    {
    }

    /*
	 * 更新
	 */
    void Update()
    {
    }
}
