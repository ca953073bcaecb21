/*
 * Log severity levels, with underlying values rising from Critical at 0 to Debug at 5.
 */
namespace Pill.POS.Sync.Logics.Logging.Enums
{
	public enum Level
	{
		Critical,
		Error,
		Warning,
		Info,
		Verbose,
		Debug
	}
}
