/*
 * Keeps a particle effect on the end-camera layer every frame and destroys its object once the
 * particles stop.
 */
using UnityEngine;

public class star : MonoBehaviour {
    ParticleSystem ps;

	// 初期化
	void Start () {
        ps = (ParticleSystem)GetComponent("ParticleSystem");
	}

    // 更新
    void Update()
    {
        // レイヤーを変更対象
        if (gameObject.layer != Renvitor.Wk.game_system.end_cam_layer)
        {
            gameObject.layer = Renvitor.Wk.game_system.end_cam_layer;
        }

        // 消去判定
        if (ps != null && !ps.IsAlive())
        {
            // Without a ParticleSystem, ps stays null and the object is never destroyed here.
            Destroy(gameObject);
        }
    }
}
