// Stand-in for Unity's UI (namespace UnityEngine.UI): the members that the game's scripts call.
namespace UnityEngine.UI
{
	public class Slider : Component
	{
		public float value;
	}

	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Button : Component
	{
		public Image image;
	}
}
