using UnityEngine;

//	trigger に入れた位置へ物を動かす（parts_pos_mov / parts_stalker が毎回位置を入れる）
public class Move : MonoBehaviour
{
	public Vector3 trigger;

	void Update()
	{
		transform.position = trigger;
	}
}
