public partial class gameSystem
{
	// ワールド選択の種類
	public enum EWorld
	{
		Story,
		Chr,
		Event,
	}

	// ソロ / マルチ
	public enum EPlayNum
	{
		Solo,
		Multi,
	}

	// マルチの並び: _multiMember and _drawWaitMember slots (CGameSetting.MemberMax)
	public enum EFrontier
	{
		Front,
		Back,
		Support,
		Moderator,
	}

	// 募集するメンバー
	public enum EWantMember
	{
		Every,
		Friend,
	}

	// 募集条件ウィンドウ: index into _want_set_tap, whose tap results are 12 + this value
	public enum EWantUI
	{
		Every,
		Friend,
		PWChkBox,
		LimitChkBox,
		Password,
		RankLimit,
		AttrDecide,
		AttrPrev,
	}

	// パスワードウィンドウ: index into _password_tap, whose tap results are 12 + this value
	public enum EPasswordUI
	{
		PWChkBox,
		Password,
		Prev,
		Decide,
	}
}
