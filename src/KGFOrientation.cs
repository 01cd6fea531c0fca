/// <summary>
/// Two-value orientation enum, with Horizontal as zero and Vertical as one.
/// </summary>
public enum KGFOrientation
{
	Horizontal, 
	Vertical
}
