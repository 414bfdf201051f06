/// <summary>
/// Where a car bundle comes from: Local ships with the game under streaming assets, Server is
/// downloaded into the persistent data folder.
/// </summary>
public enum AssetType
{
	Local,
	Server
}
