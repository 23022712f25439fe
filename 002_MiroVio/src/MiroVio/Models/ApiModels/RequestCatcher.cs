namespace MiroVio.Models.ApiModels
{
    public class RequestCatcher
    {
        public bool state { get; set; }
        public MMData data { get; set; }
    }
}
