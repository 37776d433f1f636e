// Stands in for the Unity engine (UnityEngine.dll): the object model.
namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
	}
}
