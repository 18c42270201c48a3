namespace DBModel.Models
{
    /// <summary>
    /// Item of an Uber Direct delivery manifest (price in cents, weight in grams)
    /// </summary>
    public class UberManifestItem
    {
        public string name { get; set; }
        public int quantity { get; set; }
        public int price { get; set; }
        public int weight { get; set; }
    }
}
