/*
 * Version info with latest_version as a decimal, a version name and a what's-new text. As
 * decimals, 1.10 and 1.1 compare equal.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.Entities
{
    public class Version
    {
        public decimal latest_version { get; set; }
        public string version_name { get; set; }
        public string new_in_version { get; set; }
    }
}
