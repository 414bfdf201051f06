/// <summary>
/// The car shop; the menu camera sweeps between its two shop poses while it is current.
/// </summary>
public class UICarShopState : UINormalState
{
	public static string StateName = "UICarShopState";

	public override string Key()
	{
		return StateName;
	}
}
