namespace DBModel.Models
{
    /// <summary>
    /// Currency of a ClickSend account (part of the account details answer)
    /// </summary>
    public class ClickSendCurrency
    {
    }
}
