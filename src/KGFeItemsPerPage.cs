/// <summary>
/// Page sizes whose underlying values equal the count, so e25 casts to 25.
/// </summary>
public enum KGFeItemsPerPage
{
	e10 = 10,
	e25 = 25,
	e50 = 50,
	e100 = 100,
	e250 = 250,
	e500 = 500
}
