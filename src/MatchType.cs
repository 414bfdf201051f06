/// <summary>
/// Match kinds named by XGameConfigs.GetMatchTypeName.
/// </summary>
public enum MatchType
{
	Classic,
	Elimination,
	OneVsOne,
	TimeTrail,
	TestDrive,
}
