/*
 * Holds one position fix: coordinates, satellite count, fix quality, dilution values and
 * cumulative distance. It adds plane-geometry helpers for distance, speed, bearing and offset
 * correction, and converts between GpsFix and small integers. Several fields are NonSerialized.
 * The long-named properties, except IsLocallyGeneratedEvent, are XmlIgnore, and the short alias
 * properties at the end forward to them, so XML output uses the alias names. Ordering uses
 * EventTime while equality uses EventHashCode, so two readings can be equal yet differently timed.
 */
using System;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for PositionReading.
	/// </summary>
	[SerializableAttribute()]
	[CompactFormatter.Attributes.Serializable]
	public class PositionReading : IComparable
	{
		public const string NOTAPPLICABLE = "NotApplicable";

		/// <summary>
		/// These NonSerialized fields are dropped by runtime binary serialisation and come back at
		/// their type defaults: zero, false, or DateTime.MinValue for the event time.
		/// </summary>
		[NonSerialized]
		private long m_eventHashCode;
		[NonSerialized]
		private bool m_isAnEditedEvent;
		[NonSerialized]
		private bool m_isLocallyGeneratedEvent;
		
		private double m_xPosition;
		private double m_yPosition;
		private double m_zPosition;
		private int m_visibleSatellites;
		[NonSerialized]
		private int m_positionAccuracy;
		private GpsFix m_gpsFix;
		[NonSerialized]
		private double m_horizontalDilutionOfPrecision;
		[NonSerialized]
		private double m_verticalDilutionOfPrecision;
		private double m_cumulativeDistance;
		[NonSerialized]
		private DateTime m_eventTime = DateTime.MinValue;
		private string m_positionSystem = "";

		public PositionReading()
		{
		}

		/// <summary>
		/// Leaves EventHashCode at zero and EventTime at MinValue. Equals therefore treats any two
		/// readings built this way, and never given a hash code, as equal.
		/// </summary>
		public PositionReading(double XCoord, double YCoord, double ZCoord, int visibleSatellites, string positionSystem, int positionAccuracy, GpsFix gpsFix,
			double horizontalDilutionOfPrecision, double verticalDilutionOfPrecision, double cumulativeDistance, bool isAnEditedEvent)
		{
			m_xPosition = XCoord;
			m_yPosition = YCoord;
			m_zPosition = ZCoord;
			m_visibleSatellites = visibleSatellites;
			m_positionSystem = positionSystem;
			m_positionAccuracy = positionAccuracy;
			m_gpsFix = gpsFix;
			m_horizontalDilutionOfPrecision = horizontalDilutionOfPrecision;
			m_verticalDilutionOfPrecision = verticalDilutionOfPrecision;
			m_cumulativeDistance = cumulativeDistance;
			m_isAnEditedEvent = isAnEditedEvent;
			m_eventTime = DateTime.MinValue;
			m_isLocallyGeneratedEvent = false;
		}

		public bool IsLocallyGeneratedEvent {
			get{
				return m_isLocallyGeneratedEvent;
			}
			set{
				m_isLocallyGeneratedEvent = value;
			}
		}

		/// <summary>
		/// Copies the source's coordinates, quality figures, cumulative distance, hash code, event
		/// time and locally-generated flag. A null source throws NullReferenceException.
		/// </summary>
		public PositionReading(PositionReading source)
		{
			m_xPosition = source.m_xPosition;
			m_yPosition = source.m_yPosition;
			m_zPosition = source.m_zPosition;
			m_visibleSatellites = source.m_visibleSatellites;
			m_positionSystem = source.m_positionSystem;
			m_positionAccuracy = source.m_positionAccuracy;
			m_gpsFix = source.m_gpsFix;
			m_horizontalDilutionOfPrecision = source.m_horizontalDilutionOfPrecision;
			m_verticalDilutionOfPrecision = source.m_verticalDilutionOfPrecision;
			m_cumulativeDistance = source.CumulativeDistance;
			
			m_eventHashCode = source.m_eventHashCode;
			m_eventTime = source.m_eventTime;
			m_isLocallyGeneratedEvent = source.m_isLocallyGeneratedEvent;
		}

		//======================================
		[XmlIgnore]
		public DateTime EventTime
		{
			get
			{
				return m_eventTime;
			}
			set
			{
				m_eventTime = value;
			}
		}

		[XmlIgnore]
		public virtual bool IsEditedEvent
		{
			get
			{
				return m_isAnEditedEvent;
			}
			set
			{
				m_isAnEditedEvent = value;
			}
		}

		[XmlIgnore]
		public long EventHashCode
		{
			get
			{
				return m_eventHashCode;
			}
			set
			{
				m_eventHashCode = value;
			}
		}

		[XmlIgnore]
		public double XPosition
		{
			get
			{
				return m_xPosition;
			}
			set
			{
				m_xPosition = value;
			}
		}
		[XmlIgnore]
		public double YPosition
		{
			get
			{
				return m_yPosition;
			}
			set
			{
				m_yPosition = value;
			}
		}
		[XmlIgnore]
		public double ZPosition
		{
			get
			{
				return m_zPosition;
			}
			set
			{
				m_zPosition = value;
			}
		}
		[XmlIgnore]
		public int VisibleSatellites
		{
			get
			{
				return m_visibleSatellites;
			}
			set
			{
				m_visibleSatellites = value;
			}
		}
		[XmlIgnore]
		public string PositionSystem
		{
			get
			{
				return m_positionSystem;
			}
			set
			{
				m_positionSystem = value;
			}
		}
		[XmlIgnore]
		public int PositionAccuracy
		{
			get
			{
				return m_positionAccuracy;
			}
			set
			{
				m_positionAccuracy = value;
			}
		}
		[XmlIgnore]
		public GpsFix GpsFix
		{
			get
			{
				return m_gpsFix;
			}
			set
			{
				m_gpsFix = value;
			}
		}
		[XmlIgnore]
		public double HorizontalDilutionOfPrecision
		{
			get
			{
				return m_horizontalDilutionOfPrecision;
			}
			set
			{
				m_horizontalDilutionOfPrecision = value;
			}
		}
		[XmlIgnore]
		public double VerticalDilutionOfPrecision
		{
			get
			{
				return m_verticalDilutionOfPrecision;
			}
			set
			{
				m_verticalDilutionOfPrecision = value;
			}
		}
		[XmlIgnore]
		public double CumulativeDistance
		{
			get
			{
				return m_cumulativeDistance;
			}
			set
			{
				m_cumulativeDistance = value;
			}
		}


		//====================================
		#region Implementation of IComparable

		public int CompareTo(object obj)
		{
			// Orders by EventTime only, earliest first. A null argument throws
			// NullReferenceException, and any other type throws InvalidCastException.
			return m_eventTime.CompareTo(((PositionReading)obj).m_eventTime);
		}
		#endregion

		#region Implementation of Object
		public override string ToString()
		{
			// (16012512.53,2611001.22,5200.00)
			string temp = "";

			// Uses the current culture, so the decimal separator may not be a dot. Z is shown, but
			// the distance helpers ignore it.
			temp = "(" + this.XPosition.ToString ("0.00") + "," + this.YPosition.ToString("0.00") + "," + this.ZPosition.ToString("0.00") + ")";

			return temp;
		}

		/// <summary>
		/// Planar squared distance, with no square root; dx 3 and dy 4 give 25. A null argument
		/// returns 0, the same as an identical position.
		/// </summary>
		public double Get2DSquaredDistance ( PositionReading pos )
		{
			if (pos == null) {
				return 0.0;
			} else {
				double deltaX = 0.0;
				double deltY = 0.0;
				double result = 0.0;

				deltaX	= this.XPosition - pos.XPosition;
				deltY	= this.YPosition - pos.YPosition;
				result	= (deltaX * deltaX) + (deltY * deltY);

				return result;
			}
		}

		/// <summary>
		/// Same sum as Get2DSquaredDistance, then Math.Sqrt, so dx 3 and dy 4 give 5. A null
		/// argument returns 0.
		/// </summary>
		public double Get2DDistance ( PositionReading pos )
		{
			if (pos == null) {
				return 0.0;
			} else {
				double deltaX = 0.0;
				double deltY = 0.0;
				double result = 0.0;

				deltaX	= this.XPosition - pos.XPosition;
				deltY	= this.YPosition - pos.YPosition;
				result	= (deltaX * deltaX) + (deltY * deltY);

				return Math.Sqrt (result);
			}
		}

		/// <summary>
		/// Divides distance by the absolute time gap in seconds, so argument order does not matter:
		/// 5 units over 2 s gives 2.5. Equal times give 0 instead of dividing by zero. A null pos
		/// still throws when its EventTime is read.
		/// </summary>
		public double Get2DSpeed ( PositionReading pos )
		{
			double distance = this.Get2DDistance(pos);
			TimeSpan evDiff = this.EventTime - pos.EventTime;

			double speed = 0.0;
			if (Math.Abs(evDiff.TotalSeconds) > 0) {
				speed =  distance / Math.Abs(evDiff.TotalSeconds);
			}

			return speed;
		}

		/// <summary>
		/// Bearing from this reading to pos, in degrees, measured from +Y toward +X. It returns
		/// NegativeInfinity when the two times are equal or the speed is below 0.1 units per
		/// second.
		/// </summary>
		public double Get2DBearing ( PositionReading pos )
		{
			double deltaX = pos.XPosition - this.XPosition;
			double deltaY = pos.YPosition - this.YPosition;
			double distance = this.Get2DDistance(pos);
			TimeSpan eventTimeDifference = pos.EventTime - this.EventTime;
			if (eventTimeDifference.TotalSeconds == 0) {
				return double.NegativeInfinity; 
			}

			// The time gap is signed here. If pos is earlier than this reading, speed is negative
			// and the method returns NegativeInfinity, so pos must be the later reading.
			double speed = distance / eventTimeDifference.TotalSeconds;

			if (speed < 0.1) {
				return double.NegativeInfinity;
			}

			double bearing = double.NegativeInfinity;

			// lets see if deltaY is zero, in which case the truck is going horizontal and the next loop will
			// chuck divide by zero
			if (deltaY == 0)
			{
				// Pure X movement returns 90 when dx is 0 or more and -90 when dx is negative. A
				// zero dx cannot reach this point, because its speed would already be 0.
				if (deltaX < 0)
				{
					return -90;
				}
				else
				{
					return 90;
				}
			}

			double ratio = (deltaX / deltaY);

			// Atan only covers -90 to 90 degrees, which is right when dy is positive. The two
			// steps below move the southern quadrants: dx -1, dy -1 gives 45 - 180 = -135; dx 1,
			// dy -1 gives -45 + 180 = 135; dx 0, dy -1 gives 180. Results lie in (-180, 180].
			bearing = Math.Atan(ratio);

			bearing = bearing * 180 / Math.PI;

			// we now have the bearing in degrees but need to adjust for the quadrant we are in

			if ((deltaX < 0) && (deltaY < 0)) { 
				bearing = bearing - 180;
			}

			if ((deltaX >= 0) && (deltaY < 0)) {
				bearing = bearing + 180;
			}

			return bearing;
		}

		/// <summary>
		/// Shifts X and Y by a forwards offset along travelBearing and a left offset along
		/// travelBearing minus 90 degrees. Sin gives X and cos gives Y, matching Get2DBearing.
		/// Example: bearing 0, forwards 2, left 1 moves (x, y) to (x - 1, y + 2). Negative offsets
		/// move backwards or right. Z is left unchanged.
		/// </summary>
		public void Apply2DCorrection ( double travelBearing, double offsetVectorLeft, double offsetVectorForwards )
		{
			try
			{
				double adjustedX = 0.0;
				double adjustedY = 0.0;

				double adjustmentBearing = ((travelBearing * Math.PI) / 180);	// radians

				adjustedY = m_yPosition;
				adjustedX = m_xPosition;

				// forwards vector
				double xAdj = Math.Sin(adjustmentBearing) * offsetVectorForwards;
				double yAdj = Math.Cos(adjustmentBearing) * offsetVectorForwards;

				adjustedY += yAdj;
				adjustedX += xAdj;

				// now calculate the left adjustment vector by subtracting 90 degrees from the angle
				// and handing the distance to the function
				adjustmentBearing -= (Math.PI / 2);

				xAdj = Math.Sin(adjustmentBearing) * offsetVectorLeft;
				yAdj = Math.Cos(adjustmentBearing) * offsetVectorLeft;
			
				adjustedY += yAdj;
				adjustedX += xAdj;

				m_xPosition = adjustedX;
				m_yPosition = adjustedY;
			}
			catch( Exception )
			{
				throw;
			}
		}

		/// <summary>
		/// Compares EventHashCode only, ignoring coordinates and time. Anything that is not a
		/// PositionReading, null included, falls through to reference equality and is never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is PositionReading)
			{
				return m_eventHashCode.Equals(((PositionReading)obj).m_eventHashCode);
			}
			else
			{
				return base.Equals (obj);
			}

		}

		#endregion

		#region utility methods
		/// <summary>
		/// Inverse of ConvertIntToGPSFix. Unrecognised values map to 0, so a round trip turns them
		/// into Unknown.
		/// </summary>
		public static int ConvertGPSFixToInt ( GpsFix typeToConvert )
		{
			int result = 0;
			switch (typeToConvert)
			{
				case GpsFix.Fix2D:
					result = 2;
					break;
				case GpsFix.Fix3D:
					result = 3;
					break;
				case GpsFix.NoFix:
					result = 1;
					break;
				case GpsFix.Unknown:
					result = 0;
					break;
			default:
					result = 0;		// 0 = unknown, 1 = nofix, 2 = 2d 3 = 3d
				break;
			}
			return result;
		}

		/// <summary>
		/// Any integer outside 0 to 3, such as -1 or 7, becomes Unknown.
		/// </summary>
		public static GpsFix ConvertIntToGPSFix ( int integerToConvert )
		{
			GpsFix result = GpsFix.Unknown;
			switch(integerToConvert)
			{
				case 0:
					result = GpsFix.Unknown;
					break;
				case 1:
					result = GpsFix.NoFix;
					break;
				case 2:
					result = GpsFix.Fix2D;
					break;
				case 3:
					result = GpsFix.Fix3D;
					break;
				default:
					result = GpsFix.Unknown;
					break;
			}
			return result;
		}

		#endregion

		//alias property names
	
		public System.DateTime ET
		{
			// These short aliases forward to the XmlIgnore long properties, giving XML
			// serialisation compact names. Event time, edited flag and hash code therefore reach
			// XML even though binary serialisation drops their fields.
			get
			{
				return EventTime;
			}
			set
			{
				EventTime = value;
			}
		}

		/// <summary>
		/// EE calls IsEditedEvent, so a subclass override of IsEditedEvent is seen through EE as
		/// well.
		/// </summary>
		public virtual bool EE
		{
			get
			{
				return IsEditedEvent;
			}
			set
			{
				IsEditedEvent = value;
			}
		}

		public  long HC
		{
			get
			{
				return EventHashCode;
			}
			set
			{
				EventHashCode = value;
			}
		}

		public  double X
		{
			get
			{
				return XPosition;
			}
			set
			{
				XPosition = value;
			}
		}
		public  double Y
		{
			get
			{
				return YPosition;
			}
			set
			{
				YPosition = value;
			}
		}
		public  double Z
		{
			get
			{
				return ZPosition;
			}
			set
			{
				ZPosition = value;
			}
		}
		public  int	Sats
		{
			get
			{
				return VisibleSatellites;
			}
			set
			{
				VisibleSatellites = value;
			}
		}
		public  string	PS
		{
			get
			{
				return PositionSystem;
			}
			set
			{
				PositionSystem = value;
			}
		}
		public  int	Acc
		{
			get
			{
				return PositionAccuracy;
			}
			set
			{
				PositionAccuracy = value;
			}
		}
		public  GpsFix	Fix
		{
			get
			{
				return GpsFix;
			}
			set
			{
				GpsFix = value;
			}
		}

		public  double HDOP
		{
			get
			{
				return HorizontalDilutionOfPrecision;
			}
			set
			{
				HorizontalDilutionOfPrecision = value;
			}
		}

		public  double VDOP
		{
			get
			{
				return VerticalDilutionOfPrecision;
			}
			set
			{
				VerticalDilutionOfPrecision = value;
			}
		}


		public  double Dist
		{
			get
			{
				return CumulativeDistance;
			}
			set
			{
				CumulativeDistance = value;
			}
		}


	}
}
