/*
 * Builds and runs one real-time business model and periodically snapshots it to disk. Initialise
 * must run before any other member: it loads the event processor groups, prepares the default
 * model and rebuilds its processed events. It then reads the serialisation settings, trims old
 * events and starts the snapshot timer. Timer callbacks, configuration changes and shutdown all
 * end in SerialiseRealTimeBusinessModelOut. That method takes m_serialisationLock and clears the
 * model's CanAcceptEvents flag while it trims and writes. The companion classes hold the tunable
 * settings, and BMSerialisationThread reads numbered detail files back into a parent model's
 * business objects.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
    //*************************************************************************
    //CLASS:    BuusinessModelManager
    //PURPOSE:  The business model manager creates the the top level business model.
    //          This manager takes account of light weight running configuration of the
    //          system 
    //VERSION:  1.0
    //*************************************************************************

    using System;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.ClientPackageInterface;
    using Lanbedex.Dralelix.GeneralServices.Interfaces;
    using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
    using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using System.Collections;
    using System.Threading;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using System.IO;
    using System.Collections.Generic;


    public class BusinessModelManager : IBusinessModelManager, IPackageInterface
    {
        private BusinessModel m_defaultBusinessModel;
        /// <summary>
        /// Holds every model made by CreateBusinessModel; it stays null until Initialise creates
        /// it.
        /// </summary>
        private ArrayList m_businessModelInstances;
        private IReferenceDataStore m_referenceDataStore;
        private EventProcessorGroupManager m_eventProcessorGroupManager;
        private IEventPacketFactory m_eventPacketFactory;
        private IGeneralServicesManager m_generalServices;
        private bool m_isLightWeightBusinessModel;
        private Timer m_businessModelSnapshotTimer;
        private string m_applicationId;
        private bool m_createBackupWhenSerialising;
        private int m_numberOfHoursToKeepEvents;
        private int m_maximumPositionEventsToStorePerObject;
        /// <summary>
        /// Snapshot period in milliseconds; zero leaves the timer disabled.
        /// </summary>
        private long m_serialiseTimerInterval;
        /// <summary>
        /// Serialises reads and writes of the default model; the write path waits at most one
        /// second for it.
        /// </summary>
        private object m_serialisationLock = new object();

        public BusinessModelManager()
        {
            m_defaultBusinessModel = null;
            m_referenceDataStore = null;
            m_businessModelInstances = null;
            m_eventProcessorGroupManager = null;
            m_isLightWeightBusinessModel = false;
            m_eventPacketFactory = null;
            // Placeholder values that Initialise replaces from the machine configuration.
            m_numberOfHoursToKeepEvents = 27;
            m_maximumPositionEventsToStorePerObject = 0;
        }

        public void Initialise(ref IReferenceDataStore referenceDataStore, bool isLightWeightBusinessModel, IEventPacketFactory eventPacketFactory, IGeneralServicesManager genServices, string applicationId)
        {
            m_applicationId = applicationId;
            m_generalServices = genServices;
            m_businessModelInstances = new ArrayList();
            m_isLightWeightBusinessModel = isLightWeightBusinessModel;
            m_referenceDataStore = referenceDataStore;
            m_eventPacketFactory = eventPacketFactory;

            // Must run first because the group manager is passed by reference into the default
            // model and into every model created later.
            GetRegisteredEventProcessorGroups();

            m_defaultBusinessModel = new BusinessModel();
            m_defaultBusinessModel.Initialise(ref referenceDataStore, ref m_eventProcessorGroupManager, isLightWeightBusinessModel, eventPacketFactory, m_generalServices.GetClientId(), applicationId, m_generalServices, SerialisationFilePath, ShouldCompressSerialisationFile, SerialisationBackupFileFilePath);
            m_defaultBusinessModel.ReconstructProcessedEventsCollection();

            // Default retention is 27 hours, or 168 hours (one week) for the two server-style
            // application ids; machine configuration can override either.
            int hoursToKeepEvents = 27;
            if (applicationId == "BUSINESSMODELSERVER" || applicationId == "DOME")
                hoursToKeepEvents = 168;

            BusinessModelSerialisationSettings settings = new BusinessModelSerialisationSettings(hoursToKeepEvents);
            // The seeded object supplies the defaults; the returned object holds whatever the
            // machine configuration sets.
            settings = ConfigurationManager.GetMachineConfiguration(settings, m_applicationId) as BusinessModelSerialisationSettings;
            ConfigurationManager.OnMachineConfigurationChange += new ConfigurationManager.ConfigurationChangedDelegate(ConfigurationManager_OnMachineConfigurationChange);

            m_createBackupWhenSerialising = settings.CreateBackupWhenSerialising;
            m_numberOfHoursToKeepEvents = settings.NumberOfHoursToKeepData;
            m_maximumPositionEventsToStorePerObject = settings.MaximumPositionsPerObject;
            // SerialisationIntervalMinutes is clamped to 0..60, so this is at most 3,600,000 ms;
            // for example 5 minutes gives 300,000.
            m_serialiseTimerInterval = settings.SerialisationIntervalMinutes * 60000;

            TrimEventsFromBusinessModel();

            // The timer is created disabled and only starts when a positive interval is
            // configured.
            m_businessModelSnapshotTimer = new Timer(new TimerCallback(SaveBusinessModelTimer), null, Timeout.Infinite, Timeout.Infinite);
            if (m_serialiseTimerInterval > 0)
                m_businessModelSnapshotTimer.Change(m_serialiseTimerInterval, m_serialiseTimerInterval);

            // Events are accepted only after the trim and the timer setup, so nothing arrives
            // while the loaded state is still being pruned.
            m_defaultBusinessModel.CanAcceptEvents = true;
        }

        /// <summary>
        /// Applies new settings at runtime and ignores configuration objects of other types.
        /// </summary>
        private void ConfigurationManager_OnMachineConfigurationChange(object configurationObject, string tag)
        {
            BusinessModelSerialisationSettings settings = configurationObject as BusinessModelSerialisationSettings;
            if (settings == null)
                return;

            m_serialiseTimerInterval = settings.SerialisationIntervalMinutes * 60000;
            // A due time of zero triggers a snapshot at once; with an interval of 0 the callback
            // fires only once and then stays stopped.
            m_businessModelSnapshotTimer.Change(0L, m_serialiseTimerInterval);
            m_createBackupWhenSerialising = settings.CreateBackupWhenSerialising;
            m_numberOfHoursToKeepEvents = settings.NumberOfHoursToKeepData;
            m_maximumPositionEventsToStorePerObject = settings.MaximumPositionsPerObject;
        }

        /// <summary>
        /// Snapshots only while the model is processing in real time. The timer is stopped during
        /// the write so callbacks cannot overlap, then restarted with a full period.
        /// </summary>
        private void SaveBusinessModelTimer(object state)
        {
            if (m_defaultBusinessModel == null)
                return;

            if (m_defaultBusinessModel.GetCurrentBusinessModelState() == BusinessModelState.processingRealTime)
            {
                m_businessModelSnapshotTimer.Change(Timeout.Infinite, Timeout.Infinite);
                SerialiseRealTimeBusinessModelOut();
                if (m_serialiseTimerInterval > 0)
                    m_businessModelSnapshotTimer.Change(m_serialiseTimerInterval, m_serialiseTimerInterval);
                return;
            }

            MMTrace.TraceInformation("SAM: Serialisation skipped as not in real time mode");
        }

        public IBusinessModel GetRealTimeBusinessModel()
        {
            return m_defaultBusinessModel;
        }

        public IBusinessModel CreateBusinessModel()
        {
            return CreateBusinessModel(DateTime.MaxValue);
        }

        /// <summary>
        /// Builds an extra model limited to events up to the ceiling; this is refused in
        /// lightweight mode. Each model is kept in m_businessModelInstances.
        /// </summary>
        public IBusinessModel CreateBusinessModel(DateTime ceiling)
        {
            if (m_isLightWeightBusinessModel)
                throw new NotSupportedByLightweightBusinessModel();

            BusinessModel businessModel = new BusinessModel();
            businessModel.Initialise(ceiling, ref m_referenceDataStore, ref m_eventProcessorGroupManager, m_eventPacketFactory, m_isLightWeightBusinessModel, m_generalServices.GetClientId(), m_applicationId, m_generalServices, SerialisationFilePath, ShouldCompressSerialisationFile, SerialisationBackupFileFilePath);
            m_businessModelInstances.Add(businessModel);
            return businessModel;
        }

        /// <summary>
        /// Resolves to &lt;data folder&gt;\BusinessModelSnapshot\&lt;client identifier&gt;\ and
        /// creates that folder on every read. Because compression is off, the file name ends in
        /// ".bin.uncompressed".
        /// </summary>
        private string SerialisationFilePath
        {
            get
            {
                ClientId clientId = m_generalServices.GetClientId();
                string folder = LocalMachineInformation.ApplicationDefaultDataFolderDralelix + "\\BusinessModelSnapshot\\" + clientId.Identifier.ToString() + "\\";

                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                if (ShouldCompressSerialisationFile)
                    return folder + "DefaultBusinessModel.bin";

                return folder + "DefaultBusinessModel.bin.uncompressed";
            }
        }

        /// <summary>
        /// Appends ".backup" to the main path; detail files add ".DetailN" after this.
        /// </summary>
        private string SerialisationBackupFileFilePath
        {
            get { return SerialisationFilePath + ".backup"; }
        }

        private void SerialiseRealTimeBusinessModelIn(string serialisationFilePath, bool compressFile)
        {
            lock (m_serialisationLock)
            {
                try
                {
                    m_defaultBusinessModel.SerialiseModelIn("", false);
                }
                catch (Exception ex)
                {
                    MMTrace.TraceError("Error serialising the business model: " + ex.Message);
                    MMDebug.Assert(false);
                }
            }
        }

        /// <summary>
        /// Fills the buffer in chunks of at most 100 bytes until the stream returns 0. A full
        /// buffer requests 0 bytes, which also returns 0. For example, a 250-byte buffer with
        /// enough data reads 100, 100 and 50, then stops.
        /// </summary>
        public static int ReadAllBytesFromStream(Stream stream, byte[] buffer)
        {
            int offset = 0;
            int totalBytesRead = 0;

            while (true)
            {
                int bytesRead = stream.Read(buffer, offset, Math.Min(100, buffer.Length - offset));
                if (bytesRead == 0)
                    break;

                offset += bytesRead;
                totalBytesRead += bytesRead;
            }

            return totalBytesRead;
        }

        /// <summary>
        /// Removes events older than the retention window and caps stored positions per object. A
        /// model with no ceiling is measured from now: with 27 hours kept, a trim at noon drops
        /// events before 09:00 the previous day. A negative retention is treated as 0.
        /// </summary>
        private void TrimEventsFromBusinessModel()
        {
            if (m_defaultBusinessModel == null)
                return;

            DateTime ceiling = m_defaultBusinessModel.CeilingDateTime;
            if (ceiling >= DateTime.MaxValue)
                ceiling = DateTime.Now;

            DateTime trimDateTime = ceiling.AddHours(-1 * Math.Max(0, m_numberOfHoursToKeepEvents));
            m_defaultBusinessModel.TrimEvents(trimDateTime, m_maximumPositionEventsToStorePerObject);
        }

        /// <summary>
        /// Skipped for the event editor, while events are already blocked (which also covers a
        /// write in progress), or when the lock is not free within one second.
        /// </summary>
        public void SerialiseRealTimeBusinessModelOut()
        {
            if (m_applicationId == "EVENTEDITOR")
                return;

            if (!m_defaultBusinessModel.CanAcceptEvents)
                return;

            if (!Monitor.TryEnter(m_serialisationLock, 1000))
                return;

            try
            {
                // Blocks incoming events so the trimmed and written state stays consistent.
                m_defaultBusinessModel.CanAcceptEvents = false;

                if (m_createBackupWhenSerialising)
                {
                    try
                    {
                        // Copies the previous snapshot and up to ten ".Detail0".."Detail9" files
                        // over the old backups. Any failure only logs a warning and the write
                        // still goes ahead.
                        File.Copy(SerialisationFilePath, SerialisationBackupFileFilePath, true);

                        for (int i = 0; i < 10; i++)
                        {
                            if (File.Exists(SerialisationFilePath + ".Detail" + i.ToString()))
                                File.Copy(SerialisationFilePath + ".Detail" + i.ToString(), SerialisationBackupFileFilePath + ".Detail" + i.ToString(), true);
                        }
                    }
                    catch (Exception)
                    {
                        MMTrace.TraceWarning("Unable to create backup of Business Model Serialisation file");
                    }
                }

                // The inner catch absorbs serialisation failures so that event acceptance below is
                // always restored.
                try
                {
                    MMTrace.TraceInformation("Number of events - pre serialise: " + m_defaultBusinessModel.GetNumberOfProcessedEvents().ToString());
                    TrimEventsFromBusinessModel();
                    MMTrace.TraceInformation("Number of events - post trim: " + m_defaultBusinessModel.GetNumberOfProcessedEvents().ToString());

                    string filePath = SerialisationFilePath;
                    m_defaultBusinessModel.SerialiseModelOut(filePath, ShouldCompressSerialisationFile);
                    MMTrace.TraceInformation("Number of events - post serialise: " + m_defaultBusinessModel.GetNumberOfProcessedEvents().ToString());
                }
                catch
                {
                    MMDebug.Assert(false);
                }

                m_defaultBusinessModel.CanAcceptEvents = true;
            }
            catch
            {
                MMDebug.Assert(false);
            }
            finally
            {
                // Released in finally because TryEnter succeeded above.
                Monitor.Exit(m_serialisationLock);
            }
        }

        private void GetRegisteredEventProcessorGroups()
        {
            m_eventProcessorGroupManager = new EventProcessorGroupManager();
            m_eventProcessorGroupManager.LoadAssemblies();
        }

        public string PackageName
        {
            get { return "BusinessObjectModel"; }
        }

        public Version PackageVersion
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Stops the timer and writes a final snapshot before the default model is closed; errors
        /// are logged and asserted rather than rethrown.
        /// </summary>
        public void CloseDownBusinessModel()
        {
            try
            {
                if (m_businessModelSnapshotTimer != null)
                {
                    m_businessModelSnapshotTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    SerialiseRealTimeBusinessModelOut();
                }

                m_defaultBusinessModel.CloseDownBusinessModel();
            }
            catch (Exception ex)
            {
                string message = string.Format("Exception in BusinessModelMananger.CloseDownBusinessModel(). {0}: {1}.", ex.GetType(), ex.Message);
                MMTrace.TraceError(message, TraceCategory.BusinessModel);
                MMDebug.Assert(false, message);
            }
        }

        private bool ShouldCompressSerialisationFile
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The parameterless constructor sets a 5-minute interval. The int constructor keeps the field
    /// initialisers (60 minutes, backup on, 100 positions) and changes only the retention hours.
    /// </summary>
    public class BusinessModelSerialisationSettings
    {
        private int m_serialisationIntervalMinutes = 60;
        private int m_numberOfHoursToKeepEvents = 27;
        private bool m_createBackupWhenSerialising = true;
        private int m_maximumPositionsPerObject = 100;

        public BusinessModelSerialisationSettings()
        {
            m_serialisationIntervalMinutes = 5;
            m_createBackupWhenSerialising = true;
            m_numberOfHoursToKeepEvents = 27;
            m_maximumPositionsPerObject = 100;
        }

        public BusinessModelSerialisationSettings(int numberOfHoursToKeepEvents)
        {
            m_numberOfHoursToKeepEvents = numberOfHoursToKeepEvents;
        }

        public bool CreateBackupWhenSerialising
        {
            get { return m_createBackupWhenSerialising; }
            set { m_createBackupWhenSerialising = value; }
        }

        public int NumberOfHoursToKeepData
        {
            get { return m_numberOfHoursToKeepEvents; }
            set { m_numberOfHoursToKeepEvents = value; }
        }

        public int MaximumPositionsPerObject
        {
            get { return m_maximumPositionsPerObject; }
            set { m_maximumPositionsPerObject = value; }
        }

        public int SerialisationIntervalMinutes
        {
            get
            {
                // Out-of-range values are clamped and written back, so later reads see 0..60; for
                // example 90 becomes 60.
                if (m_serialisationIntervalMinutes < 0)
                    m_serialisationIntervalMinutes = 0;

                if (m_serialisationIntervalMinutes > 60)
                    m_serialisationIntervalMinutes = 60;

                return m_serialisationIntervalMinutes;

            }
            set
            {
                m_serialisationIntervalMinutes = value;
            }
        }
    }

    /// <summary>
    /// Thread count defaults to 3 and reads are clamped to 1..10 without changing the stored value.
    /// </summary>
    public class BusinessModelNotificationThreadConfiguration
    {
        private int m_totalProcessingThreads;
      
        public BusinessModelNotificationThreadConfiguration()
        {
            m_totalProcessingThreads = 3;
        }

        public int TotalProcessingThreads
        {
            get
            {
                if (m_totalProcessingThreads < 1)
                    return 1;

                if (m_totalProcessingThreads > 10)
                    return 10;

       
                else return m_totalProcessingThreads;
            }
            set { m_totalProcessingThreads = value; }
        }
    }
    
    /// <summary>
    /// Restores business objects from detail files numbered minFileNum to maxFileNum, both
    /// inclusive, into an existing parent model.
    /// </summary>
    class BMSerialisationThread
    {
        private BusinessModel m_parentBusinessModel;
        private int m_minFileNum;
        private int m_maxFileNum;
        private string m_baseFilePath;
        private bool m_compressFile;

        public List<BusinessModel.BMSerialDetail> DetailObjects = new List<BusinessModel.BMSerialDetail>();

        public BMSerialisationThread(int minFileNum, int maxFileNum, string baseFilePath, bool compressFile, BusinessModel parentBusinessModel)
        {
            m_parentBusinessModel = parentBusinessModel;
            m_baseFilePath = baseFilePath;
            m_minFileNum = minFileNum;
            m_maxFileNum = maxFileNum;
            m_compressFile = compressFile;
        }

        /// <summary>
        /// Each file name is the base path plus the number. Unreadable files are skipped, and
        /// records whose token type and code match no object in the parent are ignored. An
        /// exception stops the remaining files and is logged.
        /// </summary>
        public void Run()
        {
            try
            {
                BusinessModel.BMSerialDetail detail = null;

                for (int i = m_minFileNum; i <= m_maxFileNum; i++)
                {
                    if (SerialiseDetailIn(m_baseFilePath + i.ToString(), m_compressFile, out detail))
                    {
                        List<BusinessObject.BOSerCon> boSerCons = new List<BusinessObject.BOSerCon>(detail.BusinessObjects);

                        foreach (BusinessObject.BOSerCon boserCon in boSerCons)
                        {
                            IBusinessObject tempReturnReadyBusinessObject = null;
                            if (m_parentBusinessModel.GetBusinessObject(boserCon.TokenType, boserCon.TokenCode, ref tempReturnReadyBusinessObject))
                                ((BusinessObject)tempReturnReadyBusinessObject).SerialiseBusinessObject(boserCon);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error within serialisation thread: " + ex.ToString());
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Returns false on any failure, leaving detail null; callers must check the result before
        /// using detail.
        /// </summary>
        public bool SerialiseDetailIn(string filePath, bool compressFile, out BusinessModel.BMSerialDetail detail)
        {
            detail = null;
            try
            {
                MMTrace.TraceInformation("BMSerial: Start serialisation of " + filePath + " at: " + DateTime.Now.ToLongTimeString());

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryReader = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryReader.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded;
                // Simple assembly format matches types by assembly name without version, so older
                // snapshots can still load.
                binaryReader.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

                if (compressFile)
                {
                    // open our serialisation file for reading
                    MemoryStream uncompressedFile = new MemoryStream();

                    // Compressed snapshots are expanded into memory before deserialising.
                    FileCompression.DecompressFileToStream(filePath, out uncompressedFile);

                    detail = (BusinessModel.BMSerialDetail)(binaryReader.Deserialize(uncompressedFile));

                    uncompressedFile.Close();
                    uncompressedFile.Dispose();
                    uncompressedFile.Close();
                    uncompressedFile.Dispose();
                }
                else
                {
                    System.IO.FileStream binaryFile = new System.IO.FileStream(filePath, System.IO.FileMode.Open);
                    System.IO.StreamReader textStreamReader = new System.IO.StreamReader(binaryFile);

                    detail = (BusinessModel.BMSerialDetail)(binaryReader.Deserialize(binaryFile));

                    binaryFile.Close();
                    binaryFile.Dispose();
                }

                MMTrace.TraceInformation("BMSerial: End serialisation of " + filePath + " at: " + DateTime.Now.ToLongTimeString());
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }
    }
}
