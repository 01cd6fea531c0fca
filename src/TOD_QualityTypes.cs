/// <summary>
/// Atmosphere shader pass type.
/// </summary>
public enum TOD_SkyQualityType
{
    /// <summary>
    /// PerVertex is 0 and therefore the default pass type.
    /// </summary>
    PerVertex, PerPixel
}

/// <summary>
/// Cloud mesh quality level.
/// </summary>
public enum TOD_CloudQualityType
{
    /// <summary>
    /// Low is 0 in each quality enum.
    /// </summary>
    Low, Medium, High
}

/// <summary>
/// Starfield mesh quality level.
/// </summary>
public enum TOD_StarQualityType
{
    Low, Medium, High
}

/// <summary>
/// Clouds and starfield mesh sizes level.
/// </summary>
public enum TOD_MeshQualityType
{
    Low, Medium, High
}
