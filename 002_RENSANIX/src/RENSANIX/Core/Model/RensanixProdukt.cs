/*
 * Models one product as a SQLite row and turns it into text for web views. The category flags
 * drive MedKompKategorie and MedKompSortIndex, and AnzeigeKategorie drives
 * SortOrderAnzeigeKategorie. Favorit and FavoritMarkiert raise PropertyChanged for bound views.
 * Small helpers format article and position numbers, HtmlProductDescriptionAlsListe and
 * HtmlIndikationen convert stored text into HTML lists, and HtmlBortabschnitt1 combines these into
 * one block. The four public HtmlJavaScript methods each build a list of fields, every one
 * followed by the separator #jk5123#, vary parts by the active platform, and encode the result as
 * a JavaScript string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autofac;
using SQLite;
using SOLLAZO;

namespace RENSANIX.Core.Model
{
    /// <summary>
    /// RENSANIX Produkt.
    /// </summary>
    public class RensanixProdukt : INotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }
        /// <summary>
        /// The category getters below check these flags in a fixed order, IsVital, IsExtra,
        /// IsTrend, Is100, IsZubehoer, and the first one set wins. IsMedizinischeKompression and
        /// IsOrthopaedie are not read there.
        /// </summary>
        public bool IsMedizinischeKompression { get; set; }
        public bool IsOrthopaedie { get; set; }
        public bool IsVital { get; set; }
        public bool IsExtra { get; set; }
        public bool IsTrend { get; set; }
        public bool Is100 { get; set; }
        public bool IsZubehoer { get; set; }
        public string Project { get; set; }
        public string ProductNo { get; set; }
        public string ItemNo { get; set; }
        [Indexed]
        public string ProductDescriptionFormatted { get; set; }
        public string PictureChilds { get; set; }
        public string PosNoGermany { get; set; }
        public string PosNoGermanyInfo { get; set; }
        public string PosNoGermanyPrev { get; set; }
        public string PosNoGermany2 { get; set; }
        public string PosNoGermany2Info { get; set; }

        public string OnlineShopLink { get; set; }
        public string HealthInsuranceCodeDescription { get; set; }
        public string LastAppRelevantModifyDate { get; set; }

        public string ProjectProductdescriptionComplete { get; set; }
        public string ProjectIndicationsShortText { get; set; }
        public string ProjectIndicationsCompleteText { get; set; }
        /// <summary>
        /// Returns the label of the first set flag, or an empty string when none is set. A product
        /// with both IsExtra and IsTrend set reports EXTRA.
        /// </summary>
        public string MedKompKategorie
        {
            get
            {
                if (IsVital) return "VITAL";
                if (IsExtra) return "EXTRA";
                if (IsTrend) return "TREND";
                if (Is100) return "100";
                if (IsZubehoer) return "Zubehör";
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives sort keys spaced a million apart, in the same precedence as MedKompKategorie. A
        /// product with no flag sorts last with int.MaxValue.
        /// </summary>
        public int MedKompSortIndex
        {
            get
            {
                if (IsVital) return 1000000;
                if (IsExtra) return 2000000;
                if (IsTrend) return 3000000;
                if (Is100) return 4000000;
                if (IsZubehoer) return 6000000;
                return int.MaxValue;
            }
        }

        [Indexed]
        public string SqlSearchContentString { get; set; }

		bool _favorit;
		public bool Favorit
		{
			get { return _favorit; }
			set
			{
				// The event fires only on a real change, so assigning the same value again
				// notifies no one.
				if (_favorit != value)
				{
					_favorit = value;
					RaisePropertyChanged("Favorit");
				}
			}
		}

		bool _favoritMarkiert;
		public bool FavoritMarkiert
		{
			get { return _favoritMarkiert; }
			set
			{
				if (_favoritMarkiert != value)
				{
					_favoritMarkiert = value;
					RaisePropertyChanged("FavoritMarkiert");
				}
			}
		}

        public bool BilderErneutVomServerLaden { get; set; }

        public string MesspunkteBildJpg { get; set; }
        public bool DeleteTag { get; set; }


		[Indexed,Obsolete("Kategorie is deprecated, please use the products category table instead.")]
		public string Kategorie { get; set; }

		public string AnzeigeKategorie { get; set; }
        /// <summary>
        /// Replaces every U+E001 character with M. AnzeigeKategorie must not be null here, since
        /// Replace is called on it directly.
        /// </summary>
        public string AnzeigeKategorieRemovedSpecialCharacters {
            get  {
                return AnzeigeKategorie.Replace("\uE001", "M");
            }
        }

		/// <summary>
		/// Exact, case-sensitive match on AnzeigeKategorie. Each entry written with U+E001 in place
		/// of the leading M maps to the same value as its M spelling. An unlisted or null category
		/// sorts last with int.MaxValue.
		/// </summary>
		public int SortOrderAnzeigeKategorie
        {
            get
            {
                switch (AnzeigeKategorie)
                {
					case "select": return 100;
                    case "Sport": return 200;
                    case "Generation": return 300;
                    case "Med": return 400;
                    case "\uE001ed": return 400;
                    case "Hals | Schulter": return 600;
                    case "Ellenbogen": return 700;
                    case "Finger | Daumen": return 800;
                    case "Hand": return 900;
                    case "Leib | Rücken | Leiste": return 1000;
                    case "Knie": return 1100;
                    case "Knöchel | Fuss": return 1200;
                    case "OTC": return 1300;
                    case "Medizinische Kompression": return 1400;
                    case "\uE001edizinische Kompression": return 1400;
                    case "VITAL": return 1500;
                    case "EXTRA": return 1600;
                    case "TREND": return 1700;
                    case "100": return 1800;
                    case "Zubehör": return 2000;
                    default: return int.MaxValue;
                }
            }
        }

        [Indexed]
        public int ProjectCategoryRelationsPosNo { get; set; }

        public string JavaScriptMeasuringLongDescription { get; set; }
        public string JavaScriptMeasuringDescription { get; set; }
        public string JavaScriptMeasuringDescription2 { get; set; }

        public string ProjectSizeLayoutCode { get; set; }

        /// <summary>
        /// Marked Ignore, so the product list selection is not stored. TableViewFavoritSelected
        /// below has no such attribute and is a stored column.
        /// </summary>
        [Ignore]
        public bool TableViewProduktSelected { get; set; } //  produktTableView andere Zelle selected

        public bool TableViewFavoritSelected { get; set; } //  favoritTableView andere Zelle selected


        /// <summary>
        /// Produkte bilder vom Download Ordner laden.
        /// </summary>
        public bool ProduktBilderAusDownloadOrderladen { get; set; }

        public string JavaScriptPeojectVariantPimSize1Description { get; set; }
        public string JavaScriptPeojectVariantPimMeasure1Description { get; set; }
        public string JavaScriptPeojectVariantPimSize2Description { get; set; }
        public string JavaScriptPeojectVariantPimMeasure2Description { get; set; }

        public string JavaScriptProjectTextDescription { get; set; }

        #region PropertyChanged Implementation

        /// <summary>
        /// Callers here always pass an explicit name. PropertyChanged starts with an empty
        /// delegate, so invoking it never meets a null event, even with no subscriber.
        /// </summary>
        void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        /// <summary>
        /// Empty when ItemNo is null or empty, otherwise prefixed, so ItemNo 4711 reads Art. Nr.
        /// 4711.
        /// </summary>
        public string TextArtNr
        {
            get
            {
                if (ItemNo == null || ItemNo.Length == 0)
                {
                    return "";
                }
                else
                {
                    return "Art. Nr. " + ItemNo;
                }
            }
        }

        public string SmallProductImageDefault { get; set; }
        public bool TableViewLayoutMedKomp { get; set; }


        /// <summary>
        /// An optional info text goes in front: PosNoGermany 123 with PosNoGermanyInfo alt gives
        /// alt Pos. Nr. 123. Without a position number the info is dropped and the result is empty.
        /// </summary>
        public string TextPosNrGermany()
        {
            if (PosNoGermany == null || PosNoGermany.Length == 0)
            {
                return "";
            }

            var returnString = "Pos. Nr. " + PosNoGermany;
            if (PosNoGermanyInfo != null && PosNoGermanyInfo.Length > 0)
            {
                returnString = PosNoGermanyInfo + " " + returnString;
            }
            return returnString;
        }

        /// <summary>
        /// Same rules as TextPosNrGermany, applied to the second position number and its info.
        /// </summary>
        public string TextPosNrGermany2()
        {
            if (PosNoGermany2 == null || PosNoGermany2.Length == 0)
            {
                return "";
            }

            var returnString = "Pos. Nr. " + PosNoGermany2;
            if (PosNoGermany2Info != null && PosNoGermany2Info.Length > 0)
            {
                returnString = PosNoGermany2Info + " " + returnString;
            }
            
            return returnString;
        }

        /// <summary>
        /// Wraps the previous position number as (Bisher value), or returns an empty string when
        /// there is none.
        /// </summary>
        public string TextPosNoGermanyPrev()
        {
            if (PosNoGermanyPrev == null || PosNoGermanyPrev.Length == 0)
            {
                return "";
            }

            if (PosNoGermanyPrev.Length > 0)
            {
                return "(Bisher " + PosNoGermanyPrev + ")";
            }

            return "";
        }

        /// <summary>
        /// Converts the stored description into HTML in which lines starting with a dash and space
        /// become list items. Newlines and tabs are removed first, then the text is split on break
        /// and paragraph tags in the listed spellings. Consecutive dash lines share one ul, and a
        /// following plain line closes it instead of getting a break. Example: Intro&lt;br&gt;-
        /// A&lt;br&gt;- B&lt;br&gt;Outro gives Intro, a ul with items A and B, then Outro. An empty
        /// piece, from two tags in a row, becomes a break.
        /// </summary>
        private string HtmlProductDescriptionAlsListe()
        {
            string htmlString = ProjectProductdescriptionComplete;
            if (string.IsNullOrEmpty(htmlString))
            {
                return "";
            }

            string congregatedString = "";
            string liStart = "<ul class='icon' style='margin-top:0.0em; margin-bottom:-0.25em'>";
            string liEnd = "</ul>";
            htmlString = htmlString.Replace("\n", "");
            htmlString = htmlString.Replace("\t", "");
            var htmlListElem = htmlString.Split(new string[] { "<BR>", "<br>", "</BR>", "</br>", "<BR/>", "<br/>", "<BR />", "<br />", "</Br>", "<P>", "</P>" }, StringSplitOptions.None).ToList();

            // A text that starts with a tag would otherwise begin with an empty piece and so with
            // an extra break.
            if (htmlListElem.Count > 0 && string.IsNullOrEmpty(htmlListElem[0])) htmlListElem.RemoveAt(0);

            bool elemsInUListGesetzt = false;
            foreach (string element in htmlListElem)
            {
                if (string.IsNullOrEmpty(element))
                {
                    congregatedString += "<br />";
                }
                else if (element.StartsWith("- "))
                {
                    if (!elemsInUListGesetzt)
                    {
                        elemsInUListGesetzt = true;
                        congregatedString += liStart;
                    }
                    if (!string.IsNullOrEmpty(element))
                    {
                        // Drops the leading dash and space.
                        string elemOhneBindestrich = element.Remove(0, 2);
                        congregatedString = congregatedString +
                            "<li style='margin-left:-30px'>" +
                            elemOhneBindestrich +
                            "</li>";
                    }
                }
                else
                {
                    if (elemsInUListGesetzt)
                    {
                        elemsInUListGesetzt = false;
                        congregatedString += liEnd;
                    }
                    else
                    {
                        // A plain line outside a list gets a break in front; the break before the
                        // very first line is removed after the loop.
                        congregatedString += "<br />";
                    }
                    if (!string.IsNullOrEmpty(element))
                    {
                        congregatedString += element;
                    }
                }
            }
            // Closes a list that runs to the end of the text, so the ul is always balanced.
            if (elemsInUListGesetzt)
            {
                congregatedString += liEnd;
            }

            // Removes only one leading break, six characters long. For example, text starting with
            // two tags still begins with one break.
            if (congregatedString.StartsWith("<br />"))
            {
                congregatedString = congregatedString.Remove(0, 6);
            }

            return congregatedString;
        }

        /// <summary>
        /// Builds the indications as an HTML list, optionally under a header made of a small square
        /// in the category colour and the caption INDIKATIONEN. Newlines become breaks and tabs
        /// vanish, then the text is split on closing paragraph tags. Each non-empty piece, opening
        /// tag included, becomes one item. The ul is written even when no item results, but an
        /// empty source text returns an empty string.
        /// </summary>
        private string HtmlIndikationen(string kategorie, bool hideHeader=false)
        {
            var htmlString = ProjectIndicationsCompleteText;
            if (string.IsNullOrEmpty(htmlString))
            {
                return "";
            }

            var resultString = "";
            // The lookup must return at least three values from 0 to 1 for red, green and blue.
            // Each is scaled by 255, truncated and written as two hex digits: 1.0, 0.5 and 0.0
            // give 255, 127 and 0, so FF7F00. The lookup runs even when hideHeader suppresses the
            // square.
            float[] colors = RensanixSingleton.Instance.RensanixFarbeFuerKategorie(kategorie);

            string hexrgbColor = ((int)(colors[0] * 255)).ToString("X2") + ((int)(colors[1] * 255)).ToString("X2");
            hexrgbColor = hexrgbColor + ((int)(colors[2] * 255)).ToString("X2");

            // The negative top margin is -0.85em on Droid and -0.96em elsewhere. It raises the
            // caption level with the square, and the 1.0em left margin places it beside the
            // square.
            string div1Style = "-0.96em";
            if (JKTools.JKAktivePlattform == "Droid")
            {
                div1Style = "-0.85em";
            }
            
            if (!hideHeader)
            {
                resultString = resultString +
                    "<div id='farbigesRechteckt' style='width:0.78em;height:0.78em;border:0px; background-color:#" + hexrgbColor + ";'></div>" +
                "<div style='margin-left:1.0em; margin-top:" + div1Style + ";'>INDIKATIONEN:</div>";
            }

            htmlString = htmlString.Replace("\n", "<br />");
            htmlString = htmlString.Replace("\t", "");

            var htmlListElem = htmlString.Split(new string[] { "</P>", "</p>" }, StringSplitOptions.None);

            resultString += "<ul class='icon' style='margin-top:0.0em;'>";

            foreach (string element in htmlListElem)
            {
                if (!string.IsNullOrEmpty(element))
                {
                    resultString = resultString +
                        "<li style='margin-left:-30px'>" +
                        element +
                        "</li>";
                }
            }
            resultString += "</ul>";

            return resultString;
        }

        /// <summary>
        /// Builds the text block used by HtmlJavaScriptLayout1ArgumentAsString: article number,
        /// position numbers and insurance text, then the description list and the indications.
        /// Layout depends on modusiPadQuer and the platform.
        /// </summary>
        private string HtmlBortabschnitt1(int fontSize, bool modusiPadQuer, string kategorie)
        {
            string fettStart = "<strong>";
            string fettEnd = "</strong>";
            if (JKTools.JKAktivePlattform == "iOS")
            {
                fettStart = "<div class='StyleBoldCn'>";
                fettEnd = "</div>";
            }


            var htmlString = string.Empty;

            // Artikelnummer
			if (!(JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone"))
			{
				htmlString = "<br />" + fettStart + TextArtNr + fettEnd;
				if (JKTools.JKAktivePlattform == "Droid")
				{
					htmlString += "<br />";
				}
			}


            // In this mode the numbers share one line separated by bars, and on Store and Phone
            // that line is left out entirely. In the other mode each non-empty entry gets its own
            // line, followed by one blank line on every platform.
            if (modusiPadQuer)
            {
				if (!(JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone"))
                {
                    // Starts false, so the first entry written has no bar in front, and each
                    // written entry sets it. Position 123 with previous number 99 and nothing else
                    // gives Pos. Nr. 123 | (Bisher 99).
                    bool printTrennzeichen = false;

                    if (!string.IsNullOrEmpty(TextPosNrGermany()))
                    {
                        if (printTrennzeichen)
                        {
                            htmlString += " | ";
                        }
                        htmlString += TextPosNrGermany();
                        printTrennzeichen = true;
                    }

                    if (!string.IsNullOrEmpty(TextPosNrGermany2()))
                    {
                        if (printTrennzeichen)
                        {
                            htmlString += " | ";
                        }
                        htmlString += TextPosNrGermany2();
                        printTrennzeichen = true;
                    }

                    if (!string.IsNullOrEmpty(TextPosNoGermanyPrev()))
                    {
                        if (printTrennzeichen)
                        {
                            htmlString += " | ";
                        }
                        htmlString += TextPosNoGermanyPrev();
                        printTrennzeichen = true;
                    }

                    if (!string.IsNullOrEmpty(HealthInsuranceCodeDescription))
                    {
                        if (printTrennzeichen)
                        {
                            htmlString += " | ";
                        }
                        htmlString += HealthInsuranceCodeDescription;
                        printTrennzeichen = true;
                    }
                    htmlString += "<br /><br />";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(TextPosNrGermany()))
                {
                    htmlString = htmlString + TextPosNrGermany() + "<br />";
                }

                if (!string.IsNullOrEmpty(TextPosNrGermany2()))
                {
                    htmlString = htmlString + TextPosNrGermany2() + "<br />";
                }

                if (!string.IsNullOrEmpty(TextPosNoGermanyPrev()))
                {
                    htmlString = htmlString + TextPosNoGermanyPrev() + "<br />";
                }

                if (!string.IsNullOrEmpty(HealthInsuranceCodeDescription))
                {
                    htmlString = htmlString + HealthInsuranceCodeDescription + "<br />";
                }
                htmlString += "<br />";
            }
            // The description list is followed by a break only when it is non-empty. The
            // indications come last, with their header in the colour of kategorie.
            var addStr =  HtmlProductDescriptionAlsListe();
            if (!string.IsNullOrEmpty(addStr))
            {
                htmlString = htmlString + addStr + "<br />";
            }

            addStr = HtmlIndikationen(kategorie);
            if (!string.IsNullOrEmpty(addStr))
            {
                htmlString += addStr;
            }

            // On iOS, bold comes from the div class. Strong tags in the listed spellings are
            // stripped, including any inside the stored description or indication text.
            if (JKTools.JKAktivePlattform == "iOS")
            {
                htmlString = htmlString.Replace("<strong>",string.Empty);
                htmlString = htmlString.Replace("<STRONG>",string.Empty);
                htmlString = htmlString.Replace("<Strong>",string.Empty);

                htmlString = htmlString.Replace("</strong>",string.Empty);
                htmlString = htmlString.Replace("</STRONG>",string.Empty);
                htmlString = htmlString.Replace("</Strong>",string.Empty);

                htmlString = htmlString.Replace("</ strong>",string.Empty);
                htmlString = htmlString.Replace("</ STRONG>",string.Empty);
                htmlString = htmlString.Replace("</ Strong>",string.Empty);

            }

            return htmlString;
        }

        /// <summary>
        /// Builds fifteen fields for a product row, each followed by the separator: font size, the
        /// constant 1, marginRight, the mode flag, an article block, size layout code, the constant
        /// 230, the text description, three measuring texts and four variant texts. A null property
        /// yields an empty field, so later fields keep their positions.
        /// </summary>
        public string HtmlJavaScriptLayout1ArgumentAsStringWindowsStoreProduktZeileGetrennt(int fontSize, bool modusiPadQuer, int marginRight)
        {
            string jsString = string.Empty;


            // On Store and Phone, a size ending in 8 is written just below it in invariant
            // culture, so 18 becomes 17.9999. A size ending in 9 is raised by one, so 19 becomes
            // 20. Other sizes, and all sizes on other platforms, pass unchanged, so 16 stays 16.
            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                if (fontSize % 10 == 8)
                {
                    jsString = jsString + (fontSize - 0.0001).ToString(System.Globalization.CultureInfo.InvariantCulture) + "#jk5123#";
                }
                else if (fontSize % 10 == 9)
                {
                    jsString = jsString + (fontSize + 1.0).ToString() + "#jk5123#";
                }
                else
                {
                    jsString = jsString + fontSize + "#jk5123#";
                }
            }
            else
            {
                jsString = jsString + fontSize + "#jk5123#";

            } 

            jsString = jsString + 1 + "#jk5123#";
            jsString = jsString + marginRight + "#jk5123#";

            if (modusiPadQuer)
            {
                jsString = jsString +"true" + "#jk5123#";
            }
            else
            {
                jsString = jsString + "false" + "#jk5123#";
            }


            string fettStart = "<strong>";
            string fettEnd = "</strong>";
            if (JKTools.JKAktivePlattform == "iOS")
            {
                fettStart = "<div class='StyleBoldCn'>";
                fettEnd = "</div>";
            }

            // Artikelnummer
            string artNrStr;
            // Unlike HtmlBortabschnitt1, this always writes the article number on every platform.
            // The numbers then follow on one line, joined with bars.
            artNrStr = fettStart + TextArtNr + fettEnd + "<br/>";

            bool printTrennzeichen = false;

            if (!string.IsNullOrEmpty(TextPosNrGermany()))
            {
                if (printTrennzeichen)
                {
                    artNrStr += " | ";
                }
                artNrStr += TextPosNrGermany();
                printTrennzeichen = true;
            }

            if (!string.IsNullOrEmpty(TextPosNrGermany2()))
            {
                if (printTrennzeichen)
                {
                    artNrStr += " | ";
                }
                artNrStr += TextPosNrGermany2();
                printTrennzeichen = true;
            }

            if (!string.IsNullOrEmpty(TextPosNoGermanyPrev()))
            {
                if (printTrennzeichen)
                {
                    artNrStr += " | ";
                }
                artNrStr += TextPosNoGermanyPrev();
                printTrennzeichen = true;
            }

            if (!string.IsNullOrEmpty(HealthInsuranceCodeDescription))
            {
                if (printTrennzeichen)
                {
                    artNrStr += " | ";
                }
                artNrStr += HealthInsuranceCodeDescription;
                printTrennzeichen = true;
            }


            jsString = jsString + artNrStr + "#jk5123#";


            jsString = jsString + ProjectSizeLayoutCode + "#jk5123#";
            jsString = jsString + "230" + "#jk5123#";
            jsString = jsString + JavaScriptProjectTextDescription + "#jk5123#";

            jsString = jsString + JavaScriptMeasuringLongDescription + "#jk5123#";
            jsString = jsString + JavaScriptMeasuringDescription + "#jk5123#";
            jsString = jsString + JavaScriptMeasuringDescription2 + "#jk5123#";

            jsString = jsString + JavaScriptPeojectVariantPimSize1Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimMeasure1Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimSize2Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimMeasure2Description + "#jk5123#";

            // Double quotes become the HTML entity &#34; before the JavaScript encoding.
            jsString = jsString.Replace("\"", "&#34;");

            jsString = SOLLAZO.JKEncoderManager.Encoder.EncodeJavaScriptString(jsString);

            return jsString;
        }

        /// <summary>
        /// Builds eighteen fields, each followed by the separator. In order: font size, 1,
        /// marginRight, mode flag, the HtmlBortabschnitt1 block, measuring point lines and
        /// measuring image URL. Then size layout code, 260 on Droid or 230 elsewhere, the text
        /// description, three measuring texts, four variant texts and a platform tag of windows,
        /// android or ios.
        /// </summary>
        public string HtmlJavaScriptLayout1ArgumentAsString(int fontSize, bool modusiPadQuer, int marginRight, string kategorie)
        {
            // An empty category falls back to AnzeigeKategorie, which then picks the indication
            // header colour.
            if (string.IsNullOrEmpty(kategorie))
            {
                kategorie = AnzeigeKategorie;
            }

            string jsString = "";

            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                if (fontSize % 10 == 8)
                {
                    jsString = jsString + (fontSize - 0.0001).ToString(System.Globalization.CultureInfo.InvariantCulture) + "#jk5123#";
                }
                else if (fontSize % 10 == 9)
                {
                    jsString = jsString + (fontSize + 1.0).ToString() + "#jk5123#";
                }
                else
                {
                    jsString = jsString + fontSize + "#jk5123#";
                }
            }
            else
            {
                jsString = jsString + fontSize + "#jk5123#";

            }

            jsString = jsString + 1 + "#jk5123#";
            jsString = jsString + marginRight + "#jk5123#";

            if (modusiPadQuer)
            {
                jsString = jsString + "true" + "#jk5123#";
            }
            else
            {
                jsString = jsString + "false" + "#jk5123#";
            }



            // Stored texts must not contain the separator, or every later field shifts position.
            jsString = jsString + HtmlBortabschnitt1(fontSize, modusiPadQuer, kategorie) + "#jk5123#";


            // Bild mit Punkten
            var mPunkteBildMitPfad = JavaScriptMeasuringLongDescription;
            // Without measuring text, both the text field and the image field are written empty,
            // so the following fields keep their positions.
            if (string.IsNullOrEmpty(mPunkteBildMitPfad))
            {
                jsString = jsString + "#jk5123#"; 
                jsString = jsString + "#jk5123#";
            }
            else
            {
                // The measuring text is split on #jk5122#, and each non-empty piece ends with a
                // break: A#jk5122#B#jk5122# gives A<br />B<br />.
                string[] delimiter = { "#jk5122#" };
                string[] mPunkteBildMitPfadListElem = mPunkteBildMitPfad.Split(delimiter, StringSplitOptions.None);

                string mPunkteStr = "";

                foreach (string element in mPunkteBildMitPfadListElem)
                {
                    if (!string.IsNullOrEmpty(element))
                    {
                        mPunkteStr = mPunkteStr + element + "<br />";
                    }
                }

                jsString = jsString + mPunkteStr + "#jk5123#"; // JavaScriptMeasuringDescriptionStr Messpunkte

                var bildPfadKategorie = MimeNia.IocContainer.Resolve<MimeNia.FileHelper>().LocalFilepathWithBundleCheck(MesspunkteBildJpg);
                jsString = jsString + "file:///" + bildPfadKategorie + "#jk5123#";
            }

            jsString = jsString + ProjectSizeLayoutCode + "#jk5123#";

            if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString = jsString + "260" + "#jk5123#";
            }
            else
            {
                jsString = jsString + "230" + "#jk5123#";
            }

            jsString = jsString + JavaScriptProjectTextDescription + "#jk5123#";

            jsString = jsString + JavaScriptMeasuringLongDescription + "#jk5123#";
            jsString = jsString + JavaScriptMeasuringDescription + "#jk5123#";
            jsString = jsString + JavaScriptMeasuringDescription2 + "#jk5123#";

            jsString = jsString + JavaScriptPeojectVariantPimSize1Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimMeasure1Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimSize2Description + "#jk5123#";
            jsString = jsString + JavaScriptPeojectVariantPimMeasure2Description + "#jk5123#";

            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                jsString += "windows" + "#jk5123#";
            }
            else if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString += "android" + "#jk5123#";
            }
            else
            {
                jsString += "ios" + "#jk5123#";
            }


            jsString = SOLLAZO.JKEncoderManager.Encoder.EncodeJavaScriptString(jsString);

            return jsString;
        }

        /// <summary>
        /// Fills the same eighteen positions as HtmlJavaScriptLayout1ArgumentAsString, with the
        /// mode flag fixed to false and the description list in the text block position. The
        /// measuring, image and layout code fields and the eight description fields are written
        /// empty, and the platform tag stays last.
        /// </summary>
        public string HtmlJavaScriptLayoutMedizinischeKompressionProduktmerkmale(int fontSize, int marginRight)
        {
            string jsString = "";

            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                if (fontSize % 10 == 8)
                {
                    jsString = jsString + (fontSize - 0.0001).ToString(System.Globalization.CultureInfo.InvariantCulture) + "#jk5123#";
                }
                else if (fontSize % 10 == 9)
                {
                    jsString = jsString + (fontSize + 1.0).ToString() + "#jk5123#";
                }
                else
                {
                    jsString = jsString + fontSize + "#jk5123#";
                }
            }
            else
            {
                jsString = jsString + fontSize + "#jk5123#";

            }

            jsString = jsString + 1 + "#jk5123#";
            jsString = jsString + marginRight + "#jk5123#";

            jsString = jsString + "false" + "#jk5123#";

            string produktenAsListe = HtmlProductDescriptionAlsListe();

            jsString = jsString + produktenAsListe + "#jk5123#";

            jsString = jsString + "#jk5123#"; // JavaScriptMeasuringDescriptionStr Messpunkte
            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#"; // ProjectSizeLayoutCode

            if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString = jsString + "260" + "#jk5123#";
            }
            else
            {
                jsString = jsString + "230" + "#jk5123#";
            }

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";




            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                jsString += "windows" + "#jk5123#";
            }
            else if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString += "android" + "#jk5123#";
            }
            else
            {
                jsString += "ios" + "#jk5123#";
            }


            jsString = SOLLAZO.JKEncoderManager.Encoder.EncodeJavaScriptString(jsString);

            return jsString;
        }

        /// <summary>
        /// Same eighteen-field layout as the description variant above, with the indications list
        /// in the text block position.
        /// </summary>
        public string HtmlJavaScriptLayoutMedizinischeKompressionIndikationen(int fontSize, int marginRight)
        {
            string jsString = "";

            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                if (fontSize % 10 == 8)
                {
                    jsString = jsString + (fontSize - 0.0001).ToString(System.Globalization.CultureInfo.InvariantCulture) + "#jk5123#";
                }
                else if (fontSize % 10 == 9)
                {
                    jsString = jsString + (fontSize + 1.0).ToString() + "#jk5123#";
                }
                else
                {
                    jsString = jsString + fontSize + "#jk5123#";
                }
            }
            else
            {
                jsString = jsString + fontSize + "#jk5123#";

            }

            jsString = jsString + 1 + "#jk5123#";
            jsString = jsString + marginRight + "#jk5123#";

            jsString = jsString + "false" + "#jk5123#";

            // The header is hidden and the category left empty, so only the list is used, though
            // the colour lookup still runs for the empty category.
            string indikationenAsListe = HtmlIndikationen(string.Empty, true);


            jsString = jsString + indikationenAsListe + "#jk5123#";

            jsString = jsString + "#jk5123#"; // JavaScriptMeasuringDescriptionStr Messpunkte
            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#"; // ProjectSizeLayoutCode


            if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString = jsString + "260" + "#jk5123#";
            }
            else
            {
                jsString = jsString + "230" + "#jk5123#";
            }

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";

            jsString = jsString + "#jk5123#";
            jsString = jsString + "#jk5123#";




            if (JKTools.JKAktivePlattform == "Store" || JKTools.JKAktivePlattform == "Phone")
            {
                jsString += "windows" + "#jk5123#";
            }
            else if (JKTools.JKAktivePlattform == "Droid")
            {
                jsString += "android" + "#jk5123#";
            }
            else
            {
                jsString += "ios" + "#jk5123#";
            }


            jsString = SOLLAZO.JKEncoderManager.Encoder.EncodeJavaScriptString(jsString);

            return jsString;
        }
    }
}
