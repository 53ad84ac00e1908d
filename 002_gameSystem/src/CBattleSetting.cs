public partial class gameSystem {
public partial class CBattleSetting {
    /// <summary>
    /// Four player standing positions, one per slot, so a slot index must stay within 0–3; each y
    /// value equals the y of the matching ENEMY_BASE_POS entry, and the z values differ from slot
    /// to slot.
    /// </summary>
    public static readonly UnityEngine.Vector3[] PLAYER_BASE_POS = {
        new UnityEngine.Vector3(384.0f,398.0f,220),
        new UnityEngine.Vector3(240.0f,478.0f,210),
        new UnityEngine.Vector3(128.0f,398.0f,230),
        new UnityEngine.Vector3(272.0f,318.0f,240)
    };

    /// <summary>
    /// Four enemy positions in the same slot order as PLAYER_BASE_POS: slot by slot the y values
    /// are the same (398, 478, 398, 318), and each z is exactly 5 greater than the player z for
    /// that slot (for example 225 against 220).
    /// </summary>
    public static readonly UnityEngine.Vector3[] ENEMY_BASE_POS = {
        new UnityEngine.Vector3(624.0f,398.0f,225),
        new UnityEngine.Vector3(784.0f,478.0f,215),
        new UnityEngine.Vector3(912.0f,398.0f,235),
        new UnityEngine.Vector3(752.0f,318.0f,245)
    };

    /// <summary>
    /// A single boss position that reuses the x and y of ENEMY_BASE_POS slot 1 (784, 478) with a z
    /// of 245 instead of 215.
    /// </summary>
    public static readonly UnityEngine.Vector3[] BOSS_BASE_POS = {
        new UnityEngine.Vector3(784.0f,478.0f,245)
    };

    /// <summary>
    /// Four offsets, the same count as ENEMY_BASE_POS; the first is zero and the other three lie 20
    /// or 40 units along x, with y of +20, 0 and −20.
    /// </summary>
    public static readonly UnityEngine.Vector3[] ENEMY_ATTACK_OFFSET = {
        new UnityEngine.Vector3(0,0,0),
        new UnityEngine.Vector3(20,20,0),
        new UnityEngine.Vector3(40,0,0),
        new UnityEngine.Vector3(20,-20,0)
    };
    
    /// <summary>
    /// The three element positions share y = 336 and step 248 along x: 256, then 504, then 752.
    /// </summary>
    public static readonly UnityEngine.Vector2 ELEMENT_FRIEND_POS = new UnityEngine.Vector2(256.0f,336.0f);
    public static readonly UnityEngine.Vector2 ELEMENT_ENEMY_POS = new UnityEngine.Vector2(504.0f,336.0f);
    public static readonly UnityEngine.Vector2 ELEMENT_ALL_POS = new UnityEngine.Vector2(752.0f,336.0f);
    /// <summary>
    /// Only y is non-zero, so adding this offset to a position moves it 208 units along negative y
    /// and leaves x unchanged.
    /// </summary>
    public static readonly UnityEngine.Vector2 HEAD_OFFSET_POS = new UnityEngine.Vector2(0.0f,-208.0f);

    /// <summary>
    /// Each row pairs a ready action with its execute action. Rows 5–9 repeat rows 0–4, so index i
    /// and index i + 5 give the same pair (row 7, for example, is SPECIAL3_RDY then SPECIAL3), and
    /// valid indices run 0–9. The field is not readonly, so any code can replace the array.
    /// </summary>
    public static EAnimeAct[][] SPECIAL_ANIME = {
        new EAnimeAct[]{EAnimeAct.SPECIAL1_RDY,EAnimeAct.SPECIAL1},
        new EAnimeAct[]{EAnimeAct.SPECIAL2_RDY,EAnimeAct.SPECIAL2},
        new EAnimeAct[]{EAnimeAct.SPECIAL3_RDY,EAnimeAct.SPECIAL3},
        new EAnimeAct[]{EAnimeAct.SPECIAL4_RDY,EAnimeAct.SPECIAL4},
        new EAnimeAct[]{EAnimeAct.SPECIAL5_RDY,EAnimeAct.SPECIAL5},
        new EAnimeAct[]{EAnimeAct.SPECIAL1_RDY,EAnimeAct.SPECIAL1},
        new EAnimeAct[]{EAnimeAct.SPECIAL2_RDY,EAnimeAct.SPECIAL2},
        new EAnimeAct[]{EAnimeAct.SPECIAL3_RDY,EAnimeAct.SPECIAL3},
        new EAnimeAct[]{EAnimeAct.SPECIAL4_RDY,EAnimeAct.SPECIAL4},
        new EAnimeAct[]{EAnimeAct.SPECIAL5_RDY,EAnimeAct.SPECIAL5}
    };

    /// <summary>
    /// One animation entry: a clip name, a layer number (the tables here use only 0, 1 and 2) and
    /// the Unity wrap mode the clip is played with.
    /// </summary>
    public struct AnimeTblRec{
      /// <summary>
      /// Clip name used as the lookup key, for example "01_Wait".
      /// </summary>
      public string name;
      /// <summary>
      /// Layer number for the clip; entries on layer 0 are wait, run and dying loops, layer 1 holds
      /// attack, magic, trance and special clips, and layer 2 holds damage, dead, revival and
      /// similar clips.
      /// </summary>
      public int layer;
      /// <summary>
      /// Loop repeats the clip, Once plays it a single time, and ClampForever holds the last frame
      /// after the clip ends.
      /// </summary>
      public UnityEngine.WrapMode mode;
      /// <summary>
      /// All three fields are assigned from the arguments as given, with no checks.
      /// </summary>
      public AnimeTblRec(string name,int layer,UnityEngine.WrapMode mode){
         this.name = name;
         this.layer = layer;
         this.mode = mode;
      }
    }

    /// <summary>
    /// A rectangular 2 × 42 table, so C# requires both rows to have the same length, and an entry
    /// added to one row must also be added to the other. The rows match except for the trance pair:
    /// row 0 plays 13_Trance with ClampForever and 15_Trance_re with Once, while row 1 swaps those
    /// two modes. Some clip names, such as 20_Dying, appear in more than one column, so several
    /// columns can map to the same clip.
    /// </summary>
    public static readonly AnimeTblRec[,] ANIME_TBL = {
    {
        new AnimeTblRec("01_Wait",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("18_Qtcl",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("22_Surp",0,UnityEngine.WrapMode.Once),
        new AnimeTblRec("02_Run",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("00_Tachi",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("05_Attack_ready",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("03_Attack_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("26_Erun",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("04_Attack",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("28_Cri",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("27_Eleave",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("08_Magic_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("06_Magic_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("07_Magic",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("11_Smagic_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("09_Smagic_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("10_Smagic",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("14_Trance_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("12_Trance_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("13_Trance",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("15_Trance_re",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("16_Rdamage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("19_Bigdamage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("17_Dead",2,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("21_Revival",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("23_Cancel",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("24_Runst",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("25_Appe",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("30_Special_ready_1",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("29_Special_1",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("32_Special_ready_2",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("31_Special_2",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("34_Special_ready_3",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("33_Special_3",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("36_Special_ready_4",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("35_Special_4",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("38_Special_ready_5",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("37_Special_5",1,UnityEngine.WrapMode.ClampForever)
    },
    {
        new AnimeTblRec("01_Wait",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("18_Qtcl",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("22_Surp",0,UnityEngine.WrapMode.Once),
        new AnimeTblRec("02_Run",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("00_Tachi",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("05_Attack_ready",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("03_Attack_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("26_Erun",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("04_Attack",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("28_Cri",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("27_Eleave",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("08_Magic_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("06_Magic_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("07_Magic",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("11_Smagic_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("09_Smagic_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("10_Smagic",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("14_Trance_ready",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("12_Trance_wait",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("13_Trance",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("15_Trance_re",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("16_Rdamage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("19_Bigdamage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("17_Dead",2,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("20_Dying",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("21_Revival",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("23_Cancel",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("24_Runst",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("25_Appe",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("30_Special_ready_1",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("29_Special_1",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("32_Special_ready_2",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("31_Special_2",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("34_Special_ready_3",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("33_Special_3",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("36_Special_ready_4",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("35_Special_4",1,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("38_Special_ready_5",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("37_Special_5",1,UnityEngine.WrapMode.ClampForever)
    }
    };

    /// <summary>
    /// A 2 × 26 table whose two rows are identical. Column 0 is Wait, 1 is Damage and 2 is Dead.
    /// Attack n (1–11) has its wait loop at column 2n + 1 and its one-shot attack at 2n + 2; for
    /// example, Attack_5 is at column 12 and Attack_wait_5 at column 11. Trans is the last column,
    /// 25.
    /// </summary>
    public static readonly AnimeTblRec[,] ANIME_TBL_MON = {
    {
        new AnimeTblRec("Wait",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Damage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Dead",2,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("Attack_wait_1",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_1",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_2",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_2",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_3",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_3",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_4",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_4",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_5",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_5",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_6",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_6",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_7",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_7",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_8",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_8",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_9",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_9",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_10",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_10",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_11",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_11",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Trans",1,UnityEngine.WrapMode.ClampForever)
    },
    {
        new AnimeTblRec("Wait",0,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Damage",2,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Dead",2,UnityEngine.WrapMode.ClampForever),
        new AnimeTblRec("Attack_wait_1",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_1",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_2",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_2",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_3",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_3",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_4",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_4",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_5",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_5",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_6",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_6",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_7",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_7",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_8",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_8",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_9",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_9",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_10",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_10",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Attack_wait_11",1,UnityEngine.WrapMode.Loop),
        new AnimeTblRec("Attack_11",1,UnityEngine.WrapMode.Once),
        new AnimeTblRec("Trans",1,UnityEngine.WrapMode.ClampForever)
    }
    };

    /// <summary>
    /// These tuning values are public static and not readonly, so any code can change them at
    /// runtime. Names ending in FRAME hold int frame counts, and names ending in TIME hold float
    /// values.
    /// </summary>
    public static int LOAD_RETRY_MAX = 3;
    /// <summary>
    /// 60 frames per turn.
    /// </summary>
    public static int TURN_FRAME = 60;
    /// <summary>
    /// 20 frames, a third of TURN_FRAME.
    /// </summary>
    public static int PRE_MOTION_FRAME = 20;
    /// <summary>
    /// A default of nine elements.
    /// </summary>
    public static int ELEMENT_MAX_DEFAULT = 9;
    /// <summary>
    /// 10.0, stored as a float like the other TIME values.
    /// </summary>
    public static float SUB_ELEMENT_RENEWAL_TIME = 10.0f;
    public static float NON_AIM_ON_CONTINUE_TIME = 5.0f;
    /// <summary>
    /// 30, stored as an int.
    /// </summary>
    public static int TRANS_BGM_DEFAULT = 30;
    /// <summary>
    /// The cancel limit is 20 frames, a third of the 60-frame default in
    /// CANCEL_RIGID_DEFAULT_FRAME.
    /// </summary>
    public static int CANCEL_LIMIT_FRAME = 20;
    public static int CANCEL_RIGID_DEFAULT_FRAME = 60;
    public static float CHAIN_TIME = 10.0f;
    /// <summary>
    /// 90 frames, one and a half times TURN_FRAME.
    /// </summary>
    public static int SELECT_INTERVAL_FRAME = 90;
    /// <summary>
    /// The shake lasts 0.75 with an amount of 1.0, and the three rates below scale it separately
    /// for the SS camera (50), the stage camera (1.25) and the effect camera (0.5).
    /// </summary>
    public static float SHAKE_TIME = 0.75f;
    public static float SHAKE_AMOUNT = 1.0f;
    public static float SHAKE_SS_CAMERA_RATE = 50.0f;
    public static float SHAKE_STAGE_CAMERA_RATE = 1.25f;
    public static float SHAKE_EFF_CAMERA_RATE = 0.5f;
    /// <summary>
    /// A blink count of 3, declared as a float even though it is a whole number.
    /// </summary>
    public static float BLINK_NUM = 3;
    public static float BLINK_TIME = 0.5f;
    /// <summary>
    /// A 20-unit shake on x that lasts 0.7.
    /// </summary>
    public static float DAMAGE_SHAKE_X = 20.0f;
    public static float DAMAGE_SHAKE_TIME = 0.7f;
    public static float QUEST_END_CHAT_TIME = 3.0f;
    /// <summary>
    /// The value 10.0 stands for ten percent, so for a maximum of 500 it gives 50.
    /// </summary>
    public static float NEXT_WAVE_HEAL_HP_PERCENT = 10.0f;
    public static float NORMAL_ATTACK_HEAL_MP_PERCENT = 5.0f;
    /// <summary>
    /// ES_HEAL_MP_PERCENT, VOID_HEAL_MP_PERCENT and DAMAGE_HEAL_MP_PERCENT are all 0.0, so any
    /// amount taken as a percentage of them is zero until they are changed.
    /// </summary>
    public static float ES_HEAL_MP_PERCENT = 0.0f;
    public static float VOID_HEAL_MP_PERCENT = 0.0f;
    public static float NEXT_WAVE_HEAL_MP_PERCENT = 10.0f;
    public static float DAMAGE_HEAL_MP_PERCENT = 0.0f;
    /// <summary>
    /// One percent, the smallest non-zero MP heal value in this list.
    /// </summary>
    public static float TURN_HEAL_MP_PERCENT = 1.0f;
    /// <summary>
    /// A factor of 2.0, so a critical hit doubles the value it is applied to.
    /// </summary>
    public static float CRIT_DAMAGE_RATE = 2.0f;
    public static float DAMAGE_MA_RATE = 2.1f;
    public static float DAMAGE_MD_RATE = 0.90f;
    /// <summary>
    /// Written as 1.0f * 6.0f, which evaluates to 6.0.
    /// </summary>
    public static float HEAL_MD_RATE = 1.0f * 6.0f;
    /// <summary>
    /// Together with DAMAGE_RAND_RATE_MAX, this sets a range of 0.80 to 1.20, that is ±20 % around
    /// 1.0; for a base of 100 the result falls between 80 and 120.
    /// </summary>
    public static float DAMAGE_RAND_RATE_MIN = 0.80f;
    public static float DAMAGE_RAND_RATE_MAX = 1.20f;
    /// <summary>
    /// The attribute factors are 2.0 for strong, 1.0 for normal and 0.5 for weak, and ATTR_RATE_MIN
    /// sets the lower limit at 0.0.
    /// </summary>
    public static float ATTR_STRONG_RATE = 2.00f;
    public static float ATTR_NORMAL_RATE = 1.00f;
    public static float ATTR_WEAK_RATE = 0.50f;
    public static float ATTR_RATE_MIN = 0.0f;
    /// <summary>
    /// The value 50 is an int, unlike the float HEAL percentages above.
    /// </summary>
    public static int MA_HEAL_HP_PERCENT = 50;
    /// <summary>
    /// 75, stored as an int out of 100.
    /// </summary>
    public static int MA_SELECT_GOOD_TARGET_RATE = 75;
    /// <summary>
    /// With MA_WAIT_MAX, this gives a range of 3.0 to 5.0.
    /// </summary>
    public static float MA_WAIT_MIN = 3.0f;
    public static float MA_WAIT_MAX = 5.0f;

    /// <summary>
    /// Three normal voice variants, indices 0–2.
    /// </summary>
    public static EMGBattleVoice[] VOICE_NORMAL = {
        EMGBattleVoice.NORMAL,
        EMGBattleVoice.NORMAL_2,
        EMGBattleVoice.NORMAL_3
    };

    /// <summary>
    /// Three damage voice variants, indices 0–2, in the same order as VOICE_NORMAL.
    /// </summary>
    public static EMGBattleVoice[] VOICE_DAMAGE = {
        EMGBattleVoice.DAMAGE,
        EMGBattleVoice.DAMAGE_2,
        EMGBattleVoice.DAMAGE_3
    };

    /// <summary>
    /// Six entries. Indices 0 and 1 hold the same base effect, and indices 2–5 hold the Water,
    /// Wind, Light and Dark variants. The four arrays below follow the same layout, so a new
    /// element must be added at the same index in all five arrays.
    /// </summary>
    public static EAttackEffect[] EFFECT_TRANS_AURA = {
        EAttackEffect.TransAura,
        EAttackEffect.TransAura,
        EAttackEffect.TransAuraWater,
        EAttackEffect.TransAuraWind,
        EAttackEffect.TransAuraLight,
        EAttackEffect.TransAuraDark
    };

    /// <summary>
    /// Same index layout as EFFECT_TRANS_AURA: base effect at 0 and 1, then Water, Wind, Light and
    /// Dark.
    /// </summary>
    public static EAttackEffect[] EFFECT_MGK_STNBY = {
        EAttackEffect.MagickStandBy,
        EAttackEffect.MagickStandBy,
        EAttackEffect.MagickStandByWater,
        EAttackEffect.MagickStandByWind,
        EAttackEffect.MagickStandByLight,
        EAttackEffect.MagickStandByDark
    };

    /// <summary>
    /// Same index layout as EFFECT_TRANS_AURA.
    /// </summary>
    public static EAttackEffect[] EFFECT_TRANS_STNBY = {
        EAttackEffect.TransStandBy,
        EAttackEffect.TransStandBy,
        EAttackEffect.TransStandByWater,
        EAttackEffect.TransStandByWind,
        EAttackEffect.TransStandByLight,
        EAttackEffect.TransStandByDark
    };

    /// <summary>
    /// Same index layout as EFFECT_TRANS_AURA.
    /// </summary>
    public static EAttackEffect[] EFFECT_TRANS_EXEC = {
        EAttackEffect.TransExec,
        EAttackEffect.TransExec,
        EAttackEffect.TransExecWater,
        EAttackEffect.TransExecWind,
        EAttackEffect.TransExecLight,
        EAttackEffect.TransExecDark
    };

    /// <summary>
    /// Here the base effect at indices 0 and 1 is TransFire; indices 2–5 follow the shared Water,
    /// Wind, Light, Dark order.
    /// </summary>
    public static EAttackEffect[] EFFECT_TRANS = {
        EAttackEffect.TransFire,
        EAttackEffect.TransFire,
        EAttackEffect.TransWater,
        EAttackEffect.TransWind,
        EAttackEffect.TransLight,
        EAttackEffect.TransDark
    };

    /// <summary>
    /// Five entries: None at indices 0 and 4, and the S, M and L pre-motion effects at 1, 2 and 3.
    /// </summary>
    public static EAttackEffect[] EFFECT_PRE_MOTION = {
        EAttackEffect.None,
        EAttackEffect.PreMotionS,
        EAttackEffect.PreMotionM,
        EAttackEffect.PreMotionL,
        EAttackEffect.None
    };

    // ジャンブル倍率
    [System.Serializable]
    public struct JumbleRate {
        /// <summary>
        /// The count for this row; the tables below number it from 1 upward.
        /// </summary>
        public int addNum;
        /// <summary>
        /// The weight for this row. In both tables the rates add up to 100, so each one reads
        /// directly as a percentage.
        /// </summary>
        public int rate;

        /// <summary>
        /// The aNum and aRate arguments are stored unchanged in addNum and rate.
        /// </summary>
        public JumbleRate(int aNum, int aRate) {
            this.addNum = aNum;
            this.rate = aRate;
        }
    }

    /// <summary>
    /// Nine rows with addNum 1–9 and rates that sum to 100 (20+20+20+14+10+8+5+2+1); for example,
    /// the first three counts take 60 between them. The leading zeros in 01–09 are plain decimal
    /// literals in C#, so 08 and 09 compile as eight and nine. The array is not readonly, so any
    /// code can replace it.
    /// </summary>
    public static JumbleRate[] JUMBLE_RATE = {
        new JumbleRate(01, 20),
        new JumbleRate(02, 20),
        new JumbleRate(03, 20),
        new JumbleRate(04, 14),
        new JumbleRate(05, 10),
        new JumbleRate(06,  8),
        new JumbleRate(07,  5),
        new JumbleRate(08,  2),
        new JumbleRate(09,  1),
    };

    // ボイドジャンブルテーブル
    public static JumbleRate[] VOID_JUMBLE_RATE = {
        new JumbleRate(01, 30),
        new JumbleRate(02, 25),
        new JumbleRate(03, 20),
        new JumbleRate(04, 10),
        new JumbleRate(05, 10),
        new JumbleRate(06,  5),
    };

    // ボイドスペルテーブル
    public static VoidSpell[] VOID_TBL = {
        new VoidSpell( 5, 
            4100001,4100004,4100007,4100010,4100013),
        new VoidSpell(10, 
            4100002,4100005,4100008,4100011,4100014),
        new VoidSpell(45, 
            4100003,4100006,4100009,4100012,4100015),
    };

    // 属性と効果の対応テーブル
    public static gameSystem.EffectAbilityType[] ICON_NO_2_EATYPE = {
        EffectAbilityType.Nil,
        EffectAbilityType.HpPoison,         // 毒
        EffectAbilityType.HpRegene,         // 回復
        EffectAbilityType.MaMinus,          // 魔力BAD
        EffectAbilityType.MaPlus,           // 魔力BUFF
        EffectAbilityType.MdMinus,          // 魔防BAD
        EffectAbilityType.MdPlus,           // 魔防BUFF
        EffectAbilityType.CritMinus,        // クリティカル発生低下
        EffectAbilityType.CritPlus,         // クリティカル発生上昇
        EffectAbilityType.CritDmgMinus,     // クリティカルダメージ低下
        EffectAbilityType.CritDmgPlus,      // クリティカルダメージ上昇
        EffectAbilityType.DeCritMinus,      // 被クリティカル性能低下
        EffectAbilityType.DeCritPlus,       // 被クリティカル性能上昇
        EffectAbilityType.Chinmoku,         // 沈黙
        EffectAbilityType.Suimin,           // 睡眠
        EffectAbilityType.Touketu,          // 凍結
        EffectAbilityType.Konran,           // 混乱
        EffectAbilityType.Baria,            // バリア
        EffectAbilityType.NoElement,        // 属性無効
        EffectAbilityType.DestElement,      // 属性破壊
        EffectAbilityType.MpHealOnEsPlus,
        EffectAbilityType.MpHealOnEsMinus,
        EffectAbilityType.MpHealOnVoidPlus,
        EffectAbilityType.MpHealOnVoidMinus,
        EffectAbilityType.MpHealOnWavePlus,
        EffectAbilityType.MpHealOnWaveMinus,
        EffectAbilityType.MpHealOnDamagePlus, // 被弾時にMP回復
        EffectAbilityType.MpHealOnDamageMinus,// 被弾時にMP消費
        EffectAbilityType.MpHealOnTurnPlus, // ターン開始時にMP回復
        EffectAbilityType.MpHealOnTurnMinus,// ターン開始時にMP消費
    };

    /// <summary>
    /// Sets three static arrays to null. After this call they must be assigned again before their
    /// elements are indexed, because reading an element through a null array reference throws a
    /// NullReferenceException.
    /// </summary>
    public static void ClrStaticAry() {
        CHAIN_RATE = null;
        TRANS_GAUGE_UP = null;
        MA_ES_RATE = null;
    }
}
}
