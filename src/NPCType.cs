/// <summary>
/// Kind of a traffic car. Only one Trunk may drive at a time, and hitting it always wrecks the
/// player.
/// </summary>
public enum NPCType
{
	Car,
	Trunk,
}
