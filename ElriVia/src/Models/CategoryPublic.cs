/*
 * Describes a public category with name, icon, sort order and two flags, plus child entries that
 * each hold only an ID and a title.
 */
using System.Collections.Generic;

namespace ElriVia.Models
{
    public class CategoryPublic
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public string Icon { get; set; }
        public int Sort { get; set; }
        public bool isNews { get; set; }
        public List<_Childs> Childs { get; set; }
        public bool showMenu { get; set; }
    }

    public class _Childs
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
