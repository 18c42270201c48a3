/*
 * Wraps any enum value and exposes its description text as Name; the Name setter ignores input.
 */
using DBModel.Extensions;
using System;

namespace DBModel.Models
{
    public class EnumDataType
    {
        public EnumDataType()
        {
        }
		public Enum mEnum { get; set; }
		public string Name
        {
			get => mEnum.GetDescription();
			set { }
		}
    }
}
