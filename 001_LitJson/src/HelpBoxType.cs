/// <summary>
/// Four levels, None through Error, numbered zero to three in declared order.
/// </summary>
public enum HelpBoxType
{
	None,
	Info,
	Warning,
	Error
}
