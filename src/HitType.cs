/// <summary>
/// Eleven hit kinds numbered 0 to 10, with Default last.
/// </summary>
public enum HitType
{
	WoodHit,
	StoneHit,
	ThrowingStone,
	BoneArrows_missle,
	IronArrows_missle,
	SteelArrows_missle,
	RadCan,
	RevolverAmmo_missle,
	TurretBullet,
	HandStone,
	Default
}
