// Stand-in for UnityEngine.KeyCode (Unity 4 engine): the keys the game and its host use, with
// Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		G = 103,
	}
}
