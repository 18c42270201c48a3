namespace DBModel.DTO;

public class RegisterDTO
{
    public string Id { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// Equality with Password is not checked by this type.
    /// </summary>
    public string PasswordConfirm { get; set; }
    /// <summary>
    /// Code (PIN) sent to the user to confirm the operation
    /// </summary>
    public string? Code { get; set; }
}
