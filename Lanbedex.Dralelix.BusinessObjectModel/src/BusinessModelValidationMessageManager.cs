/*
 * Keeps a list of validation messages that threads can add to or clear per business object. Every
 * access is serialised on a private lock object. Messages are stored in insertion order in an
 * untyped ArrayList and removed by matching their source business object.
 */
#region Using Directives

using System;
using System.Collections;
using System.Threading;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;



#endregion Using Directives

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Manages a store of validation messages indexed by business object type.
    /// </summary>
    public class BusinessModelValidationMessageManager
    {

        public BusinessModelValidationMessageManager()
        {
            m_syncObject = new Object();
            m_validationMessages = new ArrayList();
        }

        public void AddMessage(BusinessModelValidationMessage message)
        {
            // The try/finally releases the monitor even if the add throws.
            Monitor.Enter(m_syncObject);

            try
            {
                m_validationMessages.Add(message);
            }
            finally
            {
                Monitor.Exit(m_syncObject);
            }

        }

        public void RemoveMessages(IBusinessObject businessObject)
        {

            Monitor.Enter(m_syncObject);

            try
            {
                // Walks backwards so RemoveAt does not shift entries not yet visited. Example: for
                // messages from A, B, A, removing A deletes index 2, keeps index 1 and deletes
                // index 0, leaving B.
                for (int index = m_validationMessages.Count - 1; index >= 0; index--)
                {
                    if (((BusinessModelValidationMessage)m_validationMessages[index]).SourceBusinessObject == businessObject)
                    {
                        m_validationMessages.RemoveAt(index);
                    }
                }
            }
            finally
            {
                Monitor.Exit(m_syncObject);
            }

        }

        private ArrayList m_validationMessages;
        private object m_syncObject; 


    }
}
