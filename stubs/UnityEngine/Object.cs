// Stand-in for UnityEngine.Object: the base of every engine object (issue 'Engine stand-in' fills
// in the object model).
namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
	}
}
