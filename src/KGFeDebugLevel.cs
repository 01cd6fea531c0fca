/// <summary>
/// Debug levels ordered from eAll at zero up to eOff at six.
/// </summary>
public enum KGFeDebugLevel
{
	eAll,
	eDebug,
	eInfo,
	eWarning,
	eError,
	eFatal,
	eOff
}
