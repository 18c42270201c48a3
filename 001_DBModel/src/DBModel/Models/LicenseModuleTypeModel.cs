/*
 * Pairs a module type with its GetDescription text as Name, whose setter discards assignments.
 */
using DBModel.Enums;
using DBModel.Extensions;

namespace DBModel.Models
{
    public class LicenseModuleTypeModel
    {
        public LicenseModuleType ModuleType { get; set; }
        public string Name
        {
            get => ModuleType.GetDescription();
            set { }
        }
    }
}
