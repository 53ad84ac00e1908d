/*
 * Holds one enemy's stat row, its look and motions, and the ids that make up one wave. ParamEnemy
 * works out each paired stat for a level by placing the level between levelMin and levelMax and
 * scaling between that stat's Min and Max values. EnemyModel and EnemySet only carry data, and
 * their arrays start empty rather than null.
 */
using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	敵パラメータ (EnemyParam, or the wave's enemy list from the server)
	//	Stats go in a straight line from the levelMin value to the levelMax value.
	//-------------------------------------------------------------------------
	public class ParamEnemy
	{
		public int id;
		public MagickAttr attr;
		public int levelMin = 1;
		public int levelMax = 1;
		public int hpMin;
		public int hpMax;
		public int mpMin;
		public int mpMax;
		public int maMin;
		public int maMax;
		public int mdMin;
		public int mdMax;
		public int speed;
		public int waitBase;
		public float waitAdjust;
		public float waitMin;				// seconds between its actions
		public float waitMax;
		public int attack;					// normal attack action
		public int attackIconEff;
		public int[] magicArray = new int[0];
		public int[] magicIconEffArray = new int[0];
		// chance (0 to 1) of shrugging off each effect
		public float resistHpPoison;
		public float resistMaMinus;
		public float resistMdMinus;
		public float resistCritMinus;
		public float resistCritDmgMinus;
		public float resistDeCritPlus;
		public float resistChinmoku;
		public float resistSuimin;
		public float resistTouketu;
		public float resistKonran;
		public float resistNoHitDamage;
		public float resistAttrChange;
		public float resistDeDmgRatePlus;
		public float resistDmgRateMinus;
		public float resistDeHealRateMinus;
		public float resistHealRateMinus;
		public float resistDeSpell;
		public float resisAbsorption;
		public float resistNegativeHeal;
		public float resistSlowCast;
		public float resistMahi;
		public float resistKonran2;
		public float resistMpCostPlus;
		public float resistDoom;
		public float resistDeath;
		public float resistCharm;

		/// <summary>
		/// Steps in a straight line from aMin to aMax over levelMin..levelMax, and clamps aLv into
		/// that range first. A flat range (levelMax &lt;= levelMin) gives aMax at any level.
		/// Example: levelMin 1, levelMax 11, hpMin 100, hpMax 300 and aLv 6 give 100 + 200 * 5 / 10
		/// = 200, while aLv 20 is clamped to 11 and gives 300.
		/// </summary>
		int byLevel(int aMin, int aMax, int aLv)
		{
			if (levelMax <= levelMin)
			{
				return aMax;
			}
			int lv = Math.Min(Math.Max(aLv, levelMin), levelMax);
			// The product is taken in long so that a wide stat span times the level steps cannot
			// overflow int. Integer division truncates toward zero, so a value between steps
			// rounds toward aMin whichever of aMin and aMax is larger.
			return aMin + (int)((long)(aMax - aMin) * (lv - levelMin) / (levelMax - levelMin));
		}

		public int Hp(int aLv) { return byLevel(hpMin, hpMax, aLv); }
		public int Mp(int aLv) { return byLevel(mpMin, mpMax, aLv); }
		public int Ma(int aLv) { return byLevel(maMin, maMax, aLv); }
		public int Md(int aLv) { return byLevel(mdMin, mdMax, aLv); }
	}

	//-------------------------------------------------------------------------
	//	敵モデル (EnemyModel): its look, motions and catalogue entry
	//-------------------------------------------------------------------------
	public class EnemyModel
	{
		public class Motion
		{
			public MoveType move;
			public MotionType no;
		}

		public int id;
		public string name = "";
		public int voice;
		public int modelNo;
		public float prefabScale = 1f;
		public float pictureBookScale = 1f;
		public int pictureBookNo;
		public string pictureBookText = "";	// the catalogue's description
		public bool isRelease;
		/// <summary>
		/// Created along with the model, so attackMotion can be read without a null check unless
		/// something later replaces it.
		/// </summary>
		public Motion attackMotion = new Motion();
		public Motion[] magicMotionArray = new Motion[0];
		public int shadowPos;
		public int underPos;
		public int centerPos;
		public int targetCursorPos;
		public int headPos;
		public int size;
	}

	//-------------------------------------------------------------------------
	//	敵の組 (EnemySet): the enemies of one wave
	//-------------------------------------------------------------------------
	public class EnemySet
	{
		public int id;
		/// <summary>
		/// Empty arrays let a loop over a set with no enemies simply do nothing.
		/// </summary>
		public int[] paramId = new int[0];
		public int[] modelId = new int[0];
		public int[] level = new int[0];
		public int[] aiActionNo = new int[0];
		public int[] aiConditionNo = new int[0];
		public int[] isBoss = new int[0];
	}
}
