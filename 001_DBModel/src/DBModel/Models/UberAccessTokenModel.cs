namespace DBModel.Models
{
    /// <summary>
    /// Uber Direct OAuth access token answer
    /// </summary>
    public class UberAccessTokenModel
    {
    }
}
