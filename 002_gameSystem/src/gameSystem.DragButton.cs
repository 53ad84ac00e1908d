/*
 * Scrolls a list of buttons for each drag_id, either horizontally or vertically, and eases it to
 * rest on a whole item. drag_button_ctrl runs once per update: it reads the gesture from
 * drag_ctrl, steps any flick inertia or snap offset, and stores the first visible index and a
 * sub-item pixel offset. drag_button_draw_ctrl then reads those stored values to shift the
 * drawing. Every piece of state lives in parallel per-id arrays. dram_roll_init fills those arrays
 * for a one-column drum, and dram_area_set derives that drum's touch area from them.
 */
using UnityEngine;
using System.IO.Compression;
using Ionic.Zlib;
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using System.Xml.Schema;

public partial class gameSystem
{
	/// <summary>
	/// Returns -1 in most cases. It returns dragValue only when dir equals KEY_DIR_6 with no
	/// inertia or snap in progress. list_start receives the committed first index, and list_idx is
	/// pulled back into the visible window once the list stops.
	/// </summary>
	private int drag_button_ctrl(int drag_id, ref int list_start, ref int list_idx, bool flick_on)
	{
		int addIdx;
		int moveX;
		int moveY;
		int dragValue;
		int subX;
		int subY;
		int restX;
		int restY;
		int update = 0;
		int result = -1;
		int carryMode = 0;
		int carryX = 0;
		int carryY = 0;
		// An id that was never set up is ignored.
		if (this.drag_set_flg[drag_id] == 0)
		{
			return -1;
		}
		int itemWidth = this.drag_btn_width[drag_id];
		int itemHeight = this.drag_btn_height[drag_id];
		int listNum = this.drag_btn_list_all_num[drag_id];
		int columns = this.drag_btn_retu[drag_id];
		int rows = this.drag_btn_gyo[drag_id];
		this.drag_btn_stat[drag_id] = 0;
		// drag_ctrl reports the gesture direction plus the raw pixel movement and a drag value.
		// The last argument, 7, is passed as it stands.
		int dir = this.drag_ctrl(drag_id, out moveX, out moveY, out dragValue, out subX, out subY, flick_on, 7);
		// KEY_DIR_7 with no snap offset pending means there is nothing to animate. Otherwise it is
		// treated as idle (dir 0), so a pending snap can finish.
		if (dir == KEY_DIR_7 && this.drag_btn_hoseix[drag_id] == 0 && this.drag_btn_hoseiy[drag_id] == 0)
		{
			return -1;
		}
		// A list that fits in rows*columns cells cannot scroll, so only KEY_DIR_6 is still
		// handled.
		if (listNum <= rows * columns && dir != KEY_DIR_6)
		{
			return -1;
		}
		if (dir == KEY_DIR_6 && this.drag_btn_idx[drag_id] + dragValue >= listNum)
		{
			return -1;
		}
		if (dir == KEY_DIR_7)
		{
			dir = 0;
		}
		this.drag_btn_stat[drag_id] = dir;
		addIdx = 0;
		// Inertia state. drag_btn_spdx and drag_btn_spdy are fixed-point speeds scaled by 65535,
		// and drag_btn_addx and drag_btn_addy hold the pixels accumulated so far.
		if (this.drag_btn_spdx[drag_id] != 0 || this.drag_btn_spdy[drag_id] != 0)
		{
			// A new touch (drag start not -1) cancels the inertia. The distance already travelled
			// is carried into the new drag through the carry block below.
			if (this.drag_start_x[drag_id] != -1 || this.drag_start_y[drag_id] != -1)
			{
				update = 1;
				carryMode = 1;
				carryX = this.drag_btn_addx[drag_id];
				carryY = this.drag_btn_addy[drag_id];
				this.drag_btn_spdx[drag_id] = 0;
				this.drag_btn_spdy[drag_id] = 0;
				this.drag_btn_addx[drag_id] = 0;
				this.drag_btn_addy[drag_id] = 0;
			}
			else if (this.drag_btn_spdx[drag_id] != 0)
			{
				// Advances by the integer pixel speed, then decays it by 15%. A dir-2 flick starts
				// at 20*65535, so the steps are 20, 17, 14, 12 and so on, stopping once the
				// integer speed falls between -5 and 5.
				this.drag_btn_addx[drag_id] += this.drag_btn_spdx[drag_id] / 65535;
				this.drag_btn_spdx[drag_id] = this.drag_btn_spdx[drag_id] * 85 / 100;
				moveX = this.drag_btn_addx[drag_id];
				if (this.drag_btn_spdx[drag_id] / 65535 < 5 && this.drag_btn_spdx[drag_id] / 65535 > -5)
				{
					this.drag_btn_addx[drag_id] = 0;
					this.drag_btn_spdx[drag_id] = 0;
					restX = moveX;
					moveX = 0;
					// Moving left (negative) advances the index by whole items and clamps it at
					// listNum - rows. The remainder is rounded to the nearest item: with width 100
					// and restX -230, idx rises by 2 and hoseix is set to -30 with step +10. With
					// restX -270, idx rises by 3, hoseix is +30 and the step is -10.
					if (restX < 0 && this.drag_btn_idx[drag_id] < listNum - rows)
					{
						this.drag_btn_idx[drag_id] += restX * -1 / itemWidth;
						if (this.drag_btn_idx[drag_id] > listNum - rows)
						{
							this.drag_btn_idx[drag_id] = listNum - rows;
						}
						else
						{
							if (restX * -1 % itemWidth > itemWidth / 2)
							{
								this.drag_btn_idx[drag_id] += 1;
								restX = itemWidth + restX % itemWidth;
								this.drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								this.drag_btn_hosei_addx[drag_id] = 10;
							}
							this.drag_btn_hoseix[drag_id] = restX % itemWidth;
							moveX = this.drag_btn_hoseix[drag_id];
							update = 1;
						}
					}
					else if (restX > 0 && this.drag_btn_idx[drag_id] > 0)
					{
						// Moving right steps back one item too far and turns the remainder
						// negative, so the same rounding can be reused. restX 230 gives idx -3,
						// then restX -70, which rounds to a net -2 with hoseix 30.
						this.drag_btn_idx[drag_id] += restX * -1 / itemWidth - 1;
						restX = restX % itemWidth - itemWidth;
						if (this.drag_btn_idx[drag_id] < 0)
						{
							this.drag_btn_idx[drag_id] = 0;
						}
						else
						{
							if (restX * -1 % itemWidth > itemWidth / 2)
							{
								this.drag_btn_idx[drag_id] += 1;
								restX = itemWidth + restX % itemWidth;
								this.drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								this.drag_btn_hosei_addx[drag_id] = 10;
							}
							this.drag_btn_hoseix[drag_id] = restX % itemWidth;
							moveX = this.drag_btn_hoseix[drag_id];
							update = 1;
						}
					}
				}
				else
				{
					update = 1;
				}
			}
			else
			{
				this.drag_btn_addy[drag_id] += this.drag_btn_spdy[drag_id] / 65535;
				this.drag_btn_spdy[drag_id] = this.drag_btn_spdy[drag_id] * 85 / 100;
				moveY = this.drag_btn_addy[drag_id];
				if (this.drag_btn_spdy[drag_id] / 65535 < 5 && this.drag_btn_spdy[drag_id] / 65535 > -5)
				{
					// The snap step is the remaining integer speed made positive, or 1 when it has
					// decayed to 0, so the vertical ease-in continues at the flick's final pace.
					int snapSpeed = this.drag_btn_spdy[drag_id] / 65535;
					if (snapSpeed < 0)
					{
						snapSpeed *= -1;
					}
					else if (snapSpeed == 0)
					{
						snapSpeed = 1;
					}
					this.drag_btn_addy[drag_id] = 0;
					this.drag_btn_spdy[drag_id] = 0;
					restY = moveY;
					moveY = 0;
					// A vertical move works in whole rows of columns indices. The limit is the
					// list rounded up to a full row minus the visible cells: listNum 10, columns
					// 3, rows 2 gives 12-6 = 6.
					if (restY < 0 && this.drag_btn_idx[drag_id] < listNum - rows * columns)
					{
						this.drag_btn_idx[drag_id] += restY * -1 / itemHeight * columns;
						if (this.drag_btn_idx[drag_id] >= (listNum + (columns - 1)) / columns * columns - rows * columns)
						{
							this.drag_btn_idx[drag_id] = (listNum + (columns - 1)) / columns * columns - rows * columns;
						}
						else
						{
							// Unlike the horizontal case, the vertical snap always lands on the
							// next row. The positive remainder then eases back to 0.
							this.drag_btn_idx[drag_id] += columns;
							restY = itemHeight + restY % itemHeight;
							this.drag_btn_hosei_addy[drag_id] = -snapSpeed;
							this.drag_btn_hoseiy[drag_id] = restY % itemHeight;
							moveY = this.drag_btn_hoseiy[drag_id];
						}
						update = 1;
					}
					else if (restY > 0 && this.drag_btn_idx[drag_id] > 0)
					{
						this.drag_btn_idx[drag_id] += restY * -1 / itemHeight * columns - columns;
						restY = restY % itemHeight - itemHeight;
						if (this.drag_btn_idx[drag_id] < 0)
						{
							this.drag_btn_idx[drag_id] = 0;
						}
						else
						{
							this.drag_btn_hosei_addy[drag_id] = snapSpeed;
							this.drag_btn_hoseiy[drag_id] = restY % itemHeight;
							moveY = this.drag_btn_hoseiy[drag_id];
						}
						update = 1;
					}
				}
				else
				{
					update = 1;
				}
			}
		}
		else if (this.drag_btn_hoseix[drag_id] != 0 || this.drag_btn_hoseiy[drag_id] != 0)
		{
			// A touch during a snap cancels it, and the remaining offset is carried into the drag
			// (carryMode 2).
			if (this.drag_start_x[drag_id] != -1 || this.drag_start_y[drag_id] != -1)
			{
				update = 1;
				carryMode = 2;
				carryX = this.drag_btn_hoseix[drag_id];
				carryY = this.drag_btn_hoseiy[drag_id];
				this.drag_btn_hoseix[drag_id] = 0;
				this.drag_btn_hoseiy[drag_id] = 0;
				this.drag_btn_hosei_addx[drag_id] = 0;
				this.drag_btn_hosei_addy[drag_id] = 0;
			}
			else
			{
				if (this.drag_btn_hoseix[drag_id] != 0)
				{
					// Steps the horizontal snap offset by ±10 until its magnitude drops below 10
					// or reaches a full item. From -30 the offsets are -20, -10, then 0.
					this.drag_btn_hoseix[drag_id] += this.drag_btn_hosei_addx[drag_id];
					int absHoseiX = this.drag_btn_hoseix[drag_id];
					if (absHoseiX < 0)
					{
						absHoseiX *= -1;
					}
					if (absHoseiX < 10 || absHoseiX >= itemWidth)
					{
						this.drag_btn_hoseix[drag_id] = 0;
						this.drag_btn_hosei_addx[drag_id] = 0;
					}
					moveX = this.drag_btn_hoseix[drag_id];
					update = 1;
				}
				if (this.drag_btn_hoseiy[drag_id] != 0)
				{
					this.drag_btn_hoseiy[drag_id] += this.drag_btn_hosei_addy[drag_id];
					int absHoseiY = this.drag_btn_hoseiy[drag_id];
					if (absHoseiY < 0)
					{
						absHoseiY *= -1;
					}
					int absStep = this.drag_btn_hosei_addy[drag_id];
					if (absStep < 0)
					{
						absStep *= -1;
					}
					// The vertical snap ends once the offset is smaller than one step, so a step
					// larger than 10 cannot overshoot past zero.
					if (absHoseiY < absStep || absHoseiY >= itemHeight)
					{
						this.drag_btn_hoseiy[drag_id] = 0;
						this.drag_btn_hosei_addy[drag_id] = 0;
					}
					moveY = this.drag_btn_hoseiy[drag_id];
					update = 1;
				}
			}
		}
		else if (dir == 0)
		{
			// Idle after release with movement left over. This applies the same rounding snap as
			// inertia, but the vertical step is fixed at 10.
			if (moveX != 0 || moveY != 0)
			{
				restX = moveX;
				restY = moveY;
				moveX = 0;
				moveY = 0;
				if (this.drag_btn_mode[drag_id] == 0)
				{
					if (restX < 0 && this.drag_btn_idx[drag_id] < listNum - rows)
					{
						this.drag_btn_idx[drag_id] += restX * -1 / itemWidth;
						if (this.drag_btn_idx[drag_id] > listNum - rows)
						{
							this.drag_btn_idx[drag_id] = listNum - rows;
						}
						else
						{
							if (restX * -1 % itemWidth > itemWidth / 2)
							{
								this.drag_btn_idx[drag_id] += 1;
								restX = itemWidth + restX % itemWidth;
								this.drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								this.drag_btn_hosei_addx[drag_id] = 10;
							}
							this.drag_btn_hoseix[drag_id] = restX % itemWidth;
							moveX = this.drag_btn_hoseix[drag_id];
							update = 1;
						}
					}
					else if (restX > 0 && this.drag_btn_idx[drag_id] > 0)
					{
						this.drag_btn_idx[drag_id] += restX * -1 / itemWidth - 1;
						restX = restX % itemWidth - itemWidth;
						if (this.drag_btn_idx[drag_id] < 0)
						{
							this.drag_btn_idx[drag_id] = 0;
						}
						else
						{
							if (restX * -1 % itemWidth > itemWidth / 2)
							{
								this.drag_btn_idx[drag_id] += 1;
								restX = itemWidth + restX % itemWidth;
								this.drag_btn_hosei_addx[drag_id] = -10;
							}
							else
							{
								this.drag_btn_hosei_addx[drag_id] = 10;
							}
							this.drag_btn_hoseix[drag_id] = restX % itemWidth;
							moveX = this.drag_btn_hoseix[drag_id];
							update = 1;
						}
					}
				}
				else if (restY < 0 && this.drag_btn_idx[drag_id] < listNum - rows * columns)
				{
					this.drag_btn_idx[drag_id] += restY * -1 / itemHeight * columns;
					if (this.drag_btn_idx[drag_id] >= (listNum + (columns - 1)) / columns * columns - rows * columns)
					{
						this.drag_btn_idx[drag_id] = (listNum + (columns - 1)) / columns * columns - rows * columns;
					}
					else
					{
						this.drag_btn_idx[drag_id] += columns;
						restY = itemHeight + restY % itemHeight;
						this.drag_btn_hosei_addy[drag_id] = -10;
						this.drag_btn_hoseiy[drag_id] = restY % itemHeight;
						moveY = this.drag_btn_hoseiy[drag_id];
						update = 1;
					}
				}
				else if (restY > 0 && this.drag_btn_idx[drag_id] > 0)
				{
					this.drag_btn_idx[drag_id] += restY * -1 / itemHeight * columns - columns;
					restY = restY % itemHeight - itemHeight;
					if (this.drag_btn_idx[drag_id] < 0)
					{
						this.drag_btn_idx[drag_id] = 0;
					}
					else
					{
						this.drag_btn_hosei_addy[drag_id] = 10;
						this.drag_btn_hoseiy[drag_id] = restY % itemHeight;
						moveY = this.drag_btn_hoseiy[drag_id];
						update = 1;
					}
				}
			}
		}
		else if (dir >= 2 && dir <= 17)
		{
			// Directions 2 to 17 are flicks. They are turned into inertia speeds in the update
			// block.
			update = 3;
		}
		else if (dir == 1)
		{
			// dir 1 is live dragging. update 2 lets edge clamping shift the drag start point.
			update = 2;
		}
		else if (dir == KEY_DIR_6)
		{
			result = dragValue;
		}
		// Folds the carried distance into whole items on the index. drag_ctrl_start_pos_set
		// receives the negated leftover pixels, so the next drag continues from the current
		// offset.
		if (carryMode != 0)
		{
			restX = carryX;
			restY = carryY;
			update = 1;
			if (this.drag_btn_mode[drag_id] == 0)
			{
				this.drag_btn_idx[drag_id] += restX * -1 / itemWidth;
				moveX = restX % itemWidth;
				this.drag_ctrl_start_pos_set(drag_id, -moveX, 0);
			}
			else
			{
				this.drag_btn_idx[drag_id] += restY * -1 / itemHeight * columns;
				moveY = restY % itemHeight;
				this.drag_ctrl_start_pos_set(drag_id, 0, -moveY);
			}
			this.drag_btn_stat[drag_id] = this.drag_mode[drag_id];
		}
		// Splits the pixel offset into addIdx whole items plus an offset inside the range
		// -itemWidth to 0. This is not yet committed to drag_btn_idx.
		if (update != 0)
		{
			restX = moveX;
			restY = moveY;
			if (this.drag_btn_mode[drag_id] == 0)
			{
				if (moveX < 0)
				{
					addIdx = moveX * -1 / itemWidth;
					moveX %= itemWidth;
					// Past the last start position the list stops: offset, inertia and addIdx are
					// zeroed. During a live drag, the drag start is moved by the raw movement, so
					// dragging back reacts at once.
					if (this.drag_btn_idx[drag_id] + addIdx >= listNum - rows)
					{
						moveX = 0;
						this.drag_btn_idx[drag_id] = listNum - rows;
						addIdx = 0;
						this.drag_btn_addx[drag_id] = 0;
						this.drag_btn_spdx[drag_id] = 0;
						if (update == 2)
						{
							this.drag_start_x[drag_id] = restX + this.drag_start_x[drag_id];
							this.drag_start_y[drag_id] = restY + this.drag_start_y[drag_id];
						}
					}
				}
				else if (moveX > 0)
				{
					// A positive offset is shown as one earlier item with a negative offset. With
					// width 100, moveX 30 gives addIdx -1 and moveX -70.
					addIdx = moveX * -1 / itemWidth - 1;
					moveX = moveX % itemWidth - itemWidth;
					if (this.drag_btn_idx[drag_id] + addIdx < 0)
					{
						moveX = 0;
						this.drag_btn_idx[drag_id] = 0;
						addIdx = 0;
						this.drag_btn_addx[drag_id] = 0;
						this.drag_btn_spdx[drag_id] = 0;
						if (update == 2)
						{
							this.drag_start_x[drag_id] = restX + this.drag_start_x[drag_id];
							this.drag_start_y[drag_id] = restY + this.drag_start_y[drag_id];
						}
					}
				}
				// Flick speeds are 20, 30, 40 or 50 px per frame by direction code. The raw
				// movement seeds the accumulator so the inertia continues from the current
				// position.
				if (dir >= 10 && dir <= 13)
				{
					this.drag_btn_spdx[drag_id] = -(20 + (dir - 10) * 10) * 65535;
					this.drag_btn_addx[drag_id] = restX;
				}
				else if (dir >= 2 && dir <= 5)
				{
					this.drag_btn_spdx[drag_id] = (20 + (dir - 2) * 10) * 65535;
					this.drag_btn_addx[drag_id] = restX;
				}
			}
			else
			{
				if (moveY < 0)
				{
					addIdx = moveY * -1 / itemHeight * columns;
					moveY %= itemHeight;
					int alignedNum = (listNum + (columns - 1)) / columns * columns;
					if (this.drag_btn_idx[drag_id] + addIdx >= alignedNum - rows * columns)
					{
						moveY = 0;
						this.drag_btn_idx[drag_id] = alignedNum - rows * columns;
						addIdx = 0;
						this.drag_btn_addy[drag_id] = 0;
						this.drag_btn_spdy[drag_id] = 0;
						if (update == 2)
						{
							this.drag_start_x[drag_id] = restX + this.drag_start_x[drag_id];
							this.drag_start_y[drag_id] = restY + this.drag_start_y[drag_id];
						}
					}
				}
				else if (moveY > 0)
				{
					addIdx = moveY * -1 / itemHeight * columns - columns;
					moveY = moveY % itemHeight - itemHeight;
					if (this.drag_btn_idx[drag_id] + addIdx < 0)
					{
						moveY = 0;
						this.drag_btn_idx[drag_id] = 0;
						addIdx = 0;
						this.drag_btn_addy[drag_id] = 0;
						this.drag_btn_spdy[drag_id] = 0;
						if (update == 2)
						{
							this.drag_start_x[drag_id] = restX + this.drag_start_x[drag_id];
							this.drag_start_y[drag_id] = restY + this.drag_start_y[drag_id];
						}
					}
				}
				if (dir >= 6 && dir <= 9)
				{
					this.drag_btn_spdy[drag_id] = -(20 + (dir - 6) * 10) * 65535;
					this.drag_btn_addy[drag_id] = restY;
				}
				else if (dir >= 14 && dir <= 17)
				{
					this.drag_btn_spdy[drag_id] = (20 + (dir - 14) * 10) * 65535;
					this.drag_btn_addy[drag_id] = restY;
				}
			}
		}
		list_start = this.drag_btn_idx[drag_id];
		// Only when fully at rest is the selection moved into the window from start+addIdx
		// covering rows*columns cells. Columns 3, rows 2, start 6: an index of 14 becomes 11, and
		// an index of 1 becomes 7, keeping its column.
		if (moveX == 0 && moveY == 0)
		{
			if (list_idx < list_start + addIdx)
			{
				list_idx = list_start + addIdx + list_idx % columns;
			}
			else if (list_idx >= list_start + addIdx + rows * columns)
			{
				list_idx -= ((list_idx - (list_start + addIdx + rows * columns)) / columns + 1) * columns;
			}
		}
		// These three values are what drag_button_draw_ctrl reads.
		this.drag_btn_add_idx[drag_id] = addIdx;
		this.drag_btn_add_posx[drag_id] = moveX;
		this.drag_btn_add_posy[drag_id] = moveY;
		return result;
	}

	/// <summary>
	/// Returns 1 while the list is dragging or animating, along with an x or y shifted by the
	/// stored offset on the active axis. list_start then includes the uncommitted addIdx. Returns 0
	/// when the list is at rest, leaving the references unchanged.
	/// </summary>
	private int drag_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
	{
		int addX;
		int addY;
		int moving = 0;
		if (this.drag_set_flg[drag_id] == 0)
		{
			return 0;
		}
		addX = addY = 0;
		if (this.drag_btn_stat[drag_id] == 1 || this.drag_btn_spdx[drag_id] != 0 || this.drag_btn_spdy[drag_id] != 0 || this.drag_btn_hoseix[drag_id] != 0 || this.drag_btn_hoseiy[drag_id] != 0)
		{
			if (this.drag_btn_mode[drag_id] == 0)
			{
				addX = this.drag_btn_add_posx[drag_id];
			}
			else
			{
				addY = this.drag_btn_add_posy[drag_id];
			}
			moving = 1;
		}
		if (moving != 0 || this.drag_btn_stat[drag_id] == 1)
		{
			x += addX;
			y += addY;
			list_start = this.drag_btn_idx[drag_id] + this.drag_btn_add_idx[drag_id];
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Sets up a one-column drum with dsp_max rows and resets all motion state for drag_id. The
	/// caller's arrays are kept by reference.
	/// </summary>
	private void dram_roll_init(int drag_id, int mode, int dram_width, int dram_height, short[] dram_list, string[] dram_str_list, short[] dram_icon_list, int width, int height, int list_all_num, int dsp_max, int idx, int select_idx)
	{
		int origNum = list_all_num;
		// A short list is tiled until it holds more than dsp_max entries, so the drum can wrap.
		// Two items with dsp_max 5 become 4, then 6. The arrays must have room for the copies.
		if (list_all_num <= dsp_max)
		{
			int copyNum = list_all_num;
			while (list_all_num <= dsp_max)
			{
				for (int i = 0; i < copyNum; i++)
				{
					dram_list[i + list_all_num] = dram_list[i];
					if (dram_str_list != null)
					{
						dram_str_list[i + list_all_num] = dram_str_list[i];
					}
					if (dram_icon_list != null)
					{
						dram_icon_list[i + list_all_num] = dram_icon_list[i];
					}
				}
				list_all_num += (short)copyNum;
			}
		}
		this.drag_btn_mode[drag_id] = mode;
		this.drag_btn_width[drag_id] = width;
		this.drag_btn_height[drag_id] = height;
		this.drag_btn_list_all_num[drag_id] = list_all_num;
		this.drag_btn_retu[drag_id] = 1;
		this.drag_btn_gyo[drag_id] = dsp_max;
		// A negative idx counts from the end of the tiled list: -1 with 6 entries gives 5.
		if (idx < 0)
		{
			idx += list_all_num;
		}
		this.drag_btn_stat[drag_id] = 0;
		this.drag_btn_idx[drag_id] = idx;
		this.drag_btn_add_idx[drag_id] = 0;
		this.drag_btn_spdx[drag_id] = 0;
		this.drag_btn_spdy[drag_id] = 0;
		this.drag_btn_addx[drag_id] = 0;
		this.drag_btn_addy[drag_id] = 0;
		this.drag_btn_hoseix[drag_id] = 0;
		this.drag_btn_hoseiy[drag_id] = 0;
		this.drag_btn_hosei_addx[drag_id] = 0;
		this.drag_btn_hosei_addy[drag_id] = 0;
		this.drag_btn_add_posx[drag_id] = 0;
		this.drag_btn_add_posy[drag_id] = 0;
		this.drag_btn_select_idx[drag_id] = select_idx;
		this.drag_btn_select_roll_cnt[drag_id] = 0;
		this.dram_roll_list[drag_id] = dram_list;
		this.dram_roll_str_list[drag_id] = dram_str_list;
		this.dram_roll_icon_list[drag_id] = dram_icon_list;
		this.dram_roll_width[drag_id] = dram_width;
		this.dram_roll_height[drag_id] = dram_height;
		this.dram_roll_move_flg[drag_id] = 0;
		// The flag is set only when the source list held exactly one entry before tiling.
		if (origNum == 1)
		{
			this.dram_roll_move_flg[drag_id] = 1;
		}
	}

	/// <summary>
	/// Passes the whole drum rectangle as the touch area. The button column is centred
	/// horizontally, and the y offset centres the middle row: drum height 300, button height 60 and
	/// 5 rows give 150 - 30 - 120 = 0.
	/// </summary>
	public void dram_area_set(int drag_id, int x, int y, int x2, int y2, int wh2, int ht2)
	{
		this.drag_area_set_sub(drag_id, x, y, this.dram_roll_width[drag_id], this.dram_roll_height[drag_id], x2, y2, wh2, ht2, (this.dram_roll_width[drag_id] - this.drag_btn_width[drag_id]) / 2, this.dram_roll_height[drag_id] / 2 - this.drag_btn_height[drag_id] / 2 - this.drag_btn_height[drag_id] * (this.drag_btn_gyo[drag_id] / 2), this.drag_btn_gyo[drag_id], 1, this.drag_btn_width[drag_id], this.drag_btn_height[drag_id], 0, this.drag_btn_height[drag_id]);
	}
}
