namespace DBModel.DTO;

public class LoginDTO
{
    /// <summary>
    /// No validation here; any of these fields may be null or empty.
    /// </summary>
    public string UserName { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// User ID typed instead of user name and password
    /// </summary>
    public string UserId { get; set; }
}
