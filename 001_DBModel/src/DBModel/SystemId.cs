/*
 * Base entity for the model's tables: a database-generated Guid key, deleted and disabled flags,
 * creation and update timestamps, and creator fields, several marked SwaggerIgnore.
 */
using DBModel.Attributes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class SystemId : Identity
    {
        public SystemId()
        {
            // Both timestamps get the same UTC time on construction; nothing here refreshes
            // UpdatedDate on later changes.
            this.CreatedDate = DateTime.UtcNow;
            this.UpdatedDate = DateTime.UtcNow;
        }
        private Guid id;

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id
        {
            get => id;
            set => id = value;
        }

        [SwaggerIgnore]
        public bool Deleted { get; set; }

        [SwaggerIgnore]
        public bool Disabled { get; set; }

        [SwaggerIgnore]
        public bool FromSystem { get; set; }

        [SwaggerIgnore]
        public DateTime CreatedDate { get; set; }

        [SwaggerIgnore]
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Not stored; a per-instance flag kept only on the in-memory object.
        /// </summary>
        [SwaggerIgnore]
        [NotMapped]
        public bool Selected { get; set; }
        /// <summary>
        /// Aspnetusers key value
        /// </summary>
        public String CreatedById { get; set; }

		/// <summary>
		/// Userid firstname + ' ' + lastname
		/// </summary>
		public string CreatedByName { get; set; }

	} 
}
