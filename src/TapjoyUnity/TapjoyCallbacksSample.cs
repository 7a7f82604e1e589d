using UnityEngine;

namespace TapjoyUnity
{
// Sample Code
public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
{
	/// <summary>
	/// Only forwards to the base constructor.
	/// </summary>
	public TapjoyCallbacksSample() : base() { }
	
	// Override this method to return the publisher user id before showing Offerwall.
	public override string GetFyberUserId()
	{
		return string.Empty;
	}
}

} // namespace TapjoyUnity
