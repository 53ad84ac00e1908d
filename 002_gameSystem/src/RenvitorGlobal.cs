public class RenvitorGlobal
{
	// Index into CZTaskBtlUI.GetBtlUITex(): 0 menu/sprite1, 1 menu/sprite2, 2 menu/sprite3.
	public enum E_ATLAS_TEXTURE
	{
		BTN_SMALL = 2,
	}
}
