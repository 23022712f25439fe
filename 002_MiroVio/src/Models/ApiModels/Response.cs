/*
 * Generic envelope whose data is an ObservableCollection<T>. Bound lists are therefore notified
 * when items are added or removed.
 */
using System.Collections.ObjectModel;

namespace MiroVio.Models.ApiModels
{
    public class Response<T> 
    {
        public bool state { get; set; }
        public string message { get; set; }
        public ObservableCollection<T> data { get; set; }
    }
}
