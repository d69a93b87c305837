using System;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// A single loading measurement. Sorting orders packages by event time only.
    /// </summary>
    public class MaterialPackage : System.IComparable
    {
      public MaterialPackage (long eventHashCode, string loadingUnit, DateTime eventTime, string measureCode, double measureValue)
      {
        m_eventHashCode = eventHashCode;
        m_loadingTime = eventTime;
        m_loadingUnit = loadingUnit;
        m_movementMeasureCode = measureCode;
        m_movementMeasureValue = measureValue;
      }

      /// <summary>
      /// The values are set once in the constructor and exposed only through getters.
      /// </summary>
      private long m_eventHashCode;

      private string m_loadingUnit;

      private DateTime m_loadingTime;

      private double m_movementMeasureValue;

      private string m_movementMeasureCode;


      /// <summary>
      /// Gets the event hash code.
      /// </summary>
      /// <value>The event hash code.</value>
      public long EventHashCode
      {
        get
        {
          return m_eventHashCode;
        }
      }

      /// <summary>
      /// Gets the loading unit.
      /// </summary>
      /// <value>The loading unit.</value>
      public string LoadingUnit
      {
        get
        {
          return m_loadingUnit;
        }
      }

      /// <summary>
      /// Gets the event time.
      /// </summary>
      /// <value>The event time.</value>
      public DateTime EventDateTime
      {
        get
        {
          return m_loadingTime;
        }
      }

      /// <summary>
      /// Gets the value of the measure.
      /// </summary>
      /// <value>The value of the measure.</value>
      public double MeasureValue
      {
        get
        {
          return m_movementMeasureValue;
        }
      }

      /// <summary>
      /// Gets the measure code.
      /// </summary>
      /// <value>The measure code.</value>
      public string MovementCode
      {
        get
        {
          return m_movementMeasureCode;
        }
      }

      #region IComparable Members

      /// <summary>
      /// Throws InvalidCastException for other types and a null reference exception for null.
      /// Packages with equal times compare as 0, so their sorted order is not defined.
      /// </summary>
      public int CompareTo(object obj)
      {
        return this.EventDateTime.CompareTo(((MaterialPackage)obj).EventDateTime);
      }

      #endregion
    }
}
