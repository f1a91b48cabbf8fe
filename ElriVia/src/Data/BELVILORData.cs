/*
 * Defines one SQLite table row holding a text and a date; SQLite assigns ID on insert.
 */
using System;
using SQLite;

namespace ElriVia.Data
{
    public class BELVILORData
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
    }
}
