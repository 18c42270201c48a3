/*
 * Plain data classes for an account-details reply. ClickSendAccountDetails wraps an HTTP status
 * code, a response code and message, and a ClickSendAccountData payload. That payload in turn
 * nests a ClickSendCurrency object and a ClickSendSubAccount. None of the classes has logic.
 * Property names are written in snake_case, so renaming one changes the key a name-matching
 * serializer reads or writes. Yes/no style values such as active, banned and the access_ fields
 * are stored as int, not bool.
 */
namespace DBModel.Models
{
    public class ClickSendAccountData
    {
        public int user_id { get; set; }
        public string username { get; set; }
        public string user_email { get; set; }
        public int active { get; set; }
        public int banned { get; set; }
        /// <summary>
        /// balance, auto_recharge_amount and low_credit_amount are strings, while
        /// balance_commission is a double, so any arithmetic on the string amounts needs a parse
        /// first.
        /// </summary>
        public string balance { get; set; }
        public string user_phone { get; set; }
        public string reply_to { get; set; }
        /// <summary>
        /// delivery_to is typed as object, so whatever value arrives is held without a fixed shape;
        /// notes on the sub-account works the same way.
        /// </summary>
        public object? delivery_to { get; set; }
        public string user_first_name { get; set; }
        public string user_last_name { get; set; }
        public int account { get; set; }
        public string account_name { get; set; }
        public string account_billing_email { get; set; }
        public string account_billing_mobile { get; set; }
        public string country { get; set; }
        public string default_country_sms { get; set; }
        public int auto_recharge { get; set; }
        public string auto_recharge_amount { get; set; }
        public string low_credit_amount { get; set; }
        public int setting_unicode_sms { get; set; }
        public int setting_email_sms_subject { get; set; }
        public int setting_fix_sender_id { get; set; }
        public int setting_sms_message_char_limit { get; set; }
        public int old_dashboard { get; set; }
        public double balance_commission { get; set; }
        public string timezone { get; set; }
        public int price_rate { get; set; }
        /// <summary>
        /// The leading underscore is part of the property name, so a name-matching serializer
        /// expects the key with the underscore as well.
        /// </summary>
        public ClickSendCurrency _currency { get; set; }
        public ClickSendSubAccount _subaccount { get; set; }
    }
    public class ClickSendAccountDetails
    {
        public int http_code { get; set; }
        public string? response_code { get; set; }
        public string? response_msg { get; set; }
        public ClickSendAccountData data { get; set; }
    }
    public class ClickSendSubAccount
    {
        public int subaccount_id { get; set; }
        public string? api_username { get; set; }
        public string? email { get; set; }
        public string? phone_number { get; set; }
        public string? first_name { get; set; }
        public string? last_name { get; set; }
        public string? api_key { get; set; }
        public int access_users { get; set; }
        public int access_billing { get; set; }
        public int access_reporting { get; set; }
        public int access_contacts { get; set; }
        public int access_settings { get; set; }
        public int access_sms { get; set; }
        public int access_email { get; set; }
        public int access_voice { get; set; }
        public int access_fax { get; set; }
        public int access_post { get; set; }
        public int access_reseller { get; set; }
        public int access_mms { get; set; }
        public int share_campaigns { get; set; }
        public object? notes { get; set; }
    }
}
