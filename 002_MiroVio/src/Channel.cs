/*
 * Holds four short channel codes as static read-only properties; every getter returns a fixed
 * literal, so callers cannot alter them.
 */
namespace MiroVio
{
    public class Channel
    {
        public static string Admin
        {
            get { return "ADM"; }
        }

        public static string Customer
        {
            get { return "CUST"; }
        }

        public static string Broker
        {
            get { return "BRKR"; }
        }

        public static string Agent
        {
            get { return "AGT"; }
        }
    }
}
