/*
 * Four text fields describing one destination entry: name, address, phone and category.
 */
using Newtonsoft.Json;

namespace MiroVio.Models.Entities
{
    public class MultipleTrip
    {
        public string DEST_NAME { get; set; }

        public string DEST_ADDRESS { get; set; }

        public string DEST_PHONE { get; set; }

        public string DEST_CATEGORY { get; set; }
    }
}
