/*
 * Carries a success flag and a message, each kept in a private backing field behind a plain
 * get/set property.
 */
namespace DBModel.Models
{
    public class ApiResponse
    {
        public ApiResponse()
        {
        }
        private bool result;
        private string message;

        public bool Result
        {
            get => result;
            set => result = value;
        }

        public string Message
        {
            get => message;
            set => message = value;
        }
    }
}
