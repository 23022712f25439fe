/*
 * Plain property bag for one device record: an integer key, several text fields, a nullable
 * integer and one date.
 */
using System;

namespace MiroVio.Models.Entities
{
    public class AppDevice
    {
        public int DEV_SYS_ID { get; set; }
        public string DEV_ID { get; set; }
        public string DEV_USERNAME { get; set; }
        public string DEV_USER_MOBILE { get; set; }
        public string DEV_USER_EMAIL { get; set; }
        public string DEV_PLATFORM { get; set; }
        public int? DEV_USER_UUID { get; set; }
        /// <summary>
        /// Non-nullable, so a record with no value here reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime DEV_USER_DOB { get; set; }
    }
}
