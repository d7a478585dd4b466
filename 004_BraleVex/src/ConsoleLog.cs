using Microsoft.Xna.Framework;

namespace BraleVex
{
	/// <summary>
	/// Values rise with severity, from TXTFILE at 0 to FAIL at 4.
	/// </summary>
	public enum ConsoleLevel
	{
		TXTFILE=0,
		DEBUG=1,
		NORM=2,
		WARN=3,
		FAIL=4
	}

	public enum CVarType
	{
		INT=0,
		FLOAT=1,
		VECTOR2=2,
		VECTOR3=3,
		COLOR=4,
		RECTANGLE=5,
		BOOL=6,
		STRING=7
	}
	public enum UsageLevel
	{
		NONE=0,
		DEBUGDEV=1,
		DEV=2,
		NORMAL=3
	}
}
