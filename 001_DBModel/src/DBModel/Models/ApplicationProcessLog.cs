/*
 * A log entry with a user id, that user's full name and a description, plus the inherited SystemId
 * fields.
 */
namespace DBModel.Models
{
    public class ApplicationProcessLog : SystemId
    {
        public ApplicationProcessLog()
        {
        }
        public String UsrId { get; set; }

        public String UsrFullName { get; set; }

        public String Description { get; set; }
    }
}
