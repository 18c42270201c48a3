/*
 * Stores a 64-bit sequence counter keyed by a string identifier.
 */
namespace DBModel
{
    public class SequenceGenratorTB : SystemId
    {
        public SequenceGenratorTB()
        {
        }
        public Int64 SeqNum { get; set; }
        public string SeqIdentifier { get; set; } 
    } 
}
