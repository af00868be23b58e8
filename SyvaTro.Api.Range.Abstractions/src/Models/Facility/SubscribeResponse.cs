/*
 * Response to a subscribe call: a connection id and a status string.
 */
using System;
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    public class SubscribeResponse {

        public string ConnectionId { get; set; }

        public string Status { get; set; }
    }
}
