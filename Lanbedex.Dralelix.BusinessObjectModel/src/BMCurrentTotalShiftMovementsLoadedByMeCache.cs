/*
 * Holds one cached set of totals, keyed by measure code, for loads not yet dumped from the current
 * shift's start onward. The set comes from the business object's move data and is refreshed for
 * all codes together at most every 180 seconds. Callers receive a copy built under the lock, so
 * changing it never touches the cache. On a failure the output stays an empty dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class BMCurrentTotalShiftMovementsLoadedByMeCache
    {
        private const int UpdateGranularitySeconds = 180;
        private DateTime m_lastUpdateTime;
        private Dictionary<string, double> m_shiftTotalByMeasureCode;
        private BusinessObject m_bo;
        private object m_syncLock = new object();

        public BMCurrentTotalShiftMovementsLoadedByMeCache(BusinessObject bo)
        {
            m_bo = bo;
            // MinValue forces a refresh on the first call.
            m_lastUpdateTime = DateTime.MinValue;
            m_shiftTotalByMeasureCode = new Dictionary<string, double>();
        }

        public void GetTotal(Shift currentShift, out Dictionary<string, double> totalsByMeasureCode)
        {
            totalsByMeasureCode = new Dictionary<string, double>();
            try
            {
                bool refreshDue = true;
                lock (m_syncLock)
                {
                    refreshDue = m_lastUpdateTime.AddSeconds(180.0) < DateTime.Now;
                    if (refreshDue)
                    {
                        // Without a shift no query runs, but the stamp still advances. The
                        // previous totals, which are empty at first, are then served for another
                        // 180 seconds.
                        if (null != currentShift)
                            m_bo.MoveData.GetTotalQuantityOfDumpsLoadedButNotDumpedByMe("--?--", null, null, currentShift.ShiftStartDateTime, DateTime.MaxValue, out m_shiftTotalByMeasureCode);
                        m_lastUpdateTime = DateTime.Now;
                    }
                    totalsByMeasureCode = new Dictionary<string, double>(m_shiftTotalByMeasureCode);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
        }
    }
}
