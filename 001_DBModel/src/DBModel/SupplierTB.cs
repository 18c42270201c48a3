/*
 * A supplier with embedded person, contact and address parts, created empty, and its product
 * links.
 */
using DBModel.Attributes;
using DBModel.Models;

namespace DBModel
{
    public class SupplierTB : SystemId
    {
        public SupplierTB()
        {
        }
        public String CompanyName { get; set; }
        public String Description { get; set; }  
        public PersonBase Person { get; set; } = new PersonBase();   
        public ContactBase Contact { get; set; } = new ContactBase();   
        public AddressBase Address { get; set; } = new AddressBase();

		public virtual List<SupplierProductTB> Products { get; set; }

		/// <summary>
		/// Stored on its own; nothing here keeps it equal to the Products count.
		/// </summary>
		public int ProductsAmount { get; set; }
	} 
}
