/// <summary>
/// The car view; the menu camera orbits the garage car while it is current.
/// </summary>
public class UIViewCarState : UINormalState
{
	public static string StateName = "UIViewCarState";

	public override string Key()
	{
		return StateName;
	}
}
