/*
 * Records one snapshot of a loader at a given time: its dig rate, a status with a display colour,
 * and the trucks grouped by what each is doing. The loader and time are fixed at construction.
 * Everything else starts as zero, white, NullCDP or an empty list, and is filled in through
 * setters. AllTrucks merges the six truck groups into a new list each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanbedex.Dralelix.Common
{
    public class LoaderUtilisationTracePoint
    {
        #region Properties, Member Variables

          private CodeDescriptionPair m_loader;
          private DateTime m_traceTime;
          private double m_digRate;
          private List<CodeDescriptionPair> m_queuedTrucks;
          private List<CodeDescriptionPair> m_loadedTrucks;
          private List<CodeDescriptionPair> m_haulingTrucks;
          private List<CodeDescriptionPair> m_qAtDumpTrucks;
          private List<CodeDescriptionPair> m_travelEmptyTrucks;
          private List<CodeDescriptionPair> m_delayedTrucks;
          private Color m_primaryStatusColour;
          /// <summary>
          /// Starts as CodeDescriptionPair.NullCDP rather than null, so PrimaryStatus has a value
          /// before any status is set.
          /// </summary>
          private CodeDescriptionPair m_primaruStatus;

          public LoaderUtilisationTracePoint(CodeDescriptionPair loader, DateTime traceTime)
          {
            m_traceTime = traceTime;
            m_loader = loader;
            m_digRate = 0;
            // Every group list is created here, so a group only becomes null if a setter assigns
            // null.
            m_queuedTrucks = new List<CodeDescriptionPair>();
            m_loadedTrucks = new List<CodeDescriptionPair>();
            m_haulingTrucks = new List<CodeDescriptionPair>();
            m_qAtDumpTrucks = new List<CodeDescriptionPair>();
            m_travelEmptyTrucks = new List<CodeDescriptionPair>();
            m_delayedTrucks = new List<CodeDescriptionPair>();
            m_primaryStatusColour = Color.White;
            m_primaruStatus = CodeDescriptionPair.NullCDP;
          }

          public DateTime TraceTime
          {
            get
            {
              return m_traceTime;
            }
          }

          public CodeDescriptionPair Loader
          {
            get
            {
              return m_loader;
            }
          }

          public double DigRate
          {
            get
            {
              return m_digRate;
            }
            set
            {
              m_digRate = value;
            }
          }

          public CodeDescriptionPair PrimaryStatus
          {
            get
            {
              return m_primaruStatus;
            }
            set
            {
              m_primaruStatus = value;
            }
          }

          public Color PrimaryStatusColour
          {
            get
            {
              return m_primaryStatusColour;
            }
            set
            {
              m_primaryStatusColour = value;
            }
          }

          /// <summary>
          /// The getter returns the live list, so adding to it changes this point. The setter
          /// replaces the reference, after which edits to the old list no longer show here.
          /// </summary>
          public List<CodeDescriptionPair> QueuedTrucks
          {
            get
            {
              return m_queuedTrucks;
            }
            set
            {
              m_queuedTrucks = value;
            }
          }

          public List<CodeDescriptionPair> LoadedTrucks
          {
            get
            {
              return m_loadedTrucks;
            }
            set
            {
              m_loadedTrucks = value;
            }
          }

          public List<CodeDescriptionPair> HaulingTrucks
          {
            get
            {
              return m_haulingTrucks;
            }
            set
            {
              m_haulingTrucks = value;
            }
          }

          public List<CodeDescriptionPair> QueuedAtDumpTrucks
          {
            get
            {
              return m_qAtDumpTrucks;
            }
            set
            {
              m_qAtDumpTrucks = value;
            }
          }

          public List<CodeDescriptionPair> TravellingEmptyTrucks
          {
            get
            {
              return m_travelEmptyTrucks;
            }
            set
            {
              m_travelEmptyTrucks = value;
            }
          }
          public List<CodeDescriptionPair> DelayedTrucks
          {
            get
            {
              return m_delayedTrucks;
            }
            set
            {
              m_delayedTrucks = value;
            }
          }

          public List<CodeDescriptionPair> AllTrucks
          {
            get
            {
              // A new list is built on each read, so adding to or removing from it leaves the
              // groups unchanged. The order is queued, hauling, loaded, queued-at-dump,
              // travelling-empty, then delayed. A truck placed in two groups appears twice.
              List<CodeDescriptionPair> allTrucks = new List<CodeDescriptionPair>();
              // If a setter stored null, AddRange throws and the catch returns only the groups
              // already added. For example, a null HaulingTrucks gives just the queued trucks.
              try
              {
                allTrucks.AddRange(this.QueuedTrucks);
                allTrucks.AddRange(this.HaulingTrucks);
                allTrucks.AddRange(this.LoadedTrucks);
                allTrucks.AddRange(this.QueuedAtDumpTrucks);
                allTrucks.AddRange(this.TravellingEmptyTrucks);
                allTrucks.AddRange(this.DelayedTrucks);
              }
              catch (Exception )
              {
                
              }
              return allTrucks;
            }
          }
        #endregion
    }
}
