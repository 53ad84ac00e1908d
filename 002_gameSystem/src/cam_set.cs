/*
 * Plays a timed sequence of camera keyframes by writing position, rotation and field of view into
 * the shared Renvitor.Wk.game_system state and onto now_cam_obj's camera. Awake saves the default
 * pose and delays every keyframe, and Start shifts keyframe coordinates by act_ver or tag_ver.
 * Update then advances a clock and moves each due keyframe from its captured start pose toward its
 * target, or back toward the default pose for "end" keyframes. A keyframe finishes once its
 * interpolation factor reaches 1.
 */
using UnityEngine;

[System.Serializable]
public class cam_set : MonoBehaviour {
	public CamData[] c_dat;
	public GameObject now_cam_obj;
	public Vector3 act_ver;
	public Vector3 tag_ver;
	private Vector3 kp_pos;
	private Vector3 now_pos;
	private Vector3 now_look_pos;
	
	private Quaternion kp_rot;
	private Quaternion now_rot;
	
	private float kp_fov;
	private float now_fov;
	private float act_time;
	private int tbl_len;
	private bool[] end_flg;
	private bool[] fset_flg;
	void Awake()
	{
		kp_pos = Renvitor.Wk.game_system.def_cam_pos;
		kp_rot = Renvitor.Wk.game_system.def_cam_rot;
		kp_fov = Renvitor.Wk.game_system.field_of_view;
		tbl_len = c_dat.Length;
		for(int i = 0; i < tbl_len; i++)
		{
			// Every keyframe is pushed back by the same shared delay, and the c_dat entries are
			// changed in place.
			c_dat[i].wait += Renvitor.Wk.game_system.req_efe_delay;
		}
	}
	
	void Start() {
		for(int i = 0; i < tbl_len; i++)
		{
			// With mode "act" or "tag" the stored coordinates become offsets from act_ver or
			// tag_ver; other modes keep them as written.
			if(c_dat[i].PosMode == "act")
			{
				c_dat[i].camPosX+=act_ver.x;		
				c_dat[i].camPosY+=act_ver.y;		
				c_dat[i].camPosZ+=act_ver.z;		
			}
			else if(c_dat[i].PosMode == "tag")
			{
				c_dat[i].camPosX+=tag_ver.x;
				c_dat[i].camPosY+=tag_ver.y;
				c_dat[i].camPosZ+=tag_ver.z;
			}
			
			if(c_dat[i].LookMode == "act")
			{
				c_dat[i].LookPosX+=act_ver.x;
				c_dat[i].LookPosY+=act_ver.y;
				c_dat[i].LookPosZ+=act_ver.z;
			}
			else if(c_dat[i].LookMode == "tag")
			{
				c_dat[i].LookPosX+=tag_ver.x;
				c_dat[i].LookPosY+=tag_ver.y;
				c_dat[i].LookPosZ+=tag_ver.z;
			}
		}
		
		act_time = 0;
		// The flag arrays are created here, so Update relies on Start having run first.
		end_flg = new bool[tbl_len];
		fset_flg = new bool[tbl_len];
	}
	
	// Update is called once per frame
	void Update () {
		Ray ray = now_cam_obj.camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		for(int i = 0; i < tbl_len; i++)
		{
			if(c_dat[i].wait <= act_time && !end_flg[i])
			{
				if(!fset_flg[i])
				{
					// Because Awake added the delay, wait is zero only when both the keyframe wait
					// and the shared delay are zero; such a keyframe starts from the default pose,
					// and others start from the live shared camera state.
					if(c_dat[i].wait == 0)
					{
						now_pos = kp_pos;
						now_rot = kp_rot;
						now_fov = kp_fov;
					}
					else
					{
						now_pos = Renvitor.Wk.game_system._cam;
						now_rot = Renvitor.Wk.game_system._rot;
						now_fov = Renvitor.Wk.game_system.field_of_view;
					}
					// All keyframes share the start pose fields, so a keyframe that starts later
					// replaces the start values of any keyframe still moving.
					now_look_pos = ray.GetPoint(10);
					fset_flg[i] = true;
				}
				
				
				float t;
				
				if(c_dat[i].PosMode == "end" || c_dat[i].LookMode == "end")
				{
					// t is elapsed time divided by moveTime; with wait 0.5, moveTime 2 and
					// act_time 1.5, t is 0.5, and a zero moveTime jumps straight to the end.
					if(c_dat[i].moveTime != 0)
						t = (act_time - c_dat[i].wait)/ c_dat[i].moveTime;
					else
						t = 1;
					
					if(t >= 1)
					{
						t = 1;
						
						if(c_dat[i].LookMode != "off")
						{
							Renvitor.Wk.game_system._rot = kp_rot;
						}

						if(c_dat[i].PosMode != "off")
						{
							Renvitor.Wk.game_system._cam = kp_pos;
						}
						
						// A camFov of 0 or 20, the field default, gives no override here.
						if(c_dat[i].camFov != 0 && c_dat[i].camFov != 20)
						{
							Renvitor.Wk.game_system.field_of_view = c_dat[i].camFov;
							now_cam_obj.camera.fieldOfView = Renvitor.Wk.game_system.field_of_view;
						}
						
						// This resets the shared value to kp_fov after any camFov set above, but
						// leaves the camera's own fieldOfView unchanged.
						if(kp_fov != now_fov)
						{
							Renvitor.Wk.game_system.field_of_view = kp_fov;
						}
						
						
						end_flg[i] = true;
					}
					else
					{
						if(c_dat[i].LookMode != "off")
						{
							Renvitor.Wk.game_system._rot = Quaternion.Lerp(now_rot, kp_rot, t);
						}
						
						if(c_dat[i].PosMode != "off")
						{
							Renvitor.Wk.game_system._cam = Vector3.Lerp(now_pos, kp_pos, t);
						}
						
						if(c_dat[i].camFov != 0 && c_dat[i].camFov != 20)
						{
							Renvitor.Wk.game_system.field_of_view = Mathf.Lerp(now_fov, c_dat[i].camFov, t);
							now_cam_obj.camera.fieldOfView = Renvitor.Wk.game_system.field_of_view;
						}
						else if(kp_fov != now_fov)
						{
							Renvitor.Wk.game_system.field_of_view = Mathf.Lerp(now_fov, kp_fov, t);
						}
					}
				}
				else
				{
					
					if(c_dat[i].moveTime != 0)
						t = (act_time - c_dat[i].wait)/ c_dat[i].moveTime;
					else
						t = 1;
						
					if(t >= 1)
					{
						if(c_dat[i].PosMode != "off")
						{
							Renvitor.Wk.game_system._cam = new Vector3(c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ);

							// The field of view changes only when PosMode is not "off".
							Renvitor.Wk.game_system.field_of_view = c_dat[i].camFov;
							
							now_cam_obj.camera.transform.position = Renvitor.Wk.game_system._cam;
							now_cam_obj.camera.fieldOfView = Renvitor.Wk.game_system.field_of_view;
						}
						if(c_dat[i].LookMode != "off")
						{							
							now_cam_obj.camera.transform.LookAt(new Vector3(c_dat[i].LookPosX, c_dat[i].LookPosY, c_dat[i].LookPosZ));
							Renvitor.Wk.game_system._rot = now_cam_obj.camera.transform.rotation;
						}
						t = 1;
						end_flg[i] = true;
						
					}
					else
					{
						if(c_dat[i].PosMode != "off")
						{
							Renvitor.Wk.game_system._cam = Vector3.Lerp(now_pos,
																   new Vector3(c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ),
																   t);
							
							Renvitor.Wk.game_system.field_of_view = Mathf.Lerp(now_fov, c_dat[i].camFov, t);
							
							now_cam_obj.camera.transform.position = Renvitor.Wk.game_system._cam;
							now_cam_obj.camera.fieldOfView = Renvitor.Wk.game_system.field_of_view;
						}
						if(c_dat[i].LookMode != "off")
						{
							// The look target moves as a point from the captured look point, and
							// LookAt then derives the rotation that is copied back to the shared
							// state.
							Vector3 up_pos = Vector3.Lerp(now_look_pos,
															new Vector3(c_dat[i].LookPosX, c_dat[i].LookPosY, c_dat[i].LookPosZ),
																	   t);

							now_cam_obj.camera.transform.LookAt(up_pos);
							Renvitor.Wk.game_system._rot = now_cam_obj.camera.transform.rotation;
						}
					}
				}
			}
		}
		// The clock advances after the loop, so on the first frame act_time is 0 and keyframes
		// with no wait start at t 0.
		act_time+=Time.deltaTime;
	}
}
