/*
 * Caches the current-shift movement total for each measure code, as fetched from the business
 * model, and refreshes each entry at most once a minute. One lock guards both sorted lists, so the
 * staleness check, the fetch and the read happen together within one call. Concurrent callers wait
 * while a fetch runs. On a failure, including a null code or a fetch that throws before the first
 * entry exists, the debug assert reports it and the output stays zero.
 */
using Lanbedex.Dralelix.Common;
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
  public class BMCurrentTotalShiftMovements
  {
    private const int UpdateGranularitySeconds = 60;
    private SortedList<string, DateTime> m_lastUpdateTimeByMeasureCode;
    private SortedList<string, double> m_shiftTotalByMeasureCode;
    private BusinessModel m_bm;
    private object m_syncLock = new object();

    public BMCurrentTotalShiftMovements(BusinessModel bm)
    {
      this.m_bm = bm;
      this.m_lastUpdateTimeByMeasureCode = new SortedList<string, DateTime>();
      this.m_shiftTotalByMeasureCode = new SortedList<string, double>();
    }

    public void GetTotal(string measureCode, out double measureValue)
    {
      measureValue = 0.0;
      try
      {
        bool refreshDue = true;
        lock (this.m_syncLock)
        {
          // An entry is stale when its stamp plus 60 s is earlier than now. For example, if it was
          // stamped at 10:00:00, a call at 10:00:59 reads the cache and a call at 10:01:01 fetches
          // again.
          if (this.m_lastUpdateTimeByMeasureCode.ContainsKey(measureCode))
            refreshDue = this.m_lastUpdateTimeByMeasureCode[measureCode].AddSeconds(60.0) < DateTime.Now;
          if (refreshDue)
          {
            double shiftTotal = this.m_bm.GetTotalMovementsForCurrentShift(measureCode);
            if (this.m_lastUpdateTimeByMeasureCode.ContainsKey(measureCode))
              this.m_lastUpdateTimeByMeasureCode[measureCode] = DateTime.Now;
            else
              this.m_lastUpdateTimeByMeasureCode.Add(measureCode, DateTime.Now);
            if (this.m_shiftTotalByMeasureCode.ContainsKey(measureCode))
              this.m_shiftTotalByMeasureCode[measureCode] = shiftTotal;
            else
              this.m_shiftTotalByMeasureCode.Add(measureCode, shiftTotal);
          }
          measureValue = this.m_shiftTotalByMeasureCode[measureCode];
        }
      }
      catch (Exception ex)
      {
        MMDebug.Assert(false, ex.ToString());
      }
    }
  }
}
