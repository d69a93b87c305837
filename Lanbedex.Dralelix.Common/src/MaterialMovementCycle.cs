/*
 * Describes one haul cycle: the hauling unit, where and when it dumped and how much, the source
 * location and material, and the loads that made up the cycle. Each load is a nested CycleLoads
 * holding a location, unit, time and quantity. Both types only hold data: every property is a
 * plain get/set with no checks or derived values. Times start at DateTime.MinValue, quantities at
 * zero, and most strings as empty.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common
{
    public class MaterialMovementCycle
    {
        #region Class Definitions

        /// <summary>
        /// A new load has empty codes, DateTime.MinValue and a zero quantity until its setters are
        /// called.
        /// </summary>
        public class CycleLoads
        {
            private string m_loadingLocationCode;
            private string m_loadingUnitCode;
            private DateTime m_loadingTime;
            private double m_loadingQuantity;

            public CycleLoads()
            {
                m_loadingLocationCode = "";
                m_loadingUnitCode = "";
                m_loadingTime = DateTime.MinValue;
                m_loadingQuantity = 0;
            }

            public string LoadingLocation
            {
                get { return m_loadingLocationCode; }
                set { m_loadingLocationCode = value; }
            }

            public string LoadingUnit
            {
                get { return m_loadingUnitCode; }
                set { m_loadingUnitCode = value; }
            }

            public DateTime LoadTime
            {
                get { return m_loadingTime; }
                set { m_loadingTime = value; }
            }

            public double LoadQuantity
            {
                get { return m_loadingQuantity; }
                set { m_loadingQuantity = value; }
            }
        }

        #endregion

        #region Properties, Member Variables

          private string m_haulingUnitCode;
          
          private string m_dumpLocationCode;

          private string m_measureCode;

          private DateTime m_dumpTime;

          private double m_dumpQuantity;

          private List<CycleLoads> m_relatedLoads;

          /// <summary>
          /// Backs PreviousDumpTime, so the previous dump time is treated as the start of this
          /// cycle.
          /// </summary>
          private DateTime m_cycleStartTime;

          private string m_sourceLocationCode;

          private string m_sourceMaterialCode;

          private double m_reportedQuantity;

          /// <summary>
          /// m_sourceMaterialCode is not set here, so MaterialCode returns null until assigned,
          /// unlike the other string properties. m_reportedQuantity starts at zero.
          /// </summary>
          public MaterialMovementCycle()
          {
            m_haulingUnitCode = "";
            m_dumpLocationCode = "";
            m_dumpTime = DateTime.MinValue;
            m_dumpQuantity = 0;
            // Loads starts as an empty list, but its setter accepts any list, including null.
            m_relatedLoads = new List<CycleLoads>();
            m_cycleStartTime = DateTime.MinValue;
            m_measureCode = "";
            m_sourceLocationCode = "";
          }

          public string HaulingUnitCode
          {
            get
            {
              return m_haulingUnitCode;
            }
            set
            {
              m_haulingUnitCode = value;
            }
          }

          public string DumpLocationCode
          {
            get
            {
              return m_dumpLocationCode;
            }
            set
            {
              m_dumpLocationCode = value;
            }
          }

          public string MeasureCode
          {
            get
            {
              return m_measureCode;
            }
            set
            {
              m_measureCode = value;
            }
          }

          public double DumpQuantity
          {
            get
            {
              return m_dumpQuantity;
            }
            set
            {
              m_dumpQuantity = value;
            }
          }

          public DateTime DumpTime
          {
            get
            {
              return m_dumpTime;
            }
            set
            {
              m_dumpTime = value;
            }
          }

          public DateTime PreviousDumpTime
          {
            get
            {
              return m_cycleStartTime;
            }
            set
            {
              m_cycleStartTime = value;
            }
          }

          /// <summary>
          /// The getter returns the live list, so callers add loads to it directly. The setter
          /// swaps in a different list.
          /// </summary>
          public List<CycleLoads> Loads
          {
            get
            {
              return m_relatedLoads;
            }
            set
            {
              m_relatedLoads = value;
            }
          }

          public string SourceLocationCode
          {
            get
            {
              return m_sourceLocationCode;
            }
            set
            {
              m_sourceLocationCode = value;
            }
          }

          public string MaterialCode
          {
            get
            {
              return m_sourceMaterialCode;
            }
            set
            {
              m_sourceMaterialCode = value;
            }
          }

          /// <summary>
          /// ReportedQuantity is stored separately from DumpQuantity; nothing in this class keeps
          /// the two in step.
          /// </summary>
          public double ReportedQuantity
          {
            get
            {
              return m_reportedQuantity;
            }
            set
            {
              m_reportedQuantity = value;
            }
          }

        #endregion
    }
}
