/*
 * Maps each team colour to a display RGBA colour, converting 0–255 channel values into 0–1 floats.
 */
using System.Collections.Generic;

namespace IxtaNia.Api
{
    public static class UIColorManager
    {
        /// <summary>
        /// The f in /255f forces float division, since 122/255 in ints gives 0; Blue's green
        /// channel becomes 122/255 ≈ 0.478. Indexing a TeamColor that is not among the nine entries
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<TeamColor, Color> TeamColors = new Dictionary<TeamColor, Color>
        {
            { TeamColor.Blue,           new Color() { r = 0, g = 122/255f, b = 1, a=1}},
            { TeamColor.Red,            new Color() { r = 1, g =  45/255f, b = 85/255f, a=1}},
            { TeamColor.Purple,         new Color() { r = 156/255f, g = 39/255f, b = 176/255f, a=1}},
            { TeamColor.Green,          new Color() { r = 24/255f, g = 133/255f, b = 24/255f, a=1}},

            { TeamColor.Tangerine,      new Color() { r = 254/255f, g = 152/255f, b = 0, a=1}},
            { TeamColor.SkyBlue,        new Color() { r = 90/255f, g = 200/255f, b = 250/255f, a=1}},
            { TeamColor.Teal,           new Color() { r = 0, g = 150/255f, b = 136/255f, a=1}},
            { TeamColor.DarkPeriwinkle, new Color() { r = 88/255f, g = 86/255f, b = 214/255f, a=1}},
            { TeamColor.SyvatroOrange, new Color() { r = 236/255f, g = 105/255f, b = 26/255f, a=1}}
        };
        
    }
}
