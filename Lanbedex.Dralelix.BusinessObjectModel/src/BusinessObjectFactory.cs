using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// This is the class that is used to instantiate business model objects.
	/// </summary>
	class BusinessObjectFactory
	{
		private IReferenceDataStore m_referenceDataStore;

		/// <summary>
		/// Holds the reference data store for building business model objects.
		/// </summary>
		public BusinessObjectFactory(IReferenceDataStore refDataStore)
		{
			m_referenceDataStore = refDataStore;
		}
	}
}
