// Stand-in for UnityEngine.TextAsset (Unity 4 engine): a text file loaded with Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
