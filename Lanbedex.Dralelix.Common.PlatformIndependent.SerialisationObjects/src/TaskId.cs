/*
 * Wraps any object as a task identifier and hands equality and hashing to that object. A new
 * instance wraps the boxed int 0 unless a value is given.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class TaskId
    {
        private object m_taskId = 0;

        public TaskId()
        {

        }

        public TaskId(object task)
        {
            this.m_taskId = task;
        }

        public object Task
        {
            get
            {
                return this.m_taskId;
            }
            set
            {
                this.m_taskId = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is TaskId)
            {
                // Compares the wrapped values, so TaskId(5) equals TaskId(5).
                return this.m_taskId.Equals((obj as TaskId).m_taskId);
            }
            else
            {
                // A non-TaskId argument is compared with the wrapped value itself, so
                // TaskId(5).Equals(5) is true.
                return this.m_taskId.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            try
            {
                // Any exception, including one from a null wrapped value, gives a hash of 0.
                return this.m_taskId.GetHashCode();
            }
            catch
            {
                return 0;
            }
        }
    }
}
