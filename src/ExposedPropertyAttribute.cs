/*
 * An attribute that tags a property with a string name. Only properties may carry it.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ExposedPropertyAttribute : Attribute
    {
        public ExposedPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
