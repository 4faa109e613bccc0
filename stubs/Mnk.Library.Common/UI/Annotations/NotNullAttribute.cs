// Stand-in replacement for the maker's library Mnk.Library (Common: code annotations).
using System;

namespace Mnk.Library.Common.UI.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
