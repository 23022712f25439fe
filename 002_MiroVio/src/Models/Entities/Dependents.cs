/*
 * Holds one Dependent: two text fields and a nullable date, DEP_DOB.
 */
using System;

namespace MiroVio.Models.Entities
{
    public class Dependent
    {
        public string DEP_NAME { get; set; }

        public string DEP_PASSPORT { get; set; }

        public DateTime? DEP_DOB { get; set; }
    }
}
