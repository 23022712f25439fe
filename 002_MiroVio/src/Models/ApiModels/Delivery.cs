/*
 * Flat record of one DC_CHARGE amount with created and modified audit fields. Everything except
 * the id is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.ApiModels
{
    public class Delivery
    {
        public int DC_SYS_ID { get; set; }
        public decimal? DC_CHARGE { get; set; }
        public string DC_CREATED_BY { get; set; }
        public DateTime? DC_CREATED_DATE { get; set; }
        public string DC_MODIFIED_BY { get; set; }
        public DateTime? DC_MODIFIED_DATE { get; set; }
    }
}
