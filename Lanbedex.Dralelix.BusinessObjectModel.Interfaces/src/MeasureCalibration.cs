/*
 * Records a calibration of one measure as a business event, carrying the measure code, the
 * calibrated reading and an absolute reading. The timing, hash code and origin fields are
 * inherited from IBusinessEvent. It is serialized under the XML type name MCBE with its public
 * properties, and XmlSerializer creates instances through the parameterless constructor, which
 * passes a null client id.
 */
using System;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	[XmlType( TypeName = "MCBE" )]
	[Serializable]
	public class MeasureCalibration  : IBusinessEvent
	{
		private	double		m_measureReading		= 0.0;
        private double      m_absoluteReading = 0.0;
		private	string		m_measureCode			= "";
	
        public MeasureCalibration() : base ( null )
		{
		}
	
        /// <summary>
        /// The measure code and both readings come before isEditedEvent, unlike in
        /// AttributeValueEvent, and measureValue is stored as MeasureReading.
        /// </summary>
        public MeasureCalibration( long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, 
			string measureCode, double measureValue, double absoluteReading,
            bool isEditedEvent,  long editTimestamp, ClientId clientId) : base ( clientId)
		{
										
			m_editTimestamp					= editTimestamp;
			m_eventHashCode					= eventHashcode;
			m_eventDateTime					= eventTime;
			
			m_measureCode					= measureCode;
			m_measureReading				= measureValue;
            m_absoluteReading               = absoluteReading;			

			m_isAnEditedEvent			    = isEditedEvent;
			m_isLocallyGeneratedEvent		= isLocallyGeneratedEvent;
		}
                            
		

		public string MeasureCode
		{
			get
			{
				return m_measureCode;
			}
			set
			{
				m_measureCode = value;
			}
		}

		public double MeasureReading
		{
			get
			{
				return m_measureReading;
			}
			set
			{
				m_measureReading = value;
			}
		}

        public double AbsoluteReading
        {
            get
            {
                return m_absoluteReading;
            }
            set
            {
                m_absoluteReading = value;
            }
        }
	}
}
