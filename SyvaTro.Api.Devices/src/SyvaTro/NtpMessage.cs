/*
 * Wraps a 48-byte SNTP packet and decodes header fields and timestamps from the byte array on each
 * read. The parameterless constructor builds a client request stamped with the send time. The
 * byte-array constructor wraps a reply and records the local arrival time. Delay and clock offset
 * come from the four timestamps, and Filter stores a smoothed offset produced by an INtpFilter.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace SyvaTro
{
    /// <summary>
    /// Declared in the order of the two-bit header codes 0 to 3, which LeapIndicator maps
    /// explicitly.
    /// </summary>
    public enum LeapIndicator
    {
        NoWarning,
        LastMinute61,
        LastMinute59,
        Alarm
    }
    public enum Stratum
    {
        Unspecified,
        PrimaryReference,
        SecondaryReference,
        Reserved
    }

    

    /// <summary>
    /// Values 0 to 5 match the three-bit mode codes; codes 6 and 7 map to Unknown.
    /// </summary>
    public enum Mode
    {
        Unknown,
        SymmetricActive,
        SymmetricPassive,
        Client,
        Server,
        Broadcast
    }

    public class NtpMessage
    {
        private static readonly DateTimeOffset StartOfCentury = new DateTimeOffset(1900, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public LeapIndicator LeapIndicator
        {
            get
            {
                // Isolate the two most significant bits
                var val = (byte) (_sntpData[0] >> 6);
                switch (val)
                {
                    case 0: return LeapIndicator.NoWarning;
                    case 1: return LeapIndicator.LastMinute61;
                    case 2: return LeapIndicator.LastMinute59;
                    // Shifting a byte right by six leaves only 0 to 3, so 3 is the only value that
                    // reaches this branch.
                    case 3:
                    default: return LeapIndicator.Alarm;
                }
            }
        }

        public byte VersionNumber
        {
            get
            {
                // Isolate bits 3 - 5
                var version = (byte) ((_sntpData[0] & 0x38) >> 3);
                return version;
            }
        }

        public Mode Mode
        {
            get
            {
                // Isolate bits 0 - 2
                var val = (byte) (_sntpData[0] & 0x7);
                switch (val)
                {
                    case 0x0: return Mode.Unknown;
                    case 0x1: return Mode.SymmetricActive;
                    case 0x2: return Mode.SymmetricPassive;
                    case 0x3: return Mode.Client;
                    case 0x4: return Mode.Server;
                    case 0x5: return Mode.Broadcast;
                    default: return Mode.Unknown;
                }
            }
        }

        public Stratum Stratum
        {
            get
            {
                // Byte 1 holds the stratum: 2 to 15 count as secondary and 16 to 255 as reserved.
                var val = _sntpData[1];
                switch (val)
                {
                    case 0: return Stratum.Unspecified;
                    case 1: return Stratum.PrimaryReference;
                    default:
                        if (val <= 15)
                            return Stratum.SecondaryReference;
                        else
                            return Stratum.Reserved;
                }
            }
        }

        public uint PollInterval
        {
            // Byte 2 is a signed log2 exponent in seconds, so 6 gives 64. Negative exponents give
            // fractions that truncate to 0 in the uint cast.
            get { return (uint) Math.Pow(2, (sbyte) _sntpData[2]); }
        }

        public double Precision
        {
            // Byte 3 is a signed log2 exponent; -20 gives about 9.5e-7.
            get { return Math.Pow(2, (sbyte) _sntpData[3]); }
        }

        public double RootDelay
        {
            get
            {
                // Bytes 4 to 7 form a big-endian 16.16 fixed-point number of seconds, scaled here
                // to milliseconds; 0x00008000 gives 500.
                var temp = 256 * (256 * (256 * _sntpData[4] + _sntpData[5]) + _sntpData[6]) + _sntpData[7];
                return 1000 * (((double) temp) / 0x10000);
            }
        }

        public double RootDispersion
        {
            get
            {
                // Same 16.16 decoding, applied to bytes 8 to 11.
                var temp = 256 * (256 * (256 * _sntpData[8] + _sntpData[9]) + _sntpData[10]) + _sntpData[11];
                return 1000 * (((double) temp) / 0x10000);
            }
        }

        public string ReferenceId
        {
            get
            {
                var val = "";
                // The meaning of bytes 12 to 15 depends on the stratum; reserved strata leave the
                // result empty.
                switch (Stratum)
                {
                    case Stratum.Unspecified:
                    case Stratum.PrimaryReference:
                        // Up to four ASCII characters with NUL padding trimmed. SntpClient
                        // compares this value with "RATE".
                        val += Encoding.ASCII.GetString(_sntpData, OffReferenceId, 4).Trim('\0');
                        break;
                    case Stratum.SecondaryReference:
                        switch (VersionNumber)
                        {
                            case 3:
                                // Uses IPv4
                                val += new IPAddress(BitConverter.ToInt32(_sntpData, OffReferenceId)).ToString();
                                break;
                            case 4:
                                // For version 4, the id is decoded with the eight-byte timestamp
                                // routine starting at offset 12 and shown as a date string.
                                var t = ComputeDate(GetMilliSeconds(OffReferenceId));
                                val += t.ToString();
                                break;
                            default:
                                val += "N/A";
                                break;
                        }
                        break;
                }

                return val;
            }
        }

        public DateTimeOffset ReferenceTimestamp
        {
            get { return ComputeDate(GetMilliSeconds(OffReferenceTimestamp)); }
        }

        public DateTimeOffset OriginateTimestamp
        {
            // ComputeDate already returns local time, so the extra ToLocalTime does not change the
            // instant.
            get { return ComputeDate(GetMilliSeconds(OffOriginateTimestamp)).ToLocalTime(); }
        }

        public DateTimeOffset ReceiveTimestamp
        {
            get { return ComputeDate(GetMilliSeconds(OffReceiveTimestamp)); }
        }

        public DateTimeOffset TransmitTimestamp
        {
            get { return ComputeDate(GetMilliSeconds(OffTransmitTimestamp)); }
            // Encodes a date into bytes 40 to 47; only the request constructor uses this setter.
            private set { SetDate(OffTransmitTimestamp, value); }
        }

        /// <summary>
        /// Not part of the packet. It is set to the local clock when bytes are wrapped, copied by
        /// the copy constructor, and left at its default in a new request.
        /// </summary>
        public DateTimeOffset DestinationTimestamp { get; private set; }

        public TimeSpan RoundTripDelay
        {
            get
            {
                // Elapsed local time minus the server's processing time; (T4-T1) of 100 ms and
                // (T3-T2) of 10 ms give 90 ms.
                var delay = (DestinationTimestamp - OriginateTimestamp) - (TransmitTimestamp - ReceiveTimestamp);
                return delay;
            }
        }

        public TimeSpan LocalClockOffset
        {
            get
            {
                // The mean of the two one-way differences: T1=0, T2=60, T3=70 and T4=30 ms give
                // (60+40)/2 = 50 ms, meaning the server is 50 ms ahead.
                return TimeSpan.FromTicks(((ReceiveTimestamp - OriginateTimestamp) + (TransmitTimestamp - DestinationTimestamp)).Ticks / 2);
            }
        }

        public TimeSpan FilteredOffset { get; private set; }

        internal void Filter(INtpFilter f)
        {
            // A null filter stores the raw LocalClockOffset; otherwise the filter's stateful
            // result is stored.
            this.FilteredOffset = f?.Filter(this) ?? LocalClockOffset;
        }

        /// <summary>
        ///     Compute date, given the number of milliseconds since January 1, 1900
        /// </summary>
        private DateTimeOffset ComputeDate(ulong milliseconds)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(milliseconds);
            DateTimeOffset time = StartOfCentury + span;
            return time.ToLocalTime();
        }

        private ulong GetMilliSeconds(byte offset)
        {
            ulong intpart = 0, fracpart = 0;
            ulong milliseconds;

            for (var i = 0; i <= 3; i++)
                intpart = 256 * intpart + _sntpData[offset + i];

            for (var i = 4; i <= 7; i++)
                fracpart = 256 * fracpart + _sntpData[offset + i];

            // The 32-bit fraction is scaled to milliseconds and truncated; 0x80000000 adds 500 ms.
            milliseconds = (intpart * 1000 + (fracpart * 1000) / 0x100000000L);
            return milliseconds;
        }

        private void SetDate(byte offset, DateTimeOffset date)
        {
            var milliseconds = (ulong) (date - StartOfCentury).TotalMilliseconds;
            var remainder = milliseconds % 1000;
            milliseconds -= remainder;

            var intpart = milliseconds/1000;
            // The leftover milliseconds become a 32-bit binary fraction; 250 ms becomes
            // 0x40000000.
            var fraction = remainder*0x100000000L/1000;

            var temp = intpart;
            for (var i = 3; i >= 0; i--)
            {
                _sntpData[offset + i] = (byte) (temp%256);
                temp = temp/256;
            }

            temp = fraction;
            for (var i = 7; i >= 4; i--)
            {
                _sntpData[offset + i] = (byte) (temp%256);
                temp = temp/256;
            }
        }

        private const byte SntpDataLength = 48;

        private readonly byte[] _sntpData;

        private const byte OffReferenceId = 12;
        private const byte OffReferenceTimestamp = 16;
        private const byte OffOriginateTimestamp = 24;
        private const byte OffReceiveTimestamp = 32;
        private const byte OffTransmitTimestamp = 40;

        public byte[] ToArray()
        {
            return _sntpData.ToArray();
        }
        public NtpMessage()
        {
            _sntpData = new byte[NtpMessage.SntpDataLength];

            // 0x1B sets leap indicator 0, version 3 and mode 3 (Client).
            _sntpData[0] = 0x1B;
            for (var i = 1; i < NtpMessage.SntpDataLength; i++)
                _sntpData[i] = 0;

            // The server copies this send time back as the originate timestamp of its reply.
            TransmitTimestamp = DateTimeOffset.Now;
        }

        internal NtpMessage(NtpMessage other) : this(other.ToArray())
        {
            // Overrides the fresh arrival time set by the chained constructor, so the copy keeps
            // the same delay and offset.
            this.DestinationTimestamp = other.DestinationTimestamp;
        }

        public NtpMessage(byte[] sntpData)
        {
            if (sntpData == null)
                throw new ArgumentNullException(nameof(sntpData));

            if (sntpData.Length < NtpMessage.SntpDataLength)
                throw new ArgumentOutOfRangeException();

            // The array is kept rather than copied, so later changes to the caller's buffer show
            // up in this message.
            this._sntpData = sntpData;

            DestinationTimestamp = DateTimeOffset.Now;
        }
        /// <summary>
        /// Checks only the length and server mode; the stratum, leap alarm and timestamps are not
        /// examined.
        /// </summary>
        public bool IsResponseValid()
        {
            if (_sntpData.Length < NtpMessage.SntpDataLength)
                return false;
            if (Mode != Mode.Server)
                return false;
            return true;
        }
    }
}
