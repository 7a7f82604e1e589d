// Stand-in for PathologicalGames.SpawnPoolsDict (the PoolManager plug-in's dictionary of spawn
// pools): the game only creates it, in PoolManager.Pools, and spawns nothing from pools.
namespace PathologicalGames
{
	public class SpawnPoolsDict
	{
	}
}
