/// <summary>
/// Ambient mode choices, with None as zero, then Color, Gradient and Spherical.
/// </summary>
public enum TOD_AmbientType
{
    None, Color, Gradient, Spherical
}
