/// <summary>
/// Outcome of a download.
/// </summary>
public enum ErrorCode
{
	OK,
	Failed
}
