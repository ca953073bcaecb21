/*
 * Lists two kinds of trial limit: elapsed days or runtime minutes.
 */
namespace joaXm8fI2kiUwysy7X
{
	internal enum TrialLimitKind
	{
		Trial_Days,
		Runtime_Minutes
	}
}
