/// <summary>
/// The ghost snowman shown while the player places one.
/// </summary>
public class PlacingSnowman : PlacingBuilding
{
}
