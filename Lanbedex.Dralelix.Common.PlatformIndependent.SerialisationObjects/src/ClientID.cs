#region

using System;
using System.IO;
using System.Runtime.Serialization;

#endregion

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    ///     This class encapsulates client identification.
    /// </summary>
    [Serializable]
    public class ClientId : IComparable
    {
        /// <summary>
        ///     Stores the client identifier.
        /// </summary>
        private uint m_clientIdentifier;

        /// <summary>
        ///     Returns the client identifier as a string.
        /// </summary>
        public override string ToString()
        {
            return m_clientIdentifier.ToString();
        }

        /// <summary>
        ///     Gets the identifier for this client.
        /// </summary>
        public uint Identifier
        {
            get { return m_clientIdentifier; }
            // Changing the identifier changes the hash code, so don't set it while the instance is
            // a key in a hashed collection.
            set { m_clientIdentifier = value; }
        }

        /// <summary>
        ///     Constructor initialising the ClientId.
        /// </summary>
        /// <param name="clientId">The client's unique identification</param>
        public ClientId(uint clientId)
        {
            m_clientIdentifier = clientId;
        }

        /// <summary>
        ///     Default constructor.
        /// </summary>
        public ClientId()
        {
        }

        /// <summary>
        ///     Overrides the Object.Equals method to compare one ClientId object to another without
        ///     regard to where they are stored.
        /// </summary>
        /// <param name="obj">The target ClientId to be used for evaluation</param>
        public override bool Equals(object obj)
        {
            var candidate = obj as ClientId;
            // A null or a non-ClientId argument gives false. Only the identifier takes part in the
            // comparison.
            return candidate != null && (m_clientIdentifier == candidate.m_clientIdentifier);
        }

        /// <summary>
        ///     Overrides the == operator to compare one ClientId object to another without
        ///     regard to where they are stored.
        /// </summary>
        /// <param name="obj1">The first object to be compared</param>
        /// <param name="obj2">The second object to be compared</param>
        public static bool operator ==(ClientId obj1, ClientId obj2)
        {
            var etmp = false;

            //	Test for either of them being null, treating two nulls 
            //	as equal (both are null)
            if ((object) obj1 == null || (object) obj2 == null)
                return (object) obj1 == (object) obj2;

            try
            {
                etmp = obj1.m_clientIdentifier == obj2.m_clientIdentifier;
            }
            catch (Exception) //	Should never happen
            {
                // We can't determine equality, so the object as a whole is considered unequal
                etmp = false;
            }

            return etmp;
        }

        /// <summary>
        ///     Overrides the != operator to compare one ClientId object to another without
        ///     regard to where they are stored.
        /// </summary>
        /// <param name="obj1">The first object to be compared</param>
        /// <param name="obj2">The second object to be compared</param>
        public static bool operator !=(ClientId obj1, ClientId obj2)
        {
            // Delegating to == keeps the null handling of both operators the same.
            return !(obj1 == obj2);
        }

        /// <summary>
        ///     Overrides the Object.GetHashCode method, because Object.Equals is overridden.
        /// </summary>
        public override int GetHashCode()
        {
            // The unchecked cast reuses the identifier's bits as the hash, so values above
            // int.MaxValue wrap to negative (4294967295 gives -1). Equal identifiers always give
            // equal hashes, which keeps this consistent with Equals.
            return unchecked((int) m_clientIdentifier);
        }

        /// <summary>
        ///     Implementation of the default interface for comparison, instead of writing our own similar code.
        ///     This is to save work and debugging time.
        /// </summary>
        /// <param name="obj">The object to be compared with the current one</param>
        /// <returns>A negative value if this is smaller, 0 if they are equal, and a positive value if this is greater</returns>
        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a ClientId, and a null obj
            // throws NullReferenceException. Ordering follows the unsigned number.
            return m_clientIdentifier.CompareTo(((ClientId) obj).Identifier);
        }

        /// <summary>
        ///     This method serialised the private data members of the class instance to the output stream.
        /// </summary>
        /// <param name="parent">This is a reference to the caller's serialiser</param>
        /// <param name="stream">The output stream to which it is serialised.</param>
        public void SerialiseInternalData(IFormatter parent, Stream stream)
        {
            // Only the number is written, boxed as a uint, through the caller's formatter. It
            // therefore lands in the caller's stream alongside the surrounding data.
            parent.Serialize(stream, m_clientIdentifier);
        }
    }
}
