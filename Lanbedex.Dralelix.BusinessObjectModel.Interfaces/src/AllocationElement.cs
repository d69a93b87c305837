using System;



using Lanbedex.Dralelix.Common;



namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces

{
    /// <summary>

    /// Represents an Object and the period of time it is allocated to another

    /// object.  In most scenarios this will be and personnel Allocation i.e. Personnel

    /// allocated to equipment; but general enough to cater for items (trucks i.e. 

    /// allocated to a loading unit (i.e. not personnell)

    /// </summary>

    public class AllocationElement

    {

        /// <summary>

        /// The start date time associated with the allocation

        /// </summary>

        public DateTime StartDateTime

        {

            // Nothing checks that the end is after the start; both default to DateTime.MinValue.
            get { return m_startDateTime; }

            set { m_startDateTime = value; }

        }



        /// <summary>

        /// The end date time associated with the allocation

        /// </summary>

        public DateTime EndDateTime

        {

            get { return m_endDateTime; }

            set { m_endDateTime = value; }

        }



        /// <summary>

        /// The allocated object

        /// (i.e. the personnel being allocated to equipment in the case

        /// of a scehdule

        /// - it may also be equipment being allocated to a loading unit/etc.

        /// etc. magnitudes of possibilities here!)

        /// </summary>

        public IBusinessObject AllocatedObject

        {

            get { return m_allocatedObject; }

            set { m_allocatedObject = value; }

        }



        /// <summary>

        /// The object allocated to (i.e. the equipment desk number allocated to a truck!)

        /// </summary>

        public IBusinessObject ObjectAllocatedTo

        {

            // Either side of the allocation may be any business object, so the two properties are
            // not limited to personnel and equipment.
            get { return m_objectAllocatedTo; }

            set { m_objectAllocatedTo = value; }

        }



        #region Private Members

        private DateTime m_startDateTime;

        private DateTime m_endDateTime;



        private IBusinessObject m_allocatedObject;

        private IBusinessObject m_objectAllocatedTo;

        #endregion

    }





}
