// Stand-in for the LZMA SDK's SevenZip.CoderPropID (7-Zip C# port): the game only names the type,
// in its own SevenZip interfaces, so no identifiers are declared.
namespace SevenZip
{
	public enum CoderPropID
	{
	}
}
