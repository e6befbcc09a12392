/*
 * Singleton that parses the Data/Resources text asset as JSON when it is constructed.
 */
using UnityEngine;

public class MiningDataSystem : BaseDataSystem<MiningDataSystem>
{
	public MiningDataSystem()
	{
		Parse("Data/Resources");
	}
}
