/// <summary>
/// Fog mode choices, with None as the zero default, then Color and Directional.
/// </summary>
public enum TOD_FogType
{
    None, Color, Directional
}
