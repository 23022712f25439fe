/*
 * Three text fields describing one carousel entry: image, caption and type.
 */
using System;

namespace MiroVio.Models.Entities
{
    public class CarouselItem
    {
        public String Image { get; set; }
        public String Caption { get; set; }
        public String Type { get; set; }
    }
}
