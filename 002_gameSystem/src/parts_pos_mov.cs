/*
 * On start, moves this object to the first transform under the active player object whose name
 * exactly matches parts_name, then copies that position into the Move component's trigger.
 */
using UnityEngine;

[System.Serializable]
// DOS風パーツ用。
// プレイヤーのモデルパーツのどれかに、文字列が一致するものがあったら、
// その座標にGameObjectを移動させる。
public class parts_pos_mov : MonoBehaviour {

	public string parts_name;	// 一致検索するパーツ名
	
	Move ms = null;

	
	// Use this for initialization
	void Start () {

		if ( Renvitor.Wk.game_system.now_act_ply_obj != null )
		{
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
		
		// If nothing matched, trigger receives the object's unchanged position.
		ms = (Move)gameObject.GetComponent("Move");
		if ( ms != null )
		{
			ms.trigger = transform.position;
		}
	}
}
