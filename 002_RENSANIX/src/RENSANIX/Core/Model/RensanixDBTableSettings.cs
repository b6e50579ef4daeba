/*
 * SQLite row, keyed by an auto-incremented _id column, that records update progress: the dealer
 * XML file in work, positions reached, completion flags and the last change timestamps for dealers
 * and products.
 */
using System;
using SQLite;

namespace RENSANIX.Core.Model
{
    public class RensanixDBTableSettings
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }
        public string CurrentHaendlerUpdateXmlFilename { get; set; }
        public int CurrentHaendlerUpdatePosition { get; set; }
        public bool CurrentUpdateHaendlerComplete { get; set; }
        public DateTime CurrentHaendlerAenderung { get; set; }

        public bool CurrentUpdateProdukteComplete { get; set; }
        public DateTime CurrentAppAenderung { get; set; }
        public int CurrentProdukteUpdatePosition { get; set; }
    }
}
