public partial class gameSystem
{
	private partial class CMenuGacya
	{
		// The name of what a draw is paid with.
		private string _getWalletName(int aItemNo, GachaBtn.Kind aKind)
		{
			switch (aKind)
			{
			case GachaBtn.Kind.MgcStone:	return Msg.MSG.NAME_MAGICSTONE;
			case GachaBtn.Kind.ChargeStone:	return Msg.MSG.NAME_STONE_CHARGE;
			case GachaBtn.Kind.FreeStone:	return Msg.MSG.NAME_STONE_FREE;
			case GachaBtn.Kind.FreePoint:	return Msg.MSG.NAME_GACHAPOINT_FREE;
			case GachaBtn.Kind.GirlTicket:	return Msg.MSG.NAME_GACHATICKET_GIRL;
			case GachaBtn.Kind.MgcTicket:	return Msg.MSG.NAME_GACHATICKET_MAGIC;
			case GachaBtn.Kind.EventPoint:	return Msg.MSG.NAME_EVENT_POINT;
			// Any kind not listed above yields an empty name.
			default:						return string.Empty;
			}
		}
	}
}
