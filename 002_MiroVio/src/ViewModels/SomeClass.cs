/*
 * Holds four settable values with no validation or logic; callers assign and read them directly.
 */
namespace MiroVio.ViewModels
{
    public class SomeClass
    {
       
      public string TransToken { get; set; }
        public string CheckoutUrl { get; set; }
        public int PayId { get; set; }
        public decimal Prem { get; set; }

    }
}
