/*
 * Carries paging, filtering and result state for a list query over T, and its backed properties
 * raise change notifications through ObservableValidator's SetProperty. The query is described by
 * page size, page index, filter text and optional scope fields, and the result by Ldata for the
 * current page and Total for all matches. PagesCount, StartPageItemNum and EndPageItemNum are
 * recomputed from these on every read.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DBModel.DTO;
using DBModel.Enums;

namespace DBModel.Models
{
    public class GenericModel<T> : ObservableValidator where T : class
    {

        /// <summary>
        /// Assigns through the setters, so PagAmt passes its clamp and paging starts at 20 items
        /// per page on index 0.
        /// </summary>
        public GenericModel()
        {
            Ldata = null;
            Total = 0;
            PagAmt = 20;
            PagIdx = 0;
            Filter = "";
        }

        /// <summary>
        /// Upper bound for PagAmt; the setter cuts larger page sizes to this value.
        /// </summary>
        public const int MaxPagAmt = 1000;

        private int pagAmt;
        private int pagIdx;
        private string filter;
        private string errorMsg;
        private Guid? parentId;
        private Guid? menuId;
        private string sellerId;
        private List<T> ldata;
        private int total;
        private int pagesCount;
        private T data;
        private string userId;
        private DateTime? fromDate;
        private DateTime? toDate;
        private NotificationStatus? notificationStatus;

        public int PagAmt
        {
            get => pagAmt;
            // Clamps into 1..MaxPagAmt before storing, e.g. 0 becomes 1 and 5000 becomes 1000,
            // which also keeps PagesCount from dividing by zero.
            set => SetProperty(ref pagAmt, value < 1 ? 1 : value > MaxPagAmt ? MaxPagAmt : value);
        }

        public int PagIdx
        {
            get => pagIdx;
            // Zero-based: StartPageItemNum treats index 0 as the page beginning at item 1, and no
            // range check is made here.
            set => SetProperty(ref pagIdx, value);
        }

        public string Filter
        {
            get => filter;
            set => SetProperty(ref filter, value);
        }

        public string ErrorMsg
        {
            get => errorMsg;
            set => SetProperty(ref errorMsg, value);
        }

        public Guid? ParentId
        {
            get => parentId;
            set => SetProperty(ref parentId, value);
        }

        public Guid? MenuId
        {
            get => menuId;
            set => SetProperty(ref menuId, value);
        }

        public string SellerId
        {
            get => sellerId;
            set => SetProperty(ref sellerId, value);
        }

        public List<T> Ldata
        {
            get => ldata;
            set => SetProperty(ref ldata, value);
        }

        public int Total
        {
            get => total;
            set => SetProperty(ref total, value);
        }

        public int PagesCount
        {
            get
            {
                try
                {
                    // Decimal division then ceiling, so a partial last page counts: Total 45 with
                    // PagAmt 20 gives 2.25, rounded up to 3.
                    pagesCount = (int)Math.Ceiling((decimal)Total / (decimal)PagAmt);
                }
                catch
                {
                }

                // A zero or negative result, such as from a negative Total, is reported as 0.
                if (pagesCount <= 0) return 0;
                return pagesCount;
            }
            // Assignments are ignored here and on the two item-number properties below; the value
            // is recomputed on each read.
            set { }
        }

        public int StartPageItemNum
        {
            get
            {
                try
                {
                    // One-based number of the page's first item: PagAmt 20 and PagIdx 2 give
                    // 20*2+1 = 41, while Total 0 gives 0.
                    if (Total > 0) return PagAmt * (PagIdx) + 1;
                }
                catch
                {
                }

                return 0;
            }
            set { }
        }

        public int EndPageItemNum
        {
            get
            {
                try
                {
                    // Adds the loaded page's item count to the start and subtracts one, e.g. start
                    // 41 with 5 items in Ldata gives 45; a zero start returns 0.
                    if (StartPageItemNum > 0) return (StartPageItemNum + Ldata?.Count ?? 0) - 1;
                }
                catch
                {
                }

                return 0;
            }
            set { }
        }

        public T Data
        {
            get => data;
            set => SetProperty(ref data, value);
        }

        public string UserId
        {
            get => userId;
            set => SetProperty(ref userId, value);
        }

        public DateTime? FromDate
        {
            get => fromDate;
            set => SetProperty(ref fromDate, value);
        }

        public DateTime? ToDate
        {
            get => toDate;
            set => SetProperty(ref toDate, value);
        }

        /// <summary>
        /// This and the later plain auto-properties, unlike SetProperty-backed ones such as
        /// NotificationStatus, raise no change notifications when assigned.
        /// </summary>
        public List<OrderType> OrderTypes { get; set; }
        public NotificationStatus? NotificationStatus
        {
            get => notificationStatus;
            set => SetProperty(ref notificationStatus, value);
        }

        public List<OrderStatus> OrderStatus { get; set; }
        public bool Reload { get; set; }
        public Guid? CustomerId { get; set; }
        public Guid? LocationId { get; set; }
        public bool KdsOnly { get; set; }

        public BtnSectionType? BtnSectionType { get; set; }

        public List<ProductAttributeOptionDTO> ItemAttributeOptionIds { get; set; }
        public DateTime? LocalDate { get; set; }
        public LicensePaymentLogType? PaymentLogType { get; set; }
        public LicenseModuleType? ModuleType { get; set; }
        public PromotionTrigger? PromotionTrigger { get; set; }
        public decimal OrderAmt { get; set; }
    }
}
