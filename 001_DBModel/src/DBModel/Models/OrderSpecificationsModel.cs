/*
 * Describes when an order is wanted: a time type, a date type and an optional time of day.
 */
using DBModel.Enums;

namespace DBModel.Models
{
    public class OrderSpecificationsModel
    {
        public OrderSpecificationTimeType SpecificationTimeType { get; set; }
        public OrderSpecificationDateType SpecificationDateType { get; set; }
        public TimeOnly? TimeSpecification { get; set; }
    }
}
