/*
 * Shared person fields; FullName is computed from FirstName and LastName instead of being stored.
 */
using DBModel.Enums;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel.Models
{
    public class PersonBase
    {
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        [NotMapped]
        public string? FullName
        {
            // Drops null and whitespace-only parts and joins the rest with one space. "Ana" with
            // null gives "Ana", " " with "Lee" gives "Lee", and both null gives an empty string.
            // Parts are not trimmed.
            get => string.Join(" ",
                new[] { FirstName ?? string.Empty, LastName ?? string.Empty }
                .Where(s => !string.IsNullOrWhiteSpace(s))
            );
            // Assigned values are discarded, and NotMapped keeps this property out of the database
            // mapping.
            set
            {
            }
        }
        public string? IdNumber { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public GenderType Gender { get; set; }
        public MaritalStatus MaritalStatus { get; set; }
        public string? LogoBase64 { get; set; }
    }
}
