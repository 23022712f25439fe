/*
 * A latitude and longitude paired with a person's name, email and phone number.
 */
namespace MiroVio.Models.ApiModels
{
    public class LocationData
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }
}
