/*
 * Supplier company with its contact person, contact data, address and a count of its products.
 */
using DBModel.Models;

namespace DBModel
{
    public class SupplierDTO : SystemId
    {
        public SupplierDTO()
        {
        }
        public String CompanyName { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// Person, Contact and Address start as empty objects, so they are not null on a new
        /// instance.
        /// </summary>
        public PersonBase Person { get; set; } = new PersonBase();
        public ContactBase Contact { get; set; } = new ContactBase();
        public AddressBase Address { get; set; } = new AddressBase();
        public int ProductsAmount { get; set; }
    }
}
