public enum TileType
{
	None,
	Simple,
	SimpleRegion,
	SimpleRegion2,
	Custom,
	Radiostation,
	Warehouse,
	SideQuest,
	SideQuest2,
	PowerStation,
	Anomaly,
	Anomaly2
}
