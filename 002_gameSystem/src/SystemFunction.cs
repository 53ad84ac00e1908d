//	gameSystem.CMenuWorld.StageQuest.cs の別名 sys / G_buttons_string が指す型（メンバーは使われていない）
public static class SystemFunction
{
}

public static class GButtonDrawer_string
{
}
