/*
 * Declares the value kinds a console variable may hold and the numbered usage levels.
 */
using Microsoft.Xna.Framework;

namespace BraleVex
{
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
