/*
 * Adds each frame's time and destroys the object once the total reaches destroyTime; a value of 0
 * destroys it on the first Update.
 */
using UnityEngine;

//	destroyTime 秒たったらこの物を消す
public class EFE_destroyThisTimed : MonoBehaviour
{
	public float destroyTime = 1f;
	float _time;

	void Update()
	{
		_time += Time.deltaTime;
		if (_time >= destroyTime) Destroy(gameObject);
	}
}
