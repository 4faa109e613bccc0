/*
 * Pairs a string Name with a string Value on top of Base, as plain settable properties.
 */
using System;
using System.Xml.Serialization;

namespace HappyBa.Code.Data
{
    internal class CustomField : Base
    {
        public String Name
        {
            get; set;
        }

        public String Value
        {
            get; set;
        }
    }
}
