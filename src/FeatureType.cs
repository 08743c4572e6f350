/// <summary>
/// Terrain feature kinds: Mountains 0, Hills 1 and Plateaus 2; Mountains is default.
/// </summary>
public enum FeatureType
{
    Mountains,
    Hills,
    Plateaus
}
