/// <summary>
/// The ghost snowfort shown while the player places one.
/// </summary>
public class PlacingSnowfort : PlacingBuilding
{
}
