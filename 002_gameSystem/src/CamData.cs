/*
 * A serializable camera keyframe: a position and a look-at point with their mode strings, a start
 * delay, a field of view and a move duration.
 */
using UnityEngine;

[System.Serializable]
public class CamData
{
	public string PosMode;
	public float camPosX;
	public float camPosY;
	public float camPosZ;
	
	public string LookMode;
	public float LookPosX;
	public float LookPosY;
	public float LookPosZ;
	
	public float wait;
	public float camFov = 20;
	public float moveTime = 1;
}
