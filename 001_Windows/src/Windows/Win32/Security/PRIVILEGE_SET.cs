using System;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Security
{
    /// <summary>
    /// Specifies a set of privileges. This structure is used by the <c>AccessCheck</c> function to return the set
    /// of privileges that were used to determine whether an access check was successful.
    /// </summary>
    // https://learn.microsoft.com/windows/win32/api/winnt/ns-winnt-privilege_set
    [StructLayout(LayoutKind.Sequential)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
    #pragma warning disable CS0649 // Field 'field' is never assigned to, and will always have its default value 'value'
    internal struct PRIVILEGE_SET
    {
        /// <summary>
        /// Specifies the number of privilege-and-attribute structures in the <c>Privilege</c> array.
        /// </summary>
        internal uint PrivilegeCount;

        /// <summary>
        /// A control flag related to the privileges.
        /// </summary>
        internal uint Control;

        /// <summary>
        /// <para>Specifies an array of privilege and attribute information structures.</para>
        /// </summary>
        internal VariableLengthInlineArray<LUID_AND_ATTRIBUTES> Privilege;

        /// <summary>
        /// Gets the necessary amount of memory to hold a PrivilegeSet structure with the specified number of privileges
        /// </summary>
        /// <param name="count">The number of privileges to hold, must not be negative</param>
        internal static unsafe int SizeOf(int count)
        {
            int baseSize = sizeof(PRIVILEGE_SET);

            if (count > 1)
            {
                baseSize += checked((count - 1) * sizeof(LUID_AND_ATTRIBUTES));
            }
            else if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return baseSize;
        }
    }
}
