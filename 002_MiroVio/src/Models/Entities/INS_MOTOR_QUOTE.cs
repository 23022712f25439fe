/*
 * Motor quote columns, all kept as strings except the nullable seat number and the nullable TPPD
 * amount.
 */
using System;

namespace MiroVio.Models.Entities
{
    public class INS_MOTOR_QUOTE
    {
        public string MQ_CC { get; set; }
        public string MQ_YR_MAKE { get; set; }
        public Nullable<int> MA_SEAT_NO { get; set; }
        public string MQ_BUY_BACK { get; set; }
        public string MQ_ADD_TPPD_YN { get; set; }
        public Nullable<decimal> MQ_ADD_TPPD { get; set; }
    }
}
