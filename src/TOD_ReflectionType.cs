/// <summary>
/// Reflection choice between None, the zero default, and Cubemap.
/// </summary>
public enum TOD_ReflectionType
{
    None, Cubemap
}
