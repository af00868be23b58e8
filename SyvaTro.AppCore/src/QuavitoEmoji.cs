/*
 * Wraps a Unicode code point as an int, turns it into text only when asked, and keeps a few shared
 * static instances.
 */
namespace SyvaTro.AppCore
{
    public class QuavitoEmoji
    {
        public QuavitoEmoji(int code)
        {
            Code = code;
        }

        public int Code { get; }

        /// <summary>
        /// ConvertFromUtf32 builds the string here. Code points above 0xFFFF, such as 0x1F600,
        /// become a two-char surrogate pair. The constructor does not check the value, so an
        /// invalid code point throws only at this call.
        /// </summary>
        public override string ToString() => char.ConvertFromUtf32(Code);

        public static QuavitoEmoji GrinningFace = new QuavitoEmoji(0x1f600);
        public static QuavitoEmoji SmillingFaceWithHalo = new QuavitoEmoji(0x1F607);
        public static QuavitoEmoji CryingFace = new QuavitoEmoji(0x1F62D);
        public static QuavitoEmoji Ghost = new QuavitoEmoji(0x1F47B);
        public static QuavitoEmoji Unicorn = new QuavitoEmoji(0x1F984);
        public static QuavitoEmoji SeeNoEvilMonkey = new QuavitoEmoji(0x1F648);
        public static QuavitoEmoji HearNoEvilMonkey = new QuavitoEmoji(0x1F649);
        public static QuavitoEmoji SpeakNoEvilMonkey = new QuavitoEmoji(0x1F64A);
    }
}
