using System;
using System.Drawing;

namespace SyvaTro.AppCore
{
    /// <summary>
    /// A static class that encapsulates constant colors to use.
    /// </summary>
    [Obsolete("TMColors is deprecated, please use QuavitoColors")]
    public static class TMColors
    {
        /// <summary>
        /// Constant color for black.
        /// </summary>
        public static Color Black = Color.FromArgb(0x22, 0x22, 0x22);

        /// <summary>
        /// Constant color for a blackish grey.
        /// </summary>
        public static Color GreyBlack = Color.FromArgb(0x41, 0x41, 0x41);

        /// <summary>
        /// Constant color for grey.
        /// </summary>
        public static Color Grey = Color.FromArgb(0xA0, 0xA0, 0xA0);

        /// <summary>
        /// Constant color for light grey.
        /// </summary>
        public static Color LightGrey = Color.FromArgb(0xC1, 0xC1, 0xC1);

        /// <summary>
        /// Constant color for white.
        /// </summary>
        public static Color White = Color.FromArgb(0xFF, 0xFF, 0xFF);

        /// <summary>
        /// Constant color for orange.
        /// </summary>
        public static Color Orange = Color.FromArgb(0xEC, 0x69, 0x1A);

        /// <summary>
        /// Constant color for a warning red.
        /// </summary>
        public static Color WarningRed = Color.FromArgb(0xd0, 0x02, 0x1B);

        /// <summary>
        /// Constant color for an accepting green.
        /// </summary>
        public static Color AcceptGreen = Color.FromArgb(0x00, 0x99, 0x00);
        
        /// <summary>
        /// Constant colour for a normalization blue
        /// </summary>
        public static Color NormalizationBlue = Color.FromArgb(0x58, 0x90, 0xDE);
        
        /// <summary>
        /// Very light grey/blue color.
        /// </summary>
        public static Color LightGreyBlue = Color.FromArgb(0xB1, 0xB6, 0xBF);

        /// <summary>
        /// Very light grey/white color.
        /// </summary>
        public static Color LightPeriwinkle = Color.FromArgb(0xD9, 0xDD, 0xE4);

        /// <summary>
        /// Very light grey white color
        /// </summary>
        public static Color PaleGrey = Color.FromArgb(0xED, 0xF0, 0xF7);

        /// <summary>
        /// Three-argument FromArgb sets alpha to 255, so every colour here without an explicit
        /// alpha is fully opaque.
        /// </summary>
        public static Color PlayerBallGreen = Color.FromArgb(0x18, 0x85, 0x18);
        public static Color PlayerBallLightGreen = Color.FromArgb(0x4C, 0xAF, 0x50);
        public static Color PlayerBallMint = Color.FromArgb(0x00, 0x96, 0x88);
        public static Color PlayerBallLightBlue = Color.FromArgb(0x5A, 0xC8, 0xFA);
        public static Color PlayerBallBlue = Color.FromArgb(0x00, 0x7A, 0xFF);
        public static Color PlayerBallPurple = Color.FromArgb(0x9C, 0x27, 0xB0);
        /// <summary>
        /// PlayerBallRed differs from WarningRed in two channels, red 0xC0 against 0xD0 and blue
        /// 0x19 against 0x1B, so they are separate colours.
        /// </summary>
        public static Color PlayerBallRed = Color.FromArgb(0xC0, 0x02, 0x19);
        public static Color PlayerBallLightRed = Color.FromArgb(0xFF, 0x2D, 0x55);
        public static Color PlayerBallYellow = Color.FromArgb(0xFE, 0x98, 0x00);

        /// <summary>
        /// The four-argument form puts alpha first: 120 of 255 is about 47% opacity for each of the
        /// three colours.
        /// </summary>
        public static readonly Color[] WaveSiriColors = {
            Color.FromArgb(120, 0x20, 0x85, 0xfc), Color.FromArgb(120, 0x5e, 0xfc, 0xa9),
            Color.FromArgb(120, 0xfd, 0x47, 0x67)
        };

        /// <summary>
        /// All three entries are the same black at alpha 60, about 24% opacity.
        /// </summary>
        public static readonly Color[] WaveGrayColors = {
            Color.FromArgb(60, 0x00, 0x00, 0x00), Color.FromArgb(60, 0x00, 0x00, 0x00),
            Color.FromArgb(60, 0x00, 0x00, 0x00)
        };

        /// <summary>
        /// The RGB is the same in all three entries; only alpha steps 140, 170, 200, roughly 55%,
        /// 67% and 78% opacity.
        /// </summary>
        public static readonly Color[] WaveBlueColors = {
            Color.FromArgb(140, 0x17, 0xAA, 0xE6), Color.FromArgb(170, 0x17, 0xAA, 0xE6),
            Color.FromArgb(200, 0x17, 0xAA, 0xE6)
        };

        public static readonly Color[] WaveReadyColors = {
            Color.FromArgb(140, 0x30, 0xB5, 0x35), Color.FromArgb(170, 0x30, 0xB5, 0x35),
            Color.FromArgb(200, 0x30, 0xB5, 0x35)
        };

        public static readonly Color[] WaveBusyColors = {
            Color.FromArgb(140, 0xE7, 0x8F, 0x00), Color.FromArgb(170, 0xE7, 0x8F, 0x00),
            Color.FromArgb(200, 0xE7, 0x8F, 0x00)
        };
    }

    /// <summary>
    /// A static class that encapsulates constant colors to use.
    /// </summary>
    public static class QuavitoColors
    {
        /// <summary>
        /// Constant color for black.
        /// </summary>
        public static Color Black = Color.FromArgb(0x22, 0x22, 0x22);

        /// <summary>
        /// Constant color for a blackish grey.
        /// </summary>
        public static Color GreyBlack = Color.FromArgb(0x41, 0x41, 0x41);

        /// <summary>
        /// Constant color for grey.
        /// </summary>
        public static Color Grey = Color.FromArgb(0xA0, 0xA0, 0xA0);

        /// <summary>
        /// Constant color for light grey.
        /// </summary>
        public static Color LightGrey = Color.FromArgb(0xC1, 0xC1, 0xC1);

        /// <summary>
        /// Constant color for light grey 2.
        /// </summary>
        public static Color LightGrey2 = Color.FromArgb(224,224,224);

        /// <summary>
        /// Constant color for white.
        /// </summary>
        public static Color White = Color.FromArgb(0xFF, 0xFF, 0xFF);

        /// <summary>
        /// Constant color for orange.
        /// </summary>
        public static Color Orange = Color.FromArgb(0xEC, 0x69, 0x1A);

        /// <summary>
        /// Constant color for a warning red.
        /// </summary>
        public static Color WarningRed = Color.FromArgb(0xd0, 0x02, 0x1B);

        /// <summary>
        /// Constant color for a pinkish red.
        /// </summary>
        public static Color PinkRed = Color.FromArgb(0xFF, 0x2D, 0x55);

        /// <summary>
        /// Constant color for dark red.
        /// </summary>
        public static Color DarkRed = Color.FromArgb(0x90, 0x27, 0x3B);

        /// <summary>
        /// Constant color for an error red.
        /// </summary>
        public static Color ErrorRed = Color.FromArgb(0xEE,0x1B,0x34);

        /// <summary>
        /// Constant color for an accepting green.
        /// </summary>
        public static Color AcceptGreen = Color.FromArgb(0x00, 0x99, 0x00);
        
        /// <summary>
        /// Constant colour for a normalization blue
        /// </summary>
        public static Color NormalizationBlue = Color.FromArgb(0x58, 0x90, 0xDE);
        
        /// <summary>
        /// Very light grey/blue color.
        /// </summary>
        public static Color LightGreyBlue = Color.FromArgb(0xB1, 0xB6, 0xBF);

        /// <summary>
        /// Very light grey/white color.
        /// </summary>
        public static Color LightPeriwinkle = Color.FromArgb(0xD9, 0xDD, 0xE4);

        /// <summary>
        /// Very light grey white color
        /// </summary>
        public static Color PaleGrey = Color.FromArgb(0xED, 0xF0, 0xF7);

        /// <summary>
        /// Almost black color
        /// </summary>
        public static Color AlmostBlack = Color.FromArgb(41, 41, 41);

        /// <summary>
        /// Ripple #14000000 for material
        /// </summary>
        public static Color RippleBackgroundColor = Color.FromArgb(20, 0, 0, 0);

        /// <summary>
        /// These values repeat TMColors field for field, but the two classes hold separate static
        /// fields, not constants. Assigning one changes it for every later reader of that class
        /// only.
        /// </summary>
        public static Color PlayerBallGreen = Color.FromArgb(0x18, 0x85, 0x18);
        public static Color PlayerBallLightGreen = Color.FromArgb(0x4C, 0xAF, 0x50);
        public static Color PlayerBallMint = Color.FromArgb(0x00, 0x96, 0x88);
        public static Color PlayerBallLightBlue = Color.FromArgb(0x5A, 0xC8, 0xFA);
        public static Color PlayerBallBlue = Color.FromArgb(0x00, 0x7A, 0xFF);
        public static Color PlayerBallPurple = Color.FromArgb(0x9C, 0x27, 0xB0);
        public static Color PlayerBallRed = Color.FromArgb(0xC0, 0x02, 0x19);
        /// <summary>
        /// Same value as PinkRed, 0xFF,0x2D,0x55, but the fields are independent, so changing one
        /// leaves the other as it is.
        /// </summary>
        public static Color PlayerBallLightRed = Color.FromArgb(0xFF, 0x2D, 0x55);
        public static Color PlayerBallYellow = Color.FromArgb(0xFE, 0x98, 0x00);

        /// <summary>
        /// readonly fixes only the array reference; assigning an element still changes it for every
        /// reader of this palette.
        /// </summary>
        public static readonly Color[] WaveSiriColors = {
            Color.FromArgb(120, 0x20, 0x85, 0xfc), Color.FromArgb(120, 0x5e, 0xfc, 0xa9),
            Color.FromArgb(120, 0xfd, 0x47, 0x67)
        };

        public static readonly Color[] WaveGrayColors = {
            Color.FromArgb(60, 0x00, 0x00, 0x00), Color.FromArgb(60, 0x00, 0x00, 0x00),
            Color.FromArgb(60, 0x00, 0x00, 0x00)
        };

        public static readonly Color[] WaveBlueColors = {
            Color.FromArgb(140, 0x17, 0xAA, 0xE6), Color.FromArgb(170, 0x17, 0xAA, 0xE6),
            Color.FromArgb(200, 0x17, 0xAA, 0xE6)
        };

        public static readonly Color[] WaveReadyColors = {
            Color.FromArgb(140, 0x30, 0xB5, 0x35), Color.FromArgb(170, 0x30, 0xB5, 0x35),
            Color.FromArgb(200, 0x30, 0xB5, 0x35)
        };

        /// <summary>
        /// Like the other wave sets, this holds exactly three entries with alpha rising by 30 per
        /// entry.
        /// </summary>
        public static readonly Color[] WaveBusyColors = {
            Color.FromArgb(140, 0xE7, 0x8F, 0x00), Color.FromArgb(170, 0xE7, 0x8F, 0x00),
            Color.FromArgb(200, 0xE7, 0x8F, 0x00)
        };
    }
}
