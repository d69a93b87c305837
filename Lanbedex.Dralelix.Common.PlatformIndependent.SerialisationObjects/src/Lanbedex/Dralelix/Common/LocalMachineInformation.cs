/*
 * Gives static, process-wide facts about the local machine and running application: machine and
 * user names, culture, folder paths, disk figures for the drive holding the common application
 * data folder, and application identity strings. All state lives in static fields, so a value set
 * once, such as ApplicationFolder, DynamicAssemblyFolder or ApplicationID, is seen by every caller
 * in the process. The disk properties query the drives again on each read and store the result in
 * a field, which is returned unchanged when no drive matches. Derived paths append
 * backslash-separated parts to ApplicationFolder, so changing it moves all of them.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace Lanbedex.Dralelix.Common
{
    public class LocalMachineInformation
    {
        //Filename strings
        private const string CONFIGURATION_FOLDER = "\\Configuration";

        //The DRALELIX common data folder
        private static string m_dynamicAssemblyRootFolder = "";
        /// <summary>
        /// Starts as the CommonApplicationData special folder. The ApplicationFolder setter
        /// replaces it for the rest of the process.
        /// </summary>
        private static string m_applicationFolder
                    = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);


        //Return machine name
        public static string MachineName
        {
            get
            {
                // Read afresh from Environment on every call, and never cached.
                return Environment.MachineName;
            }
        }

        //Return current to User name
        public static string UserName
        {
            get
            {
                return (string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName));
            }
        }

        //Return culture/locale setting
        public static string CurrentCulture
        {
            get
            {
                // Gives the culture name of the calling thread, so threads with different cultures
                // get different answers. ShiftDefinition.Description uses it as a lookup key.
                return (Thread.CurrentThread.CurrentCulture.Name);
            }
        }

        //Return current path
        public static string CurrentDirectory
        {
            get
            {
                // Location is the file of the assembly holding this class, not necessarily the
                // entry executable.
                string curPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Cuts at the last backslash to keep only the folder. A path with no backslash
                // gives -1, and Substring then throws ArgumentOutOfRangeException.
                curPath = curPath.Substring(0, curPath.LastIndexOf('\\'));
                return (curPath);
            }
        }

        public static string ApplicationFolder
        {
            get
            {
                return m_applicationFolder;
            }
            set
            {
                // Changing this also changes ApplicationDefaultDataFolderDralelix and
                // ConfigurationFolderPath, which are built from it on each read.
                m_applicationFolder = value;

            }
        }


        private static string m_freeDiskSpace = "";
        private static string m_currentDiskSpace = "";


        public static string FreeDiskSpace
        {
            get
            {
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                // The drive prefix, such as C:\, matches the form of DriveInfo.Name, and the
                // comparison below is exact and case-sensitive.
                string st = GetInstallDrive();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    if (string.Compare(drive.Name, st) == 0)
                    {
                        // Integer division truncates: 25,000,000,000 free bytes give 2500.
                        m_freeDiskSpace = (drive.TotalFreeSpace / 10000000L).ToString();
                    }

                }

                // When no drive matched, this returns the last computed value or whatever was last
                // assigned through the setter.
                return m_freeDiskSpace;
            }
            set
            {
                m_freeDiskSpace = value;
            }
        }

        public static string CurrentDiskSpace
        {
            get
            {
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                string st = GetInstallDrive();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    if (string.Compare(drive.Name, st) == 0)
                    {
                        // Divides by 1,000,000 with truncation: 500,107,862,016 bytes give 500107.
                        m_currentDiskSpace = (drive.TotalSize / 1000000L).ToString();
                    }

                }
                return m_currentDiskSpace;
            }
            set
            {
                m_currentDiskSpace = value;
            }
        }

        private static int m_percentageUsed = 0;
        private static int m_percentageFree = 0;

        public static int DiskPercentageUsed
        {
            get
            {
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                string st = GetInstallDrive();
                double totalSize, totalFree, usedSpace;
                foreach (System.IO.DriveInfo drive in drives)
                {
                    if (string.Compare(drive.Name, st) == 0)
                    {
                        // Both sizes are cut to whole units of 1,000,000 bytes before the ratio is
                        // taken, so tiny drives round to zero.
                        totalSize = double.Parse(Convert.ToString(drive.TotalSize / 1000000L));
                        totalFree = double.Parse(Convert.ToString(drive.TotalFreeSpace / 1000000L));
                        usedSpace = totalSize - totalFree;

                        // Convert.ToInt32 rounds to the nearest integer: total 500000 and free
                        // 125000 give used 375000, which is 75.
                        m_percentageUsed = Convert.ToInt32((usedSpace / totalSize) * 100);
                    }
                }
                return m_percentageUsed;
            }
            set
            {
                m_percentageUsed = value;
            }
        }

        public static int DiskPercentageFree
        {
            get
            {
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                string st = GetInstallDrive();
                double totalSize, totalFree, usedSpace;
                foreach (System.IO.DriveInfo drive in drives)
                {
                    if (string.Compare(drive.Name, st) == 0)
                    {
                        totalSize = double.Parse(Convert.ToString(drive.TotalSize / 1000000L));
                        totalFree = double.Parse(Convert.ToString(drive.TotalFreeSpace / 1000000L));
                        usedSpace = totalSize - totalFree;
                        m_percentageFree = Convert.ToInt32((usedSpace / totalSize) * 100);
                        // Free is derived from the rounded used figure, so the two percentages sum
                        // to exactly 100 when the drive has not changed between reads.
                        m_percentageFree = 100 - m_percentageFree;
                    }
                }
                return m_percentageFree;

            }
            set
            {
                m_percentageFree = value;
            }

        }

        // Return application version.
        public static string ApplicationVersion
        {
            get
            {
                // Windows Forms reports the version of the running application's product, which
                // comes from the entry executable rather than this library.
                return Application.ProductVersion;
            }
        }

        private static int m_eventsInLocalEventStore = 0;

        /// <summary>
        /// A plain static counter with no locking. It holds whatever was last assigned, starting at
        /// 0.
        /// </summary>
        public static int NumberOfEventsInLocalEventStore
        {
            get
            { return LocalMachineInformation.m_eventsInLocalEventStore; }
            set
            { LocalMachineInformation.m_eventsInLocalEventStore = value; }
        }

        /// <summary>
        /// Path is Application Data/Lanbedex/DRALELIX
        /// </summary>
        public static string ApplicationDefaultDataFolderDralelix
        {
            get
            {
                // No separator is trimmed, so an ApplicationFolder of D:\Data gives
                // D:\Data\Lanbedex\DRALELIX, while a trailing backslash would double the
                // separator.
                return (ApplicationFolder + "\\Lanbedex\\DRALELIX");
            }
        }

        public static string DynamicAssemblyFolder
        {
            get
            {
                // An empty field means no root was set, and the folder of this assembly is used
                // instead.
                if (m_dynamicAssemblyRootFolder == "")
                    return CurrentDirectory;
                return m_dynamicAssemblyRootFolder;
            }
            set
            {
                // A null value makes EndsWith throw, and a value made only of backslashes trims to
                // empty, which restores the fallback.
                m_dynamicAssemblyRootFolder = value;
                // TrimEnd already strips every trailing backslash, so the loop body runs at most
                // once.
                while (m_dynamicAssemblyRootFolder.EndsWith("\\"))
                    m_dynamicAssemblyRootFolder = m_dynamicAssemblyRootFolder.TrimEnd(new char[] { '\\' });
            }
        }

        public static string ConfigurationFolderPath
        {
            get {
                // Appends \Configuration to the data folder, giving for example
                // D:\Data\Lanbedex\DRALELIX\Configuration.
                return (ApplicationDefaultDataFolderDralelix + CONFIGURATION_FOLDER);
            }
        }

        /// <summary>
        /// Keeps the path up to and including its first backslash, for example C:\ from
        /// C:\ProgramData. A path with no backslash gives an empty string, which matches no drive.
        /// </summary>
        private static string GetInstallDrive()
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return path.Substring(0, path.IndexOf("\\") + 1);
            }
            catch (Exception)
            {
                // A bare throw passes the exception on with its original stack trace.
                throw;
            }
        }

        private static string m_applicationID = "";
        private static string m_applicationType = "";
        private static string m_applicationAbbrev = "";
        private static string m_applicationDesc = "";

        /// <summary>
        /// Stored exactly as set. ApplicationAbbrev and ApplicationDescription are derived from it
        /// on every read.
        /// </summary>
        public static string ApplicationID
        {
            get
            {
                return m_applicationID;
            }
            set
            {
                m_applicationID = value;
            }

        }
        public static string ApplicationType
        {
            get
            {
                return m_applicationType;
            }
            set
            {
                m_applicationType = value;

            }
        }

        /// <summary>
        /// Maps ApplicationID to a resource string by exact, case-sensitive match, so mdu finds
        /// nothing. Any unknown or unset id gives an empty string.
        /// </summary>
        public static string ApplicationAbbrev
        {
            get
            {
                switch (m_applicationID)
                {
                    case "MDU":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_Mobile;
                    case "DATAACQUISITION":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_DataAcq;
                    case "EVENTEDITOR":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_EventEditor;
                    case "VIZEX":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_Vizex;
                    case "DOME":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_DOME;
                    case "BUSINESSMODELSERVER":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_BusinessModelServer;
                    case "EVENTPLAYBACK":
                        return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_EventPlayback;              
                    default:
                        return "";
                }
            }
            // Assignments are discarded, and the value always comes from ApplicationID.
            set
            {
            }

        }

        public static string ApplicationDescription
        {
            get
            {
                // ApplicationAbbrev is evaluated again for each test. Matching goes through the
                // abbreviation text, and the first resource with equal text wins.
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_Mobile)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_Mobile;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_DataAcq)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_DataAcq;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_EventEditor)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_EventEditor;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_Vizex)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_Vizex;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_DOME)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_DOME;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_BusinessModelServer)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_BusinessModelServer;
                if (ApplicationAbbrev == PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Abbreviation_EventPlayback)
                    return PlatformIndependent.SerialisationObjects.LocalMachineInformationResources.String_Description_EventPlayback;                
                else
                    return "";               
            }
        }        
        /// <summary>
        /// Fixed labels for the two application roles. ApplicationType is not checked against them.
        /// </summary>
        public const string CLIENT_APPLICATION_TYPE = "Client";
        public const string SERVER_APPLICATION_TYPE = "Server";

    }
}
