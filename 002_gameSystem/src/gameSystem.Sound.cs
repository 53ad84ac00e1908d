// Sound requests of the menus and events, over Velroren.SndDrv and the sound settings in sys_save.
public partial class gameSystem
{
	// SE numbers (Velroren.SndDrv.se_req_num)
	public enum SND_SE
	{
		SYS_301 = 301,
	}

	// BGM no, unless the settings switch BGM off (see bgm_req)
	public void mdSoundBgmReq(int aNo)
	{
		bgm_req(gameLibWork, aNo);
	}

	// aFadeTime: frames of fade-out, -1 stops at once
	public void mdSoundBgmStop(int aFadeTime)
	{
		bgm_stop(gameLibWork, aFadeTime);
	}

	// SE aNo on the SE channel aCh (0 or 1)
	public void mdSoundSeReq(int aCh, int aNo)
	{
		snd_req_sub(gameLibWork, aNo, Velroren.AudioTable.CH_SE + aCh % Velroren.AudioTable.CH_SE_MAX);
	}

	// The volumes kept in sys_save (percent): [2] BGM, [KEY_DIR_14] SE, [27] voice; [KEY_DIR_8] set mutes all.
	private void snd_vol_chg(GameLib app)
	{
		float on = (app.sys_save[KEY_DIR_8] == 0) ? 0.01f : 0f;
		Velroren.SndDrv.vol_set(app.sys_save[2] * on, app.sys_save[KEY_DIR_14] * on, app.sys_save[27] * on);
	}
}
