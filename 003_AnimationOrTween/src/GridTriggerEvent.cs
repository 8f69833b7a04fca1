/*
 * Flags enum where Enter is 1 and Exit 4, so Enter | Exit gives 5.
 */
using System;

[Flags]
public enum GridTriggerEvent
{
	Enter = 1,
	Exit = 4
}
