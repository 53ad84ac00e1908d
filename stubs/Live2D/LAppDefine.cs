// Stand-in for the Live2D sample framework's LAppDefine: its switches and the number of the first
// Live2D model bundle (model N is bundle LIVE2D_BUNDLE + N).
public static class LAppDefine
{
	public const bool DEBUG_MOTION = false;
	public const bool DEBUG_DRAW_HIT_AREA = false;
	public const int LIVE2D_BUNDLE = 6000;
}
