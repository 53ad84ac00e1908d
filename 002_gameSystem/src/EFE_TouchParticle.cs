using UnityEngine;

/// <summary>
/// タッチパーティクル消滅
/// </summary>
public class EFE_TouchParticle : MonoBehaviour
{

	ParticleSystem ps;
	// Use this for initialization
	void Start ()
	{
		ps = (ParticleSystem)GetComponent("ParticleSystem");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Reapplied every frame, so a layer set by anything else is overwritten on the next
		// Update.
		if (gameObject.layer != Renvitor.Wk.game_system.touch_particle_layer) {
			gameObject.layer = Renvitor.Wk.game_system.touch_particle_layer;
		}
		// Without a ParticleSystem this object is never destroyed here.
		if (ps != null) {
			if (!ps.IsAlive()) {
				Destroy(gameObject);
			}
		}

	}
}
