/// <summary>
/// Contract that exposes an object's tags as a plain string array.
/// </summary>
public interface KGFITaggable
{
	string[] GetTags();
}
