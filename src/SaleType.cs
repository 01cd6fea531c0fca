/// <summary>
/// Sale size enum with None as the zero default, then Small and Big.
/// </summary>
public enum SaleType
{
    None,
    Small,
    Big
}
