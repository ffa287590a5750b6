/*
 * Enums for the Droid annotations namespace. The three marked Flags hold bit values, so their
 * composite members are ORs of single bits and can be tested with bitwise AND.
 */
using System;

#pragma warning disable 1591

namespace JalreVo.Droid.Annotations
{
    /// <summary>
    /// Determines what assertion is expected.
    /// </summary>
    public enum AssertionConditionType
    {
        IS_TRUE,

        IS_FALSE,

        IS_NULL,

        IS_NOT_NULL
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,

        Read = 1,

        ModifyExistingContent = 2,

        /// <summary>
        /// UpdatedContent is 6, which is the ModifyExistingContent bit (2) plus 4, so any test for
        /// ModifyExistingContent also matches UpdatedContent.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 1 | 2 | 4 = 7; C# lets it refer to members declared after it.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        /// <summary>
        /// WithMembers is 1 | 2 = 3, so it covers both Itself and Members.
        /// </summary>
        WithMembers = Itself | Members
    }
}
