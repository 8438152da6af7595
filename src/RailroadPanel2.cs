/// <summary>
/// Adds nothing and inherits all panel and purchase handling from MarketCardPanel2.
/// </summary>
public class RailroadPanel2 : MarketCardPanel2
{
}
