namespace ShareServices.ClientServices;

/// <summary>
/// Base (marker) interface of the client services
/// </summary>
public interface IBaseService
{
}
