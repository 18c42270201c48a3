/*
 * Declares the shared enumerations for buttons, discounts, payments, licenses, orders,
 * notifications, tables and hardware, and tags each member with a Description that gives its
 * display label. Many types add alias members that take an existing member's value, so several
 * names parse to one number. Each alias repeats its target's label, so the label comes out the
 * same whichever name a value is looked up by. The language does not fix which name a shared value
 * formats to with ToString, so code should compare values rather than names. Members are told
 * apart by their numbers, so reordering implicitly numbered members or editing a value changes
 * what any stored number means.
 */
using System;
using System.ComponentModel;

namespace DBModel.Enums
{
    /// <summary>
    /// Values are explicit and sparse (1, 2, 7, 25, 27, 31 to 35, 43, 44, 49, 58 to 60), and none
    /// is 0, so default(BtnFunctionType) is an unnamed value and Enum.IsDefined returns false for
    /// it.
    /// </summary>
    public enum BtnFunctionType
    {
        [Description("Product")]
        Product = 1,
        [Description("Category")]
        Category = 2,
        [Description("Open Drawer")]
        OpenDrawer = 7,
        [Description("Last Invoice")]
        LastInvoice = 25,
        [Description("Url Btn")]
        UrlBtn = 27,
        [Description("Change Cart Item Qty")]
        ChangeQtyCartItem = 31,
        [Description("Apply Cart Item Discount")]
        DiscountCartItem = 32,
        [Description("Apply Order Discount")]
        OrderDiscount = 33,
        [Description("Reorder Line")]
        ReorderLine = 34,
        [Description("Delete Cart Item")]
        DeleteCartItem = 35,
        [Description("Send To Kitchen")]
        SendToKitchen = 43,
        [Description("Cancel Order")]
        CancelOrder = 44,
        [Description("Calculator")]
        Calculator = 49,
        [Description("Tax Exempt")]
        TaxExempt = 58,
        [Description("Instant PO")]
        InstantPO = 59,
        [Description("Cash PickUp")]
        CashPickUp = 60,
        /// <summary>
        /// Every member from here on is an alias; SearchProductByKeyword has Category's value 2, so
        /// parsing either name gives 2, and a stored 2 cannot show which name was meant.
        /// </summary>
        [Description("Category")]
        SearchProductByKeyword = Category,
        [Description("Last Invoice")]
        InvoiceHistory = LastInvoice,
        [Description("Url Btn")]
        OpenUrl = UrlBtn,
        [Description("Change Cart Item Qty")]
        ChangeQty = ChangeQtyCartItem,
        [Description("Apply Cart Item Discount")]
        DiscountPrice = DiscountCartItem,
        [Description("Apply Order Discount")]
        DiscountInvoice = OrderDiscount,
        [Description("Reorder Line")]
        ReprintLine = ReorderLine,
        [Description("Delete Cart Item")]
        DeleteLine = DeleteCartItem,
        /// <summary>
        /// InstantPo and CashPickup differ from InstantPO and CashPickUp only in letter case, so
        /// either spelling parses to 59 or 60.
        /// </summary>
        [Description("Instant PO")]
        InstantPo = InstantPO,
        [Description("Cash PickUp")]
        CashPickup = CashPickUp
    }

    /// <summary>
    /// Numbering starts at 1, so the zero default is not a named section; Menu is another name for
    /// Section1.
    /// </summary>
    public enum BtnSectionType
    {
        [Description("Section 1")]
        Section1 = 1,
        [Description("Section 2")]
        Section2 = 2,
        [Description("Section 3")]
        Section3 = 3,
        [Description("Section 4")]
        Section4 = 4,
        [Description("Section 1")]
        Menu = Section1
    }

    /// <summary>
    /// Values run from 0 to 2 with no aliases, so AllAccounts is the zero default.
    /// </summary>
    public enum DiscountModuleType
    {
        [Description("All Accounts")]
        AllAccounts = 0,
        [Description("New Accounts")]
        NewAccounts = 1,
        [Description("Registered Accounts")]
        RegisteredAccounts = 2
    }

    /// <summary>
    /// PERCENTAGE and AMOUNT alias Percent (0) and Fixed (1), so a zero-initialised field reads as
    /// Percent.
    /// </summary>
    public enum DiscountType
    {
        [Description("Percent")]
        Percent = 0,
        [Description("Fixed")]
        Fixed = 1,
        [Description("Percent")]
        PERCENTAGE = Percent,
        [Description("Fixed")]
        AMOUNT = Fixed
    }

    /// <summary>
    /// Values skip 4 and 5, so casting either gives an unnamed method; VisaMastercardCard parses to
    /// CreditCard (1), ChildCare parses to EBT (7), and both show their target's label.
    /// </summary>
    public enum PaymentMethodType
    {
        [Description("Cash")]
        Cash = 0,
        [Description("Credit Card")]
        CreditCard = 1,
        [Description("Debit Card")]
        DebitCard = 2,
        [Description("Check")]
        Check = 3,
        [Description("On Account")]
        OnAccount = 6,
        [Description("EBT")]
        EBT = 7,
        [Description("WIC")]
        WIC = 8,
        [Description("Credit Card")]
        VisaMastercardCard = CreditCard,
        [Description("EBT")]
        ChildCare = EBT
    }

    /// <summary>
    /// CardPointe is a second name for CardConnect (0), which is also the zero default.
    /// </summary>
    public enum PaymentGatewayType
    {
        [Description("CardConnect")]
        CardConnect = 0,
        [Description("DataCap")]
        DataCap = 1,
        [Description("CardConnect")]
        CardPointe = CardConnect
    }

    public enum GenderType
    {
        [Description("Male")]
        Male = 0,
        [Description("Female")]
        Female = 1,
    }

    public enum MaritalStatus
    {
        [Description("Single")]
        Single = 0,
        [Description("Divorced")]
        Divorced = 1,
        [Description("Married")]
        Married = 2,
        [Description("Joined")]
        Joined = 3,
        [Description("Widower")]
        Widower = 4
    }

    public enum InstantPurchaseOrderType
    {
        [Description("Incoming")]
        Incoming = 0,
        [Description("Outgoing")]
        Outgoing = 1,
    }

    /// <summary>
    /// Pending is the zero default; the values run in declaration order up to Canceled (3).
    /// </summary>
    public enum PurchaseOrderStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Sent")]
        Sent = 1,
        [Description("Received")]
        Received = 2,
        [Description("Canceled")]
        Canceled = 3

    }

    /// <summary>
    /// Each value equals the day offset its name gives: Today 0, Tomorrow 1, DayAfterTomorrow 2.
    /// </summary>
    public enum OrderSpecificationDateType
    {
        [Description("Today")]
        Today = 0,
        [Description("Tomorrow")]
        Tomorrow = 1,
        [Description("Day After Tomorrow")]
        DayAfterTomorrow = 2
    }

    /// <summary>
    /// XMinutesLater shares Asap's 0 and AtCustomTime shares Later's 1, so a stored value cannot
    /// tell the two ASAP names or the two LATER names apart.
    /// </summary>
    public enum OrderSpecificationTimeType
    {
        [Description("ASAP")]
        Asap = 0,
        [Description("LATER")]
        Later = 1,
        [Description("ASAP")]
        XMinutesLater = Asap,
        [Description("LATER")]
        AtCustomTime = Later
    }

    /// <summary>
    /// Values 0 to 25 are explicit and unique; the aliases after OnLicenseGracePeriod reuse earlier
    /// values instead of adding new ones.
    /// </summary>
    public enum EventNotificationType
    {
        [Description("Order Reception")]
        OrderReceived = 0,
        [Description("Order on Preparation")]
        OrderPreparation = 1,
        [Description("Order Ready")]
        OrderReady = 2,
        [Description("Order Out for delivery")]
        OrderOutForDelivery = 3,
        [Description("Order Delivered")]
        OrderDelivered = 4,
        [Description("Order Canceled")]
        OrderCanceled = 5,
        [Description("On Client Paid Order")]
        OnClientPaidOrder = 6,
        [Description("Item Order Refund")]
        ItemOrderRefund = 7,
        [Description("On License Paid")]
        OnLicensePaid = 8,
        [Description("On License Expiration")]
        OnLicenseExpiration = 9,
        [Description("On Notifications Package Paid")]
        OnNotificationsPackagePaid = 10,
        [Description("On Notifications Package Finished")]
        OnNotificationsPackageFinished = 11,
        [Description("New Customer Notification")]
        NewCustomerNotification = 12,
        [Description("Customer Activation Code")]
        CustomerActivationCode = 13,
        [Description("Customer Reset Password Code")]
        CustomerResetPswCode = 14,
        [Description("2FA Code")]
        TwoFactorAuthCode = 15,
        [Description("Order Discount")]
        OrderDiscount = 16,
        [Description("Void Invoice")]
        OrderVoided = 17,
        [Description("Hold Invoice")]
        OrderHold = 18,
        [Description("Delete Order Line")]
        ItemOrderDelete = 19,
        [Description("Discount Order Line")]
        ItemOrderDiscount = 20,
        [Description("Product Tax Exempt")]
        ItemTaxExempt = 21,
        [Description("Product Price Change")]
        ProductPriceChange = 22,
        [Description("Confirmation Code")]
        ConfirmationCode = 23,
        [Description("On License Expiring Soon")]
        OnLicenseExpiringSoon = 24,
        [Description("On License Grace Period")]
        OnLicenseGracePeriod = 25,
        /// <summary>
        /// Each alias keeps its target's value and label; for example, NewOrder parses to 0 and
        /// shows Order Reception.
        /// </summary>
        [Description("Order Reception")]
        NewOrder = OrderReceived,
        [Description("Order on Preparation")]
        StartPreparationTime = OrderPreparation,
        [Description("Order Ready")]
        ReadyToPickupTime = OrderReady,
        [Description("Order Out for delivery")]
        DeliveringTime = OrderOutForDelivery,
        [Description("Order Delivered")]
        CompleteTime = OrderDelivered,
        [Description("Order Canceled")]
        CancelOrder = OrderCanceled,
        [Description("Confirmation Code")]
        CONFIRMATION = ConfirmationCode,
        /// <summary>
        /// A member placed after the aliases needs an explicit number: left implicit, it would take
        /// CONFIRMATION's 23 plus 1, which is 24 and already belongs to OnLicenseExpiringSoon.
        /// </summary>
        [Description("New Order At Counter")]
        NewOrderAtCounter = 26,
        [Description("Order Status Changed")]
        OrderStatusChanged = 27
    }

    /// <summary>
    /// Values run from 0 to 3 with Pending as the zero default.
    /// </summary>
    public enum NotificationStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Success")]
        Success = 1,
        [Description("Failed")]
        Failed = 2,
        [Description("Canceled")]
        Canceled = 3
    }

    /// <summary>
    /// No member has the value 2, so casting 2 yields an unnamed status; Canceled is 3 here, as in
    /// NotificationStatus.
    /// </summary>
    public enum NotificationPckStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Active")]
        Active = 1,
        [Description("Canceled")]
        Canceled = 3
    }

    public enum NotificationPckType
    {
        [Description("SMS")]
        Sms = 0,
        [Description("Email")]
        Email = 1,
    }

    /// <summary>
    /// Done (0) is labelled Active, so the shown text differs from the member name; FoodReturned
    /// and VOIDED alias Refund (2) and Void (3).
    /// </summary>
    public enum OrderItemStatus
    {
        [Description("Active")]
        Done = 0,
        [Description("Deleted")]
        Delete = 1,
        [Description("Refunded")]
        Refund = 2,
        [Description("Voided")]
        Void = 3,
        [Description("Refunded")]
        FoodReturned = Refund,
        [Description("Voided")]
        VOIDED = Void
    }

    /// <summary>
    /// Both aliases share Open's 0, so three names map to the zero default and only Close is 1.
    /// </summary>
    public enum ShiftEmployeeType
    {
        [Description("Open")]
        Open = 0,
        [Description("Close")]
        Close = 1,
        [Description("Open")]
        ShiftOpeningByEmployee = Open,
        [Description("Open")]
        PointOfSale = Open
    }

    /// <summary>
    /// PackageNotify is 1; License is the zero default.
    /// </summary>
    public enum LicensePaymentLogType
    {
        [Description("License")]
        License = 0,
        [Description("Notification Package")]
        PackageNotify = 1,
    }

    /// <summary>
    /// No member has the value 1: KDS is 0 and POS starts at 2, so casting 1 gives an unnamed
    /// module and Enum.IsDefined returns false; POS is labelled RETAIL, and Control, Elite and
    /// ModulePOS all parse to 2.
    /// </summary>
    public enum LicenseModuleType
    {
        [Description("KDS")]
        KDS = 0,
        [Description("RETAIL")]
        POS = 2,
        [Description("RESTAURANT")]
        RESTAURANT = 3,
        [Description("KIOSK")]
        KIOSK = 4,
        [Description("ADS")]
        ADS = 5,
        [Description("ONLINE")]
        ONLINE = 6,
        [Description("MONITOR")]
        MONITOR = 7,
        [Description("RETAIL")]
        Control = POS,
        [Description("RETAIL")]
        Elite = POS,
        [Description("RETAIL")]
        ModulePOS = POS,
        [Description("KIOSK")]
        Kiosk = KIOSK,
        /// <summary>
        /// ORDERSQUEUE and ORDERSMONITOR alias ADS (5) and MONITOR (7) rather than adding modules.
        /// </summary>
        [Description("ADS")]
        ORDERSQUEUE = ADS,
        [Description("MONITOR")]
        ORDERSMONITOR = MONITOR,
        /// <summary>
        /// Numbering resumes at 8 after the aliases and continues explicitly up to 15.
        /// </summary>
        [Description("SERVER")]
        Server = 8,
        [Description("UNDEFINED")]
        Undefined = 9,
        [Description("POS PREMIUM")]
        ModulePOSPremium = 10,
        [Description("NOT WAITER OR ORDER")]
        ModuleNotWaiterOrOrder = 11,
        [Description("WAREHOUSE ASSISTANT")]
        WarehouseAssistant = 12,
        [Description("WAREHOUSE MOBILE ASSISTANT")]
        WarehouseMovileAssistant = 13,
        [Description("WAREHOUSE MOBILE CHAIN ASSISTANT")]
        WarehouseMovileChainAssistant = 14,
        [Description("WAREHOUSE MOBILE EDITOR ASSISTANT")]
        WarehouseMovileEditorAssistant = 15
    }

    /// <summary>
    /// Values run from 0 to 3 with Pending as the zero default.
    /// </summary>
    public enum LicenseStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Active")]
        Active = 1,
        [Description("Expired")]
        Expired = 2,
        [Description("Canceled")]
        Canceled = 3
    }

    /// <summary>
    /// Values are not in declaration order; Trial is the largest, so sorting by value gives
    /// Monthly, SixMonths, Year, then Trial, and the zero default is no member.
    /// </summary>
    public enum LicenseTimeType
    {
        [Description("Trial")]
        Trial = 60,
        [Description("Monthly")]
        Monthly = 1,
        [Description("6 Months")]
        SixMonths = 6,
        [Description("1 Year")]
        Year = 12
    }

    /// <summary>
    /// Explicit and implicit numbers are mixed, and an implicit member takes the previous member's
    /// value plus 1; inserting a member into an implicit run shifts every implicit value after it,
    /// up to the next explicit one.
    /// </summary>
    public enum RolePermissionType
    {
        [Description("Delete Items")]
        DeleteItems = 1,
        /// <summary>
        /// Implicit: DeleteItems is 1, so TaxExempt is 2, and 3 is unused.
        /// </summary>
        [Description("Tax Exempt")]
        TaxExempt,
        [Description("Price Changes")]
        PriceChanges = 4,
        [Description("Discount")]
        Discount = 7,
        /// <summary>
        /// Follows Discount (7), so AllowExit is 8, InstantPOs is 9 and RefundInvoices is 10.
        /// </summary>
        [Description("Allow Exit")]
        AllowExit,
        [Description("Instant POs")]
        InstantPOs,
        [Description("Refund Invoices")]
        RefundInvoices,
        [Description("Void Invoices")]
        VoidInvoices = 13,
        /// <summary>
        /// Declared after VoidInvoices (13) but set explicitly to 11, so the declaration order here
        /// does not match the numeric order.
        /// </summary>
        [Description("Cash PickUp")]
        CashPickUp = 11,
        [Description("Display Customers")]
        DisplayCustoemrs = 15,
        [Description("Add Customers")]
        AddCustomers = 12,
        [Description("Large Purchase")]
        LargePurchase = 14,
        [Description("Hold Invoices")]
        HoldInvoices = 16,
        [Description("Open Drawer")]
        OpenDrawer = 19,
        [Description("Receive")]
        Receive = 21,
        /// <summary>
        /// Follows Receive (21), so OpenOrders is 22.
        /// </summary>
        [Description("Open Orders")]
        OpenOrders,
        [Description("Allow To End Transactions")]
        AllowToEndTransactions = 24,
        [Description("Invoice History")]
        InvoiceHistory = 27,
        /// <summary>
        /// CancelOrders through AllowAccessToSettings count on from InvoiceHistory's 27, giving 28,
        /// 29, 30, 31 and 32.
        /// </summary>
        [Description("Cancel Orders")]
        CancelOrders,
        [Description("Transfer Table")]
        TransferTable,
        [Description("Transfer Server")]
        TransferServer,
        [Description("Required Drawer Count")]
        RequiredDrawerCount, 
        [Description("Station Settings Access")]
        AllowAccessToSettings,
        /// <summary>
        /// Back-end permissions restart at 100 and count up implicitly: BackEnd_Orders is 101 and
        /// BackEnd_Devices is 115.
        /// </summary>
        [Description("BackEnd DashBoard Access")]
        BackEnd_DashBoard = 100,
        [Description("BackEnd Orders Access")]
        BackEnd_Orders,
        [Description("BackEnd Locations Access")]
        BackEnd_Locations,
        [Description("BackEnd Restaurant Settings Access")]
        BackEnd_RestaurantSettings,
        [Description("BackEnd Inventory Access")]
        BackEnd_Inventory,
        [Description("BackEnd Utilities Access")]
        BackEnd_Utilities,
        [Description("BackEnd Reports Access")]
        BackEnd_Reports,
        [Description("BackEnd Suppliers Access")]
        BackEnd_Suppliers,
        [Description("BackEnd Purchase Orders Access")]
        BackEnd_PurchaseOrders,
        [Description("BackEnd POS Buttons Settings Access")]
        BackEnd_POSButtonsSettings,
        [Description("BackEnd Themes Access")]
        BackEnd_Themes,
        [Description("BackEnd Licenses and Notifications Access")]
        BackEnd_LicensesNotifications,
        [Description("BackEnd Settings Access")]
        BackEnd_Settings,
        [Description("BackEnd Customers Access")]
        BackEnd_Customers,
        [Description("BackEnd ADS Manager Access")]
        BackEnd_ADSManager,
        [Description("BackEnd Devices Access")]
        BackEnd_Devices,
        /// <summary>
        /// Continues the same run: Retail_Access is 116, Restaurant_Access 117 and KDS_Access 118.
        /// </summary>
        [Description("Retail Access")]
        Retail_Access,
        [Description("Restaurant Access")]
        Restaurant_Access,
        [Description("KDS Access")]
        KDS_Access,
        /// <summary>
        /// The aliases reuse earlier values: OrderRefund is RefundInvoices' 10, OpenCloseCash is
        /// RequiredDrawerCount's 31, CancelB4PRINT is 28, boardOrders 117 and KitchenDisplay 118,
        /// so each pair of names yields one number.
        /// </summary>
        [Description("Refund Invoices")]
        OrderRefund = RefundInvoices,
        [Description("Void Invoices")]
        OrderVoid = VoidInvoices,
        [Description("Add Customers")]
        CreateCustomer = AddCustomers,
        [Description("Required Drawer Count")]
        OpenCloseCash = RequiredDrawerCount,
        [Description("Cancel Orders")]
        CancelB4PRINT = CancelOrders,
        [Description("Restaurant Access")]
        boardOrders = Restaurant_Access,
        [Description("KDS Access")]
        KitchenDisplay = KDS_Access
    }

    /// <summary>
    /// Only AddedToCart is explicit; the rest count on implicitly, giving RemovedByUser 1,
    /// OrderPlaced 2 and Expired 3.
    /// </summary>
    public enum PromotionLogStatus
    {
        [Description("Added to Cart")]
        AddedToCart = 0,
        [Description("Removed by User")]
        RemovedByUser,
        [Description("Order Placed")]
        OrderPlaced,
        [Description("Expired")]
        Expired
    }

    /// <summary>
    /// RegisteredAccounts is 2 here and in DiscountModuleType, but the two enums are separate types
    /// and need a cast to compare.
    /// </summary>
    public enum PromotionTrigger
    {
        [Description("Min Order Amount")]
        MinOrderAmount = 0,
        [Description("First Order")]
        FirstOrder = 1,
        [Description("Registered Accounts")]
        RegisteredAccounts = 2,
        [Description("Guest Accounts")]
        GuestAccounts = 3
    }

    /// <summary>
    /// Template1 is implicitly 1; None is the zero default.
    /// </summary>
    public enum TemplateType
    {
        [Description("None")]
        None = 0,
        [Description("Template1")]
        Template1,
    }

    /// <summary>
    /// Active is the zero default, so a payment reads as active until it is set to Refunded (1) or
    /// Voided (2).
    /// </summary>
    public enum PaymentStatus
    {
        [Description("Active")]
        Active = 0,
        [Description("Refunded")]
        Refunded = 1,
        [Description("Voided")]
        Voided = 2
    }

    /// <summary>
    /// All values are implicit, from 0 for Pending to 4 for Canceled, so reordering these members
    /// changes their numbers.
    /// </summary>
    public enum RequestStatus
    {
        [Description("Pending")]
        Pending,
        [Description("Unreviewed")]
        Unreviewed,
        [Description("Approved")]
        Approved,
        [Description("Refused")]
        Refused,
        [Description("Canceled")]
        Canceled
    }

    // DateTime Price
    public enum DateTimePriceType
    {
        [Description("Bulk Price")]
        Bulk = 0,
        [Description("Special Dates Price")]
        SpecialDates = 1,
        [Description("Time Base Price")]
        TimeBase = 2,
        /// <summary>
        /// DATE and EVERYDAY alias SpecialDates (1) and TimeBase (2) and show the same labels.
        /// </summary>
        [Description("Special Dates Price")]
        DATE = SpecialDates,
        [Description("Time Base Price")]
        EVERYDAY = TimeBase
    }

    /// <summary>
    /// Each unit has a singular alias with the same value; for example, Hour and Hours are both 1.
    /// </summary>
    public enum TimeAmtType
    {
        [Description("Minutes")]
        Minutes = 0,
        [Description("Hours")]
        Hours = 1,
        [Description("Days")]
        Days = 2,
        [Description("Months")]
        Months = 3,
        [Description("Years")]
        Years = 4,
        [Description("Minutes")]
        Minute = Minutes,
        [Description("Hours")]
        Hour = Hours,
        [Description("Days")]
        Day = Days,
        [Description("Months")]
        Month = Months,
        [Description("Years")]
        Year = Years
    }

    public enum SaleProductByType
    {
        [Description("Units")]
        Units = 0,
        [Description("Pounds")]
        Pounds = 1,
    }

    /// <summary>
    /// Menu is another name for Combo (1); Bogo is 2.
    /// </summary>
    public enum ProductType
    {
        [Description("Regular")]
        Regular = 0,
        [Description("Combo")]
        Combo = 1,
        [Description("Bogo")]
        Bogo = 2,
        [Description("Combo")]
        Menu = Combo
    }

    /// <summary>
    /// Values 0 to 5 are the base types, and the aliases after Retail map onto them; for example,
    /// CarSide and DoDelivery are PickUp (0), and OnSite and Normal are DineIn (3).
    /// </summary>
    public enum OrderType
    {
        [Description("PickUp")]
        PickUp = 0,
        [Description("Delivery")]
        Delivery = 1,
        [Description("Take Out")]
        TakeOut = 2,
        [Description("Dine-In")]
        DineIn = 3,
        [Description("Eats-In")]
        EatsIn = 4,
        [Description("Retail")]
        Retail = 5,
        /// <summary>
        /// pickup, delivery and takeOut differ from their targets only in letter case, so even a
        /// case-sensitive Enum.Parse accepts both spellings.
        /// </summary>
        [Description("PickUp")]
        pickup = PickUp,
        [Description("PickUp")]
        CarSide = PickUp,
        [Description("PickUp")]
        DoDelivery = PickUp,
        [Description("Delivery")]
        delivery = Delivery,
        [Description("Delivery")]
        ToCarry = Delivery,
        [Description("Delivery")]
        CarryForward = Delivery,
        [Description("Take Out")]
        takeOut = TakeOut,
        [Description("Take Out")]
        InContainer = TakeOut,
        [Description("Dine-In")]
        OnSite = DineIn,
        [Description("Dine-In")]
        InMyRestaurant = DineIn,
        [Description("Dine-In")]
        Normal = DineIn,
        /// <summary>
        /// Needs an explicit 6, because an implicit value would be Normal's 3 plus 1, which is 4
        /// and already taken by EatsIn.
        /// </summary>
        [Description("Order Schedule")]
        OrderSchedule = 6
    }

    /// <summary>
    /// Values are explicit but not in declaration order; Paid is declared after Canceled yet is 7,
    /// so a value-sorted list places it between OutDelivery (6) and Completed (8).
    /// </summary>
    public enum OrderStatus
    {
        [Description("Pending")]
        Pending = 0,
        [Description("Received")]
        Received = 1,
        [Description("On Hold")]
        OnHold = 2,
        [Description("Preparing")]
        Preparing = 3,
        [Description("Ready for Pickup")]
        ReadyPickup = 4,
        [Description("Served")]
        Served = 5,
        [Description("Out for Delivery")]
        OutDelivery = 6,
        [Description("Completed")]
        Completed = 8,
        [Description("Refunded")]
        Refunded = 9,
        [Description("Voided")]
        Voided = 10,
        [Description("Failed")]
        Failed = 11,
        [Description("Canceled")]
        Canceled = 12,
        [Description("Paid")]
        Paid = 7,
        [Description("Rejected")]
        Rejected = 13,
        [Description("Return")]
        Return = 14,
        [Description("Refund Request")]
        RefundRequest = 15,
        [Description("Cash")]
        Cash = 16,
        /// <summary>
        /// The aliases start here; Undefined, Draft, NewOrder, Register, Open, placed and Accept
        /// all equal Pending (0), which is also default(OrderStatus).
        /// </summary>
        [Description("Pending")]
        Undefined = Pending,
        [Description("Pending")]
        Draft = Pending,
        [Description("Pending")]
        NewOrder = Pending,
        [Description("Pending")]
        Register = Pending,
        [Description("Pending")]
        Open = Pending,
        [Description("Pending")]
        placed = Pending,
        [Description("Pending")]
        Accept = Pending,
        /// <summary>
        /// accepted is Preparing (3) while Accept is Pending (0); the names differ by more than
        /// case, so they parse to different values.
        /// </summary>
        [Description("Received")]
        Waiting = Received,
        [Description("On Hold")]
        Suspended = OnHold,
        [Description("On Hold")]
        Delayed = OnHold,
        [Description("On Hold")]
        WaitingCashierConfirmation = OnHold,
        [Description("Preparing")]
        Cooking = Preparing,
        [Description("Preparing")]
        InPreparation = Preparing,
        [Description("Preparing")]
        InProgress = Preparing,
        [Description("Preparing")]
        WIP = Preparing,
        [Description("Preparing")]
        accepted = Preparing,
        [Description("Ready for Pickup")]
        Ready = ReadyPickup,
        [Description("Ready for Pickup")]
        ReadyForPickup = ReadyPickup,
        [Description("Ready for Pickup")]
        ReadyForPickUP = ReadyPickup,
        [Description("Ready for Pickup")]
        ready = ReadyPickup,
        /// <summary>
        /// Delivered maps to Served (5), not to OutDelivery (6), while Delivery and Delivering map
        /// to OutDelivery.
        /// </summary>
        [Description("Served")]
        Delivered = Served,
        [Description("Served")]
        ReadyToPay = Served,
        [Description("Out for Delivery")]
        OutForDelivery = OutDelivery,
        [Description("Out for Delivery")]
        Delivery = OutDelivery,
        [Description("Out for Delivery")]
        Delivering = OutDelivery,
        [Description("Out for Delivery")]
        InRoute = OutDelivery,
        [Description("Out for Delivery")]
        Ontheway = OutDelivery,
        [Description("Out for Delivery")]
        outForDelivery = OutDelivery,
        /// <summary>
        /// Closed and completed are Completed (8); Refund is Refunded (9).
        /// </summary>
        [Description("Completed")]
        Closed = Completed,
        [Description("Completed")]
        completed = Completed,
        [Description("Refunded")]
        Refund = Refunded,
        /// <summary>
        /// Cancel, Cancelled, cancelled and Dispose all parse to Canceled (12).
        /// </summary>
        [Description("Canceled")]
        Cancel = Canceled,
        [Description("Canceled")]
        Cancelled = Canceled,
        [Description("Canceled")]
        cancelled = Canceled,
        [Description("Canceled")]
        Dispose = Canceled
    }

    /// <summary>
    /// There is no Flags attribute and Retail is 0, so RetailRestaurant is a separate value, not
    /// Retail combined with Restaurant.
    /// </summary>
    public enum BusinessType
    {
        [Description("Retail")]
        Retail = 0,
        [Description("Restaurant")]
        Restaurant = 1,
        [Description("Retail & Restaurant")]
        RetailRestaurant = 2
    }

    /// <summary>
    /// Embed shares Video's 1, so a stored embed reads back as the same member as a video.
    /// </summary>
    public enum DigitalSignageMediaType
    {
        [Description("Image")]
        Image = 0,
        [Description("Video")]
        Video = 1,
        [Description("Video")]
        Embed = Video
    }

    public enum FieldType
    {
        [Description("Single Line")]
        SingleLine = 0,
        [Description("Multi Lines")]
        MultiLines = 1,
        [Description("Single Option")]
        SingleOption = 2,
        [Description("Multi Options")]
        MultiOptions = 3
    }

    public enum KioskIdentificationType
    {
        [Description("Customer Name")]
        CustomerName = 0,
        /// <summary>
        /// Labelled Table Number, so the shown text differs from the member name.
        /// </summary>
        [Description("Table Number")]
        IdentificationNumber = 1
    }

    public enum PrinterType
    {
        [Description("Generic")]
        Generic = 0,
        [Description("POS")]
        POS = 1,
        [Description("KDS")]
        KDS = 2,
        [Description("Kitchen")]
        Kitchen = 3
    }

    /// <summary>
    /// OutOfService aliases Disabled (2) and closed aliases Busy (1).
    /// </summary>
    public enum TableStatus
    {
        [Description("Available")]
        Available = 0,
        [Description("Busy")]
        Busy = 1,
        [Description("Disabled")]
        Disabled = 2,
        [Description("Disabled")]
        OutOfService = Disabled,
        [Description("Busy")]
        closed = Busy
    }

    public enum TableType
    {
        [Description("Square")]
        Square = 0,
        [Description("Round")]
        Round = 1,
        [Description("Rectangle")]
        Rectangle = 2
    }

    /// <summary>
    /// Each value equals its column count, from 1 to 4; the zero default is not named.
    /// </summary>
    public enum ThemeSectionType
    {
        [Description("1 Column")]
        OneColumn = 1,
        [Description("2 Columns")]
        TwoColumn = 2,   
        [Description("3 Columns")]
        ThreeColumn = 3,
        [Description("4 Columns")]
        FourColumn = 4
    }

    /// <summary>
    /// Automatic aliases Auto (0), the zero default.
    /// </summary>
    public enum ScreenOrientationMode
    {
        [Description("Auto (rotate freely)")]
        Auto = 0,
        [Description("Portrait only")]
        Portrait = 1,
        [Description("Landscape only")]
        Landscape = 2,
        [Description("Auto (rotate freely)")]
        Automatic = Auto
    }

    /// <summary>
    /// Legacy is 0, so a zero-initialised state reads as Legacy; Mismatch is labelled Secret
    /// mismatch.
    /// </summary>
    public enum DeviceEnrollmentState
    {
        [Description("Legacy")]      Legacy = 0,
        [Description("Enrolled")]    Enrolled = 1,
        [Description("Secret mismatch")] Mismatch = 2,
        [Description("Revoked")]     Revoked = 3
    }

    /// <summary>
    /// Values run from 0 to 3 with no aliases; Printer is the zero default.
    /// </summary>
    public enum HardwareDeviceType
    {
        [Description("Printer")]    Printer = 0,
        [Description("Scale")]      Scale = 1,
        [Description("Scanner")]    Scanner = 2,
        [Description("Cash Drawer")] CashDrawer = 3
    }

    /// <summary>
    /// Windows (4) follows Serial; Bluetooth is the zero default.
    /// </summary>
    public enum HardwareTransportKind
    {
        [Description("Bluetooth")]  Bluetooth = 0,
        [Description("USB")]        Usb = 1,
        [Description("Network")]    Network = 2,
        [Description("Serial")]     Serial = 3,
        [Description("Windows")]    Windows = 4
    }

    /// <summary>
    /// The base actions run from 0 to 7; GetDeviceStatus and TestDevice alias Ping (0) and
    /// TestConnection (1).
    /// </summary>
    public enum HardwareActionType
    {
        [Description("Ping")]               Ping = 0,
        [Description("Test Connection")]    TestConnection = 1,
        [Description("Print PDF")]          PrintPdf = 2,
        [Description("Print Raw ESC/POS")]  PrintRawEscPos = 3,
        [Description("Open Drawer")]        OpenDrawer = 4,
        [Description("Read Weight")]        ReadWeight = 5,
        [Description("Read Barcode")]       ReadBarcode = 6,
        [Description("Print Job")]          PrintJob = 7,
        [Description("Ping")]               GetDeviceStatus = Ping,
        [Description("Test Connection")]    TestDevice = TestConnection
    }

    /// <summary>
    /// The base kinds run from 0 to 6; the last four members alias OrderReceipt,
    /// OrderReceiptNoTotals, ShiftReport and ReceiptTest, so, for example, ShiftMovement parses to
    /// 5.
    /// </summary>
    public enum PrintJobKind
    {
        [Description("Order Receipt")]              OrderReceipt = 0,
        [Description("Order Receipt (no totals)")]  OrderReceiptNoTotals = 1,
        [Description("Selected Labels")]            SelectedLabels = 2,
        [Description("Kitchen Products")]           KitchenProducts = 3,
        [Description("Order Number")]               OrderNumber = 4,
        [Description("Shift Report")]               ShiftReport = 5,
        [Description("Receipt Test")]               ReceiptTest = 6,
        [Description("Order Receipt")]              Receipt = OrderReceipt,
        [Description("Order Receipt (no totals)")]  ReceiptNoTotals = OrderReceiptNoTotals,
        [Description("Shift Report")]               ShiftMovement = ShiftReport,
        [Description("Receipt Test")]               TestPage = ReceiptTest
    }
}
