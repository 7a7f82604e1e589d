using UnityEngine;

namespace TTB.Views
{
	/// <summary>
	/// One step of a CharacterView's path: the spot to reach, and the facing and animation the
	/// character takes on arriving there, which it keeps while walking on to the next step. A
	/// teleport step puts the character on its spot at once instead of walking there. Steps are
	/// changed in place (TraderView moves its recommend spots aside), so a walk under way follows
	/// the change.
	/// </summary>
	public class CharacterPathObject
	{
		public IsoSpot IsoSpot;
		public string AnimationName;
		public Vector3 Facing;
		public bool Teleport;

		public CharacterPathObject(IsoSpot isoSpot, string animationName, Vector3 facing, bool teleport = false)
		{
			Update(isoSpot, animationName, facing);
			Teleport = teleport;
		}

		public void Update(IsoSpot isoSpot, string animationName, Vector3 facing)
		{
			IsoSpot = isoSpot;
			AnimationName = animationName;
			Facing = facing;
		}
	}
}
