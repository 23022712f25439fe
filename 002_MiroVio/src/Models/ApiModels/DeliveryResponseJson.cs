/*
 * Generic envelope holding a state flag, a message and a List<T> of payload rows.
 */
using System.Collections.Generic;

namespace MiroVio.Models.ApiModels
{
    public class DeliveryResponseJson<T>
    {
        public bool state { get; set; }
        public string message { get; set; }
        public List<T> data { get; set; }
    }
}
