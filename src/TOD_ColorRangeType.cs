/// <summary>
/// Atmosphere shader input/output range type (HDR/LDR).
/// </summary>
public enum TOD_ColorRangeType
{
    /// <summary>
    /// Auto is 0, so an unset range resolves to Auto.
    /// </summary>
    Auto, HDR, LDR
}

/// <summary>
/// Atmosphere shader color space type.
/// </summary>
public enum TOD_ColorSpaceType
{
    Auto, Linear, Gamma
}
