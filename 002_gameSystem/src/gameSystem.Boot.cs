/*
 * Runs startup as a per-frame state machine kept in _BW. Phase 0 waits for the server's boot reply
 * and the version, phase 1 follows the download while easing a gauge toward it, and phase 2 loads
 * one parameter sheet per call. Phase 9 waits two seconds and starts the boot again. md_boot_paint
 * draws from the same _BW fields. The logo methods fade the sprite in, hold it two seconds, fade
 * out and free it, with app.logo_idx telling which half is running.
 */
using System;

// The boot (version check, the data the game needs, the parameter sheets) and the logo.
public partial class gameSystem
{
	// 起動：バージョン情報 → 必要なデータのダウンロード → パラメータ読み込み。終われば true
	private bool md_boot_ctrl(GameLib app)
	{
		switch (_BW.phase) {
		case 0:		// バージョン情報待ち（失敗したら少し待って取り直す）
			if (!CServerBridge.BootWait()) break;
			_BW.waitCnt = 0;
			// Any server error or a non-zero result from download_version_init goes to the retry
			// wait. waitCnt was just reset so phase 9 counts from zero.
			if (CServerBridge.IsError || download_version_init(0) != 0) {
				_BW.phase = 9;
				break;
			}
			// isDownload only decides whether md_boot_paint shows the gauge.
			_BW.isDownload = CServerBridge.BootDownload() > 0 || CServerBridge.IsBootDownloading;
			_BW.phase = 1;
			break;
		case 1:		// ダウンロード待ち
			get_download_info(0, 0, out _BW.downloadCnt, out _BW.downloadMax);
			// The floor of 1 keeps the paint's division by gageMax from dividing by zero when
			// there is nothing to download.
			_BW.gageMax = Math.Max(_BW.downloadMax, 1);
			// Closes a quarter of the gap each frame. For example, with gageNow 0 and downloadCnt
			// 40 it reads 10, then 17.5, then 23.1.
			_BW.gageNow += (_BW.downloadCnt - _BW.gageNow) / 4f;
			if (CServerBridge.IsBootDownloading) break;
			_BW.waitCnt = 0;
			_BW.phase = 2;
			break;
		case 2:		// パラメータを 1 フレームに 1 枚ずつ（0 が返れば全部）
			// waitCnt, reset before entering phase 2, doubles as the index of the sheet to load.
			if (LoadParameterCsv(_BW.waitCnt++) == 0) {
				_BW.isDownload = false;
				return true;
			}
			break;
		case 9:
			// Waits two seconds' worth of frames before asking the server again.
			if (++_BW.waitCnt >= Renvitor.Def.FPS * 2) {
				CServerBridge.BootStart();
				_BW.phase = 0;
			}
			break;
		}
		return false;
	}

	private void md_boot_paint(GameLib app)
	{
		fillRectRGB(0, 0, 1136, 640, unchecked((int)0xff000000), 0, 1);
		mdStringSize(KEY_DIR_12);
		mdStringColor(-1);
		if (_BW.phase == 9) {
			mdStringDraw(Msg.MSG.BOOT_DOWNLOAD_ERROR, 568, 300, 1);
		} else if (_BW.isDownload) {
			mdStringDraw(Msg.MSG.BOOT_NOW_DOWNLOADING, 568, 280, 1);
			fillRectRGB(268, 330, 600, 16, unchecked((int)0xff404040), 0, 1);
			// The white bar's width is a share of 600 pixels. For example, 30 of 60 downloaded
			// gives 300.
			fillRectRGB(268, 330, (int)(600 * _BW.gageNow / _BW.gageMax), 16, unchecked((int)0xffffffff), 0, 1);
		}
	}

	// ロゴ：フェードイン → 2 秒 → フェードアウト
	private void md_logo_init(GameLib app)
	{
		mdSpriteMonoMake(0, "logo/logo");
		mFadeCtrl.Init(Renvitor.Def.FPS / 2, 0);
		logo_put_cnt = 0;
	}

	private bool md_logo_ctrl(GameLib app)
	{
		bool done = mFadeCtrl.Run(false);
		if (app.logo_idx == 0) {
			// The hold counter only advances once the fade-in reports done.
			if (done && ++logo_put_cnt >= Renvitor.Def.FPS * 2) {
				mFadeCtrl.Init(-(Renvitor.Def.FPS / 2), 0);
				app.logo_idx = 1;
			}
		} else if (done) {
			mdSpriteMonoFree(0);
			return true;
		}
		return false;
	}

	private void md_logo_paint(GameLib app)
	{
		fillRectRGB(0, 0, 1136, 640, unchecked((int)0xffffffff), 0, 1);
		int no = md_mono_tex[0];
		// Centres the texture on the 1136x640 screen's middle point (568, 320).
		mdSpriteMonoDraw(0, 568 - tex_getWidth(no) / 2, 320 - tex_getHeight(no) / 2, 100, 100);
		mFadeCtrl.Draw(false);
	}
}
