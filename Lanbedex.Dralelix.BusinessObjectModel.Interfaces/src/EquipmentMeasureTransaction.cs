/*
 * Data holder for one equipment measure reading: when it happened, the equipment and its primary
 * equipment, the source, destination, state and operator codes, the measure code and value, and
 * the business object it came from. Every field has a public getter and setter. The collection of
 * cycle state changes, keyed by DateTime, starts empty in the constructor.
 */
#region Using Directives
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	public class EquipmentMeasureTransaction
	{
		private string m_shKey;
        private DateTime m_eventDateTime;
        private string m_equipmentCode;
		private string m_primaryEquipment;
		private string m_sourceCode;
		private string m_destnCode;
		private string m_primaryState;
		private string m_primaryOperator;
        private string m_measureCode;
        private double m_measureValue;
        private string m_originatingBusinessObjectCode;

        /// <summary>
        /// Created empty in the constructor, so it stays non-null unless a caller assigns null
        /// through CycleStatusChanges.
        /// </summary>
        private SerializableDictionary<DateTime, string> m_relatedCycleStates;

        public EquipmentMeasureTransaction()
        {
            m_relatedCycleStates = new SerializableDictionary<DateTime, string>();
        }

        public string ShKey 
        { 
			get { return m_shKey;} 
			set { m_shKey = value;}
        }

		public DateTime EventDateTime	
		{ 
			get { return m_eventDateTime;}
			set { m_eventDateTime = value; } 
		}
        public string Equipment 
		{ 
			get { return m_equipmentCode;}
			set { m_equipmentCode = value; }
		}

		public string PrimaryEquipment
		{ 
			get { return m_primaryEquipment;} 
			set { m_primaryEquipment = value; }
		}

		public string Source 
		{ 
			get { return m_sourceCode ;}
			set { m_sourceCode = value; }
		}

		public string Destination 
		{ 
			get { return m_destnCode;}
			set { m_destnCode = value; }
		}

		public string PrimaryState 
		{ 
			get { return m_primaryState;}
			set { m_primaryState = value; }
		}

		public string PrimaryOperator 
		{ 
			get { return m_primaryOperator;}
			set { m_primaryOperator = value; }
		}

        public string MeasureCode 
		{ 
			get { return m_measureCode;}
			set { m_measureCode = value; }
		}

        public double MeasureValue 
		{ 
			get { return m_measureValue;}
			set { m_measureValue = value; }
		}

        public string OriginatingBusinessObject
        { 
			get { return m_originatingBusinessObjectCode;}
			set { m_originatingBusinessObjectCode = value; }
		}

        /// <summary>
        /// The setter replaces the whole collection rather than merging into it.
        /// </summary>
        public SerializableDictionary<DateTime, string> CycleStatusChanges
        {
            get { return m_relatedCycleStates; }
            set { m_relatedCycleStates = value; }
        }
    }

}
