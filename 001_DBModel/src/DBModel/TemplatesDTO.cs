/*
 * Template of a given type whose content starts as an empty TemplateModel1.
 */
using DBModel.Enums;
using DBModel.Models;

namespace DBModel
{
    public class TemplatesDTO : SystemId
    {
        public TemplatesDTO()
        {
        }
        public TemplateType TemplateType { get; set; }
        public TemplateModel1 TemplateModel1 { get; set; } = new TemplateModel1();
    }
}
