// Stand-in for UnityEngine.KeyCode (Unity 4 engine): the keys the game and its host use, with
// Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		G = 103,
		R = 114,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}
}
