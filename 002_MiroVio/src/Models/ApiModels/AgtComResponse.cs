/*
 * Envelope pairing a message and a state flag with a list of AgentCommission rows.
 */
using System.Collections.Generic;
using MiroVio.Models.AgentModels;

namespace MiroVio.Models.ApiModels
{
    public class AgtComResponse
    {
        public string message { get; set; }
        public bool state { get; set; }
        public List<AgentCommission> data { get; set; }
    }
}
