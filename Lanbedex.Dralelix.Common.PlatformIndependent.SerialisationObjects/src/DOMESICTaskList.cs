using System; 
using System.IO; 
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Simple class for containing any number of  tasks: just a management object for serialisation
    /// that can use a normalised API rather than being forced to invent new class definitions as required
    /// for every type of SIC object we want to put together.  It's just a generic list. 
    /// Also supports deserialisation. The list must *never* be null.
    /// </summary>
    [Serializable]
    public class DOMESICTaskList : List<DOMESICTask>
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public DOMESICTaskList()
        {
        }

        /// <summary>
        /// Serialise the list out manually rather than relying on some kind of supernatural 
        /// serialisation process.
        /// </summary>
        /// <param name="parentStream">Stream containing parent block of serialised objects</param>
        /// <param name="parentFormatter">Formatter to write serialised data with</param>
        public void SerialiseListOut(Stream parentStream, IFormatter parentFormatter)
        {
			// The list object itself is written first, ahead of the count, and DeserialiseListIn
			// does not read it. Readers of this stream must take this leading object into account.
			parentFormatter.Serialize(parentStream, this);
            // The count lets the reader know how many task records follow without a terminator.
            parentFormatter.Serialize(parentStream, this.Count);
            foreach (var task in this)
            {
                parentFormatter.Serialize(parentStream, task);
				// Each task is followed by its pair count and then its pairs. The reader expects
				// exactly this order, so reordering these writes breaks the stream.
				parentFormatter.Serialize(parentStream, task.PrimaryEquipmentWithStatus.Count);
				foreach (var equipentWithStatus in task.PrimaryEquipmentWithStatus)
				{
					parentFormatter.Serialize(parentStream, equipentWithStatus);
				}
			}
        }

        /// <summary>
        /// A complimentary operation for the serialisation that would take place on the option other end.
        /// </summary>
        /// <param name="parentStream">Stream containing parent block of serialised objects</param>
        /// <param name="parentFormatter">Formatter to read serialised data with</param>
        public void DeserialiseListIn(Stream parentStream, IFormatter parentFormatter)
        {
            // Assumes the stream is positioned at the task count; the reader expects this order:
            // count, then each task, then its pair count and pairs.
            var taskCount = (int)parentFormatter.Deserialize(parentStream);

            for (int i = 0; i < taskCount; ++i)
            {
                // The cast throws InvalidCastException if the stream order does not match the
                // writer.
                var task = (DOMESICTask)parentFormatter.Deserialize(parentStream);
                // The task comes back holding the pairs it was written with; they are dropped so
                // that each pair read below is held once. If the task's list is null, this throws.
                task.PrimaryEquipmentWithStatus.Clear();

								var nEquipments = (int)parentFormatter.Deserialize(parentStream);
								for (int j = 0; j < nEquipments; ++j)
								{
										var equipmentWithStatus = (SICEquipmentStatusPair)parentFormatter.Deserialize(parentStream);
										task.PrimaryEquipmentWithStatus.Add(equipmentWithStatus);
								}

                // Tasks are appended, so any tasks already in this list are kept ahead of the read
                // ones.
                Add(task);
            }
        }
    }

    /// <summary>
    /// Generic list containing a number of SICEquipmentStatusPair items.
    /// </summary>
    [Serializable]
    public class SICEquipmentStatusPairList : List<SICEquipmentStatusPair>
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public SICEquipmentStatusPairList()
        {
        }
    }

    /// <summary>
    /// A simple class to hold an Equipment name and the expected status along with it.
    /// </summary>
    [Serializable]
    public class SICEquipmentStatusPair
    {
        private string m_equipment;
        private string m_status;

		/// <summary>
        /// Default constructor creating a pair of empty strings.
        /// </summary>
        public SICEquipmentStatusPair()
        {
			// Non-null defaults so a default pair never returns null from Equipment or Status.
			m_equipment = "";
            m_status = "";
        }

        /// <summary>
        /// Constructor creating a pair of equipment name and status.
        /// </summary>
        /// <param name="equipment">The equipment name.</param>
        /// <param name="status">The status.</param>
        public SICEquipmentStatusPair(string equipment, string status)
        {
            m_equipment = equipment;
            m_status = status;
        }

        /// <summary>
        /// Gets or sets the equipment.
        /// </summary>
        public string Equipment
        {
            get
            {
                return m_equipment;
            }
            set
            {
                m_equipment = value;
            }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }
    }

    /// <summary>
    /// A simple class to hold the details of a DOME task.
    /// </summary>
    [Serializable]
    public class DOMESICTask
    {
        TaskId m_taskId;
        string m_taskDescription;
        SICEquipmentStatusPairList m_primaryEquipmentWithStatus;
        string m_location;
        string m_destination;
        string m_material;
        string m_measure;
        double m_domeTargetValue;
        DateTime m_domeStartTime;
        DateTime m_domeEndTime;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DOMESICTask()
        {
        }
        /// <summary>
        /// Constructor with parameters.
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        /// <param name="taskDescription">The task description.</param>
        /// <param name="location">The location.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="material">The material.</param>
        /// <param name="measure">The measure.</param>
        /// <param name="targetValue">The target value.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        public DOMESICTask(long taskId, string taskDescription, string location, string destination, string material, string measure, double targetValue, DateTime startTime, DateTime endTime)
        {
            m_taskId = new TaskId(taskId);
            m_taskDescription = taskDescription;
            // Only this constructor creates the list. A task built with the default constructor
            // has a null list, and the lock in SetPrimaryEquipmentWithStatus then throws.
            m_primaryEquipmentWithStatus = new SICEquipmentStatusPairList();
            m_location = location;
            m_destination = destination;
            m_material = material;
            m_measure = measure;
            m_domeTargetValue = targetValue;
            m_domeStartTime = startTime;
            m_domeEndTime = endTime;
        }

        /// <summary>
        /// Replaces the primary equipment with status with contents of the given list.
        /// </summary>
        /// <param name="primaryEquipmentWithStatus">The primary equipment with status.</param>
        public void SetPrimaryEquipmentWithStatus(SICEquipmentStatusPairList primaryEquipmentWithStatus)
        {
            try
            {
				// Locks on the list instance itself, so other code that reads or writes it must
				// take the same lock to be serialised with this replace.
				lock(m_primaryEquipmentWithStatus)
				{
					m_primaryEquipmentWithStatus.Clear();
                	// Clear runs before AddRange, so a null argument leaves the list empty; the
                	// exception is then swallowed by the catch.
                	m_primaryEquipmentWithStatus.AddRange(primaryEquipmentWithStatus);
				}
            }
            catch (Exception)
            {
                // never mind 
            }
        }

        /// <summary>
        /// Retrieves the scheduled start date/time of the DOME task.
        /// </summary>
        public DateTime ScheduledStartDateTime
        {
            get
            {
                return m_domeStartTime;
            }
        }

        /// <summary>
        /// Retrieves the scheduled end date/time of the DOME task.
        /// </summary>
        public DateTime ScheduledEndDateTime
        {
            get
            {
                return m_domeEndTime;
            }
        }

        /// <summary>
        /// Retrieve the TaskID for the task.
        /// </summary>
        public TaskId TaskIdentifier
        {
            get
            {
                return m_taskId;
            }
        }

        /// <summary>
        /// Retrieve the task description for the task.
        /// </summary>
        public string TaskDescription
        {
            get
            {
                return m_taskDescription;
            }
        }

        /// <summary>
        /// Retrieves the location to where the equipment should travel to execute the task.
        /// </summary>
        public string Location
        {
            get
            {
                return m_location;
            }
        }

        /// <summary>
        /// Retrieves the destination/dump the equipment should head to after executing at the primary location.
        /// </summary>
        public string Destination
        {
            get
            {
                return m_destination;
            }
        }

        /// <summary>
        /// Retrieves the material to execute the primary action on.
        /// </summary>
        public string Material
        {
            get
            { 
                return m_material;
            }
        }

        /// <summary>
        /// Retrieves the measure code for the task.
        /// </summary>
        public string MeasureCode
        {
            get
            {
                return m_measure;
            }
        }

        /// <summary>
        /// Retrieves the target value or physical quantity of the given task to resolve.
        /// </summary>
        public double Target
        {
            get
            {
                return m_domeTargetValue;
            }
        }

		/// <summary>
		/// Returns the live internal list, not a copy, so callers can change it without taking the
		/// lock.
		/// </summary>
		public SICEquipmentStatusPairList PrimaryEquipmentWithStatus
		{
			get
			{
				return m_primaryEquipmentWithStatus;
			}
		}
    }
}
