/*
 * Defines event category codes as integers spaced 256 apart, from 256 to 3584, plus ALL at 65535
 * and UNKNOWN at 0.
 */
using System.Resources;
using CompactFormatter;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	public enum EventCategoryCode : int
	{
		ALLOCATION = 256,
		MEASURE = 512,
		ATTRIBUTE = 768,
		STATUS = 1024,
		POSITION = 1280,
		GRADE = 1536,
		TARGET = 1792,
		COMMENT = 2048,
		NOTIFICATION = 2304,
		SYSTEM = 2560,
		ALARM = 2816,
		CALIBRATION = 3072,
		TEXT = 3328,
		SIC = 3584,
		ALL = 65535,
		UNKNOWN = 0
	}
}
