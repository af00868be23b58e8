/*
 * Response body carrying a list of connection id strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Facility {


    public class ConnectionResponse {
        public IList<string> ConnectionIds {get;set;}
    }
}
