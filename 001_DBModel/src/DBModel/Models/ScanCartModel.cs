/*
 * Holds a single Upc string and nothing else.
 */
namespace DBModel.Models
{
    public class ScanCartModel
    {
        public string Upc { get; set; }
    }
}
