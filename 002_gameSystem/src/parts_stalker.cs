/*
 * Repeats the part-name lookup every frame, so this object follows the matching part of the active
 * player object and keeps Move's trigger at that position.
 */
using UnityEngine;

[System.Serializable]
// DOS風パーツ用。
// プレイヤーのモデルパーツのどれかに、文字列が一致するものがあったら、
// その座標にGameObjectを移動させる。

public class parts_stalker : MonoBehaviour {

	public string parts_name;	// 一致検索するパーツ名
	
	Move ms = null;


	// Update is called once per frame
	void Update () {

		if ( Renvitor.Wk.game_system.now_act_ply_obj != null )
		{
			// GetComponentsInChildren also returns the player object's own transform, so
			// parts_name can match the root as well as its parts.
			Transform[] ths = Renvitor.Wk.game_system.now_act_ply_obj.GetComponentsInChildren<Transform>();
			for ( int i = 0; i < ths.Length; ++i )
			{
				if ( string.Compare(ths[i].gameObject.name, parts_name) == 0 )
				{
					transform.position = ths[i].gameObject.transform.position;
					break;
				}
			}
		}
		
		ms = (Move)gameObject.GetComponent("Move");
		if ( ms != null )
		{
			ms.trigger = transform.position;
		}
		
	}
}
