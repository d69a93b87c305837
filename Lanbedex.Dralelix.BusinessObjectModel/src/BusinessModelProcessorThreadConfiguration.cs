namespace Lanbedex.Dralelix.BusinessObjectModel
{
	#region Business Model Processing Thread Configuration

	/// <summary>
	/// This class encapsulates the thread configuration for the 
	/// local business model.
	/// </summary>
	public class BusinessModelProcessorThreadConfiguration
	{
		/// <summary>
		/// Raw values are kept unclamped; the property getters apply the bounds on each read.
		/// </summary>
		private int m_totalProcessingThreads;
		private int m_numberOfThreadsForPositionsOnly;
		private int m_numberOfThreadsForLocalOnly;

		#region Constructors

		public BusinessModelProcessorThreadConfiguration()
		{
			// Defaults give four threads in total, one reserved for local events and none for
			// positions.
			m_totalProcessingThreads=4;
			m_numberOfThreadsForLocalOnly=1;
			m_numberOfThreadsForPositionsOnly=0;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The total number of processing threads required.
		/// Minimum number=2, maximum number=10.
		/// </summary>
		public int TotalProcessingThreads
		{
			get
			{
				// Clamped into the range 2 to 10, for example 1 reads as 2 and 12 reads as 10.
				if(m_totalProcessingThreads<2)
					return 2;

				if(m_totalProcessingThreads>10)
					return 10;

				return m_totalProcessingThreads;
			}
			set
			{
				m_totalProcessingThreads=value;
			}
		}

		/// <summary>
		/// The number of processing threads allocated
		/// to local events. This is bound to at most one less
		/// than the total number of processing threads.
		/// </summary>
		public int TotalLocalEventProcessingThreads
		{
			get
			{
				// With a total of 4, a stored value of 5 reads as 3, leaving at least one thread
				// outside local processing.
				if(m_numberOfThreadsForLocalOnly<TotalProcessingThreads)
					return m_numberOfThreadsForLocalOnly;
				return TotalProcessingThreads-1;
			}
			set
			{
				m_numberOfThreadsForLocalOnly=value;
			}
		}

		/// <summary>
		/// The number of processing threads allocated
		/// to position data. The number of position threads is
		/// bound by the number of total threads less the
		/// local event processing threads.
		/// </summary>
		public int TotalPositionEventProcessingThreads
		{
			get
			{
				// The remainder is total minus local. For example, with 4 total and 1 local the
				// remainder is 3, and a stored 5 reads as 3 - 1 = 2. A negative stored value is
				// returned unchanged.
				if(m_numberOfThreadsForPositionsOnly<(TotalProcessingThreads-TotalLocalEventProcessingThreads))
					return m_numberOfThreadsForPositionsOnly;
				return (TotalProcessingThreads-TotalLocalEventProcessingThreads)-1;
			}
			set
			{
				m_numberOfThreadsForPositionsOnly=value;
			}
		}

		#endregion

	}

	#endregion
}
