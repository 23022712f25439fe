/*
 * Holds the six separate entries of a verification code and joins them into one string.
 */
namespace MiroVio.ViewModels
{
    public class VerifyCode
    {
        public string One { get; set; }

        public string Two { get; set; }

        public string Three { get; set; }

        public string Four { get; set; }
        public string Five { get; set; }

        public string Six { get; set; }

        /// <summary>
        /// The parts are joined in order and null parts add nothing; for example
        /// "1","2",null,"4","5","6" gives "12456".
        /// </summary>
        public string finalCode => One + Two + Three + Four + Five + Six;
    }
}
