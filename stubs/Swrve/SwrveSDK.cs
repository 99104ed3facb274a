// Stand-in for the Swrve analytics SDK (not rebuilt): the object that receives the app's events.
// It sends nothing anywhere; it prints each event it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Swrve
{
    /// <summary>
    /// Prints each named event on one line: <c>[Swrve] event Name {"key":"value",...}</c>.
    /// </summary>
    public class SwrveSDK
    {
        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Where the events are printed; the console when null.
        /// </summary>
        public TextWriter Output { get; set; }

        public void NamedEvent(string name, Dictionary<string, string> payload)
        {
            (Output ?? Console.Out).WriteLine("[Swrve] event " + name + " " + JsonSerializer.Serialize(payload ?? new Dictionary<string, string>(), _jsonOptions));
        }
    }
}
