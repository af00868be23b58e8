namespace SyvaTro.Api.Data
{
    using System;

    /// <summary>
    /// Names the unit a plain number is given in, such as "m", "deg" or "" for a ratio.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UnitAttribute : Attribute
    {
        public UnitAttribute(string unit)
        {
            this.Unit = unit;
        }

        public string Unit { get; }
    }
}
