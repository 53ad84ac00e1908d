/*
 * A serializable camera keyframe like CamData, but with three LookAng values in place of a look-at
 * point.
 */
using UnityEngine;

[System.Serializable]
public class CamData2
{
	public string PosMode;
	public float camPosX;
	public float camPosY;
	public float camPosZ;
	
	public string LookMode;
	public float LookAngX;
	public float LookAngY;
	public float LookAngZ;
	
	public float wait;
	public float camFov = 20;
	public float moveTime = 1;
}
