/*
 * Pairs a variable name with a numeric index, which ushort limits to 0–65535.
 */
using System;
using System.Numerics;
using System.Xml.Serialization;

namespace IxtaNia.Api
{
    public class NetVar
    {
        public string Name { get; set; }
        public ushort Index { get; set; }
    }
}
