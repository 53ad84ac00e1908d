public partial class gameSystem
{
	public partial class CBtlPlayerDisp : CBtlCharDisp
	{
		// 変身オーラ（ループ）を止める
		private void stopLoopEffect()
		{
			// Stop ignores a null name or one it does not hold, so calling this when no aura is
			// playing does nothing.
			CBtlEffect.Stop(mTransAuraEfeName);
			mTransAuraEfeName = string.Empty;
		}

		// 変身・必殺技のエフェクトを止める
		private void stopTransEffect()
		{
			CBtlEffect.Stop(mTransEfeName);
			CBtlEffect.Stop(mMagickEfeName);
			mTransEfeName = string.Empty;
			mMagickEfeName = string.Empty;
		}
	}
}
