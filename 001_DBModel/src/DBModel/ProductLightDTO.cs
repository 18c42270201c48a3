/*
 * Reduced product shape with name, prices and picture; CalculatePrice here is a stored value, not
 * computed.
 */
namespace DBModel
{
    public class ProductLightDTO : SystemId
    {
        public ProductLightDTO()
        {
        }
        public String Name { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal CalculatePrice { get; set; }
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
    }
}
