using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// 敵キャラの表示: the enemy's SpriteStudio model, placed at its slot (the boss in the middle),
	/// facing the party.
	/// </summary>
	public class CBtlEnemyDisp : CBtlCharDisp
	{
		public EnemyModel mModelDat;

		public override void Create(CBtlCharParam aParam, int aNo, System.Object aData)
		{
			var detail = (WorkEnemyDetail)aData;
			mModelDat = detail.model ?? new EnemyModel();
			ssEfeClar();
			mRand.setData(mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get(), mBattle.RandomEx.get());

			int modelNo = mModelDat.modelNo;
			float scale = mModelDat.prefabScale * (mModelDat.size > 0 ? mModelDat.size : 100) / 100f;
			Vector3 pos = (detail.isBoss != 0) ? CBattleSetting.BOSS_BASE_POS[0] : CBattleSetting.ENEMY_BASE_POS[aNo % CBattleSetting.ENEMY_BASE_POS.Length];
			// Without the model's bundle the stand-in model in Resources/retry_data/mon is used.
			string bundle = getBundleName(modelNo + 3000);
			string path = System.IO.File.Exists(bundle) ? "" : "retry_data/mon/";
			LoadSSAssets(
				aParam,
				aNo,
				modelNo,
				pos,
				new Vector3(0f, 0f, 0f),
				new Vector3(scale, scale, scale),
				true,
				new string[] { path == "" ? bundle : null },
				new string[] { path + string.Format("Monster{0:0000}_Control", modelNo) },
				new bool[] { true },
				CBattleSetting.ANIME_TBL_MON,
				"Enemy" + aNo + "_model" + modelNo);

			mHeadOffset = new Vector3(0f, -mModelDat.headPos, 0f);
			mCursorOffset = new Vector3(0f, -mModelDat.targetCursorPos, 0f);
			mEffectOffset = new Vector3(0f, -mModelDat.centerPos, 0f);
		}
	}
}
