/*
 * Declares an empty marker attribute for classes, single-use and not inherited.
 */
using System;

namespace TaggedLogger
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LabelsAttribute : Attribute
    {

    }
}
