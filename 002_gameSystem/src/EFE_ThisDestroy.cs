/*
 * Adds each frame's time to a counter and destroys the object once the counter reaches time; a
 * time of 0 destroys it on the first Update.
 */
using UnityEngine;

//	time 秒たったらこの物を消す（エフェクトの寿命）
public class EFE_ThisDestroy : MonoBehaviour
{
	public float time = 1f;
	float _cnt;

	void Update()
	{
		_cnt += Time.deltaTime;
		if (_cnt >= time) Destroy(gameObject);
	}
}
