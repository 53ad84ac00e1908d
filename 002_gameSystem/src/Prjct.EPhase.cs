namespace Prjct
{
	// Phases of the battle result screen (gameSystem.CBtlResult), in the order it steps through them.
	public enum EPhase
	{
		Run,
		Menu,
		Wave,
		Direct,
		Win,
		Window,
		Sleep,
		Order,
		Continue,
		Result,
		Chat,
		List,
		Continue2,
		Future,
		Future2,
		Win2,
		Continue3,
		Future3,
		Future4,
	}
}
