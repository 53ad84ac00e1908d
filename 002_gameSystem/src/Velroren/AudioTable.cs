using UnityEngine;

// パックされた音楽＆効果音のデータ：テーブル
//----------------------------------------------------
namespace Velroren
{
	public class AudioTable {
		public string name;
		public int flg;
		
		public AudioTable(string _name, int _flg)
		{
			name = _name;
			flg = _flg;
		}

		// チャンネル
		public static readonly int 
			CH_BGM		= 0,		// BGM
			CH_BGM_I	= 1,	// イントロBGM
			CH_SE		= 2,		// SE
			CH_SE_MAX	= 2,
			CH_ZIN		= CH_SE+CH_SE_MAX
			// 追加チャンネルの内容は AudioChannel.cs に準拠
		;

		// 再生フラグ
		public static readonly int
			AFLG_NULL	= 0,		// invalid
			AFLG_SE		= 1,			// SE
			AFLG_BGM	= 2,		// BGM
			AFLG_VOI	= 3		// VOICE
		;
	}
}
