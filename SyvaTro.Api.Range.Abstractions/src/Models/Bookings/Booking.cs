/*
 * Reads a booking from JSON through a custom converter that fills the normal properties and then
 * fixes up the key fields: missing ids and aliases become empty strings, missing dates become
 * DateTime.MinValue, and an absent correlation id falls back to another id. Writing bypasses the
 * converter and uses the attribute mapping.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Bookings
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;

    public class BookingConverter : JsonConverter<Booking>
    {
        /// <summary>
        /// Json.NET does not call this, because CanWrite returns false and Booking is written by
        /// its property attributes instead.
        /// </summary>
        public override void WriteJson(JsonWriter writer, Booking value, JsonSerializer serializer)
        {
            throw new NotImplementedException("CanWrite is false to skip this converter");
        }

        public override Booking? ReadJson(JsonReader reader, Type objectType, Booking? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffering the whole object as a JObject lets fields be looked up by name and then
            // replayed through Populate.
            var jObj = serializer.Deserialize<JObject>(reader);

            // A JSON null token yields no JObject, so the booking itself comes back null.
            if (jObj == null)
            {
                return null;
            }

            // A missing key and a JSON null both end in an empty string here.
            var id = jObj["id"]?.Value<string?>() ?? string.Empty;

            if (id == null)
            {
                throw new JsonSerializationException("Id is null on Booking");
            }

            var externalBookingId = jObj["externalBookingId"]?.Value<string?>() ?? string.Empty;
            var correlationId = jObj["correlationId"]?.Value<string?>() ?? string.Empty;

            // Fallback order is correlationId, then externalBookingId, then id; with correlationId
            // "", externalBookingId "ext-7" and id "b1" the result is "ext-7", and with
            // externalBookingId also empty it is "b1".
            if (string.IsNullOrEmpty(correlationId))
            {
                correlationId = !string.IsNullOrEmpty(externalBookingId) ? externalBookingId : id;
            }

            // Missing dates become DateTime.MinValue instead of failing the read.
            var startDate = jObj["startDate"]?.Value<DateTime>() ?? DateTime.MinValue;
            var endDate = jObj["endDate"]?.Value<DateTime>() ?? DateTime.MinValue;

            var bayId = jObj["bayId"]?.Value<string?>() ?? string.Empty;

            if (bayId == null)
            {
                throw new JsonSerializationException("BayId is null on Booking");
            }

            var userAlias = jObj["userAlias"]?.Value<string?>() ?? string.Empty;

            if (userAlias == null)
            {
                throw new JsonSerializationException("UserAlias is null on Booking");
            }

            var booking = new Booking();
            // The original reader is already consumed, so a fresh reader over the buffered JObject
            // fills the remaining mapped properties.
            serializer.Populate(jObj.CreateReader(), booking);

            // These assignments run after Populate, so the defaulted and fallback values above
            // override whatever Populate set.
            booking.Id = id;
            booking.ExternalBookingId = externalBookingId;
            booking.CorrelationId = correlationId;
            booking.StartDate = startDate;
            booking.EndDate = endDate;
            booking.BayId = bayId;
            booking.UserAlias = userAlias;

            return booking;
        }

        public override bool CanWrite => false;
    }

    [JsonConverter(typeof(BookingConverter))]
    public class Booking : LinkObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        
        /// <summary>
        /// Used when the booking is generated from an external booking system. (old name was correlationId which had another meaning) The optional externalBookingId is an externally provided reference to the booking, for example to the booking system who created it. The externalBookingId is not guaranteed unique.
        /// </summary>
        [JsonProperty("externalBookingId")]
        public string ExternalBookingId { get; set; }

        /// <summary>
        /// Used for notifying the POS that the activities created shortly departed from this booking are actually tied to the booking.
        /// </summary>
        [JsonProperty("correlationId")]
        public string CorrelationId { get; set; }

        [JsonProperty("startDate")]
        public DateTime StartDate { get; set; }

        [JsonProperty("endDate")]
        public DateTime EndDate { get; set; }

        [JsonProperty("bayId")]
        public string BayId { get; set; }

        [JsonProperty("userAlias")]
        public string UserAlias { get; set; }

        /// <summary>
        /// Dates go through ToLocalTime, so the output depends on each DateTime's Kind and the
        /// machine's time zone.
        /// </summary>
        public override string ToString()
        {
            return $"Id: {Id}, UserAlias: {UserAlias}, Start: {StartDate.ToLocalTime()}, End: {EndDate.ToLocalTime()}, ExternalId: {ExternalBookingId}, CorrelationId: {CorrelationId} BayId: {BayId}";
        }
    }
}
