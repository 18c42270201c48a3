/*
 * Content models for themed pages. TemplateModel1 creates a main page and an about-us page
 * eagerly, and each page is pre-filled with numbered Temp1CommonSection slots, 13 on the main page
 * and 6 plus a footer on the about page. Every slot therefore exists before any data is bound.
 * Each Temp1CommonSection gets a fresh Guid and defaults to black text on a white background.
 * ThemeSection with its ThemeSectionColumn list, and the mobile and kiosk sections, describe a
 * separate layout whose font type, alignment and order values are ints.
 */
using DBModel.Enums;
using System;
using System.Collections.Generic;

namespace DBModel.Models
{
    public class TemplateModel1
    {
        /// <summary>
        /// Both pages are built up front, so a new TemplateModel1 never has null pages and callers
        /// can write into sections without null checks.
        /// </summary>
        public Temp1MainPageModel MainPage { get; set; } = new Temp1MainPageModel();
        public Temp1AboutUsPageModel AboutUs { get; set; } = new Temp1AboutUsPageModel();
    }
    public class Temp1MainPageModel
    {
        public Temp1InfoSection InfoSection { get; set; } = new Temp1InfoSection();
        /// <summary>
        /// Sections starts empty and is independent of Section1 through Section13; adding to one
        /// does not fill the others.
        /// </summary>
        public List<Temp1CommonSection> Sections { get; set; } = new List<Temp1CommonSection>();
        /// <summary>
        /// Each fixed slot gets its SectionNum, 1 to 13, from its object initializer. That
        /// initializer runs after the constructor, so the number matches the property name only as
        /// long as these initializers do.
        /// </summary>
        public Temp1CommonSection Section1 { get; set; } = new Temp1CommonSection() { SectionNum = 1 };
        public Temp1CommonSection Section2 { get; set; } = new Temp1CommonSection() { SectionNum = 2 };
        public Temp1CommonSection Section3 { get; set; } = new Temp1CommonSection() { SectionNum = 3 };
        public Temp1CommonSection Section4 { get; set; } = new Temp1CommonSection() { SectionNum = 4 };
        public Temp1CommonSection Section5 { get; set; } = new Temp1CommonSection() { SectionNum = 5 };
        public Temp1CommonSection Section6 { get; set; } = new Temp1CommonSection() { SectionNum = 6 };
        public Temp1CommonSection Section7 { get; set; } = new Temp1CommonSection() { SectionNum = 7 };
        public Temp1CommonSection Section8 { get; set; } = new Temp1CommonSection() { SectionNum = 8 };
        public Temp1CommonSection Section9 { get; set; } = new Temp1CommonSection() { SectionNum = 9 };
        public Temp1CommonSection Section10 { get; set; } = new Temp1CommonSection() { SectionNum = 10 };
        public Temp1CommonSection Section11 { get; set; } = new Temp1CommonSection() { SectionNum = 11 };
        public Temp1CommonSection Section12 { get; set; } = new Temp1CommonSection() { SectionNum = 12 };
        public Temp1CommonSection Section13 { get; set; } = new Temp1CommonSection() { SectionNum = 13 };
    }
    public class Temp1AboutUsPageModel
    {
        /// <summary>
        /// Sections is declared as a public field rather than a property, so only tools that
        /// include fields will see it.
        /// </summary>
        public List<Temp1CommonSection> Sections = new List<Temp1CommonSection>();
        public Temp1CommonSection Section1 { get; set; } = new Temp1CommonSection() { SectionNum = 1 };
        public Temp1CommonSection Section2 { get; set; } = new Temp1CommonSection() { SectionNum = 2 };
        public Temp1CommonSection Section3 { get; set; } = new Temp1CommonSection() { SectionNum = 3 };
        public Temp1CommonSection Section4 { get; set; } = new Temp1CommonSection() { SectionNum = 4 };
        public Temp1CommonSection Section5 { get; set; } = new Temp1CommonSection() { SectionNum = 5 };
        public Temp1CommonSection Section6 { get; set; } = new Temp1CommonSection() { SectionNum = 6 };
        /// <summary>
        /// Section7 has a different type, Temp1SectionAboutFooter, which holds fixed title and
        /// subtitle pairs for up to four footer parts plus an image feed.
        /// </summary>
        public Temp1SectionAboutFooter Section7 { get; set; } = new Temp1SectionAboutFooter();
    }
    public class Temp1InfoSection
    {
        /// <summary>
        /// Logo starts as a new AttachmentTB, so it is never null on a fresh info section; all link
        /// and contact fields start null.
        /// </summary>
        public AttachmentTB Logo { get; set; } = new AttachmentTB();
        public string? OurMenuLink { get; set; }
        public string? PhoneContact { get; set; }
        public string? EmailContact { get; set; }
        public string? FacebookLink { get; set; }
        public string? XLink { get; set; }
        public string? InstagramLink { get; set; }
        public string? YouTubeLink { get; set; }
        public string? PinterestLink { get; set; }
        public string? TiktokLink { get; set; }
        public string? LinkedInLink { get; set; }
    }
    public class Temp1SectionAboutFooter
    {
        public string? Section1SubTitle { get; set; }
        public string? Section2Title { get; set; }
        public string? Section2SubTitle { get; set; }
        public string? Section3Title { get; set; }
        public string? Section3SubTitle { get; set; }
        public string? Section4Title { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// Colors are hex strings that default to black (#000000). Only the color fields have
        /// defaults; the text fields start null.
        /// </summary>
        public string Section1SubTitleColor { get; set; } = "#000000";
        public string Section2TitleColor { get; set; } = "#000000";
        public string Section2SubTitleColor { get; set; } = "#000000";
        public string Section3TitleColor { get; set; } = "#000000";
        public string Section3SubTitleColor { get; set; } = "#000000";
        public string Section4TitleColor { get; set; } = "#000000";
        public List<Temp1DataInfo> FeedImages { get; set; } = new List<Temp1DataInfo>();
    }
    public class Temp1CommonSection
    {
        /// <summary>
        /// The constructor gives every section a new random Guid. A deserializer that supplies Id
        /// overwrites it, and an explicit null leaves Id null because the property is nullable.
        /// </summary>
        public Temp1CommonSection()
        {
            Id = Guid.NewGuid();
        }
        public Guid? Id { get; set; }
        public int? SectionNum { get; set; }
        public string? Title { get; set; }
        public string? TitleColor { get; set; } = "#000000";
        public string? SubTitle { get; set; }
        public string? SubTitleColor { get; set; } = "#000000";
        public string? Description { get; set; }
        public string? DescriptionColor { get; set; } = "#000000";
        public List<Temp1DataInfo> Ldata { get; set; } = new List<Temp1DataInfo>();
        public Temp1DataInfo MainPicture { get; set; } = new Temp1DataInfo();
        public AttachmentTB BgPicture { get; set; } = new AttachmentTB();
        /// <summary>
        /// BgColor defaults to white (#FFFFFF) while text colors default to black. MainPicture and
        /// BgPicture start as empty objects, not null.
        /// </summary>
        public string BgColor { get; set; } = "#FFFFFF";
        public string? AndroidDownloadUrl { get; set; }
        public string? IOsDownloadUrl { get; set; }
        public string? WindowsDownloadUrl { get; set; }
        public bool Disabled { get; set; }
    }
    public class ThemeSection
    {
        public string? Name { get; set; }
        public string? Title { get; set; }
        public string? TitleFontColor { get; set; } = "#000000";
        /// <summary>
        /// Font type defaults to 5 and alignment to 2; columns use the same defaults for both
        /// titles and descriptions.
        /// </summary>
        public int TitleFontType { get; set; } = 5;
        public int TitleFontAlign { get; set; } = 2;
        public int SectionOrder { get; set; }
        public ThemeSectionType SectionType { get; set; } = ThemeSectionType.OneColumn;
        /// <summary>
        /// A new section starts as OneColumn with Height 400, SectionOrder 0 and an empty column
        /// list.
        /// </summary>
        public int Height { get; set; } = 400;
        public List<ThemeSectionColumn> Columns { get; set; } = new List<ThemeSectionColumn>();
    }
    /// <summary>
    /// Unlike ThemeSection, columns inherit from SystemId; ColumnOrder starts at 0.
    /// </summary>
    public class ThemeSectionColumn : SystemId
    {
        public string? Title { get; set; }
        public string? Description { get; set; }
        public int ColumnOrder { get; set; }
        public string? TitleFontColor { get; set; } = "#000000";
        public int TitleFontType { get; set; } = 5;
        public int TitleFontAlign { get; set; } = 2;
        public string? DescFontColor { get; set; } = "#000000";
        public int DescFontType { get; set; } = 5;
        public int DescFontAlign { get; set; } = 2;
        public AttachmentTB Attachment { get; set; } = new AttachmentTB();
    }
    public class ThemeMobileSection
    {
        public string? Title { get; set; }
        /// <summary>
        /// Mobile and kiosk sections have the same shape: a title and an attachment list that
        /// starts empty.
        /// </summary>
        public List<AttachmentTB> Attachments { get; set; } = new List<AttachmentTB>();
    }
    public class ThemeKioskSection
    {
        public string? Title { get; set; }
        public List<AttachmentTB> Attachments { get; set; } = new List<AttachmentTB>();
    }
}
