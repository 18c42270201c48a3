/*
 * Stores a template type and an unmapped first-template model, created with each instance so it is
 * not null at first.
 */
using DBModel.Enums;
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class TemplatesTB : SystemId
    {
        public TemplatesTB()
        {
        }
		public TemplateType TemplateType { get; set; }
		/// <summary>
		/// Template 1 - Simple initial
		/// </summary>
		[NotMapped]
		public TemplateModel1 TemplateModel1 { get; set; } = new TemplateModel1();
    } 
}
