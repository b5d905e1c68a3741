// Stand-in for the avatar system's AnimalAccessoryAttachPoint: where on the animal an accessory sits.

/// <summary>
/// Attach points of accessories. All stands for every point (ClearAccessories(All) clears them all;
/// the menu uses it for "no slot chosen"). The names are save keys, so they must not change.
/// </summary>
public enum AnimalAccessoryAttachPoint
{
	Head,
	Back,
	Feet,
	Hands,
	All
}
