using System;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// CodeDescriptionPair relates a Code to it's Description
    /// </summary>
    [Serializable]
    public class CodeDescriptionPair : IComparable, IEquatable<CodeDescriptionPair>
    {
        /// <summary>
        /// Gets the protected code.
        /// </summary>
        /// <param name="cdp">The CDP.</param>
        public static string GetProtectedCode(CodeDescriptionPair cdp)
        {
            if (cdp == null)
            {
                // This placeholder matches the code of NullCDP, so IsProtectedNull recognises what
                // comes back.
                return "--?--";
            }
            return cdp.Code;
        }


        /// <summary>
        /// Tests for protected null.
        /// </summary>
        /// <param name="cdp">The CDP.</param>
        public static bool IsProtectedNull(CodeDescriptionPair cdp)
        {
            // A default-constructed pair also counts as null here, because its code is empty
            // rather than the placeholder.
            return cdp == null || cdp.Code == "--?--" || string.IsNullOrEmpty(cdp.Code);
        }


        /// <summary>
        /// A NULL code-descripton pair
        /// </summary>
        /// <value>The NULL CDP.</value>
        public static CodeDescriptionPair NullCDP
        {
            // Each call builds a new instance, so changing one never affects another. All of them
            // are equal to each other by code.
            get { return new CodeDescriptionPair("--?--", "", ""); }
        }


        private string m_code;
        private string m_description;
        private string m_abbreviation;


        /// <summary>
        /// Default Constructor
        /// </summary>
        public CodeDescriptionPair()
        {
            // Empty strings let a new pair be sorted and hashed without null checks.
            m_code = "";
            m_description = "";
            m_abbreviation = "";
        }

        /// <summary>
        /// Standard Constructor
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="description">The description.</param>
        /// <param name="abbreviation">The abbreviation.</param>
        public CodeDescriptionPair(string code, string description, string abbreviation)
        {
            m_code = code;
            m_description = description;
            m_abbreviation = abbreviation;
        }


        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public string Code
        {
            get { return m_code; }
            set
            {
                m_code = value;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
            }
        }

        /// <summary>
        /// Gets or sets the abbreviation.
        /// </summary>
        /// <value>The abbreviation.</value>
        public string Abbreviation
        {
            get { return m_abbreviation; }
            set
            {
                m_abbreviation = value;
            }
        }


        /// <summary>
        /// To the string, basically the description
        /// </summary>
        /// <returns>Returns a <see cref="System.String"/> that represents the description of this instance.</returns>
        public override string ToString()
        {
            return Description;
        }


        #region IComparable Members


        /// <summary>
        /// Compares to object.
        /// </summary>
        /// <param name="obj">The object.</param>
        public int CompareTo(object obj)
        {
            CodeDescriptionPair cdp = obj as CodeDescriptionPair;
            if (cdp == null)
            {
                // A null or non-pair argument makes this instance sort first.
                return -1;
            }

            // Sorting is by description, using culture-sensitive string comparison.
            int comparisonResult = Description.CompareTo(cdp.Description);
            if (comparisonResult == 0)
            {
                // Equal descriptions fall back to the code, so entries that share a description
                // still get a fixed order.
                return Code.CompareTo(cdp.Code);
            }
            return comparisonResult;
        }


        #endregion


        #region IEquatable<CodeDescriptionPair> Members


        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public bool Equals(CodeDescriptionPair other)
        {
            // Only the code decides equality. Two pairs with the same code but different
            // descriptions or abbreviations are equal.
            return !ReferenceEquals(other, null) && (m_code == other.Code);
        }


        #endregion


        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An instance of a derived type is never equal here, even with the same code.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            CodeDescriptionPair cdp = (CodeDescriptionPair)obj;
            if (m_code == cdp.Code)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Gets the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the code, to match Equals. Changing Code while the pair is a
            // dictionary key or set member leaves it stored under the old hash.
            return m_code.GetHashCode();
        }


        #region Operators


        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="obj1">The obj1.</param>
        /// <param name="obj2">The obj2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(CodeDescriptionPair obj1, CodeDescriptionPair obj2)
        {
            if (ReferenceEquals(obj1, null) || ReferenceEquals(obj2, null))
            {
                // Two nulls are equal, but a null and a non-null are not.
                return ReferenceEquals(obj1, obj2);
            }

            return obj1.m_code == obj2.m_code;
        }


        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="obj1">The obj1.</param>
        /// <param name="obj2">The obj2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(CodeDescriptionPair obj1, CodeDescriptionPair obj2)
        {
            return !(obj1 == obj2);
        }


        #endregion
    }
}
