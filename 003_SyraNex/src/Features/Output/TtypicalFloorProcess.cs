/*
 * Holds a class with only a parameterless constructor and no members.
 */
using static SyraNex.Features.Output.Level;

namespace SyraNex.Features.Output
{
	public class TtypicalFloorProcess
	{
		public TtypicalFloorProcess() { }
	}
}
