// Stand-ins for small UnityEngine enums (Unity 4 engine): SendMessageOptions, Space,
// ScreenOrientation, RuntimePlatform, NetworkReachability.
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { Self }

	public enum ScreenOrientation { Portrait, LandscapeLeft }

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
