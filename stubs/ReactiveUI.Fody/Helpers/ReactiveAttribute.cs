// Stand-in for ReactiveUI.Fody's [Reactive] attribute (the package is not served here).
// The weaver in ../Weaver rewrites the setter of each marked auto-property of a ReactiveObject.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
