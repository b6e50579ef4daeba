/*
 * Plain record of one XML export; the two date properties are not linked here.
 */
using System;

namespace RENSANIX.Core.Model
{
    public class PIM_XML_Export_Protocol
    {
        public string Export_Date { get; set; }
        public string Export_Filename { get; set; }
        public string Export_Type { get; set; }
        public DateTime ExportDate { get; set; }
    }
}
