using DBModel.Attributes;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ShoppingCartTB : SystemId
    {
        public ShoppingCartTB()
        {
        }

		/// <summary>
		/// Identifies a guest cart.
		/// </summary>
		public Guid? SessionId { get; set; }
        [NotMapped]
		public virtual OrderDTO Order { get; set; }
        /// <summary>
        /// Not mapped, so it is never written to the cart table.
        /// </summary>
        [NotMapped]
        public string? OtpCode { get; set; }
        public Guid? ProductPromotionId { get; set; }
        /// <summary>
        /// True if the user has dismissed this automatic promotion in this cart.
        /// Ensures the promo will not be re-applied to this cart.
        /// </summary>
        public bool PromotionRemovedByUser { get; set; }
    } 
}
