/*
 * Turns raw key, soft-key and touch input into per-frame trigger bits and drag or tap results for
 * the game loop. key_ctrl runs once per frame: it sets the menu return and end flags from the soft
 * labels, reads keys through sys_key_ctrl, and feeds the result through _key_set and then
 * _key_make, which build the held, press and combined masks. The back and menu callbacks only
 * queue bits in backKeyTrg and menuKeyTrg, and _key_make consumes them on its next run. The drag
 * slots are armed with drag_area_set and polled with drag_ctrl. drag_area_reset marks every slot,
 * and drag_area_clr empties the marked slots that neither a set nor a poll has re-armed since.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public partial class gameSystem
{
    //------------------------------------------------------------

    private void key_ctrl()
    {
        shared_data.analog_gage_y = shared_data.analog_gage_y_w[(int)0];

        // Both flags are cleared every frame, so they only ever reflect the labels that are
        // showing now.
        gameLibWork.menu_return[(int)0] = gameLibWork.menu_return[(int)1] = (sbyte)0;
        gameLibWork.menu_end[(int)0] = gameLibWork.menu_end[(int)1] = (sbyte)0;

        long key, ukey;

        int ret;

        // Slot 0 accepts two label texts for menu_return, while slot 1 accepts only one of them; a
        // label that is null leaves both flags at zero.
        if (null != gameLibWork.soft_label[(int)0])
        {
            if (gameLibWork.soft_label[(int)0].Equals("戻る") || gameLibWork.soft_label[(int)0].Equals("やめる"))
                gameLibWork.menu_return[(int)0] = (sbyte)1;

            if (gameLibWork.soft_label[(int)0].Equals("終了"))
                gameLibWork.menu_end[(int)0] = (sbyte)1;
        }
        if (null != gameLibWork.soft_label[(int)1])
        {
            if (gameLibWork.soft_label[(int)1].Equals("戻る"))
                gameLibWork.menu_return[(int)1] = (sbyte)1;

            if (gameLibWork.soft_label[(int)1].Equals("終了"))
                gameLibWork.menu_end[(int)1] = (sbyte)1;
        }

        ret = sys_key_buff_idx_chg();

        // With no analog request pending, the direction flag is zeroed before the tilt sensor
        // update, so a stale direction cannot seed gameWork.key.
        if (chk_key_req_ana() == 0)
            shared_data.analog_key_dir_flg = 0;

        sys_katamui_sensor_ctrl();

        gameWork.key = (long)shared_data.analog_key_dir_flg;

        // A return of -1 wipes the analog, held and trigger state and forces key and ukey to zero,
        // so _key_set and _key_make see an idle frame.
        if ((key = sys_key_ctrl(ret, out ukey)) == -1)
        {
            shared_data.analog_key_dir_flg = 0;

            gameWork.key = 0;
            gameWork.key_trg = 0;

            gameLibWork.joyTrg = 0;
            gameLibWork.joyNowTrg = 0;

            key = 0;
            ukey = 0;
        }

        gameWork.key |= key;
        gameWork.up_key = ukey;

        // _key_set must run before _key_make, because _key_make diffs the new joy value against
        // joyOld.
        _key_set(gameLibWork, gameWork.key, gameWork.up_key);
        _key_make(gameLibWork);

        gameWork.key_trg = (long)gameLibWork.joyTrg;

        // Counts down to zero and stops there, losing one per frame.
        if (shared_data.not_sel_cnt > (int)0)
            shared_data.not_sel_cnt -= (int)1;

        // Any DEF_KEY_MOVE bit that survives the masking in _key_make resets old_key.
        if (((long)gameLibWork.joy & DEF_KEY_MOVE) != 0)
        {
            old_key = 0;
        }
    }

    /// <summary>
    /// Shifts the previous joy into joyKeyOld before storing this frame's held and released masks,
    /// so a second call in the same frame would overwrite that history.
    /// </summary>
    public void _key_set(GameLib app, long now_key, long up_key)
    {
        app.joyKeyOld = app.joy;
        app.joy = now_key;
        app.joyOffTrg = up_key;
    }

    /// <summary>
    /// Builds the edge masks from the held mask that _key_set stored, ORs in the queued back and
    /// menu bits, and then blanks everything while the flip counters are set or the joy_wait
    /// countdown is running.
    /// </summary>
    public void _key_make(GameLib app)
    {
        long key = app.joy;

        // Keeps only bits that are held now but were not held last frame. For example, joyOld 0b01
        // and key 0b11 give (0b10 & 0b11) = 0b10.
        app.joyTrg = (key ^ app.joyOld) & key;

        app.joyAdd = key | app.joyOld;

        app.joyAddTrg = (app.joyAdd ^ app.joyAddOld) & app.joyAdd;

        // backKeyOnFlg is set only when onKeyEventBack both queued a bit and set the pad flag
        // since the last call; the pad flag is then dropped.
        backKeyOnFlg = (byte)0;

        if (backKeyTrg != 0 && backKeyPadFlg != 0)
            backKeyOnFlg = (byte)1;

        backKeyPadFlg = (byte)0;

        // The press edge is saved in joyNowTrg, and joyTrg is then replaced by the released mask
        // limited to bits that are still held.
        app.joyNowTrg = app.joyTrg;
        app.joyTrg = app.joyOffTrg & app.joy;

        // Queued back and menu bits are merged and zeroed here, so each bit fires in exactly one
        // frame.
        app.joyTrg = app.joyTrg | backKeyTrg;

        backKeyTrg = 0;

        app.joyTrg = app.joyTrg | menuKeyTrg;

        menuKeyTrg = 0;

        // While either flip counter is nonzero, all masks are blanked and joy_wait is set to 2,
        // which blocks one more frame after the counters clear. For example, on the first clear
        // frame 2 drops to 1 and input stays blank; on the next frame it drops to 0 and input
        // passes.
        if (gameLibWork.not_flip_cnt != (int)0 || gameLibWork.not_flip_cnt_w != (int)0)
        {
            app.joyTrg = 0;
            app.joy = 0;
            app.joy_wait = (long)2;
            app.joyAdd = 0;
            app.joyAddTrg = 0;
            app.joyNowTrg = 0;
        }
        else if (app.joy_wait > (long)0)
        {
            app.joy_wait -= (long)1;
            if (app.joy_wait > (long)0)
            {
                app.joyTrg = 0;
                app.joy = 0;
                app.joyAdd = 0;
                app.joyAddTrg = 0;
                app.joyNowTrg = 0;
            }
        }

        // joyOld keeps the unmasked key read at the top, but joyAddOld keeps the masked union, so
        // the two histories differ while input is blanked.
        app.joyAddOld = app.joyAdd;
        app.joyOld = key;
    }

    /// <summary>
    /// Queues one back bit by priority: first the soft-1 bit, then the soft-1 bit shifted left by
    /// one, then the select bit for a dialog or return selection, and last any pending backKeyChk,
    /// which is consumed. The pad flag is set even when no bit was queued.
    /// </summary>
    public void onKeyEventBack(int mode)
    {
        if (gameLibWork.menu_return[(int)0] == (int)1)
        {
            backKeyTrg |= _KEY_DIR_SOFT1;
        }
        else if (gameLibWork.menu_return[(int)1] == (int)1)
        {
            backKeyTrg |= gameSystem._KEY_DIR_SOFT1 << (int)1;
        }
        else if (gameLibWork.dialogFlg != (int)0 || gameLibWork.ret_sel_flg != (int)0)
        {
            backKeyTrg |= _KEY_DIR_SELECT;
        }
        else if (backKeyChk != (long)0)
        {
            backKeyTrg |= backKeyChk;
            backKeyChk = 0;
        }

        backKeyPadFlg = (byte)1;
    }

    /// <summary>
    /// Moves a pending menuKeyChk into menuKeyTrg and clears it, so one request produces one
    /// trigger in _key_make.
    /// </summary>
    public void onKeyEventMenu()
    {
        if (shared_data.menuKeyChk != (long)0)
        {
            menuKeyTrg |= shared_data.menuKeyChk;
            shared_data.menuKeyChk = 0;
        }
    }

    //------------------------------------------------------------

    public void drag_area_init()
    {
        // Resets all three slots. A start, end or index of -1 marks an empty value, and drag_wait
        // of 5 makes drag_ctrl return 0 for its first five polls.
        for (int i = 0; i < (int)3; i++)
        {
            drag_set_flg[i] = (int)0;

            drag_reset_flg[i] = (int)0;

            drag_start_x[i] = (int)-1;
            drag_start_y[i] = (int)-1;

            drag_end_x[i] = (int)-1;
            drag_end_y[i] = (int)-1;

            drag_idx[i] = (int)-1;
            drag_mode[i] = (int)0;
            drag_time[i] = (int)0;

            drag_key_area_max[i] = (int)0;

            drag_wait[i] = (int)5;

            drag_sub_dist_x[i] = (int)0;
            drag_sub_dist_y[i] = (int)0;
        }
    }

    /// <summary>
    /// Only marks the slots. drag_area_clr clears the ones that drag_area_set_sub or drag_ctrl have
    /// not unmarked by then.
    /// </summary>
    public void drag_area_reset()
    {
        for (int i = 0; i < (int)3; i++)
        {
            drag_reset_flg[i] = (int)1;
        }
    }

    /// <summary>
    /// Clears only slots that are both armed and still marked, with the same values as
    /// drag_area_init. A slot that was never armed is left as it is.
    /// </summary>
    public void drag_area_clr()
    {
        for (int i = 0; i < (int)3; i++)
        {
            if (drag_set_flg[i] == (int)1 && drag_reset_flg[i] == (int)1)
            {
                drag_set_flg[i] = (int)0;

                drag_start_x[i] = (int)-1;
                drag_start_y[i] = (int)-1;

                drag_end_x[i] = (int)-1;
                drag_end_y[i] = (int)-1;

                drag_idx[i] = (int)-1;
                drag_mode[i] = (int)0;
                drag_time[i] = (int)0;

                drag_key_area_max[i] = (int)0;

                drag_wait[i] = (int)5;

                drag_sub_dist_x[i] = (int)0;
                drag_sub_dist_y[i] = (int)0;
            }
        }
    }

    /// <summary>
    /// Overrides the countdown that drag_ctrl works through before it reports anything for this
    /// slot.
    /// </summary>
    public void drag_ctrl_wait_set(int drag_id, int wait)
    {
        drag_wait[drag_id] = wait;
    }

    /// <summary>
    /// Moves the start point of a drag that is already under way onto the current touch plus (ofx,
    /// ofy). If get_distance reports that offset as at least 5, the slot goes straight to drag
    /// mode, and the absolute offsets are stored for the flick measurement to subtract.
    /// </summary>
    public void drag_ctrl_start_pos_set(int drag_id, int ofx, int ofy)
    {
        if (drag_start_x[drag_id] != (int)-1)
        {
            int i;

            int x = drag_area_x[drag_id];
            int y = drag_area_y[drag_id];
            int w = drag_area_wh[drag_id];
            int h = drag_area_ht[drag_id];

            // Looks for a touch that is present now with last_touch_pos_x still -1. It accepts it
            // only when the slot is already bound to that index and the touch lies strictly inside
            // the first rectangle.
            for (i = 0; i < 3; i++)
            {
                if (touch_pos_x[i] != (int)-1 && last_touch_pos_x[i] == (int)-1)
                {
                    if (drag_idx[drag_id] == (int)-1 || drag_idx[drag_id] == i)
                    {
                        if (drag_idx[drag_id] != (int)-1 && (touch_pos_x[i]
                            > x && touch_pos_x[i] < (x + w) && touch_pos_y[i]
                            > y && touch_pos_y[i] < (y + h)))
                            break;
                    }
                }
            }

            if (i < (int)3)
            {
                drag_start_x[drag_id] = touch_pos_x[i] + ofx;
                drag_start_y[drag_id] = touch_pos_y[i] + ofy;

                drag_sub_dist_x[drag_id] = (int)0;
                drag_sub_dist_y[drag_id] = (int)0;

                if (ofx != (int)0 || ofy != (int)0)
                {
                    if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id],
                                        touch_pos_x[i], touch_pos_y[i]) >= 5)
                    {
                        drag_mode[drag_id] = (int)1;
                        drag_sub_dist_x[drag_id] = ofx;

                        if (drag_sub_dist_x[drag_id] < 0)
                        {
                            drag_sub_dist_x[drag_id] *= -1;
                        }

                        drag_sub_dist_y[drag_id] = ofy;

                        if (drag_sub_dist_y[drag_id] < 0)
                        {
                            drag_sub_dist_y[drag_id] *= -1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same rectangle for the start test and for the keep-alive test.
    /// </summary>
    public void drag_area_set(int drag_id, int x, int y, int wh, int ht, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy)
    {
        drag_area_set_sub(drag_id, x, y, wh, ht, x, y, wh, ht, key_area_ofx, key_area_ofy, key_area_max, key_area_xlen, key_area_width, key_area_height, key_area_addx, key_area_addy);
    }

    /// <summary>
    /// Arming the slot also clears its reset mark, so a later drag_area_clr keeps it. Both
    /// rectangles are shifted by screen_ofx and screen_ofy, while the key-grid fields are stored
    /// unshifted and are applied relative to the shifted origin in drag_ctrl.
    /// </summary>
    public void drag_area_set_sub(int drag_id, int x, int y, int wh, int ht, int x2, int y2, int wh2, int ht2, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy)
    {
        drag_set_flg[drag_id] = (int)1;

        drag_reset_flg[drag_id] = (int)0;

        drag_area_x[drag_id] = x + screen_ofx;
        drag_area_y[drag_id] = y + screen_ofy;
        drag_area_wh[drag_id] = wh;
        drag_area_ht[drag_id] = ht;

        drag_area_x2[drag_id] = x2 + screen_ofx;
        drag_area_y2[drag_id] = y2 + screen_ofy;
        drag_area_wh2[drag_id] = wh2;
        drag_area_ht2[drag_id] = ht2;

        drag_key_area_max[drag_id] = key_area_max;
        drag_key_area_xlen[drag_id] = key_area_xlen;
        drag_key_area_addx[drag_id] = key_area_addx;
        drag_key_area_addy[drag_id] = key_area_addy;
        drag_key_area_width[drag_id] = key_area_width;
        drag_key_area_height[drag_id] = key_area_height;
        drag_key_area_ofx[drag_id] = key_area_ofx;
        drag_key_area_ofy[drag_id] = key_area_ofy;
    }

    /// <summary>
    /// Polled once per frame for one slot. While a touch is held it returns drag_mode (0 or 1) and
    /// fills the move outputs. On release it returns KEY_DIR_6 for a tap on a grid cell, a flick
    /// code, or 0. It returns KEY_DIR_7 when a DEF_KEY_MOVE key cancels the drag. Outputs that are
    /// not reached keep the defaults of 0 and -1.
    /// </summary>
    public int drag_ctrl(int drag_id, out int move_add_pos_x, out int move_add_pos_y, out int key_on_area, out int move_ofs_x, out int move_ofs_y, bool flick_on, int flick_time)
    {
        int i, j;

        int x;
        int y;
        int w;
        int h;

        int x2;
        int y2;
        int w2;
        int h2;

        int flg;
        int num;
        int work;
        int work2;
        int move_x;
        int move_y;
        int touch_x;
        int touch_y;

        flg = (int)0;

        move_add_pos_x = (int)0;
        move_add_pos_y = (int)0;

        key_on_area = (int)-1;
        move_ofs_x = (int)-1;
        move_ofs_y = (int)-1;

        drag_move_x = (int)0;
        drag_move_y = (int)0;

        if (drag_set_flg[drag_id] == (int)0)
        {
            return ((int)0);
        }

        if (drag_wait[drag_id] > (int)0) //≪まだ発動しない時間≫
        {
            drag_wait[drag_id]--;
            return ((int)0);
        }

        x = drag_area_x[drag_id];
        y = drag_area_y[drag_id];
        w = drag_area_wh[drag_id];
        h = drag_area_ht[drag_id];

        x2 = drag_area_x2[drag_id];
        y2 = drag_area_y2[drag_id];
        w2 = drag_area_wh2[drag_id];
        h2 = drag_area_ht2[drag_id];

        drag_reset_flg[drag_id] = (int)0;

        // A held move key discards the touch tracking but keeps drag_end, so the next touch starts
        // a fresh drag.
        if (((long)gameLibWork.joy & gameSystem.DEF_KEY_MOVE) != 0)
        {
            drag_start_x[drag_id] = drag_start_y[drag_id]
                = drag_idx[drag_id] = (int)-1;

            drag_mode[drag_id] = drag_time[drag_id] = (int)0;

            return (gameSystem.KEY_DIR_7);
        }

        // The scan stops at the first eligible index, and once the slot is bound to an index no
        // other touch is considered. If nothing matches, i ends at 3, which selects the release
        // branch.
        for (i = 0; i < (int)3; i++)
        {
            if (touch_pos_x[i] != (int)-1 && last_touch_pos_x[i] == (int)-1)
            {
                if (drag_idx[drag_id] == (int)-1 || drag_idx[drag_id] == i)
                {
                    // The test is strict on every edge. With x 100 and w 50, a first touch at x
                    // 100 or 150 misses, and 101 to 149 hit.
                    if ((first_touch_pos_x[i] > x && first_touch_pos_x[i]
                        < (x + w) && first_touch_pos_y[i] > y &&
                        first_touch_pos_y[i] < (y + h)))
                        break;

                    // Once bound, a drag stays alive while the current point is inside the second
                    // rectangle, even if the first touch falls outside the first one.
                    if (drag_idx[drag_id] != (int)-1 && (touch_pos_x[i] > x2 &&
                        touch_pos_x[i] < (x2 + w2) && touch_pos_y[i] > y2 &&
                        touch_pos_y[i] < (y2 + h2)))
                        break;
                }
            }
        }

        if (i < (int)3)
        {
            drag_idx[drag_id] = i;

            // drag_time is capped at 100, so the flick test at release only works for flick_time
            // values up to 100.
            if (drag_time[drag_id] < (int)100)
                drag_time[drag_id]++;

            touch_x = touch_pos_x[i];
            touch_y = touch_pos_y[i];

            // On the first held frame drag_end still holds the previous or -1 value. This
            // difference is only copied to drag_move in the else branch, so that first value is
            // never reported.
            move_x = drag_end_x[drag_id] - touch_x;
            move_y = drag_end_y[drag_id] - touch_y;

            drag_end_x[drag_id] = touch_x;
            drag_end_y[drag_id] = touch_y;

            move_ofs_x = touch_x - x;
            move_ofs_y = touch_y - y;

            if (drag_start_x[drag_id] == (int)-1)
            {
                drag_start_x[drag_id] = touch_x;
                drag_start_y[drag_id] = touch_y;
            }
            else
            {
                move_add_pos_x = touch_x - drag_start_x[drag_id];
                move_add_pos_y = touch_y - drag_start_y[drag_id];

                // Below the threshold the offsets are forced to 0, so small jitter reads as a tap.
                // Once get_distance reaches 8, drag mode stays set until release.
                if (drag_mode[drag_id] == (int)0)
                {
                    if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id],
                        touch_x, touch_y) >= 8)
                    {
                        drag_mode[drag_id] = (int)1;
                    }
                    else
                    {
                        move_add_pos_x = (int)0;
                        move_add_pos_y = (int)0;
                    }
                }

                drag_move_x = move_x;
                drag_move_y = move_y;
            }

            flg = drag_mode[drag_id];
        }
        else
        {
            // A release in mode 0 with a recorded start counts as a tap, resolved against
            // drag_end, which is the last held position.
            if (drag_mode[drag_id] == (int)0 &&
                drag_start_x[drag_id] != (int)-1) //タップした
            {
                move_ofs_x = drag_end_x[drag_id] - x;
                move_ofs_y = drag_end_y[drag_id] - y;

                // Cell j sits in column j % xlen and row j / xlen, from the origin moved by the
                // grid offset; xlen must be nonzero here. For example, with xlen 3, cell 4 is
                // column 1 and row 1, so its left edge is x + addx and its top edge is y + addy.
                if (drag_key_area_max[drag_id] > (int)0)
                {
                    x += drag_key_area_ofx[drag_id];
                    y += drag_key_area_ofy[drag_id];

                    num = drag_key_area_max[drag_id];
                    for (j = (int)0; j < num; j++)
                    {
                        if (drag_end_x[drag_id] > x + (int)(j % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id]
                            && drag_end_x[drag_id] < x + (int)(j % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id] + drag_key_area_width[drag_id]
                            && drag_end_y[drag_id] > y + (int)(j / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id]
                            && drag_end_y[drag_id] < y + (int)(j / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id] + drag_key_area_height[drag_id])
                        {
                            key_on_area = j;
                            break;
                        }
                    }

                    if (key_on_area >= (int)0)
                    {
                        flg = gameSystem.KEY_DIR_6;
                    }
                }
            }
            else if (flick_on && drag_time[drag_id] < flick_time &&
                drag_mode[drag_id] == (int)1) //高速フリックした
            {
                // Looks for the bound index whose last_touch_pos_x is set. If none is found, flg
                // stays 0, but the move totals are still filled in.
                for (i = (int)0; i < (int)3; i++)
                {
                    if (last_touch_pos_x[i] != (int)-1 &&
                        drag_idx[drag_id] == i)
                    {
                        break;
                    }
                }

                if (i < (int)3)
                {
                    // The absolute travel from start to last position, minus any offset stored by
                    // drag_ctrl_start_pos_set, is the flick distance on each axis.
                    work = drag_start_x[drag_id] - last_touch_pos_x[i];
                    if (work < (int)0)
                        work *= (int)-1;

                    work2 = drag_start_y[drag_id] - last_touch_pos_y[i];
                    if (work2 < (int)0)
                        work2 *= (int)-1;

                    if (drag_sub_dist_x[drag_id] != (int)0)
                    {
                        work -= drag_sub_dist_x[drag_id];
                    }

                    if (drag_sub_dist_y[drag_id] != (int)0)
                    {
                        work2 -= drag_sub_dist_y[drag_id];
                    }

                    // The larger axis decides. Horizontal gives base 10, or 2 when the last x is
                    // right of the start; vertical gives 6, or 14 when it is below. Strength adds
                    // 3 above 100, 2 above 70, or 1 above KEY_DIR_18. For example, start x 200 and
                    // last x 50 give work 150, so flg is 13 if 150 also exceeds KEY_DIR_12 and
                    // work2.
                    if (work > KEY_DIR_12 || work2 > KEY_DIR_12)
                    {
                        if (work >= work2)
                        {
                            flg = (int)10;

                            if (drag_start_x[drag_id] - last_touch_pos_x[i] < (int)0)
                                flg = (int)2;

                            if (work > 100)
                                flg += (int)3;
                            else if (work > 70)
                                flg += (int)2;
                            else if (work > KEY_DIR_18)
                                flg++;
                        }
                        else
                        {
                            flg = (int)6;

                            if (drag_start_y[drag_id] - last_touch_pos_y[i] < (int)0)
                                flg = (int)14;

                            if (work2 > 100)
                                flg += (int)3;
                            else if (work2 > 70)
                                flg += (int)2;
                            else if (work2 > KEY_DIR_18)
                                flg++;
                        }
                    }
                }

                move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
                move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];
            }
            else if (drag_mode[drag_id] == (int)1) //ドラッグは行われたか
            {
                // A release after a slow drag reports the total movement and the offset of the end
                // point from the slot origin.
                move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
                move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];

                move_ofs_x = drag_end_x[drag_id] - x;
                move_ofs_y = drag_end_y[drag_id] - y;
            }

            drag_idx[drag_id] = (int)-1;

            drag_time[drag_id] = (int)0;

            drag_start_x[drag_id] = drag_start_y[drag_id] = (int)-1;

            drag_sub_dist_x[drag_id] = drag_sub_dist_y[drag_id] = (int)0;

            drag_mode[drag_id] = (int)0;
        }

        return (flg);
    }

    /// <summary>
    /// Stores the list layout for a slot, with retu and dsp_max kept as given, and zeroes the
    /// status, speed, correction and offset counters so the slot starts at rest on idx.
    /// </summary>
    private void drag_button_init(int drag_id, int mode, int width, int height, int list_all_num, int dsp_max, int retu, int idx)
    {
        drag_btn_mode[drag_id] = mode;

        drag_btn_width[drag_id] = width;
        drag_btn_height[drag_id] = height;

        drag_btn_list_all_num[drag_id] = list_all_num;

        drag_btn_retu[drag_id] = retu;
        drag_btn_gyo[drag_id] = dsp_max;

        drag_btn_stat[drag_id] = (int)0;

        drag_btn_idx[drag_id] = idx;

        drag_btn_add_idx[drag_id] = (int)0;

        drag_btn_spdx[drag_id] = (int)0;
        drag_btn_spdy[drag_id] = (int)0;
        drag_btn_addx[drag_id] = (int)0;
        drag_btn_addy[drag_id] = (int)0;
        drag_btn_hoseix[drag_id] = (int)0;
        drag_btn_hoseiy[drag_id] = (int)0;
        drag_btn_hosei_addx[drag_id] = (int)0;
        drag_btn_hosei_addy[drag_id] = (int)0;

        drag_btn_add_posx[drag_id] = (int)0;
        drag_btn_add_posy[drag_id] = (int)0;
    }

    private void drag_button_idx_chk(int drag_id, int list_start)
    {
        if (drag_set_flg[drag_id] == (int)0)
        {
            return;
        }

        // Takes list_start as the new index only when the slot is fully at rest, with zero status,
        // speed and correction. This stops an outside index from overwriting one that is still
        // moving.
        if (drag_btn_stat[drag_id] == (int)0 && drag_btn_spdx[drag_id] == (int)0 && drag_btn_spdy[drag_id] == (int)0 && drag_btn_hoseix[drag_id] == (int)0 && drag_btn_hoseiy[drag_id] == (int)0 && list_start != drag_btn_idx[drag_id])
            drag_btn_idx[drag_id] = list_start;
    }

    private int drag_button_stat_chk(int drag_id)
    {
        int stat = (int)0;

        if (drag_set_flg[drag_id] == (int)0)
            return ((int)0);

        // Reports 1 while a nonzero status other than KEY_DIR_6 is set or any speed or correction
        // counter is still nonzero, and 0 when the slot is at rest or not armed.
        if ((drag_btn_stat[drag_id] != (int)0 &&
            drag_btn_stat[drag_id] != gameSystem.KEY_DIR_6) ||
            (drag_btn_spdx[drag_id] != (int)0 || drag_btn_spdy[drag_id] !=
            (int)0 || drag_btn_hoseix[drag_id] != (int)0 ||
            drag_btn_hoseiy[drag_id] != (int)0))
            stat = (int)1;

        return (stat);
    }
}
