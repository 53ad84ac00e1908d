/*
 * Shows a player-side character. Create seeds this character's random source from four draws of
 * the battle's RandomEx, then loads its sprite assets, voices and voice SEs by resource id. Exec
 * pauses the character while it is alive, in StandBy and the gauge is stopped. Draw positions the
 * model through MoveAndScale2D before the base draw, and OnContinue restores the base position and
 * returns to StandBy.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    public partial class CBtlPlayerDisp : CBtlCharDisp
    {
        private WeaponType mWeaponType;
        private int mTransBgmId;

        // マジカルガールの必殺技用エフェクト
        private string mMagickEfeName = string.Empty;
        // マジカルガールの変身エフェクト
        private string mTransEfeName = string.Empty;
        // マジカルガールの変身オーラ(メイン武器は粒子なのでコッチ)
        private string mTransAuraEfeName = string.Empty;

        public CBtlPlayerDisp()
        {
        }

        public override void Create(CBtlCharParam aParam, int aNo, System.Object aData)
        {
            var param = (ParamMagicGirl)aData;
            var scale = param.prefabScale;

            var bundle = string.Empty;
            var resourcePath = string.Empty;

            var resId = param.GetResId();
            ssEfeClar();
            mRand.setData(
                mBattle.RandomEx.get(),
                mBattle.RandomEx.get(),
                mBattle.RandomEx.get(),
                mBattle.RandomEx.get());

            mWeaponType = param.weaponType;
            // A transBgmId of zero or less falls back to TRANS_BGM_DEFAULT.
            mTransBgmId = param.transBgmId > 0 ? param.transBgmId : CBattleSetting.TRANS_BGM_DEFAULT;

            bundle = gameSystem.getBundleName(resId + 1000);

            // The first pass uses the bundle with an empty path. If mObj is still null, one retry
            // runs with resId KEY_DIR_18, a null bundle and a retry_data path. The second pass
            // always ends the loop because resId then equals KEY_DIR_18.
            while (true)
            {
                var bodyMotion = resourcePath + string.Format("{0:000}ch00_Anim_Control", resId);
                var faceMotion = resourcePath + string.Format("{0:000}ch01_Anim_Control", resId);

                if (resId != 0)
                {
                    LoadSSAssets(
                        aParam,
                        aNo,
                        resId,
                        CBattleSetting.PLAYER_BASE_POS[aNo],
                        new Vector3(0f, 0f, 0f),
                        new Vector3(scale, scale, scale),
                        false,
                        new string[] { bundle, bundle },
                        new string[] { bodyMotion, faceMotion },
                        new bool[] { true, true },
                        CBattleSetting.ANIME_TBL,
                        "Player" + aNo + "_model" + resId);

                    LoadVoiceAssets(resId);

                    LoadVoiceSeAssets(resId + 5000);
                }

                // 顔が無い場合は実質ロードが終わっていない
                if (mObj == null && resId != KEY_DIR_18)
                {
                    Debug.LogError("Error =" + resId);

                    resId = KEY_DIR_18;
                    bundle = null;

                    resourcePath = string.Format("retry_data/{0:D3}ch/", resId);

                    continue;
                }

                break;
            }

            // The head offset is set from CBattleSetting whichever resource id was finally used.
            mHeadOffset.x = CBattleSetting.HEAD_OFFSET_POS.x;
            mHeadOffset.y = CBattleSetting.HEAD_OFFSET_POS.y;
        }

        public override void Exec()
        {
            base.Exec();
            // Called after base.Exec on every Exec, so the pause follows the gauge state as it
            // changes.
            Pause(Param.IsDead == false && State == EState.StandBy && Param.IsGaugeStop);
        }

        public override void Draw()
        {
            MoveAndScale2D(PosX + ModelOffset.x, PosY + ModelOffset.y, PosZ, RotX, RotY, RotZ, ScaleX, ScaleY, ScaleZ);

            base.Draw();
        }

        public override void OnContinue(bool aFromSekika)
        {
            // Both branches make the same animation request; coming from Sekika also stops the
            // loop and transform effects first. ChangeObj(0) switches back to object 0 before the
            // state returns to StandBy.
            if (State == EState.Dead || aFromSekika)
            {
                // 死=コンテニューなので、まあ位置とかも戻しておく
                PosX = mBasePos.x;
                PosY = mBasePos.y;

                ChangeObj(0);
                if (aFromSekika)
                {
                    stopLoopEffect();
                    stopTransEffect();

                    AnimationReq(KEY_DIR_16, -1, EAnimeMode.FADE, 0.3f);
                }
                else
                {
                    AnimationReq(KEY_DIR_16, -1, EAnimeMode.FADE, 0.3f);
                }

                SetState(EState.StandBy);
            }
        }
    }
}
