/*
 * Shapes of customer XML for XmlSerializer: a Customer with its contact fields and any number of
 * ship-to addresses, each a flat set of text fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RENSANIX.Core.Model
{
    public class Customer
    {
        /// <summary>
        /// Creating the list here means a Customer built in code starts with an empty list rather
        /// than null.
        /// </summary>
        public Customer()
        {
            Ship_to_Address = new List<Ship_to_Address>();
        }

        public string Customer_No { get; set; }
        public string Customer_Name { get; set; }
        public string Customer_Name2 { get; set; }
        public string Customer_Address { get; set; }
        public string Customer_PostCode { get; set; }
        public string Customer_City { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Fax { get; set; }
        public string Customer_eMail { get; set; }

        /// <summary>
        /// XmlElement on the list makes each ship-to address a repeated direct child element named
        /// Ship_to_Address, with no wrapping element.
        /// </summary>
        [XmlElement("Ship_to_Address")]
        public List<Ship_to_Address> Ship_to_Address { get; set; }
    }

    public class Ship_to_Address
    {
        public string ShipTo_Customer_No { get; set; }
        public string ShipTo_Code { get; set; }
        public string ShipTo_Name { get; set; }
        public string ShipTo_Name2 { get; set; }
        public string ShipTo_Address { get; set; }
        public string ShipTo_PostCode { get; set; }
        public string ShipTo_City { get; set; }
        public string ShipTo_Phone { get; set; }
        public string ShipTo_Fax { get; set; }
        public string ShipTo_eMail { get; set; }
    }
}
