// Stand-in for Kit.CursorLock (a dev-tools asset): hides the mouse cursor while the dev camera is
// steered; there is no cursor here.
using UnityEngine;

namespace Kit
{
	public class CursorLock : MonoBehaviour
	{
		public void SetHidden(bool hidden) { }
	}
}
