/*
 * RGBA colour with float channels; UIColorManager fills them in the 0 to 1 range.
 */
using System;

namespace IxtaNia.Api
{
    [Serializable]
    public class Color
    {
        public float r { get; set; }

        public float g { get; set; }

        public float b { get; set; }

        public float a { get; set; }
    }
}
