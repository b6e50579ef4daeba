/*
 * Stores one dealer as a SQLite row and derives what a map and a detail view need from it.
 * HaendlerPositionAsync returns the stored coordinates. When those are missing, it geocodes an
 * address built with PlzUndStadt and saves the result back through the repository, so later calls
 * can use the stored values. HaendlerWebViewHtmlString turns the contact fields into an HTML
 * snippet and encodes it as a JavaScript string. The pixel coordinates are marked Ignore and live
 * only in memory.
 */
using System;
using System.Threading.Tasks;
using SQLite;
using Plugin.Geolocator.Abstractions;
using SOLLAZO;

namespace RENSANIX.Core.Model
{
    public class RensanixHaendler
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        #region ExportDatenAusTabelle

        public string CustomerNoAndShipToAddress { get; set; }
        public string CustomerNo { get; set; }			
        public string CustomerName { get; set; } 		
        public string CustomerName2 { get; set; }		
        public string CustomerAddress { get; set; }		
        public string CustomerPostCode { get; set; } 	
        public string CustomerCity { get; set; }		
        public string CustomerPhone { get; set; }		
        public string CustomerFax { get; set; }  		
        public string CustomereMail { get; set; }	    
        public string CustomerCountry { get; set; }

        #endregion

        public bool NeedGPSUpdate { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string SqlSearchContentString { get; set; }

        [Ignore]
        public float PixelKoordinateX { get; set; }

        [Ignore]
        public float PixelKoordinateY { get; set; }

        // Zustand View Programmlogik
        // Table Händler
        public bool TableViewHaendlerSelected { get; set; }

        // Händlersuche	mit der Suchleiste
        public bool SelectAnnotation { get; set; }

        public async Task<Position> HaendlerPositionAsync()
        {
            // All three address parts must be present. Otherwise null is returned without
            // geocoding, even if coordinates are already stored.
            if (string.IsNullOrEmpty(CustomerAddress) || string.IsNullOrEmpty(CustomerPostCode) || string.IsNullOrEmpty(CustomerCity))
            {
                return null;
            }

            // A coordinate within 0.0001 of zero counts as missing, so a latitude of 0.00005
            // triggers a lookup even when the longitude is set. The query is the address, a comma,
            // PlzUndStadt, a comma and space, then the country.
            if (Math.Abs(Latitude) < 0.0001 || Math.Abs(Longitude) < 0.0001)
            {
                
                Position position = await RensanixSingleton.Instance.LocationForAddress(CustomerAddress + "," + PlzUndStadt + ", " + CustomerCountry);
                if (position == null)
                {
                    return null;
                }

                Latitude = position.Latitude;
                Longitude = position.Longitude;
                // Saving this row persists the new coordinates, so the next call skips the lookup
                // and returns them directly.
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(this);
            }
            return new Position { Latitude = Latitude, Longitude = Longitude };
        }
        /// <summary>
        /// Computed on the first read and cached for the life of the object. With an empty post
        /// code the result starts with 00000 and the city follows without a space, so city X gives
        /// 00000X. Post code 12345 with no city gives 12345 with a trailing space.
        /// </summary>
        string _plzUndStadt = null;
        public string PlzUndStadt
        {
            get
            {
                if (_plzUndStadt == null)
                {
                    if (string.IsNullOrEmpty(CustomerPostCode)) 
                        _plzUndStadt = "00000"; 
                    else 
                        _plzUndStadt = CustomerPostCode + " ";

                    if (!string.IsNullOrEmpty(CustomerCity))
                    {
                        _plzUndStadt += CustomerCity;
                    }
                }

                return _plzUndStadt;
            }
        }

        public string HaendlerWebViewHtmlString()
        {
            if (this == null)
            {
                return string.Empty;
            }

            // Bold markup is a strong tag by default and a div with class StyleBoldCn on iOS.
            string fettStart = "<strong>";
            string fettEnd = "</strong>";
            if (JKTools.JKAktivePlattform == "iOS")
            {
                fettStart = "<div class='StyleBoldCn'>";
                fettEnd = "</div>";
            }

            string stringHaendlerannotationSubtitle = "";

            stringHaendlerannotationSubtitle += fettStart;
            // Name and Name2 are joined with a line break only when both are present. The whole
            // name block, closed by two breaks, sits inside the bold markup.
            string customerName = "";
            if (!string.IsNullOrEmpty(CustomerName))
            {
                customerName = CustomerName;
            }
            if (!string.IsNullOrEmpty(CustomerName2))
            {
                if (customerName.Length > 0)
                {
                    customerName += "<br />";
                }
                customerName += CustomerName2;
            }
            stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + customerName + "<br /><br />";
            stringHaendlerannotationSubtitle += fettEnd;

            string customerAddress = "";
            if (!string.IsNullOrEmpty(CustomerAddress)){
				customerAddress = CustomerAddress;
            }
			
			// The address line and the post code and city line are always written, empty or not; a
			// null post code concatenates as nothing.
			stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + customerAddress + "<br />";

			string customerPostCode = CustomerPostCode;
			string customerCity = "";
			if (!string.IsNullOrEmpty(CustomerCity))
			{
				customerCity = CustomerCity;
			}
			stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + customerPostCode + " " + customerCity + "<br /><br />";

			// Phone, fax and e-mail lines appear only when filled, and the e-mail line gets an
			// extra blank line before it.
			string customerPhone = "";
			if (!string.IsNullOrEmpty(CustomerPhone))
			{
				customerPhone = CustomerPhone;
				stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + "Telefon " + customerPhone + "<br />";
			}

			string customerFax = "";
			if (!string.IsNullOrEmpty(CustomerFax))
			{
				customerFax = CustomerFax;
				stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + "Telefax " + customerFax + "<br />";
			}

			string customereMail = "";
			if (!string.IsNullOrEmpty(CustomereMail))
			{
				customereMail = CustomereMail;
				stringHaendlerannotationSubtitle += "<br />";
				stringHaendlerannotationSubtitle = stringHaendlerannotationSubtitle + "E-Mail " + customereMail + "<br />";
			}

            // The finished HTML is encoded as JavaScript string content before it is returned.
            stringHaendlerannotationSubtitle = SOLLAZO.JKEncoderManager.Encoder.EncodeJavaScriptString(stringHaendlerannotationSubtitle);

            return stringHaendlerannotationSubtitle;
        }
    }
}
