/*
 * Pairs a license module type with a nullable unit price.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class ModulePriceInfo
    {
        public LicenseModuleType ModuleType { get; set; }
        public decimal? UnitPrice { get; set; }
    }
}
