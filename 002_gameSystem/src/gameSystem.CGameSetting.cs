public partial class gameSystem
{
	// The game's fixed rules: limits, defaults, costs and the default battle words.
	public static class CGameSetting
	{
		// ユーザー
		public const int LevelMin = 1;
		public const int StaminaMax = 100;
		public const int StaminaDefault = StaminaMax;
		public const int StaminaHealHours = 0;
		public const int StaminaHealMinutes = 5;
		public const int StaminaHealSeconds = 0;
		public const int MagicGirlBoxDefault = 50;
		public const int MagicBoxDefault = 100;
		public const int FriendBoxDefault = 30;
		public const int PartyMax = 5;
		public const int MemberMax = 4;	// EFrontier: Front, Back, Support, Moderator
		public const int RaidMax = 10;
		public const int EventPointMax = 10;
		public const int ItemMax = 999;

		// 少女
		public const int TutorialMagicGirlId = 999;	// the tutorial-only girl, left out of the catalogues
		public const int StarterMagicGirlId = 101;	// the girl a new player starts with, leader of party 1
		public const int FreeMagicMax = 3;	// two slots and the one a stone sphere opens (isFreeMagicExt, slot 2)
		public const int AbilityMax = 4;
		public const int GirlParamMax = 9999;
		public const int AwakeItemLengthMax = 5;
		public const int MagicGirlSelectMax = 10;
		public const int MagicGirlAwakeMedalN = 100;
		public const int MagicGirlAwakeMedalNN = 200;
		public const int MagicGirlAwakeMedalR = 500;
		public const int MagicGirlAwakeMedalSR = 1000;
		public const int MagicGirlAwakeMedalSSR = 2000;
		public const int MagicGirlAwakeMedalSSSR = 5000;
		public const int MagicGirlComposeMedalN = 100;
		public const int MagicGirlComposeMedalNN = 200;
		public const int MagicGirlComposeMedalR = 500;
		public const int MagicGirlComposeMedalSR = 1000;
		public const int MagicGirlComposeMedalSSR = 2000;
		public const int MagicGirlComposeMedalSSSR = 5000;

		// スフィアボード (reset costs in magic stones, by rarity R, SR, SSR, UR)
		public static readonly bool SphereResetFlag = true;
		public static readonly bool SphereIndiReset = true;
		public const int ResetCostB = 1;
		public const int ResetCostA = 2;
		public const int ResetCostS = 3;
		public const int ResetCostSS = 5;

		// 魔法
		public const int MagicLevelMin = 1;
		public const int MagicSelectMax = 10;
		public const int MagicComposeMax = 5;
		public const int MagicEvolutionMax = 3;
		// Exp for each level-up, from level 1 (the last step repeats beyond the table)
		public static readonly int[] MagicLevelUpExpN = { 100, 150, 200, 250, 300, 350, 400, 450, 500, 550 };
		public static readonly int[] MagicLevelUpExpNN = { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 };
		public static readonly int[] MagicLevelUpExpR = { 400, 600, 800, 1000, 1200, 1400, 1600, 1800, 2000, 2200 };
		public static readonly int[] MagicLevelUpExpSR = { 800, 1200, 1600, 2000, 2400, 2800, 3200, 3600, 4000, 4400 };
		public static readonly int[] MagicLevelUpExpSSR = { 1600, 2400, 3200, 4000, 4800, 5600, 6400, 7200, 8000, 8800 };
		public static readonly int[] MagicLevelUpExpSSSR = { 3200, 4800, 6400, 8000, 9600, 11200, 12800, 14400, 16000, 17600 };
		public const int MagicComposeMedalN = 100;
		public const int MagicComposeMedalNN = 200;
		public const int MagicComposeMedalR = 500;
		public const int MagicComposeMedalSR = 1000;
		public const int MagicComposeMedalSSR = 2000;
		public const int MagicComposeMedalSSSR = 5000;
		public const int MagicEvolutionMedalN = 200;
		public const int MagicEvolutionMedalNN = 400;
		public const int MagicEvolutionMedalR = 1000;
		public const int MagicEvolutionMedalSR = 2000;
		public const int MagicEvolutionMedalSSR = 4000;
		public const int MagicEvolutionMedalSSSR = 10000;

		// イベントガチャポイント
		public const int EvGacyaPointMax = 3;
		public static readonly string[] EvGachaPointName = { "イベントポイントA", "イベントポイントB", "イベントポイントC" };

		// Live2D・チャット
		public static readonly bool IsReleaseL2DSwitch = true;
		public const int ActiveChatIconNum = 24;	// menu/chat_icon: 4 pages of 6

		// バトルの定型文 (CBtlMenuCtrl.KindCB order, then the greeting)
		public const string Words_BtlBegin = "よろしく！";
		public const string Words_BtlEnd = "おつかれさま！";
		public const string Words_NormalAtk = "えいっ！";
		public const string Words_FireAtk = "燃えちゃえ！";
		public const string Words_WaterAtk = "流れちゃえ！";
		public const string Words_WindAtk = "吹き飛べ！";
		public const string Words_LightAtk = "光よ！";
		public const string Words_DarkAtk = "闇よ！";
		public const string Words_Damage = "いたっ！";
		public const string Words_Heal = "ありがとう！";
		public const string Words_Dead = "ごめんね…";
		public const string Words_Greet = "よろしくお願いします！";

		// 招待 ({0}: official site, {1}: display id)
		public const string InviteTitle = "招待";
		public const string InviteBody = "一緒に遊ぼう！\n{0}\n招待ID: {1}";
	}
}
