/*
 * Holds a single date value, stored as a string, with no logic.
 */
namespace TalsaVex.Models
{
    public class ModelIjinDetail 
    {
        public string Tanggal { get; set; }
    }
}
