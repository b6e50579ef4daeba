/*
 * Holds one customer change record read through XmlSerializer: string fields for the customer,
 * ship-to code, action and contact data. The action time is kept twice, as the raw text and as
 * Action_Date2, which only the Action_Date setter fills.
 */
using System;
using System.Xml.Serialization;

namespace RENSANIX.Core.Model
{
    public class PIM_Changes_Customer
    {
        public string CustomerNo { get; set; }

        /// <summary>
        /// The element name contains a hyphen, which a C# identifier cannot, so the attribute maps
        /// that element onto this property.
        /// </summary>
        [XmlElement("Ship-to_Code")]
        public string Ship_to_Code { get; set; }
        public string Action { get; set; }

        string _action_Date;
        public string Action_Date
        {
            get
            {
                return _action_Date;
            }
            set
            {
                _action_Date = value;
                DateTime parsedDateTime;

                // Only the exact pattern of two-digit day, month and year, then hours and minutes,
                // is accepted, in invariant culture. On failure the raw text is still stored, a
                // log line is written, and Action_Date2 keeps its earlier value.
                var isParsed = DateTime.TryParseExact(_action_Date, "dd.MM.yy HH:mm", System.Globalization.CultureInfo.InvariantCulture,
                               System.Globalization.DateTimeStyles.None, out parsedDateTime);
                if (!isParsed)
                {
                    SOLLAZO.JKTools.JKLog("JK#91# RensanixXml Action_Date DateTime.TryParseExact false");
                    return;
                }

                Action_Date2 = parsedDateTime;
            }
        }

        public string Name { get; set; }
        public string Name2 { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Post_code { get; set; }
        public string City { get; set; }

        [XmlElement("Phone_no.")]
        public string Phone_no { get; set; }
        [XmlElement("Fax_no.")]
        public string Fax_no { get; set; }
        public string eMail { get; set; }
        public DateTime Action_Date2 { get; set; }
    }
}
