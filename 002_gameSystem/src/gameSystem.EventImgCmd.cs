/*
 * Interprets one tokenized event-script command and draws the event scene's picture table in
 * priority order. eve_img_cmd_calc matches p[0] against a fixed set of keywords. It reads the
 * later tokens by position, uses a default for each one that is absent, and forwards the values to
 * request methods for 2D pictures, 3D characters and effects, the camera, viewports, frames,
 * windows, text, sprites, loops and the growth board. Some commands set eve_img_cmd_break, which
 * is cleared on every call, and many read or update eve_ease_type, which persists from one command
 * to the next. eve_img_ctrl sorts the enabled entries of line_eve_img_tbl by spr_pri and draws
 * them, and eve_sel_clr empties the selection list.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// p[0] is the command keyword and p[1] onward are its arguments. Optional arguments are
	/// checked with "n &lt; p.Length" before they are read, so a shorter command falls back to
	/// defaults instead of indexing past the end. Returns false only when no keyword matches; every
	/// recognized command returns true, even when it does nothing because it has too few arguments.
	/// </summary>
	private bool eve_img_cmd_calc(string[] p)
	{
		bool result = true;
		// Cleared on entry so the flag reflects only this command. Only DATA_WAIT, a LOOP_CHK jump
		// that finds its label, and TUTO_WAIT set it back to true.
		this.eve_img_cmd_break = false;
		if (p[0].Equals("CTBL"))
		{
			string str = string.Empty;
			string idx = string.Empty;
			bool flag = false;
			// Every argument is optional. A missing name or index stays an empty string, and WAIT
			// is honored only as the fourth token.
			if (1 < p.Length)
			{
				str = p[1];
			}
			if (2 < p.Length)
			{
				idx = p[2];
			}
			if (3 < p.Length && p[3].Equals("WAIT"))
			{
				flag = true;
			}
			this.eve_img_cmd_tbl_req(str, idx, flag);
		}
		else if (p[0].Equals("CFADE"))
		{
			string label = string.Empty;
			int fade_time;
			// -9999 is the "leave unchanged" value passed to eve_img_req. An omitted time or
			// opacity therefore keeps the picture's current one.
			int fade_opa = fade_time = -9999;
			if (1 < p.Length)
			{
				label = this.eve_img_label_get(p[1]);
			}
			if (2 < p.Length)
			{
				fade_time = int.Parse(p[2]);
			}
			if (3 < p.Length)
			{
				fade_opa = int.Parse(p[3]);
			}
			// Position, scale and index are all -9999, so this request changes only the fade.
			this.eve_img_req(label, -9999, -9999, -9999, -9999, 1, (float)fade_time, (float)fade_opa);
		}
		else if (p[0].Equals("CMOVE"))
		{
			string label2 = string.Empty;
			int move_x = -9999;
			int move_y = -9999;
			int idx = -9999;
			if (1 < p.Length)
			{
				label2 = this.eve_img_label_get(p[1]);
			}
			// The paired picture has the same label with CHARA_ replaced by FAMILIAR_. For
			// example, CHARA_A pairs with FAMILIAR_A. If the label has no CHARA_, label3 equals
			// label2.
			string label3 = label2.Replace("CHARA_", "FAMILIAR_");
			int ofs_line_image_tbl_chara_ser = this.get_line_image_tbl(label2);
			int ofs_x = 0;
			int ofs_y = 0;
			if (2 < p.Length)
			{
				move_x = int.Parse(p[2]);
			}
			if (3 < p.Length)
			{
				move_y = int.Parse(p[3]);
			}
			// The character's offset is taken before eve_img_req moves it. The table still holds
			// the old position here, so the difference is the move distance. For example, x=100
			// moving to 160 gives ofs_x=60.
			ofs_x = (move_x == -9999) ? 0 : move_x - (int)this.line_eve_img_tbl[ofs_line_image_tbl_chara_ser].x;
			ofs_y = (move_y == -9999) ? 0 : move_y - (int)this.line_eve_img_tbl[ofs_line_image_tbl_chara_ser].y;
			// The index variable is reused for the paired picture. It is read again only after the
			// character has been moved.
			ofs_line_image_tbl_chara_ser = this.get_line_image_tbl(label3);
			if (4 < p.Length)
			{
				idx = int.Parse(p[4]);
			}
			// An omitted x or y stays -9999 and is passed through as "keep current". The
			// difference above is 0 in that case.
			this.eve_img_req(label2, -9999, move_x, move_y, idx, 1, -9999f, -9999f);
			// The paired picture moves by the same distance from its own position. For example,
			// with ofs_x=60 and the familiar at x=120, it is sent to 180. When x is omitted, ofs_x
			// is 0, so its current x is passed explicitly.
			if (ofs_line_image_tbl_chara_ser != -1)
			{
				ofs_x += (int)this.line_eve_img_tbl[ofs_line_image_tbl_chara_ser].x;
				ofs_y += (int)this.line_eve_img_tbl[ofs_line_image_tbl_chara_ser].y;
				this.eve_img_req(label3, -9999, ofs_x, ofs_y, idx, 1, -9999f, -9999f);
			}
		}
		else if (p[0].Equals("CSHAKE"))
		{
			int vtype = 0;
			float time = 1f;
			string val = string.Empty;
			int i = 0;
			if (1 < p.Length)
			{
				val = this.eve_img_label_get(p[1]);
			}
			// The table index is looked up before the shake type is parsed. The shake always uses
			// 1f as its second argument.
			i = this.get_line_image_tbl(val);
			if (2 < p.Length)
			{
				vtype = int.Parse(p[2]);
			}
			this.line_eve_img_tbl[i].shake_set(vtype, 1f);
		}
		else if (p[0].Equals("CCOL_FADE"))
		{
			string label4 = string.Empty;
			int r = 0;
			int g = 0;
			int b = 0;
			int i2 = 0;
			int fade_time2 = 30;
			if (1 < p.Length)
			{
				label4 = this.eve_img_label_get(p[1]);
			}
			i2 = this.get_line_image_tbl(label4);
			// r, g and b are read only when all three are present. Otherwise the fade goes to
			// 0,0,0. The fade time defaults to 30 when the sixth token is absent.
			if (4 < p.Length)
			{
				r = int.Parse(p[2]);
				g = int.Parse(p[3]);
				b = int.Parse(p[4]);
			}
			if (5 < p.Length)
			{
				fade_time2 = int.Parse(p[5]);
			}
			this.line_eve_img_tbl[i2].color_fade(r, g, b, fade_time2);
			// After the colour fade starts, the picture's priority is also set to 1.
			this.eve_img_pri(label4, 1);
		}
		else if (p[0].Equals("CTEX_COLOR"))
		{
			string label5 = string.Empty;
			int value = 0;
			if (1 < p.Length)
			{
				label5 = this.eve_img_label_get(p[1]);
			}
			int i3 = this.get_line_image_tbl(label5);
			// Only the three listed words are recognized. Any other word, or no word at all,
			// leaves value at 0, which is the same colour as "黒".
			if (2 < p.Length)
			{
				if (p[2] == "白")
				{
					value = 16777215;
				}
				else if (p[2] == "灰")
				{
					value = 8355711;
				}
				else if (p[2] == "黒")
				{
					value = 0;
				}
			}
			this.line_eve_img_tbl[i3].color_set(value);
		}
		else if (p[0].Equals("CTEX_COLOR_BACK"))
		{
			string val2 = string.Empty;
			int i4 = 0;
			if (1 < p.Length)
			{
				val2 = this.eve_img_label_get(p[1]);
			}
			i4 = this.get_line_image_tbl(val2);
			// Undoes color_set or color_fade on this picture. SPOT relies on the same call to
			// restore the chosen character.
			this.line_eve_img_tbl[i4].color_revert();
		}
		else if (p[0].Equals("SPOT"))
		{
			string label6 = string.Empty;
			int spot_idx = -1;
			if (1 < p.Length)
			{
				label6 = this.eve_img_label_get(p[1]);
				spot_idx = this.get_line_image_tbl(label6);
			}
			// Dims every picture whose label contains "CHARA" to 0x7F7F7F, then restores the
			// chosen one. With no argument spot_idx stays -1, so every character is dimmed.
			for (int j = 0; j < this.line_eve_img_tbl.Length; j++)
			{
				if (this.line_eve_img_tbl[j].label.Contains("CHARA"))
				{
					this.line_eve_img_tbl[j].color_set(8355711);
					if (j == spot_idx)
					{
						this.line_eve_img_tbl[j].color_revert();
					}
				}
			}
		}
		else if (p[0].Equals("CREVERSE"))
		{
			string label7 = string.Empty;
			int value2 = -1;
			if (1 < p.Length)
			{
				label7 = this.eve_img_label_get(p[1]);
			}
			if (2 < p.Length)
			{
				value2 = int.Parse(p[2]);
			}
			// With the flip value omitted, value2 stays -1 and the command does nothing at all.
			if (value2 != -1)
			{
				int i5 = this.get_line_image_tbl(label7);
				this.line_eve_img_tbl[i5].image_hanten_set(value2);
				// The FAMILIAR_ partner is flipped only when the label contains CHARA and the
				// partner exists (the lookup does not return -1).
				if (label7.Contains("CHARA"))
				{
					string label8 = label7.Replace("CHARA_", "FAMILIAR_");
					i5 = this.get_line_image_tbl(label8);
					if (i5 != -1)
					{
						this.line_eve_img_tbl[i5].image_hanten_set(value2);
					}
				}
			}
		}
		else if (p[0].Equals("WAIT"))
		{
			if (1 < p.Length)
			{
				// WAIT stores an integer count, while WAITF passes a float through timer_set into
				// a separate field.
				this.line_eve_wait = int.Parse(p[1]);
			}
		}
		else if (p[0].Equals("WAITF"))
		{
			if (1 < p.Length)
			{
				this.timer_set(ref this.line_eve_waitf, this.float_Parse(p[1]));
			}
		}
		else if (p[0].Equals("CAM"))
		{
			// Needs seven tokens: a position and a second vector of three floats each. The field
			// of view falls back to event_cam_fview, the direction falls back to 0, and the ease
			// type falls back to the last one stored.
			if (6 < p.Length)
			{
				Vector3 pos = new Vector3(this.float_Parse(p[1]), this.float_Parse(p[2]), this.float_Parse(p[3]));
				Vector3 vec = new Vector3(this.float_Parse(p[4]), this.float_Parse(p[5]), this.float_Parse(p[6]));
				float fview = (p.Length <= 7) ? this.event_cam_fview : this.float_Parse(p[7]);
				float direct = (8 >= p.Length) ? 0f : this.float_Parse(p[8]);
				if (9 < p.Length)
				{
					// eve_ease_type is a field, not a local. A type given here stays in effect for
					// every later command that does not name its own.
					this.eve_ease_type = p[9];
				}
				this.event_camera_set(pos, vec, fview, direct, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("VIEWPORT3D"))
		{
			// Needs x, y, width and height. The view index defaults to 0 and the time defaults to
			// 0, which is passed on as the transition time.
			if (4 < p.Length)
			{
				int x3 = this.int_Parse(p[1]);
				int y = this.int_Parse(p[2]);
				int width = this.int_Parse(p[3]);
				int height = this.int_Parse(p[4]);
				int view_idx = (p.Length <= 5) ? 0 : this.int_Parse(p[5]);
				float time2 = (6 >= p.Length) ? 0f : this.float_Parse(p[6]);
				if (7 < p.Length)
				{
					this.eve_ease_type = p[7];
				}
				this.eve_view3d_req(view_idx, new Rect(x3, y, width, height), time2, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("VIEWPORT2D"))
		{
			// Same argument layout and defaults as VIEWPORT3D, but the request goes to
			// eve_view2d_req.
			if (4 < p.Length)
			{
				int x4 = this.int_Parse(p[1]);
				int y2 = this.int_Parse(p[2]);
				int width2 = this.int_Parse(p[3]);
				int height2 = this.int_Parse(p[4]);
				int view_idx = (p.Length <= 5) ? 0 : this.int_Parse(p[5]);
				float time3 = (6 >= p.Length) ? 0f : this.float_Parse(p[6]);
				if (7 < p.Length)
				{
					this.eve_ease_type = p[7];
				}
				this.eve_view2d_req(view_idx, new Rect(x4, y2, width2, height2), time3, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("CHR3D"))
		{
			if (4 < p.Length)
			{
				// CHR3D, EFE2D and EFE3D call mdl_num_get with true as the second argument. The
				// other model commands pass false.
				int mode = this.mdl_num_get(p[1], true);
				if (mode != -1)
				{
					int chr_idx = this.event_chr_idx_get(mode);
					if (chr_idx != -1)
					{
						Vector3 pos2 = this.event_chr_pos_get(this.float_Parse(p[2]), this.float_Parse(p[3]), this.float_Parse(p[4]));
						// Optional fields: rotation defaults to 0, scale to 1, type to 0 and layer
						// to 0. Each is parsed only when its token exists.
						Vector3 rot = this.event_chr_rot_get((5 >= p.Length) ? 0f : this.float_Parse(p[5]));
						Vector3 local_scale = this.event_chr_sca_get((6 >= p.Length) ? 1f : this.float_Parse(p[6]));
						int type = (7 >= p.Length) ? 0 : this.int_Parse(p[7]);
						int layer = (8 >= p.Length) ? 0 : this.int_Parse(p[8]);
						this.event_chr_make(chr_idx, mode, pos2, rot, local_scale, 0, type, layer);
						result = true;
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_COL"))
		{
			if (5 < p.Length)
			{
				int mode2 = this.mdl_num_get(p[1], false);
				if (mode2 != -1)
				{
					int index = 0;
					// The instance index p[6] picks among characters of the same model and
					// defaults to 0. The time is p[7] and defaults to 0, so the colour change is
					// passed with a zero duration.
					if (6 < p.Length)
					{
						index = this.int_Parse(p[6]);
					}
					int chr_idx = this.event_chr_idx_get(mode2, index);
					if (chr_idx != -1)
					{
						float r2 = this.float_Parse(p[2]);
						float g2 = this.float_Parse(p[3]);
						float b2 = this.float_Parse(p[4]);
						float a2 = this.float_Parse(p[5]);
						float time4 = (7 >= p.Length) ? 0f : this.float_Parse(p[7]);
						if (8 < p.Length)
						{
							this.eve_ease_type = p[8];
						}
						this.event_chr_col_set(chr_idx, r2, g2, b2, a2, time4, this.eve_ease_type);
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_MOV"))
		{
			if (4 < p.Length)
			{
				int mode3 = this.mdl_num_get(p[1], false);
				if (mode3 != -1)
				{
					int index2 = 0;
					// The layout matches CHR3D_COL minus the alpha value: model, x, y, z, then an
					// optional index, time and ease type.
					if (5 < p.Length)
					{
						index2 = this.int_Parse(p[5]);
					}
					int chr_idx = this.event_chr_idx_get(mode3, index2);
					if (chr_idx != -1)
					{
						float move_x2 = this.float_Parse(p[2]);
						float move_y2 = this.float_Parse(p[3]);
						float move_z = this.float_Parse(p[4]);
						float time5 = (6 >= p.Length) ? 0f : this.float_Parse(p[6]);
						if (7 < p.Length)
						{
							this.eve_ease_type = p[7];
						}
						this.event_chr_mov_set(chr_idx, move_x2, move_y2, move_z, time5, this.eve_ease_type);
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_PRI"))
		{
			// The layer at p[2] is required. The instance index at p[3] is optional and defaults
			// to 0.
			if (2 < p.Length)
			{
				int mode4 = this.mdl_num_get(p[1], false);
				if (mode4 != -1)
				{
					int layer = this.int_Parse(p[2]);
					int index3 = 0;
					if (3 < p.Length)
					{
						index3 = this.int_Parse(p[3]);
					}
					int chr_idx = this.event_chr_idx_get(mode4, index3);
					if (chr_idx != -1)
					{
						this.event_chr_layer_set(chr_idx, layer);
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_OFF"))
		{
			if (1 < p.Length)
			{
				int mode5 = this.mdl_num_get(p[1], false);
				if (mode5 != -1)
				{
					int index4 = 0;
					if (2 < p.Length)
					{
						index4 = this.int_Parse(p[2]);
					}
					int chr_idx = this.event_chr_idx_get(mode5, index4);
					if (chr_idx != -1)
					{
						// The character is hidden before it is killed. Both calls use the index
						// resolved for this model and instance.
						this.event_chr_vis(chr_idx, 0);
						this.event_chr_kill(chr_idx);
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_VIS"))
		{
			if (1 < p.Length)
			{
				int mode6 = this.mdl_num_get(p[1], false);
				if (mode6 != -1)
				{
					int index5 = 0;
					if (2 < p.Length)
					{
						index5 = this.int_Parse(p[2]);
					}
					int chr_idx = this.event_chr_idx_get(mode6, index5);
					// CHR3D_VIS and CHR3D_UNVIS only toggle visibility with 1 or 0 and keep the
					// character. CHR3D_OFF also kills it.
					if (chr_idx != -1)
					{
						this.event_chr_vis(chr_idx, 1);
					}
				}
			}
		}
		else if (p[0].Equals("CHR3D_UNVIS"))
		{
			if (1 < p.Length)
			{
				int mode7 = this.mdl_num_get(p[1], false);
				if (mode7 != -1)
				{
					int index6 = 0;
					if (2 < p.Length)
					{
						index6 = this.int_Parse(p[2]);
					}
					int chr_idx = this.event_chr_idx_get(mode7, index6);
					if (chr_idx != -1)
					{
						this.event_chr_vis(chr_idx, 0);
					}
				}
			}
		}
		else if (p[0].Equals("ANIM"))
		{
			if (2 < p.Length)
			{
				int mode8 = this.mdl_num_get(p[1], false);
				if (mode8 != -1)
				{
					int index7 = 0;
					if (3 < p.Length)
					{
						index7 = this.int_Parse(p[3]);
					}
					int chr_idx = this.event_chr_idx_get(mode8, index7);
					if (chr_idx != -1)
					{
						// The animation name is passed as the raw token. The instance index comes
						// after it, at p[3].
						this.event_chr_anim_set(chr_idx, p[2]);
					}
				}
			}
		}
		else if (p[0].Equals("EFE2D"))
		{
			if (4 < p.Length)
			{
				int mdl_no = this.mdl_num_get(p[1], true);
				if (mdl_no != -1)
				{
					// The two position tokens go unparsed to event_2d_pos_get. Only the y
					// component of the rotation vector is forwarded, and speed is always 0.
					Vector2 pos_2d = this.event_2d_pos_get(p[2], p[3]);
					Vector3 vec2 = this.event_chr_rot_get(this.float_Parse(p[4]));
					int ord = (5 >= p.Length) ? 0 : this.int_Parse(p[5]);
					float speed = 0f;
					this.event_efe2d_req(mdl_no, pos_2d.x, pos_2d.y, vec2.y, speed, ord);
				}
			}
		}
		else if (p[0].Equals("EFE3D"))
		{
			if (5 < p.Length)
			{
				int mdl_no = this.mdl_num_get(p[1], true);
				if (mdl_no != -1)
				{
					// Unlike EFE2D, the full position and rotation vectors are passed. The
					// optional order is at p[6].
					Vector3 pos3 = this.event_chr_pos_get(this.float_Parse(p[2]), this.float_Parse(p[3]), this.float_Parse(p[4]));
					Vector3 vec3 = this.event_chr_rot_get(this.float_Parse(p[5]));
					int ord2 = (6 >= p.Length) ? 0 : this.int_Parse(p[6]);
					float speed2 = 0f;
					this.event_efe3d_req(mdl_no, pos3, vec3, speed2, ord2);
				}
			}
		}
		else if (p[0].Equals("EFE2D_OFF") || p[0].Equals("EFE3D_OFF"))
		{
			if (1 < p.Length)
			{
				int idx2 = this.mdl_num_get(p[1], false);
				if (idx2 != -1)
				{
					// The effect is killed by name. The model number is turned into a data name
					// and then into a character name before event_efe_kill is called.
					string text = this.mdl_dat_name_get(idx2);
					text = this.mdl_chr_name_get(text);
					this.event_efe_kill(text);
				}
			}
		}
		else if (p[0].Equals("DATA_WAIT"))
		{
			if (1 < p.Length)
			{
				// Stores which data type to wait for and raises both wait flags. Without an
				// argument the command does nothing and does not set the break flag.
				this.eve_data_cmd_type = p[1];
				this.eve_data_cmd_wait = true;
				this.eve_img_cmd_break = true;
			}
		}
		else if (p[0].Equals("LOOP_SET"))
		{
			if (1 < p.Length)
			{
				this.eve_loop_set(p[1]);
			}
		}
		else if (p[0].Equals("LOOP_CALC"))
		{
			if (1 < p.Length)
			{
				this.eve_loop_calc(p[1]);
			}
		}
		else if (p[0].Equals("LOOP_CHK"))
		{
			if (2 < p.Length)
			{
				// A positive eve_loop_cnt selects the label in p[1]; a count of 0 or below selects
				// p[2]. For example, with a count of 2 the script jumps to p[1], and at 0 it jumps
				// to p[2]. An empty label in the chosen slot means no jump.
				string text2 = (this.eve_loop_cnt <= 0) ? p[2] : p[1];
				if (!text2.Equals(string.Empty))
				{
					int idx3 = 0;
					int label_idx = this.line_eve_label_idx_get(text2, idx3);
					if (label_idx != -1)
					{
						// The line index is moved to the label before eve_msg_next is called, and
						// eve_img_cmd_break is then set. A label that is not found (-1) leaves
						// everything unchanged.
						this.line_eve_idx = label_idx;
						this.eve_msg_next();
						this.eve_img_cmd_break = true;
					}
				}
			}
		}
		else if (p[0].Equals("RESULT"))
		{
			if (1 < p.Length)
			{
				this.event_result(p[1]);
			}
		}
		else if (p[0].Equals("BG_DRAW"))
		{
			this.event_bg_draw = true;
		}
		else if (p[0].Equals("STEP"))
		{
			if (1 < p.Length)
			{
				this.event_step = this.int_Parse(p[1]);
			}
		}
		else if (p[0].Equals("WAKU"))
		{
			if (5 < p.Length)
			{
				string type2 = p[1];
				gameSystem.RectInt r = new gameSystem.RectInt(this.int_Parse(p[2]), this.int_Parse(p[3]), this.int_Parse(p[4]), this.int_Parse(p[5]));
				gameSystem.RectInt r2;
				// The second rectangle needs all four of p[6] to p[9]. With fewer tokens it
				// becomes a copy of the first rectangle.
				if (9 < p.Length)
				{
					r2 = new gameSystem.RectInt(this.int_Parse(p[6]), this.int_Parse(p[7]), this.int_Parse(p[8]), this.int_Parse(p[9]));
				}
				else
				{
					r2 = new gameSystem.RectInt(r.x, r.y, r.width, r.height);
				}
				int idx4 = 0;
				this.eve_waku_req(type2, r, r2, idx4);
				// Any frame type that contains TAP also starts a tap wait, with its timer set to
				// 10.
				if (type2.IndexOf("TAP") >= 0)
				{
					this.tuto_tap_wait = true;
					this.tuto_tap_wait_timer = 10;
				}
				// WAKU, DIALOG and JUMP_TOP each add 2 to not_flip_cnt after making their changes.
				this.gameLibWork.not_flip_cnt += 2;
			}
		}
		else if (p[0].Equals("WAKU_OFF"))
		{
			if (1 < p.Length)
			{
				string str2 = p[1];
				this.eve_waku_off(str2);
			}
		}
		else if (p[0].Equals("WINDOW"))
		{
			if (6 < p.Length)
			{
				int idx5 = 0;
				string tag = p[1];
				float x2 = this.float_Parse(p[2]);
				float y2 = this.float_Parse(p[3]);
				float width3 = this.float_Parse(p[4]);
				float height3 = this.float_Parse(p[5]);
				string wintype = p[6];
				// The text and index are optional and default to an empty string and 0.
				string txtt = (7 >= p.Length) ? string.Empty : p[7];
				idx5 = ((8 >= p.Length) ? 0 : this.int_Parse(p[8]));
				this.eve_win_req(tag, new Rect(x2, y2, width3, height3), wintype, txtt, idx5);
			}
		}
		else if (p[0].Equals("WINDOW_OFF"))
		{
			if (1 < p.Length)
			{
				string tag2 = p[1];
				this.eve_win_off(tag2);
			}
		}
		else if (p[0].Equals("DIALOG"))
		{
			if (2 < p.Length)
			{
				this.m_bOneShot = true;
				this.m_bDialog = true;
				// These use int.Parse directly, so a token that is not a number throws a
				// FormatException.
				this.m_iDialogX = int.Parse(p[1]);
				this.m_iDialogY = int.Parse(p[2]);
				this.m_iCapFontSize = ((3 >= p.Length) ? this.font_size : int.Parse(p[3]));
				this.m_iDialogDsType = ((4 >= p.Length) ? 0 : this.eve_ds_type_get(p[4]));
				this.m_iCapDsType = ((5 >= p.Length) ? 0 : this.eve_ds_type_get(p[5]));
				this.m_iCapLineCnt = ((6 >= p.Length) ? 0 : int.Parse(p[6]));
				this.m_iCapKaigyoOfs = ((7 >= p.Length) ? 8 : int.Parse(p[7]));
				this.m_iDialogMsgOfX = 32;
				this.m_iDialogMsgOfY = 32;
				// The caption is placed 32 pixels right of and below the dialog corner. For
				// example, a dialog at 100,200 puts the caption at 132,232.
				this.m_iCapPosX = this.m_iDialogX + this.m_iDialogMsgOfX;
				this.m_iCapPosY = this.m_iDialogY + this.m_iDialogMsgOfY;
				this.m_iMsgMode = 1;
				this.gameLibWork.not_flip_cnt += 2;
			}
		}
		else if (p[0].Equals("STR"))
		{
			if (4 < p.Length)
			{
				string tex = p[1];
				string tag2 = p[2];
				float add_x = this.float_Parse(p[3]);
				float add_y = this.float_Parse(p[4]);
				int text_speed = (5 >= p.Length) ? 0 : this.int_Parse(p[5]);
				// The text colour needs all of p[6], p[7] and p[8], given as red, green and blue.
				// Each is masked to 8 bits and ORed with 0xFF000000. For example, 255 0 0 packs to
				// 0xFFFF0000. Without them the default is 0xFFFFFF, which has no alpha bits set.
				// The frame colour uses p[9] to p[11] in the same way and defaults to 0.
				int col_txt = (8 >= p.Length) ? 16777215 : (this.int_Parse(p[8]) & 255 | (this.int_Parse(p[7]) & 255) << 8 | (this.int_Parse(p[6]) & 255) << 16 | -16777216);
				int col_waku = (11 >= p.Length) ? 0 : (this.int_Parse(p[11]) & 255 | (this.int_Parse(p[10]) & 255) << 8 | (this.int_Parse(p[9]) & 255) << 16 | -16777216);
				int ds_type = (12 >= p.Length) ? 0 : this.eve_ds_type_get(p[12]);
				int iFontType = (13 >= p.Length) ? 0 : this.int_Parse(p[13]);
				// With no line count given, textline is -1. The entry time defaults to 0, and the
				// ease type is reused when it is not given.
				int textline = (14 >= p.Length) ? -1 : this.int_Parse(p[14]);
				float enterTime = (15 >= p.Length) ? 0f : this.float_Parse(p[15]);
				if (16 < p.Length)
				{
					this.eve_ease_type = p[16];
				}
				this.eve_str_req(tex, tag2, new Vector2(add_x, add_y), textline, text_speed, col_txt, col_waku, ds_type, iFontType, enterTime, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("STR_OFF"))
		{
			if (1 < p.Length)
			{
				string str3 = p[1];
				this.eve_str_off(str3);
			}
		}
		else if (p[0].Equals("PARA_WIN"))
		{
			if (3 < p.Length)
			{
				string type3 = p[1];
				float x3 = this.float_Parse(p[2]);
				float y3 = this.float_Parse(p[3]);
				int alpha = (4 >= p.Length) ? 100 : this.int_Parse(p[4]);
				int idx6 = (5 >= p.Length) ? 0 : this.int_Parse(p[5]);
				float time6 = (6 >= p.Length) ? 0f : this.float_Parse(p[6]);
				if (7 < p.Length)
				{
					this.eve_ease_type = p[7];
				}
				// A KAKUSEI window placed at exactly 0,0 is moved to event_kakusei_sel_pos
				// instead.
				if (type3.Equals("KAKUSEI") && x3 == 0f && y3 == 0f)
				{
					x3 = this.event_kakusei_sel_pos.x;
					y3 = this.event_kakusei_sel_pos.y;
				}
				this.eve_para_win_req(type3, new Vector2(x3, y3), alpha, idx6, time6, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("PARA_WIN_OFF"))
		{
			if (1 < p.Length)
			{
				string str4 = p[1];
				this.eve_para_win_off(str4);
			}
		}
		else if (p[0].Equals("RECT"))
		{
			if (7 < p.Length)
			{
				string tag3 = p[1];
				gameSystem.RectInt r3 = new gameSystem.RectInt(this.int_Parse(p[2]), this.int_Parse(p[3]), this.int_Parse(p[4]), this.int_Parse(p[5]));
				// The colour is packed with alpha 0. The alpha defaults to 255 and is ORed into
				// the top byte at the request below. For example, the default white with alpha 255
				// becomes 0xFFFFFFFF.
				int col = (8 >= p.Length) ? 16777215 : (this.int_Parse(p[8]) & 255 | (this.int_Parse(p[7]) & 255) << 8 | (this.int_Parse(p[6]) & 255) << 16 | 0);
				int alpha = (9 >= p.Length) ? 255 : this.int_Parse(p[9]);
				int idx7 = (10 >= p.Length) ? 0 : this.int_Parse(p[10]);
				float time7 = (11 >= p.Length) ? 0f : this.float_Parse(p[11]);
				if (12 < p.Length)
				{
					this.eve_ease_type = p[12];
				}
				this.eve_rect_req(tag3, r3, col | (alpha & 255) << 24, idx7, time7, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("RECT_OFF"))
		{
			if (1 < p.Length)
			{
				string tag4 = p[1];
				this.eve_rect_off(tag4);
			}
		}
		else if (p[0].Equals("SPRITE"))
		{
			if (3 < p.Length)
			{
				string sprite_name = p[1];
				gameSystem.Pos2Int p2 = new gameSystem.Pos2Int(this.int_Parse(p[2]), this.int_Parse(p[3]));
				int order = (4 >= p.Length) ? 0 : this.int_Parse(p[4]);
				int vtype2 = (5 >= p.Length) ? 0 : this.int_Parse(p[5]);
				int col2 = (8 >= p.Length) ? 16777215 : (this.int_Parse(p[8]) & 255 | (this.int_Parse(p[7]) & 255) << 8 | (this.int_Parse(p[6]) & 255) << 16 | -16777216);
				// Sprites default to an alpha of 100, unlike RECT, which defaults to 255. The
				// colour already carries the 0xFF000000 bits.
				int alpha = (9 >= p.Length) ? 100 : this.int_Parse(p[9]);
				float time8 = (10 >= p.Length) ? 0f : this.float_Parse(p[10]);
				if (11 < p.Length)
				{
					this.eve_ease_type = p[11];
				}
				this.eve_sprite_req(sprite_name, p2, col2, alpha, vtype2, order, time8, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("FINGER"))
		{
			if (3 < p.Length)
			{
				string text3 = p[1];
				gameSystem.Pos2Int p3 = new gameSystem.Pos2Int(this.int_Parse(p[2]), this.int_Parse(p[3]));
				// The text sprite is placed at x+32 and normally y+128. For "下指" it is placed at
				// y-32 instead. For example, a point at 100,200 puts the text at 132,328, or
				// 132,168 for "下指".
				int vtype3 = 128;
				if (text3.Equals("下指"))
				{
					vtype3 = -32;
				}
				gameSystem.Pos2Int p4 = new gameSystem.Pos2Int(this.int_Parse(p[2]) + 32, this.int_Parse(p[3]) + vtype3);
				string text4 = "TAP_TEXT";
				// The text sprite is TAP_TEXT unless the fifth token is FLICK. Both sprites are
				// requested at order 1, in white, with alpha 100 and a time of 0.
				if (4 < p.Length && p[4].Equals("FLICK"))
				{
					text4 = "FLICK_TEXT";
				}
				this.eve_sprite_req(text3, p3, 16777215, 100, 0, 1, 0f, this.eve_ease_type);
				this.eve_sprite_req(text4, p4, 16777215, 100, 0, 1, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("SPRITE_OFF"))
		{
			if (1 < p.Length)
			{
				string str5 = p[1];
				int idx8 = (2 >= p.Length) ? 0 : this.int_Parse(p[2]);
				this.eve_sprite_off(str5, idx8);
				// Removing a finger sprite also removes both text sprites at the same index,
				// whichever one was shown. Removing MPGAUGE also removes its back sprite.
				if (str5.Equals("上指") || str5.Equals("下指"))
				{
					this.eve_sprite_off("TAP_TEXT", idx8);
					this.eve_sprite_off("FLICK_TEXT", idx8);
				}
				else if (str5.Equals("MPGAUGE"))
				{
					this.eve_sprite_off("MPGAUGE_BACK", idx8);
				}
			}
		}
		else if (p[0].Equals("TUTO_WAIT"))
		{
			this.eve_tuto_cmd_wait = true;
			this.eve_img_cmd_break = true;
		}
		else if (p[0].Equals("TUTO"))
		{
			if (1 < p.Length)
			{
				string[] array = null;
				int i6;
				// Arguments after the subcommand name are copied into a new array. With exactly
				// two tokens, array stays null.
				if (2 < p.Length)
				{
					array = new string[p.Length - 2];
					for (i6 = 0; i6 < array.Length; i6++)
					{
						array[i6] = p[i6 + 2];
					}
				}
				this.event_tutorial_cmd_req(p[1], array);
			}
		}
		else if (p[0].Equals("JUMP_TOP"))
		{
			this.md_menu_reset();
			this.gameLibWork.not_flip_cnt += 2;
		}
		else if (p[0].Equals("成長盤座標セット"))
		{
			// Each growth-board command finds the BackGround GameObject and its CZTaskSphereBoard
			// component. It does nothing if either one is missing.
			if (2 < p.Length)
			{
				GameObject gameObject = GameObject.Find("BackGround");
				if (gameObject != null)
				{
					CZTaskSphereBoard component = gameObject.GetComponent<CZTaskSphereBoard>();
					if (component != null)
					{
						component.SetBoardPos(float.Parse(p[1]), float.Parse(p[2]));
					}
				}
			}
		}
		else if (p[0].Equals("成長盤初回座標セット"))
		{
			GameObject gameObject2 = GameObject.Find("BackGround");
			if (gameObject2 != null)
			{
				CZTaskSphereBoard component2 = gameObject2.GetComponent<CZTaskSphereBoard>();
				if (component2 != null)
				{
					component2.SearchFirstSphere();
				}
			}
		}
		else if (p[0].Equals("成長盤リミット座標セット"))
		{
			GameObject gameObject3 = GameObject.Find("BackGround");
			if (gameObject3 != null)
			{
				CZTaskSphereBoard component3 = gameObject3.GetComponent<CZTaskSphereBoard>();
				if (component3 != null)
				{
					component3.SearchLimitSphere();
				}
			}
		}
		else if (p[0].Equals("成長盤魔石座標セット"))
		{
			GameObject gameObject4 = GameObject.Find("BackGround");
			if (gameObject4 != null)
			{
				CZTaskSphereBoard component4 = gameObject4.GetComponent<CZTaskSphereBoard>();
				if (component4 != null)
				{
					component4.SearchStoneSphere();
				}
			}
		}
		else if (p[0].Equals("成長盤座標セット待ち"))
		{
			GameObject gameObject5 = GameObject.Find("BackGround");
			if (gameObject5 != null)
			{
				CZTaskSphereBoard component5 = gameObject5.GetComponent<CZTaskSphereBoard>();
				if (component5 != null)
				{
				}
			}
		}
		else if (p[0].Equals("成長盤スケールセット"))
		{
			if (1 < p.Length)
			{
				GameObject gameObject6 = GameObject.Find("BackGround");
				if (gameObject6 != null)
				{
					CZTaskSphereBoard component6 = gameObject6.GetComponent<CZTaskSphereBoard>();
					if (component6 != null)
					{
						component6.SetBoardScale(float.Parse(p[1]));
					}
				}
			}
		}
		else if (p[0].Equals("ATTR"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p5 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				this.eve_sprite_req("ATTR_CYCLE", p5, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("MPGAUGE"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p6 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				gameSystem.Pos2Int p7 = new gameSystem.Pos2Int(this.int_Parse(p[1]) + 1, this.int_Parse(p[2]) + 1);
				// The back sprite is placed one pixel right and one pixel down from the gauge, and
				// it is requested first.
				this.eve_sprite_req("MPGAUGE_BACK", p7, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
				this.eve_sprite_req("MPGAUGE", p6, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("SS_MENU"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p8 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				this.eve_sprite_req("SS_MENU", p8, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("SS_CONTINUE"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p9 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				this.eve_sprite_req("SS_CONTINUE", p9, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("CHAT_BTN"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p10 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				this.eve_sprite_req("CHAT_BTN", p10, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else if (p[0].Equals("SS_CHAT"))
		{
			if (2 < p.Length)
			{
				gameSystem.Pos2Int p11 = new gameSystem.Pos2Int(this.int_Parse(p[1]), this.int_Parse(p[2]));
				this.eve_sprite_req("SS_CHAT", p11, 16777215, 100, 0, 0, 0f, this.eve_ease_type);
			}
		}
		else
		{
			// Reached only when p[0] matches none of the keywords. Nothing is changed apart from
			// eve_img_cmd_break, which was already cleared.
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Draws every enabled picture from the lowest spr_pri to the highest. Bits 1 and 2 of each
	/// draw_ctrl result are ORed into the return value, so a set bit means at least one picture
	/// reported it.
	/// </summary>
	private int eve_img_ctrl()
	{
		int ret = 0;
		int count = this.line_eve_img_tbl.Length;
		int[] array = new int[count];
		int i = 0;
		// Collects the indices of enabled entries at the front of array. count then becomes the
		// number of enabled entries, and the rest of the array is ignored.
		for (int j = 0; j < count; j++)
		{
			if (this.line_eve_img_tbl[j].enable != 0)
			{
				array[i] = j;
				i++;
			}
		}
		count = i;
		// A selection sort on spr_pri in ascending order. After each swap, pri_k is reloaded, so
		// slot j keeps the smallest priority found so far. For example, priorities 5,2,7 become
		// 2,5,7 after one swap. The sort is not stable, so equal priorities may draw in any order.
		for (int j = 0; j < count - 1; j++)
		{
			int k = array[j];
			if (this.line_eve_img_tbl[k].enable != 0)
			{
				int pri_k = this.line_eve_img_tbl[k].spr_pri;
				for (i = j + 1; i < count; i++)
				{
					int l = array[i];
					if (this.line_eve_img_tbl[l].enable != 0)
					{
						int pri_l = this.line_eve_img_tbl[l].spr_pri;
						if (pri_k > pri_l)
						{
							int tmp = array[j];
							array[j] = array[i];
							array[i] = tmp;
							k = array[j];
							l = array[i];
							pri_k = this.line_eve_img_tbl[k].spr_pri;
							pri_l = this.line_eve_img_tbl[l].spr_pri;
						}
					}
				}
			}
		}
		for (int j = 0; j < count; j++)
		{
			int k = array[j];
			if (this.line_eve_img_tbl[k].enable != 0)
			{
				// Renvitor.Wk.game_system is passed to every draw_ctrl call, and only bits 2 and 1
				// of its result are kept.
				int flg = this.line_eve_img_tbl[k].draw_ctrl(Renvitor.Wk.game_system);
				if ((flg & 2) != 0)
				{
					ret |= 2;
				}
				if ((flg & 1) != 0)
				{
					ret |= 1;
				}
			}
		}
		return ret;
	}

	private void eve_sel_clr()
	{
		// Resets the first 10 entries to empty strings with -1, so line_eve_sel must hold at least
		// 10 elements. It also clears the current selection to -1 and the count to 0.
		for (int i = 0; i < 10; i++)
		{
			this.line_eve_sel[i] = new gameSystem.EVE_SEL(string.Empty, string.Empty, -1);
		}
		this.line_eve_sel_now = -1;
		this.line_eve_sel_cnt = 0;
	}
}
