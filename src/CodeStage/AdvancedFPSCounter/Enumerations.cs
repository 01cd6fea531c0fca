/*
 * Two byte-backed enums: three FPS severity levels and three operation modes.
 */
namespace CodeStage.AdvancedFPSCounter
{
	public enum FPSLevel : byte
	{
		Normal,
		Warning,
		Critical
	}

	public enum OperationMode : byte
	{
		Disabled,
		Background,
		Normal
	}
}
