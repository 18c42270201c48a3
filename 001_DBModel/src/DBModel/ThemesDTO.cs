/*
 * Theme with a logo attachment and mobile and kiosk sections. Both sections are created empty with
 * the theme.
 */
using DBModel.Models;

namespace DBModel
{
    public class ThemesDTO : SystemId
    {
        public ThemesDTO()
        {
        }
        public AttachmentTB Logo { get; set; }
        public ThemeMobileSection MobileSection { get; set; } = new ThemeMobileSection();
        public ThemeKioskSection KioskSection { get; set; } = new ThemeKioskSection();
    }
}
