/// <summary>
/// Contract for validation that reports its findings as a KGFMessageList.
/// </summary>
public interface KGFIValidator
{
	KGFMessageList Validate();
}
