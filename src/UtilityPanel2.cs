/// <summary>
/// Adds nothing and inherits all panel and purchase handling from MarketCardPanel2.
/// </summary>
public class UtilityPanel2 : MarketCardPanel2
{
}
