using UnityEngine;

public partial class gameSystem
{
	// The game system assigns itself to Renvitor.Wk.game_system when it is made, and sets the
	// system up before GSYS's first Update runs it (GameMode 0: first draw, then game_exec).
	private void Awake()
	{
		Renvitor.Wk.game_system = this;
	}

	private void Start()
	{
		game_sys_init();
		Renvitor.Wk.GameMode = 0;
	}
}
