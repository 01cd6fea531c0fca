/// <summary>
/// Moon position type.
/// </summary>
public enum TOD_MoonPositionType
{
    /// <summary>
    /// OppositeToSun is 0 and the default; Static likewise below.
    /// </summary>
    OppositeToSun, Realistic
}

/// <summary>
/// Stars animation type.
/// </summary>
public enum TOD_StarsPositionType
{
    Static, Rotating
}
