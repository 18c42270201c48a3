namespace DBModel.DTO;

/// <summary>
/// Declares no members, so it serializes as an empty JSON object.
/// </summary>
public class BusinessRegistrationStatusDTO
{
}
