using UnityEngine;

/// <summary>
/// A help text shown above a field in the inspector, with its HelpBoxType.
/// </summary>
public class HelpBoxAttribute : PropertyAttribute
{
	public string text;
	public HelpBoxType type;

	public HelpBoxAttribute(string text, HelpBoxType type = HelpBoxType.None)
	{
		this.text = text;
		this.type = type;
	}
}
