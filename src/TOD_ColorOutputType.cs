/// <summary>
/// Atmosphere shader output color type.
/// </summary>
public enum TOD_ColorOutputType
{
    /// <summary>
    /// Raw is 0, so an unset output type gives raw color.
    /// </summary>
    Raw, Dithered
}
