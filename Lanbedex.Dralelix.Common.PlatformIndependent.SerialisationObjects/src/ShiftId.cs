/*
 * Wraps a shift identifier string so that equality, hashing, ordering and text output all come
 * from that one string. Two instances with the same Name compare equal under both Equals and ==.
 * MinShift and MaxShift give the nine-digit lower and upper bounds, and the parameterless
 * constructor starts at the lower one.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class ShiftId : IComparable
    {
        #region [ Private Members ]

        private string m_name;

        #endregion

        #region [ Public Methods ]

        public ShiftId()
        {
            m_name = MinShift.ToString();
        }

        public ShiftId(string name)
        {
            m_name = name;
        }

        public override bool Equals(object obj)
        {
            ShiftId si = obj as ShiftId;
            if ((object)si == null)
            {
                return false;
            }
            return si.Name == this.m_name;
        }

        public override int GetHashCode()
        {
            // The name must be non-null here, because the hash comes from the string itself.
            return m_name.GetHashCode();
        }

        public override string ToString()
        {
            return m_name;
        }        

        public static bool operator ==(ShiftId obj1, ShiftId obj2)
        {
            bool retVal = false;
            try
            {
                // object.Equals doesn't work for this check.
                if (((object)obj1 == null) || ((object)obj2 == null))
                {
                    return ((object)obj1 == (object)obj2);
                }
                retVal = (obj1.Name == obj2.Name);
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        public static bool operator !=(ShiftId obj1, ShiftId obj2)
        {
            return !(obj1 == obj2);
        }

        public int CompareTo(Object obj)
        {
            // The ordering is string order, not numeric order, so "10" sorts before "9" unless
            // names are zero-padded like the bounds. A non-ShiftId argument throws
            // InvalidCastException.
            return Name.CompareTo(((ShiftId)obj).Name);
        }
     #endregion

        #region [ Properties ]

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static ShiftId MinShift
        {
            get 
            { 
                // A new instance is created on each call, so changing Name on a returned value
                // never changes the bound.
                ShiftId si = new ShiftId("000000000");
                return si; 
            }
        }

        public static ShiftId MaxShift
        {
            get 
            {
                ShiftId si = new ShiftId("999999999");
                return si; 
            }
        }

        #endregion
    }    
}
