/// <summary>
/// Three unique offer tiers ordered Starter 0, Amateur 1, Professional 2.
/// </summary>
public enum UniqueOfferType
{
    Starter,
    Amateur,
    Professional,
}
