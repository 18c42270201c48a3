/*
 * Holds a theme's logo plus mobile and kiosk sections, none mapped to columns; the sections start
 * as new objects while Logo starts null.
 */
using DBModel.Models;
using System.ComponentModel.DataAnnotations.Schema;

namespace DBModel
{
    public class ThemesTB : SystemId
    {
        public ThemesTB()
        {
        }
        [NotMapped]
        public AttachmentTB Logo { get; set; }
        [NotMapped]
		public ThemeMobileSection MobileSection { get; set; } = new ThemeMobileSection(); 
        [NotMapped]
		public ThemeKioskSection KioskSection { get; set; } = new ThemeKioskSection();
    } 
}
