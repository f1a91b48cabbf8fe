/*
 * Describes one name and info entry; ConfigConnect.Email picks the entry named Email whose owner
 * is BELVILOR.
 */
namespace ElriVia.Models
{
    public class InfoAppModel
    {
        public string Name { get; set; }
        public string Info { get; set; }
        public string Owner { get; set; }
        public string Address { get; set; }
        public string Company { get; set; }
    }
}
