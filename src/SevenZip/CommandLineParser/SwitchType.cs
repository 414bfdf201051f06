// CommandLineParser.cs


namespace SevenZip.CommandLineParser
{
	/// <summary>
	/// Kinds of switch the command-line parser distinguishes.
	/// </summary>
	public enum SwitchType
	{
		Simple,
		PostMinus,
		LimitedPostString,
		UnLimitedPostString,
		PostChar
	}
}
