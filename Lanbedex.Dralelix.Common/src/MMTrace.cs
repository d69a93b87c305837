/*
 * Provides category-filtered tracing through System.Diagnostics.Trace, with its switches loaded
 * from and saved to a machine-wide TracingConfiguration through ConfigurationManager. Every full
 * Trace* overload first reads ApplicationTracing, which loads the settings on first use or after
 * the watched TracingConfiguration.xml changes. It then checks the category switch, passes the
 * message through ValidateRolloverTime, and finally prefixes the thread id and writes. Loading the
 * settings also adds or removes an event log listener and a daily text file listener. The text
 * file is replaced at local midnight, and messages traced during that switch are queued as
 * TraceMessageTriple objects and replayed afterwards.
 */
namespace Lanbedex.Dralelix.Common
{
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Collections.Generic;

  /// <summary>
  /// Categorised application tracing to the event log and rolling text log files.
  /// </summary>
  public class MMTrace
  {
    /// <summary>
    /// Master switch, read through ApplicationTracing. While it is false, every full Trace*
    /// overload returns before any other check.
    /// </summary>
    private static bool m_applicationTracing = false;
    /// <summary>
    /// This value is only loaded, returned and saved here. No tracing path in this class reads it.
    /// </summary>
    private static bool m_remoteClientTracing = false;
    /// <summary>
    /// Set once ApplyTracingSettings has run, and cleared by the file watcher so that the next
    /// EnsureTraceSettingsRead reloads. It starts false, so the first read of ApplicationTracing
    /// loads the configuration.
    /// </summary>
    private static bool m_configFileRead = false;
    /// <summary>
    /// Per-category switches, all on by default, matching the defaults in TracingConfiguration's
    /// constructor. GetTraceCategorySwitchState picks one of them after SwitchCategory folds the
    /// unlisted categories into General.
    /// </summary>
    private static bool m_categoryCommunications = true;
    private static bool m_categoryDbWriter = true;
    private static bool m_categorySubscriptionWriter = true;
    private static bool m_categoryGeneral = true;
    private static bool m_categoryMdu = true;
    private static bool m_categoryBusinessModel = true;
    private static bool m_categoryDataAcquisition = true;
    private static bool m_categoryEventEditor = true;
    private static bool m_categoryBlockModelLookup = true;
    private static bool m_categoryEventPlayback = true;

    /// <summary>
    /// Whether the event log and text file listeners should exist. Only ApplyTracingSettings
    /// changes these flags, from the loaded configuration, and UpdateTraceListeners acts on them.
    /// </summary>
    private static bool m_enableTraceListenerEventLog = false;
    private static bool m_enableTraceListenerTextFile = false;

    /// <summary>
    /// Position returned by Trace.Listeners.Add for each listener this class added, or -1 when it
    /// holds none. UpdateTraceListeners uses -1 to decide whether to add a listener.
    /// </summary>
    private static int m_indexTraceListenerEventLog = -1;
    private static int m_indexTraceListenerTextFile = -1;

    private static bool m_categoryEventGenerator = true;

    /// <summary>
    /// Age limit used by DeleteOldLogs. When a text listener is added, any file created at or
    /// before midnight today minus this many days is deleted.
    /// </summary>
    private const int MAX_DAYS_TO_KEEP_LOGS = 5;

    /// <summary>
    /// This is the rollover date-time group for when th date changes.
    /// </summary>
    private static DateTime m_rollOverTime;

    /// <summary>
    /// Messages that arrived while the text log was being replaced, kept in arrival order. The list
    /// also serves as the lock object for the rollover handshake in ValidateRolloverTime.
    /// </summary>
    private static List<TraceMessageTriple> m_storedRolloverTraces
      = new List<TraceMessageTriple>();

    /// <summary>
    /// True while one thread is replacing the text listener. It is read and written only under the
    /// m_storedRolloverTraces lock, so exactly one caller performs each rollover.
    /// </summary>
    private static bool m_performingRollover = false;

    /// <summary>
    /// Write error message to the trace log.
    /// </summary>
    /// <param name="message">ERROR mesage</param>
    public static void TraceError(string message)
    {
      // Plain-message overloads default to TraceCategory.General, whose switch is also the one
      // used by every category that SwitchCategory folds into General.
      TraceError(message, TraceCategory.General);
    }

    /// <summary>
    /// Write error message to the trace log.
    /// </summary>
    /// <param name="message">ERROR mesage</param>
    public static void TraceError(string message, TraceCategory traceCategory)
    {
      // This goes through the property rather than the field so the settings are loaded first. The
      // category check below reads the fields directly and relies on that load.
      if (!ApplicationTracing)
      {
        return;
      }

      // GetTraceCategorySwitchState throws ArgumentOutOfRangeException for a category with no
      // switch of its own and no mapping to General, so such a category never reaches the log.
      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      // A false result means the message was queued for replay after a log rollover, or was
      // already replayed by this thread, so writing it here would duplicate it. The unprefixed
      // message is the one that gets queued.
      if (!ValidateRolloverTime(message, "ERROR", null))
      {
        return;
      }

      // For example, thread 12 tracing "started" writes "[12] started".
      int threadId = AppDomain.GetCurrentThreadId();

      message = "[" + threadId.ToString() + "] " + message;

      Trace.TraceError(message);
    }

    /// <summary>
    /// Write error message to the trace log.
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceError(string format, params object[] args)
    {
      TraceError(TraceCategory.General, format, args);
    }

    /// <summary>
    /// Write error message to the trace log.
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceError(TraceCategory traceCategory, string format, params object[] args)
    {
      if (!ApplicationTracing)
      {
        return;
      }

      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      // The format and args are queued separately, so a replayed message is formatted when it is
      // written, using the args objects as they are at that moment.
      if (!ValidateRolloverTime(format, "ERROR", args))
      {
        return;
      }

      int threadId = AppDomain.GetCurrentThreadId();

      // The prefix contains no braces, so placeholders in format keep their numbering: "{0} rows"
      // becomes "[7] {0} rows".
      format = "[" + threadId.ToString() + "] " + format;

      // Only this overload skips the write when Trace.Listeners is empty. The other overloads call
      // Trace directly regardless.
      if (Trace.Listeners.Count > 0)
      {
        Trace.TraceError(format, args);
      }
    }

    /// <summary>
    /// Writes warning message to trace log
    /// </summary>
    /// <param name="message">WARNING Message</param>
    public static void TraceWarning(string message)
    {
      TraceWarning(message, TraceCategory.General);
    }

    /// <summary>
    /// Writes warning message to trace log
    /// </summary>
    /// <param name="message">WARNING Message</param>
    public static void TraceWarning(string message, TraceCategory traceCategory)
    {
      if (!ApplicationTracing)
      {
        return;
      }

      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      // Same gate as the error overloads, but with the type tag "WARNING", which the replay switch
      // in ValidateRolloverTime matches on.
      if (!ValidateRolloverTime(message, "WARNING", null))
      {
        return;
      }

      int threadId = AppDomain.GetCurrentThreadId();

      message = "[" + threadId.ToString() + "] " + message;

      Trace.TraceWarning(message);
    }

    /// <summary>
    /// Writes warning message to trace log
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceWarning(string format, params object[] args)
    {
      TraceWarning(TraceCategory.General, format, args);
    }

    /// <summary>
    /// Writes warning message to trace log
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceWarning(TraceCategory traceCategory, string format, params object[] args)
    {
      if (!ApplicationTracing)
      {
        return;
      }

      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      if (!ValidateRolloverTime(format, "WARNING", args))
      {
        return;
      }

      int threadId = AppDomain.GetCurrentThreadId();

      format = "[" + threadId.ToString() + "] " + format;

      Trace.TraceWarning(format, args);
    }

    /// <summary>
    /// Writes information message to trace log
    /// </summary>
    /// <param name="message">INFOMATION Message</param>
    public static void TraceInformation(string message)
    {
      TraceInformation(message, TraceCategory.General);
    }

    /// <summary>
    /// Writes information message to trace log
    /// </summary>
    /// <param name="message">INFORMATION Message</param>
    public static void TraceInformation(string message, TraceCategory traceCategory)
    {
      if (!ApplicationTracing)
      {
        return;
      }

      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      // "INFORMATION" must exactly match the replay case in ValidateRolloverTime. Otherwise a
      // queued message would fall through that switch without being written.
      if (!ValidateRolloverTime(message, "INFORMATION", null))
      {
        return;
      }

      int threadId = AppDomain.GetCurrentThreadId();

      message = "[" + threadId.ToString() + "] " + message;

      Trace.TraceInformation(message);
    }

    /// <summary>
    /// Writes the ids of all threads in this process as one information message in the General
    /// category, one id per line. For ids 4 and 9 the text is 4, a newline, 9 and a newline. Any
    /// exception is discarded, and nothing is traced in that case.
    /// </summary>
    public static void TraceCurrentThreads()
    {
      try
      {
        string strId = "";

        ProcessThreadCollection threads = Process.GetCurrentProcess().Threads;
        foreach (ProcessThread pt in threads)
        {
          strId += pt.Id.ToString() + "\n";
        }

        TraceInformation(strId);
      }
      catch (Exception)
      {

      }
    }

    /// <summary>
    /// Writes information message to trace log
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceInformation(string format, params object[] args)
    {
      TraceInformation(TraceCategory.General, format, args);
    }

    /// <summary>
    /// Writes information message to trace log
    /// </summary>
    /// <param name="format">FORMAT: {0},{1},...{n}</param>
    /// <param name="args">ARRAY: {{arg0},{arg1}, ...{argn}}</param>
    public static void TraceInformation(TraceCategory traceCategory, string format, params object[] args)
    {
      if (!ApplicationTracing)
      {
        return;
      }

      if (!GetTraceCategorySwitchState(traceCategory))
      {
        return;
      }

      if (!ValidateRolloverTime(format, "INFORMATION", args))
      {
        return;
      }

      int threadId = AppDomain.GetCurrentThreadId();

      format = "[" + threadId.ToString() + "] " + format;

      Trace.TraceInformation(format, args);
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryCommunications
    {
      // Category getters return the field without loading the configuration, so before the first
      // read of ApplicationTracing they give the built-in default.
      get { return m_categoryCommunications; }
      set
      {
        // The setter loads first so that the save below writes the loaded values of the other
        // switches rather than their defaults, and so that a later first load cannot overwrite
        // this assignment.
        EnsureTraceSettingsRead();
        m_categoryCommunications = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryBusinessModel
    {
      get { return m_categoryBusinessModel; }
      set 
      { 
        EnsureTraceSettingsRead();
        m_categoryBusinessModel = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryEventEditor
    {
      get { return m_categoryEventEditor; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryEventEditor = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryBlockModelLookup 
    {
      get { return m_categoryBlockModelLookup; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryBlockModelLookup = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryDataAcquisition
    {
      get { return m_categoryDataAcquisition; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryDataAcquisition = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Set the trace category
    /// </summary>
    public static bool CategoryDatabaseWriter
    {
      get { return m_categoryDbWriter; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryDbWriter = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Backed by m_categorySubscriptionWriter. The names differ, but this is the switch for
    /// TraceCategory.SubscriptionManager.
    /// </summary>
    public static bool CategorySubscriptionManager
    {
      get { return m_categorySubscriptionWriter; }
      set
      {
        EnsureTraceSettingsRead();
        m_categorySubscriptionWriter = value;
        SaveTraceSettings();
      }
    }

    public static bool CategoryGeneral
    {
      get { return m_categoryGeneral; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryGeneral = value;
        SaveTraceSettings();
      }
    }

    public static bool CategoryMDU
    {
      get { return m_categoryMdu; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryMdu = value;
        SaveTraceSettings();
      }
    }

    public static bool CategoryEventGenerator
    {
      get { return m_categoryEventGenerator; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryEventGenerator = value;
        SaveTraceSettings();
      }
    }

    public static bool CategoryEventPlayback
    {
      get { return m_categoryEventPlayback; }
      set
      {
        EnsureTraceSettingsRead();
        m_categoryEventPlayback = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Each assignment persists the full configuration, so this saves eleven times, once per
    /// switch. ApplicationTracing and RemoteClientTracing are left unchanged.
    /// </summary>
    public static void SetTraceCategorySwitchState(bool state)
    {
      CategoryCommunications = state;
      CategoryDatabaseWriter = state;
      CategoryGeneral = state;
      CategorySubscriptionManager = state;
      CategoryMDU = state;
      CategoryBusinessModel = state;
      CategoryDataAcquisition = state;
      CategoryEventEditor = state;
      CategoryEventGenerator = state;
      CategoryEventPlayback = state;
      CategoryBlockModelLookup = state;
    }

    /// <summary>
    /// The category whose switch traceCategory follows: categories without a switch of their own
    /// follow General.
    /// </summary>
    private static TraceCategory SwitchCategory(TraceCategory traceCategory)
    {
      // Every category listed here is folded into General. Any other value is returned unchanged,
      // and it must be one of the eleven switch categories or the callers throw.
      switch (traceCategory)
      {
        case TraceCategory.DataAccessLayer: case TraceCategory.Exception: case TraceCategory.Status:
        case TraceCategory.All: case TraceCategory.AppError: case TraceCategory.Application:
        case TraceCategory.ApplicationStartup: case TraceCategory.ApplicationTrace:
        case TraceCategory.ApplicationWarning: case TraceCategory.BMSyncCommsDetailed: case TraceCategory.BO:
        case TraceCategory.BOMBusinessObjectFactory: case TraceCategory.BOMBusinessObjectModel:
        case TraceCategory.BUSINESS_RULE: case TraceCategory.Business: case TraceCategory.BusinessObject:
        case TraceCategory.BusinessObjectModel:
        case TraceCategory.BusinessObjectModelBusinessObjectModelMeasure:
        case TraceCategory.BusinessProcessing: case TraceCategory.Client: case TraceCategory.CommsManager:
        case TraceCategory.CriticalError: case TraceCategory.Database: case TraceCategory.DataPersistence:
        case TraceCategory.Debug: case TraceCategory.Default: case TraceCategory.Error:
        case TraceCategory.EVENT_GENERATORS_ERROR_MESSAGE: case TraceCategory.EVENTGENERATORDETAIL:
        case TraceCategory.ExceptionalEvent: case TraceCategory.FDCLOAnalysis: case TraceCategory.FrameWork:
        case TraceCategory.Game: case TraceCategory.generalError: case TraceCategory.Information:
        case TraceCategory.LOGIC: case TraceCategory.MiningModel: case TraceCategory.NORMAL:
        case TraceCategory.PERFORMANCE: case TraceCategory.Reference: case TraceCategory.ReferenceGroup:
        case TraceCategory.Subscription: case TraceCategory.System: case TraceCategory.TaskScheduler:
        case TraceCategory.TBD: case TraceCategory.Trace:
        case TraceCategory.TRACE_CATEGORY_REFERENCE_DATA_STORE_ENGINE:
          return TraceCategory.General;

        default:
          return traceCategory;
      }
    }

    /// <summary>
    /// Setting a folded category such as Debug or Exception changes the General switch, and so
    /// changes every category that shares it.
    /// </summary>
    public static void SetTraceCategorySwitchState(TraceCategory traceCategory, bool state)
    {
      switch (SwitchCategory(traceCategory))
      {
        case TraceCategory.Communications:
          CategoryCommunications = state;
          break;

        case TraceCategory.DatabaseWriter:
          CategoryDatabaseWriter = state;
          break;

        case TraceCategory.General:
          CategoryGeneral = state;
          break;

        case TraceCategory.SubscriptionManager:
          CategorySubscriptionManager = state;
          break;

        case TraceCategory.MDU:
          CategoryMDU = state;
          break;

        case TraceCategory.BusinessModel:
          CategoryBusinessModel = state;
          break;

        case TraceCategory.DataAcquisition:
          CategoryDataAcquisition = state;
          break;

        case TraceCategory.EventEditor:
          CategoryEventEditor = state;
          break;

        case TraceCategory.EventGenerator:
          CategoryEventGenerator = state;
          break;

        case TraceCategory.EventPlayback:
          CategoryEventPlayback = state;
          break;

        case TraceCategory.BlockModelLookup:
          CategoryBlockModelLookup = state;
          break;

        default:
          throw new ArgumentOutOfRangeException(
              "Unknown trace category: " + traceCategory.ToString());
      }
    }

    /// <summary>
    /// Reads the field only and does not load the configuration itself. That is why the Trace*
    /// overloads read ApplicationTracing before calling this.
    /// </summary>
    public static bool GetTraceCategorySwitchState(TraceCategory traceCategory)
    {
      switch (SwitchCategory(traceCategory))
      {
        case TraceCategory.Communications:
          return m_categoryCommunications;

        case TraceCategory.DatabaseWriter:
          return m_categoryDbWriter;

        case TraceCategory.General:
          return m_categoryGeneral;

        case TraceCategory.SubscriptionManager:
          return m_categorySubscriptionWriter;

        case TraceCategory.MDU:
          return m_categoryMdu;

        case TraceCategory.BusinessModel:
          return m_categoryBusinessModel;

        case TraceCategory.DataAcquisition:
          return m_categoryDataAcquisition;

        case TraceCategory.EventEditor:
          return m_categoryEventEditor;

        case TraceCategory.BlockModelLookup:
          return m_categoryBlockModelLookup;

        case TraceCategory.EventGenerator:
          return m_categoryEventGenerator;

        case TraceCategory.EventPlayback:
          return m_categoryEventPlayback;

        default:
          throw new ArgumentOutOfRangeException(
              "Unknown trace category: " + traceCategory.ToString());
      }
    }

    /// <summary>
    /// Both accessors load the configuration on first use or after a file change. The getter is the
    /// entry point that keeps all the static switches current for every trace call.
    /// </summary>
    public static bool ApplicationTracing
    {
      get
      {
        EnsureTraceSettingsRead();

        return m_applicationTracing;
      }
      set
      {
        EnsureTraceSettingsRead();

        m_applicationTracing = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Loaded and saved like ApplicationTracing, but nothing else in this class consults it.
    /// </summary>
    public static bool RemoteClientTracing
    {
      get
      {
        EnsureTraceSettingsRead();

        return m_remoteClientTracing;
      }
      set
      {
        EnsureTraceSettingsRead();

        m_remoteClientTracing = value;
        SaveTraceSettings();
      }
    }

    /// <summary>
    /// Carries every persisted setting to and from ConfigurationManager. ApplyTracingSettings
    /// copies an instance into the static fields and SaveTraceSettings builds one from them, so a
    /// new setting needs a property here and an entry in both methods.
    /// </summary>
    public class TracingConfiguration
    {
      private bool m_applicationTracing;
      private bool m_remoteClientTracing;
      private bool m_categoryCommunications;
      private bool m_categoryDatabaseWriter;
      private bool m_categorySubscriptionManager;
      private bool m_categoryGeneral;
      private bool m_categoryMdu;
      private bool m_categoryBusinessModel;
      private bool m_categoryDataAcquisition;
      private bool m_categoryEventEditor;
      private bool m_categoryBlockModelLookup;
      private bool m_categoryEventPlayback;

      private bool m_categoryEventGenerator;

      private bool m_enableTraceListenerEventLog;
      private bool m_enableTraceListenerTextFile;

      /// <summary>
      /// These defaults equal the static field initialisers in MMTrace. An instance built this way
      /// is what ApplyTracingSettings passes to GetMachineConfiguration.
      /// </summary>
      public TracingConfiguration()
      {
        ApplicationTracing = false;
        RemoteClientTracing = false;
        CategoryCommunications = true;
        CategoryDatabaseWriter = true;
        CategorySubscriptionManager = true;
        CategoryGeneral = true;
        CategoryMDU = true;
        CategoryBusinessModel = true;
        CategoryDataAcquisition = true;
        CategoryEventEditor = true;
        CategoryEventGenerator = true;
        CategoryEventPlayback = true;
        CategoryBlockModelLookup = true;

        m_enableTraceListenerEventLog = false;
        m_enableTraceListenerTextFile = false;
      }

      public bool ApplicationTracing
      {
        get { return m_applicationTracing; }
        set { m_applicationTracing = value; }
      }

      public bool RemoteClientTracing
      {
        get { return m_remoteClientTracing; }
        set { m_remoteClientTracing = value; }
      }

      public bool CategoryCommunications
      {
        get { return m_categoryCommunications; }
        set { m_categoryCommunications = value; }
      }

      public bool CategoryBusinessModel
      {
        get { return m_categoryBusinessModel; }
        set { m_categoryBusinessModel = value; }
      }

      public bool CategoryDatabaseWriter
      {
        get { return m_categoryDatabaseWriter; }
        set { m_categoryDatabaseWriter = value; }
      }

      public bool CategorySubscriptionManager
      {
        get { return m_categorySubscriptionManager; }
        set { m_categorySubscriptionManager = value; }
      }

      public bool CategoryGeneral
      {
        get { return m_categoryGeneral; }
        set { m_categoryGeneral = value; }
      }

      public bool CategoryMDU
      {
        get { return m_categoryMdu; }
        set { m_categoryMdu = value; }
      }

      public bool CategoryDataAcquisition
      {
        get { return m_categoryDataAcquisition; }
        set { m_categoryDataAcquisition = value; }
      }
      public bool CategoryEventEditor
      {
        get { return m_categoryEventEditor; }
        set { m_categoryEventEditor = value; }
      }

      public bool CategoryBlockModelLookup
      {
        get { return m_categoryBlockModelLookup; }
        set { m_categoryBlockModelLookup = value; }
      }

      public bool CategoryEventGenerator
      {
        get { return m_categoryEventGenerator; }
        set { m_categoryEventGenerator = value; }
      }

      public bool CategoryEventPlayback
      {
        get { return m_categoryEventPlayback; }
        set { m_categoryEventPlayback = value; }
      }

      /// <summary>
      /// The two listener flags are copied into MMTrace but have no static property there. They
      /// change only through the stored configuration.
      /// </summary>
      public bool EnableTraceListenerEventLog
      {
        get { return m_enableTraceListenerEventLog; }
        set { m_enableTraceListenerEventLog = value; }
      }

      public bool EnableTraceListenerTextFile
      {
        get { return m_enableTraceListenerTextFile; }
        set { m_enableTraceListenerTextFile = value; }
      }
    }

    /// <summary>
    /// Created once, by the first pass through ApplyTracingSettings that reaches the null check,
    /// and kept for the life of the process. Its Changed handler only marks the settings stale.
    /// </summary>
    private static FileSystemWatcher m_tracingConfigFileWatcher = null;

    /// <summary>
    /// Loads the stored configuration into the static switches under fileUpdateLock, starts
    /// watching TracingConfiguration.xml, then brings the listener collection in line with the two
    /// listener flags. Any exception stops the work at the point it occurred and is discarded.
    /// EnsureTraceSettingsRead still marks the settings as read, so the load is not retried until
    /// the file changes.
    /// </summary>
    private static void ApplyTracingSettings()
    {
      try
      {
        lock (fileUpdateLock)
        {
          TracingConfiguration tracing = new TracingConfiguration();

          // The cast requires GetMachineConfiguration to return a TracingConfiguration. Anything
          // else throws InvalidCastException, and the catch below abandons the whole load.
          tracing =
              (TracingConfiguration)ConfigurationManager.GetMachineConfiguration(tracing, "");

          m_applicationTracing = tracing.ApplicationTracing;
          m_remoteClientTracing = tracing.RemoteClientTracing;
          m_categoryCommunications = tracing.CategoryCommunications;
          m_categoryDbWriter = tracing.CategoryDatabaseWriter;
          m_categorySubscriptionWriter = tracing.CategorySubscriptionManager;
          m_categoryGeneral = tracing.CategoryGeneral;
          m_categoryMdu = tracing.CategoryMDU;
          m_categoryBusinessModel = tracing.CategoryBusinessModel;
          m_categoryDataAcquisition = tracing.CategoryDataAcquisition;
          m_categoryEventEditor = tracing.CategoryEventEditor;
          m_categoryEventGenerator = tracing.CategoryEventGenerator;
          m_categoryBlockModelLookup = tracing.CategoryBlockModelLookup;
          m_categoryEventPlayback = tracing.CategoryEventPlayback;

          m_enableTraceListenerEventLog = tracing.EnableTraceListenerEventLog;
          m_enableTraceListenerTextFile = tracing.EnableTraceListenerTextFile;

          // The null check keeps repeated reloads from adding a second watcher and a second
          // Changed subscription.
          if (m_tracingConfigFileWatcher == null)
          {
            // subscribe to changes to the listener config file so we can detect changes to the
            // tracing configuration so we can indicate to re-read the config file.

            m_tracingConfigFileWatcher = new FileSystemWatcher(
                ConfigurationManager.GetMachineConfigurationFolderPath(), "TracingConfiguration.xml");

            m_tracingConfigFileWatcher.Changed +=
              new FileSystemEventHandler(m_tracingConfigFileWatcher_Changed);

            m_tracingConfigFileWatcher.EnableRaisingEvents = true;
          }
        }

        // Runs outside the lock. It adds or removes listeners according to the flags just copied.
        UpdateTraceListeners();
      }
      catch (Exception)
      {
        // Tracing not available
      }
    }

    /// <summary>
    /// Only clears m_configFileRead. The reload happens lazily on the next ApplicationTracing
    /// access, on whichever thread makes it. FileSystemWatcher raises this event on a thread pool
    /// thread and can raise it more than once for a single save.
    /// </summary>
    static void m_tracingConfigFileWatcher_Changed(object sender, FileSystemEventArgs e)
    {
      try
      {
        m_configFileRead = false;
      }
      catch (Exception)
      {
        // Tracing not available
      }
    }

    /// <summary>
    /// Writes every switch and both listener flags, not just the one that changed. It must
    /// therefore run after EnsureTraceSettingsRead, or it would store defaults over the saved
    /// values. It does not call UpdateTraceListeners.
    /// </summary>
    private static void SaveTraceSettings()
    {
      TracingConfiguration tracing = new TracingConfiguration();
      tracing.ApplicationTracing = m_applicationTracing;
      tracing.RemoteClientTracing = m_remoteClientTracing;
      tracing.CategoryCommunications = m_categoryCommunications;
      tracing.CategoryDatabaseWriter = m_categoryDbWriter;
      tracing.CategorySubscriptionManager = m_categorySubscriptionWriter;
      tracing.CategoryGeneral = m_categoryGeneral;
      tracing.CategoryMDU = m_categoryMdu;
      tracing.CategoryBusinessModel = m_categoryBusinessModel;
      tracing.CategoryDataAcquisition = m_categoryDataAcquisition;
      tracing.CategoryEventEditor = m_categoryEventEditor;
      tracing.CategoryEventGenerator = m_categoryEventGenerator;
      tracing.CategoryBlockModelLookup = m_categoryBlockModelLookup;
      tracing.CategoryEventPlayback = m_categoryEventPlayback;
      tracing.EnableTraceListenerEventLog = m_enableTraceListenerEventLog;
      tracing.EnableTraceListenerTextFile = m_enableTraceListenerTextFile;

      // Store machine wide 
      ConfigurationManager.SetMachineConfiguration(tracing, "");
    }

    /// <summary>
    /// The flag is set after ApplyTracingSettings returns, and ApplyTracingSettings swallows its
    /// own failures, so one attempt counts as a read whether or not it succeeded.
    /// </summary>
    private static void EnsureTraceSettingsRead()
    {
      if (!m_configFileRead)
      {
        ApplyTracingSettings();
        m_configFileRead = true;
      }
    }

    /// <summary>
    /// Guards the copy from the loaded configuration in ApplyTracingSettings. It is initialised
    /// with the other statics before any method can run.
    /// </summary>
    private static object fileUpdateLock = new object();

    /// <summary>
    /// Adds or removes event log trace listener to/from trace listeners
    /// collection
    /// </summary>
    private static void UpdateTraceListeners()
    {
      // An index of -1 means this class holds no event log listener, so one is added. If
      // AddEventLogTraceListener fails, the index stays -1 and the next reload tries again.
      if (m_enableTraceListenerEventLog)
      {
        if (m_indexTraceListenerEventLog == -1)
        {
          AddEventLogTraceListener();
        }
      }
      else
      {
        // Before removing by position, this checks that the stored index is still in range and
        // still holds a listener of the expected type. The index is reset either way.
        if (m_indexTraceListenerEventLog > -1 && Trace.Listeners.Count > m_indexTraceListenerEventLog
            && Trace.Listeners[m_indexTraceListenerEventLog] is EventLogTraceListener)
        {
          Trace.Listeners.RemoveAt(m_indexTraceListenerEventLog);
        }
        m_indexTraceListenerEventLog = -1;
      }

      // The text file listener follows the same pattern. Adding it also sets the next rollover
      // time and prunes old logs.
      if (m_enableTraceListenerTextFile)
      {
        if (m_indexTraceListenerTextFile == -1)
        {
          AddTextFileTraceListener();
        }
      }
      else
      {
        if (m_indexTraceListenerTextFile > -1 && Trace.Listeners.Count > m_indexTraceListenerTextFile
            && Trace.Listeners[m_indexTraceListenerTextFile] is TextWriterTraceListener)
        {
          Trace.Listeners.RemoveAt(m_indexTraceListenerTextFile);
        }
        m_indexTraceListenerTextFile = -1;
      }
    }

    /// <summary>
    /// Adds the text file trace listener.
    /// </summary>
    private static void AddTextFileTraceListener()
    {
      // Builds the day's log path, opens the file for append and registers a
      // TextWriterTraceListener. Any failure is discarded and leaves m_indexTraceListenerTextFile
      // unchanged.
      try
      {
        string logPath = LocalMachineInformation.ApplicationDefaultDataFolderDralelix + "\\Logs";

        // create log directory if needed
        if (!Directory.Exists(logPath))
        {
          Directory.CreateDirectory(logPath);
        }

        // DateTime.Today is local midnight, so the rollover time set below is the next local
        // midnight, which ValidateRolloverTime compares with DateTime.Now.
        DateTime t;

        // get today's date at midnight
        t = DateTime.Today;

        // delete logs older than n days
        DeleteOldLogs(t);

        // add 1 day, which then gives us midnight, which is where we will roll the logs over
        m_rollOverTime = t.AddDays(1); 
       
        // strLog becomes the file name and traceOutput the listener name. With ApplicationType and
        // ApplicationAbbrev both empty they become "\Client_Unknown_TraceLog_" plus the date and
        // ".txt", and "Client_Unknown". RemoveTextFileTraceLogListener rebuilds the same listener
        // name, so the two must stay in step.
        string strLog = "\\";
        string traceOutput = "";

        if (LocalMachineInformation.ApplicationType == "")
        {
          strLog += "Client";
          traceOutput = "Client";
        }
        else
        {
          strLog += LocalMachineInformation.ApplicationType;
          traceOutput = LocalMachineInformation.ApplicationType;
        }

        if (LocalMachineInformation.ApplicationAbbrev == "")
        {
          strLog += "_Unknown_";
          traceOutput += "_Unknown";
        }
        else
        {
          strLog += "_" + LocalMachineInformation.ApplicationAbbrev + "_";
          traceOutput += "_" + LocalMachineInformation.ApplicationAbbrev;
        }

        // add the time
        strLog += "TraceLog_" + t.Year.ToString();

        // Month and day are zero-padded to two digits, so month 3 day 7 gives "0307" after the
        // year. This keeps the file names sorting by date.
        if (t.Month < 10)
        {
          strLog += "0";
        }

        strLog += t.Month.ToString();

        if (t.Day < 10)
        {
          strLog += "0";
        }

        strLog += t.Day.ToString()
            + ".txt";

        // make into full path & file name
        string fileName = logPath + strLog;
        Stream fileStream;
        // Append keeps earlier entries when the file is reopened on the same day. FileShare.Read
        // lets other readers open the file while this process writes.
        fileStream = File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.Read);
        TextWriterTraceListener element = new
            TextWriterTraceListener(fileStream);
        // Name must be unique between client & server
        element.Name = traceOutput;
        element.TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ThreadId;
        // UpdateTraceListeners later checks this index. A rollover replaces the listener by name
        // instead.
        m_indexTraceListenerTextFile = Trace.Listeners.Add(element);

        // Writes a marker into every registered listener, then flushes all of them.
        System.Diagnostics.Trace.Write("Text File listener added");
        System.Diagnostics.Trace.Flush();
      }
      catch (Exception)
      {
        // Swallow error.
      }
    }

    /// <summary>
    /// Deletes old trace logs
    /// </summary>
    /// <param name="time">Reference date from which the age of the logs is measured</param>
    private static void DeleteOldLogs(DateTime time)
    {
      #region Get File List

      // Every file in the Logs folder is considered, whatever its name, and only its creation time
      // counts. For example, if time is midnight on day D, the cutoff is midnight on D minus 5: a
      // file created exactly then is deleted, and one created an hour later is kept.
      string strLogPath = LocalMachineInformation.ApplicationDefaultDataFolderDralelix + "\\Logs";
      DirectoryInfo info = new DirectoryInfo(strLogPath);
      // GetFiles throws if the folder is missing. AddTextFileTraceListener creates the folder
      // first and catches any failure.
      FileInfo[] infArr = info.GetFiles();

      #endregion

      DateTime dt2;
      foreach (FileInfo f1 in infArr)
      {
        dt2 = f1.CreationTime;

        if (time.AddDays(-MAX_DAYS_TO_KEEP_LOGS) >= dt2)  // delete every file that is x days or more old
        {
          try
          {
            f1.Delete();
          }
          catch (Exception)
          {
            // Try to delete it some other time.
          }
        }
      }
    }

    /// <summary>
    /// this validates the rollover time
    /// </summary>
    private static bool ValidateRolloverTime(string message, string messageType, object[] traceArgs)
    {
      // Returns true when the caller should write the message itself, and false when the message
      // has been queued for the rollover. The first caller past m_rollOverTime claims the
      // rollover; callers arriving while it runs only queue and return false. Once the new
      // listener is in place, the claimer replays the whole queue, its own message included.
      try
      {
        if (!m_enableTraceListenerTextFile)
        {
          return true;
        }

        // AddTextFileTraceListener sets m_rollOverTime to the midnight after the day it opened, so
        // this is the normal path for the rest of that day.
        if (DateTime.Now < m_rollOverTime)
        {
          return true;
        }

        // In order to exit the lock & prevent dead lock when an excpetion is encountered trying to add/dispose listener to the collection,
        // we need to use a local variable.
        bool mergeStoredLogs = false;

        // Claiming and queuing happen under one lock, so exactly one thread sets
        // m_performingRollover and no message is lost between the claim and the snapshot.
        lock (m_storedRolloverTraces)
        {
          if (!m_performingRollover)
          {
            m_performingRollover = true;
            mergeStoredLogs = true;
          }

          // Store up the messages to be written when the log has rolled over
          m_storedRolloverTraces.Add(new TraceMessageTriple(message, messageType, traceArgs));
        }

        if (mergeStoredLogs)
        {
          // The old listener is removed by name before the new one is added. The new file name
          // uses the new day's date, and adding it moves m_rollOverTime to the following midnight,
          // so later callers pass the time check above.
          RemoveTextFileTraceLogListener();
          AddTextFileTraceListener();

          // Now write the trace messages but where the trace switch does not get set is those message will not be logged.
          List<TraceMessageTriple> storedRolloverTraces = null;

          lock (m_storedRolloverTraces)
          {
            // The queue is copied and cleared under the lock, and the flag is released there too.
            // Replay therefore runs without holding the lock, and messages arriving during replay
            // are written directly.
            storedRolloverTraces =
              new List<TraceMessageTriple>(m_storedRolloverTraces);
            m_storedRolloverTraces.Clear();
            m_performingRollover = false;
          }

          // Replay calls Trace directly, so queued messages skip the thread-id prefix and the
          // category and ApplicationTracing checks, which they already passed when queued. A null
          // TraceArgs selects the plain overload.
          foreach (TraceMessageTriple traceItem in storedRolloverTraces)
          {
            // Types are matched by exact string. A type other than these three is dropped without
            // being written.
            switch (traceItem.TraceType)
            {
              case "ERROR":
                if (traceItem.TraceArgs == null)
                {
                  Trace.TraceError(traceItem.TraceMessage);
                }
                else
                {
                  Trace.TraceError(traceItem.TraceMessage, traceItem.TraceArgs);
                }
                break;

              case "INFORMATION":
                if (traceItem.TraceArgs == null)
                {
                  Trace.TraceInformation(traceItem.TraceMessage);
                }
                else
                {
                  Trace.TraceInformation(traceItem.TraceMessage, traceItem.TraceArgs);
                }
                break;

              case "WARNING":
                if (traceItem.TraceArgs == null)
                {
                  Trace.TraceWarning(traceItem.TraceMessage);
                }
                else
                {
                  Trace.TraceWarning(traceItem.TraceMessage, traceItem.TraceArgs);
                }
                break;
            }
          }

        }

        // We have to exit here so that TraceError is not called again, if it is
        // a dead lock can follow, Please do not mergrge the 2 functions or remove
        // 'exit' statement

        return false;  // Dont go any further, we are in the middle of rollover & we dont want to interrupt till rollover is complete
      }
      catch (Exception)
      {
        // Tracing Error not available
        return true;
      }
    }

    /// <summary>
    /// Removes the trace log file listener
    /// </summary>
    private static void RemoveTextFileTraceLogListener()
    {
      #region Build Listener Name String
      // Rebuilds the listener name that AddTextFileTraceListener assigned, from the same
      // ApplicationType and ApplicationAbbrev rules.
      string traceOutput = "";
      if (LocalMachineInformation.ApplicationType == "")
      {
        traceOutput = "Client";
      }
      else
      {
        traceOutput = LocalMachineInformation.ApplicationType;
      }

      if (LocalMachineInformation.ApplicationAbbrev == "")
      {
        traceOutput += "_Unknown";
      }
      else
      {
        traceOutput += "_" + LocalMachineInformation.ApplicationAbbrev;
      }

      #endregion

      Trace.Listeners.Remove(traceOutput);
    }

    /// <summary>
    /// Adds event log trace listener to trace listeners collection
    /// </summary>
    private static void AddEventLogTraceListener()
    {
      // Builds a log name and a source name from ApplicationAbbrev and ApplicationType. With
      // abbreviation "AB" and an empty type they are "AB_Client_DRALELIX" and "AB_Client".
      try
      {
        string auxLogName = "";
        string sourceName = "";

        if (LocalMachineInformation.ApplicationAbbrev == "")
        {
          auxLogName = "Unknown_";
          sourceName = "Unknown_";
        }
        else
        {
          auxLogName = LocalMachineInformation.ApplicationAbbrev + "_";
          sourceName = LocalMachineInformation.ApplicationAbbrev + "_";
        }

        if (LocalMachineInformation.ApplicationType == "")
        {
          auxLogName += "Client_";
          sourceName += "Client";
        }
        else
        {
          auxLogName += LocalMachineInformation.ApplicationType + "_";
          sourceName += LocalMachineInformation.ApplicationType;
        }

        auxLogName += "DRALELIX";

        // Create event source if not there.  Only requires admin 
        // privileges the first time its created.
        if (!EventLog.SourceExists(auxLogName, Environment.MachineName))
        {
          // create it
          EventSourceCreationData escd =
            new EventSourceCreationData(sourceName, auxLogName);

          escd.MachineName = Environment.MachineName;

          // create new event source and eventlog
          EventLog.CreateEventSource(escd);
        }

        EventLog myLog = new EventLog(auxLogName, Environment.MachineName, sourceName);
        // OverwriteAsNeeded lets the log drop its oldest entries when it is full. The
        // retention-days argument is ignored for that action.
        myLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
        EventLogTraceListener traceListener = new EventLogTraceListener(myLog);

        // Any exception, such as lacking the rights to create the source, leaves the index at -1,
        // so UpdateTraceListeners tries again on the next reload.
        m_indexTraceListenerEventLog = Trace.Listeners.Add(traceListener);
      }
      catch (Exception)
      {
      }
    }


  }



  /// <summary>
  /// Simple class to store trace messages that will be persisted after a traceLog roll over
  /// </summary>
  public class TraceMessageTriple
  {
    /// <summary>
    /// The caller's text or format as it was before the thread-id prefix was added.
    /// </summary>
    private string m_traceMessage;
    /// <summary>
    /// One of "ERROR", "WARNING" or "INFORMATION", as passed by the Trace* overloads. The replay
    /// switch matches these exact strings.
    /// </summary>
    private string m_traceType;
    /// <summary>
    /// Null for plain-message calls. A format call normally passes an array, possibly empty, and
    /// any non-null array selects the formatting overload on replay.
    /// </summary>
    private Object[] m_traceArgs;

    public TraceMessageTriple(string traceMessage, string traceType, Object[] traceArgs)
    {
      m_traceArgs = traceArgs;
      m_traceMessage = traceMessage;
      m_traceType = traceType;
    }

    public string TraceMessage
    {
      get { return m_traceMessage; }
      set { m_traceMessage = value; }
    }

    public string TraceType
    {
      get { return m_traceType; }
      set { m_traceType = value; }
    }

    public Object[] TraceArgs
    {
      get { return m_traceArgs; }
      set { m_traceArgs = value; }
    }
  }

  /// <summary>
  /// Summary description for DatabaseFieldLengths.
  /// </summary>
  public class DatabaseFieldLengths
  {
    /// <summary>
    /// Field Length
    /// </summary>
    public static int UserNameFieldLength
    {
      // Each getter returns a fixed literal. Nothing in this class is computed or configured, so
      // changing a value here changes the limit for every caller at once.
      get { return 20; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int MachineNameFieldLength
    {
      get { return 20; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int CodeFieldLength
    {
      get { return 30; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int DescriptionFieldLength
    {
      get { return 50; }
    }

    /// <summary>
    /// Field Length
    /// </summary>
    public static int FontNameLength
    {
      get { return 30; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int ActiveListNameLength
    {
      get { return 50; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int CommentFieldLength
    {
      get { return 255; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int LocaleFieldLength
    {
      get { return 5; }
    }

    /// <summary>
    /// Field Length
    /// </summary>
    public static int AttributeValueLength
    {
      get { return 50; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int ReferenceGroupNameLength
    {
      get { return 50; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int ReferenceGroupTypeLength
    {
      get { return 50; }
    }
    /// <summary>
    /// Field Length
    /// </summary>
    public static int ShiftKeyLength
    {
      get { return 10; }
    }
  }
}
