/*
 * Checks the battle rules against the loaded master data by building a CBattle directly and
 * setting its private fields through reflection. The checks run the character parameters' own
 * private damage, condition and selector code. Load boots the game once and confirms two master
 * entries exist. Battle then builds the player and enemy CBtlCharParam arrays and stores them on
 * the battle. Hit seeds the actor's generator from Seed and runs calcEffec, and Expected replays
 * the same seed in a fresh CRandomEx to recompute the formula, so both must draw their rolls in
 * the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using P = gameSystem.CBtlCharParam;
using S = gameSystem.CBattleSetting;

// The battle rules (damage, attributes, effect turns, the selectors) on the shipped master data,
// through CBtlCharParam, CAttr and the selectors as CBattle joins them.
[Collection("engine")]
public class BattleRulesTests : IDisposable
{
	/// <summary>
	/// Set only after the boot's assertion passes, so a failed boot is tried again by the next test
	/// that calls Load.
	/// </summary>
	static bool loaded;

	// The battle built here is not left as the current one.
	public void Dispose()
	{
		// xUnit disposes each test's instance after the test, so this reflection write nulls the
		// private static CBtlBase.mBattle after every test in the class.
		typeof(gameSystem.CBtlBase).GetField("mBattle", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	// Boots the game once so that its own loaders read the CSV master data.
	static void Load()
	{
		if (loaded) return;
		// The scene is disposed at once: only the static master tables its loaders filled are
		// needed here.
		Jobs.Title("battle-rules").Dispose();
		// Action 1001 and AI condition 1 are both used by the tests below, so their presence shows
		// the CSVs were read.
		Assert.True(gameSystem.PARAM_ACTION.ContainsKey(1001) && gameSystem.PARAM_AI_CONDITION.ContainsKey(1));
		loaded = true;
	}

	/// <summary>
	/// Searches the runtime type and then each base type, public or not, and writes the first
	/// match, a field before a property of the same type. A property only counts if it has a
	/// setter, private included. A name found nowhere throws MissingMemberException.
	/// </summary>
	static void Set(object o, string name, object v)
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, F);
			if (f != null) { f.SetValue(o, v); return; }
			PropertyInfo p = t.GetProperty(name, F);
			if (p != null && p.GetSetMethod(true) != null) { p.GetSetMethod(true).Invoke(o, new[] { v }); return; }
		}
		throw new MissingMemberException(name);
	}

	// A battle in its fight step, as CBattle.Init builds it: girls (MagicGirlParam ids, level 1)
	// against enemies (EnemyParam id, AI action no, AI condition no, level 1).
	static gameSystem.CBattle Battle(int[] girls, params (int id, int ai, int cnd)[] enemies) { return Battle(1, girls, enemies); }
	/// <summary>
	/// The seed goes to the battle's CRandomEx, so a test can vary it to sample the selectors'
	/// random choices.
	/// </summary>
	static gameSystem.CBattle Battle(uint seed, int[] girls, params (int id, int ai, int cnd)[] enemies)
	{
		Load();
		var b = new gameSystem.CBattle();
		var game = Renvitor.Wk.game_system;
		Set(game, "_battleWorkQuest", new gameSystem.WorkQuest());
		Set(b, "RandomEx", new gameSystem.CRandomEx(seed, 2, 3, 4));
		Set(b, "PartyES", new List<int>());
		// The step is written directly as Gauge instead of being advanced to.
		Set(b, "Step", gameSystem.CBattle.EStep.Gauge);
		var pl = girls.Select((id, i) =>
		{
			var g = gameSystem.PARAM_MAGICGIRL[id];
			// The girl's runtime data comes from her master row at level 1: HP, MP, MA and MD,
			// with her attack and native magic both at action level 1.
			var d = new gameSystem.PhotonBridgeMagickGirlData { girlId = id, lv = 1, hpMax = g.hp, mpMax = g.mp, ma = g.ma, md = g.md, actIDNormal = g.attack, actLvNormal = 1, actIDNative = g.magic, actLvNative = 1 };
			var p = new P();
			p.InitGirlParam(new gameSystem.CBtlPlayerDisp(), i, g, d, 0, -1);
			return p;
		}).ToArray();
		var en = enemies.Select((e, i) =>
		{
			var p = new P();
			// The tests below treat enemy serial numbers as starting at 4: the first enemy is
			// target 4 and the second is target 5, while girls are 0 upward.
			p.InitEnemyParam(new gameSystem.CBtlEnemyDisp(), i, new gameSystem.WorkEnemyDetail { param = gameSystem.PARAM_ENEMY[e.id], level = 1, aiActionNo = e.ai, aiConditionNo = e.cnd }, 0);
			return p;
		}).ToArray();
		Set(b, "mPlayerCharParam", pl);
		Set(b, "mEnemyCharParam", en);
		return b;
	}

	/// <summary>
	/// Hit loads these four words into the actor's generator and Expected loads them into its own
	/// CRandomEx, so the two sets of rolls match.
	/// </summary>
	static readonly uint[] Seed = { 11, 22, 33, 44 };
	const gameSystem.EffectAbilityType CritMinus = gameSystem.EffectAbilityType.CritMinus;

	// Actor a uses action aId (level 1) on target t, as the gauge runs it; the HP result it records.
	static P.ActResult Hit(P a, int aId, P t)
	{
		// Reseeding before each hit gives every hit the same random state, which Expected replays.
		a.setData(Seed[0], Seed[1], Seed[2], Seed[3]);
		// The private calcEffec is invoked by reflection with the action id, action level 1 and
		// the target's serial number.
		typeof(P).GetMethod("calcEffec", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(a, new object[] { aId, 1, t.SerialNo, false, 1f });
		// Single throws unless exactly one damage or heal record names this target, so a hit
		// recorded twice or not at all fails the test.
		return a.mDamageHpAry.Concat(a.mHealHpAry).Single(r => r.toNo == t.SerialNo);
	}

	// calcResultVal's damage with CBattleSetting's constants, the same roll (after the critical roll when
	// there is one) and chain 1: ((MA*MA rate*power/100) - MD*MD rate) * roll * attr rate * crit rate, clamped.
	static int Expected(P a, int aId, P t, float aAttr, float aCrit)
	{
		var act = gameSystem.PARAM_ACTION[aId];
		var rnd = new gameSystem.CRandomEx(Seed[0], Seed[1], Seed[2], Seed[3]);
		// A critical hit draws one 0 to 100 roll before the damage roll, so the replay draws and
		// discards it to keep the damage roll aligned.
		if (aCrit != 1f) rnd.rangeFloat(0f, 100f);
		float r = rnd.rangeFloat(S.DAMAGE_RAND_RATE_MIN, S.DAMAGE_RAND_RATE_MAX);
		float ma = a.GetMA() * S.DAMAGE_MA_RATE, md = t.GetMD() * S.DAMAGE_MD_RATE, power = act.Power(1) * 1f;
		// For example, with MA 100, power 100, MD 30 and all rates 1: 100*100/100 - 30 = 70, and a
		// roll of 0.95 gives 66.5.
		float v = ((ma * power / 100) - md) * r * aAttr * aCrit;
		// The value is clamped into resultMin..resultMax before truncation. A negative result,
		// from defence above attack, therefore becomes resultMin, and 66.5 becomes 66.
		return (int)Math.Min(Math.Max(v, act.resultMin), act.resultMax);
	}

	static void Effect(P p, gameSystem.EffectAbilityType aType, int aTurn, float aArg0, float aArg1 = 0f)
	{
		// The character is its own source and the effect lasts aTurn turns. aArg0 and aArg1 are
		// the effect's arguments, such as the attribute and the percent for AttrResistPlus.
		p.ForceSetCondition(aType, 0, p.SerialNo, aTurn, aArg0, aArg1);
	}

	//---- damage
	[Fact]
	public void Damage_neutral_is_attack_less_defence_times_the_roll()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		// With CritMinus 1000 the hit is expected not to be critical, so Expected, given a crit
		// rate of 1, takes the first draw as the damage roll.
		Effect(a, CritMinus, 9, 1000f);
		var r = Hit(a, 1001, t);
		Assert.Equal(Expected(a, 1001, t, S.ATTR_NORMAL_RATE, 1f), r.total);
		Assert.Equal(P.ActResult.EType.NormalDamage, r.type);
		Assert.False(r.isCrit);
	}

	[Fact]
	public void Damage_critical_multiplies_by_the_critical_rate()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		// CritPlus 100 makes the critical certain, so Expected must discard the critical roll
		// before the damage roll.
		Effect(a, gameSystem.EffectAbilityType.CritPlus, 9, 100f);
		var r = Hit(a, 1001, t);
		Assert.True(r.isCrit);
		Assert.Equal(Expected(a, 1001, t, S.ATTR_NORMAL_RATE, S.CRIT_DAMAGE_RATE), r.total);
	}

	[Fact]
	public void Damage_on_a_weak_attribute_uses_the_strong_rate()
	{
		var b = Battle(new[] { 103 }, (1, 1, 0));	// wind magic on a water enemy
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		Effect(a, CritMinus, 9, 1000f);
		var r = Hit(a, 2003, t);
		Assert.Equal(P.ActResult.EType.BigDamage, r.type);
		Assert.Equal(Expected(a, 2003, t, S.ATTR_STRONG_RATE, 1f), r.total);
	}

	[Fact]
	public void Damage_on_a_strong_attribute_uses_the_weak_rate()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));	// fire magic on a water enemy
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		Effect(a, CritMinus, 9, 1000f);
		var r = Hit(a, 2001, t);
		Assert.Equal(P.ActResult.EType.SmallDamage, r.type);
		Assert.Equal(Expected(a, 2001, t, S.ATTR_WEAK_RATE, 1f), r.total);
	}

	[Fact]
	public void Damage_under_the_defence_is_raised_to_the_action_minimum()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		Effect(a, CritMinus, 9, 1000f);
		// A 2000 percent raise lifts MD to 21 times its base (100% + 2000%), far above the attack,
		// so the formula goes negative and is clamped up.
		Effect(t, gameSystem.EffectAbilityType.MdPlus, 9, 2000f);
		Assert.Equal(21 * t.MD, t.GetMD());
		Assert.Equal((int)gameSystem.PARAM_ACTION[1001].resultMin, Hit(a, 1001, t).total);
	}

	[Fact]
	public void Damage_is_lowered_by_the_targets_attribute_resistance()
	{
		var b = Battle(new[] { 101 }, (2, 1, 0));	// fire magic on a fire enemy resisting fire by 40%
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		Effect(a, CritMinus, 9, 1000f);
		Effect(t, gameSystem.EffectAbilityType.AttrResistPlus, 9, (float)gameSystem.MagickAttr.Fire, 40f);
		// The 40% resistance is subtracted from the neutral rate as 0.4 rather than multiplied
		// into the damage.
		Assert.Equal(Expected(a, 2001, t, S.ATTR_NORMAL_RATE - 0.4f, 1f), Hit(a, 2001, t).total);
	}

	[Fact]
	public void Damage_on_a_barrier_is_nothing()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], t = b.EnemyParam[0];
		// The hit on a barrier is expected to total 0 whatever the attack.
		Effect(t, gameSystem.EffectAbilityType.Baria, 9, 0f);
		Assert.Equal(0, Hit(a, 1001, t).total);
	}

	[Fact]
	public void Heal_is_the_healers_defence_times_the_heal_rate()
	{
		var b = Battle(new[] { 104, 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], t = b.PlayerParam[1];
		var r = Hit(a, 2004, t);
		// A heal draws no critical roll, so the first draw from the seed is the heal's roll.
		float roll = new gameSystem.CRandomEx(Seed[0], Seed[1], Seed[2], Seed[3]).rangeFloat(S.DAMAGE_RAND_RATE_MIN, S.DAMAGE_RAND_RATE_MAX);
		Assert.Equal(P.ActResult.EType.Heal, r.type);
		// A heal uses the healer's MD times HEAL_MD_RATE with no target defence, and it is
		// truncated rather than clamped.
		Assert.Equal((int)(a.GetMD() * S.HEAL_MD_RATE * gameSystem.PARAM_ACTION[2004].Power(1) / 100 * roll), r.total);
	}

	[Fact]
	public void Resist_keeps_a_status_effect_off()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0), (1, 1, 0));
		P a = b.PlayerParam[0];
		var resist = typeof(P).GetField("mResist", BindingFlags.Instance | BindingFlags.NonPublic);
		var can = typeof(P).GetMethod("canAddCondition", BindingFlags.Instance | BindingFlags.NonPublic);
		// Only the first enemy gets 100 chinmoku resistance. The second keeps its loaded
		// resistance and serves as the control that can still be silenced.
		Set(resist.GetValue(b.EnemyParam[0]), "chinmoku", 100f);
		Assert.False((bool)can.Invoke(b.EnemyParam[0], new object[] { a, gameSystem.EffectAbilityType.Chinmoku }));
		Assert.True((bool)can.Invoke(b.EnemyParam[1], new object[] { a, gameSystem.EffectAbilityType.Chinmoku }));
	}

	//---- attributes
	static gameSystem.CAttr.JudgResult Judge(gameSystem.MagickAttr aAtk, gameSystem.MagickAttr aDef) { return gameSystem.CAttr.Judgment(aAtk, aDef); }
	/// <summary>
	/// Judgment compares the attacker's attribute with the defender's. It gives Good when the
	/// attack beats the defence, Bad when the defence beats it, and None otherwise, Nothing
	/// included.
	/// </summary>
	[Fact] public void Attr_fire_beats_wind() { Assert.Equal(gameSystem.CAttr.JudgResult.Good, Judge(gameSystem.MagickAttr.Fire, gameSystem.MagickAttr.Wind)); }
	[Fact] public void Attr_fire_is_weak_on_water() { Assert.Equal(gameSystem.CAttr.JudgResult.Bad, Judge(gameSystem.MagickAttr.Fire, gameSystem.MagickAttr.Water)); }
	[Fact] public void Attr_fire_on_light_is_neutral() { Assert.Equal(gameSystem.CAttr.JudgResult.None, Judge(gameSystem.MagickAttr.Fire, gameSystem.MagickAttr.Light)); }
	[Fact] public void Attr_nothing_is_neutral() { Assert.Equal(gameSystem.CAttr.JudgResult.None, Judge(gameSystem.MagickAttr.Nothing, gameSystem.MagickAttr.Dark)); }

	//---- effects
	[Fact]
	public void Effect_lasts_its_turns_and_ends_on_the_next()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P t = b.EnemyParam[0];
		// A 2-turn barrier is still on before the first, second and third turn updates, and gone
		// after the third.
		Effect(t, gameSystem.EffectAbilityType.Baria, 2, 0f);
		var none = new List<int>();
		for (int turn = 1; turn <= 3; turn++)
		{
			Assert.NotEqual(gameSystem.BuffFlg.Nil, t.Condition & gameSystem.BuffFlg.Baria);
			// Passing exactly TURN_FRAME frames advances Turn by one on each call.
			t.OnParamUpdate(S.TURN_FRAME, none, none);
			Assert.Equal(turn, t.Turn);
		}
		Assert.Equal(gameSystem.BuffFlg.Nil, t.Condition & gameSystem.BuffFlg.Baria);
		// The ended effect leaves the condition list as well as the flag.
		Assert.Empty(t.MyConditionList);
	}

	//---- selectors
	// Runs the character's selector from the start of its choosing until it has chosen.
	static void Choose(P p)
	{
		p.Selector.SetState(gameSystem.CBtlSelector.EState.Selecting);
		// The 20000-step cap turns a selector that never finishes into a failed assert instead of
		// a hang.
		for (int i = 0; i < 20000 && !p.Selector.IsSelectFinish; i++) p.Selector.Exec(false);
		Assert.True(p.Selector.IsSelectFinish);
	}

	[Fact]
	public void Enemy_takes_the_scripts_next_action()
	{
		var b = Battle(new[] { 101 }, (3, 2, 1));
		P e = b.EnemyParam[0];
		e.Selector.OnDamage(1, 1001);		// HP still full: the first script goes on
		Assert.Equal(gameSystem.ESelectorAction.Normal, e.NextSelectAction);
		Choose(e);
		Assert.Equal(gameSystem.ESelectorAction.Normal, e.SelectAction);
		// Target 0 is the only girl.
		Assert.Equal(0, e.TargetNo);
	}

	[Fact]
	public void Enemy_hit_under_half_HP_switches_to_the_conditions_script()
	{
		var b = Battle(new[] { 101 }, (3, 2, 1));
		P a = b.PlayerParam[0], e = b.EnemyParam[0];
		// Half plus one keeps HP at 50% or above before the hit, so the hit itself crosses the
		// line.
		Set(e, "mHp", e.HpMax / 2 + 1);
		Hit(a, 1001, e);
		// The order is Hit, then entryDamage on the attacker, then the target's OnParamUpdate.
		typeof(P).GetMethod("entryDamage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(a, null);
		e.OnParamUpdate(1, new List<int>(), new List<int>());		// the damage lands: under 50% HP
		Assert.True(e.Hpp < 50f);
		// AICondition 1: on damage with HP under 50% -> script serial 2, step 1 (Free1)
		Assert.Equal(gameSystem.ESelectorAction.Free1, e.NextSelectAction);
		e.Selector.PreMo[1] = gameSystem.PreMotion.Nil;	// no battle menu or models here to show its wind-up
		Choose(e);
		Assert.Equal(gameSystem.ESelectorAction.Free1, e.SelectAction);
	}

	[Fact]
	public void Enemy_steps_through_its_script_and_aims_by_the_steps_rule()
	{
		// Girl 101 sits in slot 0 and 103 in slot 1. The enemy has condition 0, so only its action
		// script drives it.
		var b = Battle(new[] { 101, 103 }, (3, 2, 0));
		P e = b.EnemyParam[0];
		Choose(e);
		Assert.Equal(gameSystem.ESelectorAction.Normal, e.SelectAction);
		e.Selector.PreMo[2] = gameSystem.PreMotion.Nil;
		Choose(e);		// step 2: Free2 (5003, fire) on the target whose attribute it beats (GoodAttr): the wind girl
		Assert.Equal(gameSystem.ESelectorAction.Free2, e.SelectAction);
		Assert.Equal(1, e.TargetNo);
	}

	[Fact]
	public void Auto_aims_mostly_at_a_target_its_attribute_beats()
	{
		int good = 0;
		for (uint seed = 1; seed <= 40; seed++)
		{
			var b = Battle(seed, new[] { 103 }, (2, 1, 0), (1, 1, 0));	// wind magic; a fire and a water enemy
			Choose(b.PlayerParam[0]);
			Assert.Equal(gameSystem.ESelectorAction.Free1, b.PlayerParam[0].SelectAction);
			// Target 5 is the second, water enemy. At 87.5% the expected count over 40 seeds is
			// 35, and 30 to 40 passes.
			if (b.PlayerParam[0].TargetNo == 5) good++;
		}
		// MA_SELECT_GOOD_TARGET_RATE % of the time the water enemy, else either: 75 + 25/2 = 87.5%
		Assert.InRange(good, 30, 40);
	}

	[Fact]
	public void Auto_uses_the_strongest_magic_it_can_pay_for_on_an_enemy()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0];
		Choose(a);
		Assert.Equal(gameSystem.ESelectorAction.Free1, a.SelectAction);	// 2001 (native magic) over the normal attack
		// Target 4 is the lone enemy.
		Assert.Equal(4, a.TargetNo);
	}

	[Fact]
	public void Auto_without_the_mp_uses_the_normal_attack()
	{
		var b = Battle(new[] { 101 }, (1, 1, 0));
		P a = b.PlayerParam[0];
		// One MP short of action 2001's cost makes the native magic unaffordable.
		Set(a, "mMp", gameSystem.PARAM_ACTION[2001].mp - 1);
		Choose(a);
		Assert.Equal(gameSystem.ESelectorAction.Normal, a.SelectAction);
	}

	[Fact]
	public void Auto_heals_the_weakest_friend_under_the_heal_line()
	{
		var b = Battle(new[] { 104, 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], f = b.PlayerParam[1];
		// This puts the friend one HP under the line; for example, 100 max HP at a 50% line gives
		// (int)50 - 1 = 49. The next test uses one over the line.
		Set(f, "mHp", (int)(f.HpMax * S.MA_HEAL_HP_PERCENT / 100f) - 1);
		Choose(a);
		Assert.Equal(gameSystem.ESelectorAction.Free1, a.SelectAction);
		Assert.Equal(f.SerialNo, a.TargetNo);
	}

	[Fact]
	public void Auto_does_not_heal_a_party_above_the_heal_line()
	{
		var b = Battle(new[] { 104, 101 }, (1, 1, 0));
		P a = b.PlayerParam[0], f = b.PlayerParam[1];
		Set(f, "mHp", (int)(f.HpMax * S.MA_HEAL_HP_PERCENT / 100f) + 1);
		Choose(a);
		Assert.Equal(gameSystem.ESelectorAction.Normal, a.SelectAction);
		// Without a heal, the normal attack goes to an enemy, which has serial 4 or above.
		Assert.True(a.TargetNo >= 4);
	}
}
