/*
 * Holds app-wide catalogue state in one lazily created instance and offers the helpers that views
 * call. These cover category colours, splitting product names over two lines, setting favourites,
 * exporting favourites as a text or HTML mail body, the contact HTML page, cached indication
 * lists, geocoding an address and filtering product lists. Data access goes through RensanixRepo,
 * which is also created on first use. Each favourite change is saved through the repository and
 * then announced through FavoritenRefreshAction. The indication cache is split by the
 * BereichMedizinischeKompression property, so that flag decides which cache half is read and
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Autofac;
using Plugin.Geolocator.Abstractions;
using RENSANIX.Core.Model;
using MimeNia;
using MimeNia.Model;
using SOLLAZO;

namespace RENSANIX.Core
{
	/// <summary>
	/// Views share one instance through Instance, because the constructor is private.
	/// </summary>
	public class RensanixSingleton
	{
        /// <summary>
        /// Raised after every favourite change has been saved, so subscribers can reload their
        /// lists. It starts with a no-op handler, so Invoke is never called on a null delegate even
        /// when no view has subscribed.
        /// </summary>
        public event Action FavoritenRefreshAction = () => { };

        /// <summary>
        /// The default Lazy mode runs the factory at most once, even when threads race on first
        /// access.
        /// </summary>
        private static readonly Lazy<RensanixSingleton> instance =
                new Lazy<RensanixSingleton>(() => new RensanixSingleton());

        /// <summary>
        /// Selects which indication cache half IndikationsListeFuerKategorieDict and
        /// AddIndikationsListeFuerKategorieDict use.
        /// </summary>
        public bool BereichMedizinischeKompression { get; set; }

        private string _aktiveKategorie = "Alle";
        /// <summary>
        /// Never yields null or empty: a cleared value reads back as "Alle", and the getter also
        /// stores "Alle" back into the field.
        /// </summary>
        public string AktiveKategorie
        {
            get
            {
                if (String.IsNullOrEmpty(_aktiveKategorie))
                {
                    _aktiveKategorie = "Alle";
                }
                return _aktiveKategorie;
            }
            set
            {
                _aktiveKategorie = value;
            }
        }
        public string KategorieListe = "";
        public string MesspunkteVerwendet = "";
        public RensanixProdukt SelectedProdukt { get; set; }
        public RensanixProduktMedKomp SelectedProduktMedKomp { get; set; }
        public RensanixHaendler SelectedHaendler { get; set; }
        public RensanixHaendler SelectedHaendlerAufDerKarteAnzeigen { get; set; }
        public int SelectedHaendlerPlz { get; set; }
        public string AktiveIndikation { get; set; }
        public HashSet<string> MesspunkteDownloadHashSet { get; set; }
        public string MedKompCategory { get; set; }

        /// <summary>
        /// Indication lists cached per category key, with "alles" standing for all categories; one
        /// dictionary is used when BereichMedizinischeKompression is false and the other when it is
        /// true.
        /// </summary>
        private Dictionary<string, List<string>> _indikationsListeOrthopaedieDict = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _indikationsListeMedizinischeKompressionDict = new Dictionary<string, List<string>>();

        /// <summary>
        /// The repository is built on the first read of RensanixRepo, not when the singleton is
        /// created.
        /// </summary>
        private Lazy<RensanixRepository> _rensanixRepo = new Lazy<RensanixRepository>(() => new RensanixRepository());
        public RensanixRepository RensanixRepo
        {
            get { return _rensanixRepo.Value; }
        }

        private RensanixSingleton()
        {
        }

        /// <summary>
        /// If creating the instance throws, the exception is swallowed and null is returned, so
        /// callers that chain ".Instance." fail with a null reference there.
        /// </summary>
        public static RensanixSingleton Instance
        {
            get
            {
                try
                {
                    return instance.Value;
                }
                catch (Exception)
                {
                }
                return null;
            }
        }

        /// <summary>
        /// Maps a display category or a body-region label to its colour array. Combined labels such
        /// as "Hals | Schulter" and each single part map to the same colour. Null or unknown labels
        /// fall through to the local default array.
        /// </summary>
        public float[] RensanixFarbeFuerKategorie(string anzeigeKategorie)
        {
            // Turns null into an empty string so the switch only sees a string; the empty string
            // matches no case, so the default colour is returned.
            if (anzeigeKategorie== null)
            {
                anzeigeKategorie = "";
            }
            var farbe = new float[4] { 0.505f, 0.405f, 0.4f, 1 };

            switch (anzeigeKategorie)
            {
                case "select":
                    farbe = RensanixSettings.RensanixFarbeSelect;
                    break;
                case "Sport":
                    farbe = RensanixSettings.RensanixFarbeSport;
                    break;
                case "Med":
                    farbe = RensanixSettings.RensanixFarbeMed;
                    break;
                case "Generation":
                    farbe = RensanixSettings.RensanixFarbeGeneration;
                    break;
                case "Kids":
                    farbe = RensanixSettings.RensanixFarbeKids;
                    break;
                case "Hals | Schulter":
                case "Hals":
                case "Schulter":
                    farbe = RensanixSettings.RensanixFarbeHalsSchulterEllenbogen;
                    break;
                case "Finger | Daumen":
                case "Finger":
                case "Daumen":
                    farbe = RensanixSettings.RensanixFarbeFingerDaumen;
                    break;
                case "Hand":
                    farbe = RensanixSettings.RensanixFarbeHand;
                    break;
                    
                case "Leib | Rücken | Leiste":
                case "Leib":
                case "Rücken":
                case "Leiste":
                    farbe = RensanixSettings.RensanixFarbeLeibRueckenLeiste;
                    break;
                case "Knie":
                    farbe = RensanixSettings.RensanixFarbeKnie;
                    break;
                case "Knöchel | Fuss":
                case "Knöchel":
                case "Fuss":
                    farbe = RensanixSettings.RensanixFarbeKnoechelFuss;
                    break;
                case "OTC":
                    farbe = RensanixSettings.RensanixFarbeOtc;
                    break;
                case "VITAL":
                    farbe = RensanixSettings.RensanixFarbeVital;
                    break;
                case "EXTRA":
                    farbe = RensanixSettings.RensanixFarbeExtra;
                    break;
                case "TREND":
                    farbe = RensanixSettings.RensanixFarbeTrend;
                    break;
                case "100":
                    farbe = RensanixSettings.RensanixFarbe100;
                    break;
                case "Zubehör":
                    farbe = RensanixSettings.RensanixFarbeMedizinischeKompression;
                    break;
                case "Ellenbogen":
                    farbe = RensanixSettings.RensanixFarbeEllenbogen;
                    break;
            }

            return farbe;
        }
        /// <summary>
        /// Splits a product description into one or two display lines. The line width comes from
        /// the screen density: with scaledDensity 2, countTextRow = 30 + (int)(18 * 2 * 0.5) - 9 =
        /// 39 characters. Text of up to 39 characters comes back unchanged as one line. Otherwise
        /// words go into line one until the next word would reach the limit, and everything left
        /// goes into line two with no length cap.
        /// </summary>
        public string[] ProduktNameStringArrayZeilen(string produktbeschreibung, float scaledDensity)
        {
            // Null or empty input yields one empty line, so callers always get at least one
            // element.
            if (produktbeschreibung == null || produktbeschreibung.Length == 0)
            {
                return new string[] { "" };
            }
            var tableViewRowStringZeile = new string[2];
            var countTextRow = 30 + (int) (18d * scaledDensity * 0.5) - 9;
            if (produktbeschreibung.Length <= countTextRow)
            {
                return new string[] { produktbeschreibung };
            }
            // Adds a marker after every hyphen so the space split also allows a break right after
            // a hyphen. "Anti-Rutsch" becomes the words "Anti-$$$" and "Rutsch". Every length
            // check removes "$$$ " again, so the marker never counts toward the width.
            produktbeschreibung = produktbeschreibung.Replace("-", "-$$$ ");
            var wortListe = produktbeschreibung.Split(new string[] {" "}, StringSplitOptions.None);

            // Short overflow: when the text is under 1.5 lines (under 58.5 characters at width
            // 39), line one only fills to about 60 % (23.4 characters) so both lines look
            // balanced. Longer text fills line one up to the full width.
            if (produktbeschreibung.Replace("$$$ ", "").Length < countTextRow * 1.5)
            {
                string satz1 = "";
                string satz2 = "";
                int feldID = 0;
                // The loop stops once line one reaches the target length or the words run out. If
                // the first word alone reaches countTextRow, line one stays empty and every word
                // goes to line two.
                while (satz1.Replace("$$$ ", "").Length < countTextRow * 0.6 && feldID < wortListe.Count())
                {
                    
                    var text = satz1 + wortListe[feldID] + " ";
                    // Checks the length including the trailing space; a word that would make line
                    // one reach countTextRow is left for line two.
                    if (text.Replace("$$$ ", "").Length >= countTextRow)
                    {
                        break;
                    }
                    satz1 = text;
                    feldID++;
                }
                if (wortListe.Count()  > feldID)
                {
                    for (int i = feldID; i < wortListe.Count(); i++)
                    {
                        satz2 = satz2 + wortListe[i] + " ";
                    }
                }
                tableViewRowStringZeile[0] = satz1;
                tableViewRowStringZeile[1] = satz2;
            }
            else
            {
                string satz1 = "";
                string satz2 = "";
                int feldID = 0;
                while (satz1.Replace("$$$ ", "").Length < countTextRow && feldID < wortListe.Count())
                {
                    
                    var text = satz1 + wortListe[feldID] + " ";
                    if (text.Replace("$$$ ", "").Length >= countTextRow)
                    {
                        break;
                    }
                    satz1 = text;
                    feldID++;
                }
                if (wortListe.Count()  > feldID)
                {
                    for (int i = feldID; i < wortListe.Count(); i++)
                    {
                        satz2 = satz2 + wortListe[i] + " ";
                    }
                }
                tableViewRowStringZeile[0] = satz1;
                tableViewRowStringZeile[1] = satz2;
            }
            // Removes the hyphen markers again: "Anti-$$$ " becomes "Anti-". A line broken right
            // after a hyphen therefore ends with the hyphen itself.
            tableViewRowStringZeile[0] = tableViewRowStringZeile[0].Replace("-$$$ ", "-");
            tableViewRowStringZeile[1] = tableViewRowStringZeile[1].Replace("-$$$ ", "-");
            tableViewRowStringZeile[0] = tableViewRowStringZeile[0].Trim();
            tableViewRowStringZeile[1] = tableViewRowStringZeile[1].Trim();
            // A second line that is empty after trimming is dropped, so the caller gets a
            // one-element array.
            if (tableViewRowStringZeile[1].Length == 0)
            {
                tableViewRowStringZeile = new string[] { tableViewRowStringZeile[0] };
            }
            return tableViewRowStringZeile;
        }
        /// <summary>
        /// Sets or clears the selection mark (FavoritMarkiert) and records a tracking event. A
        /// medical compression product that is not an accessory stands for its whole
        /// MedKompKategorie, so every product of that category is marked and saved one by one. Each
        /// save is awaited in turn before the refresh event fires.
        /// </summary>
        public async Task FavoritSelection(RensanixProdukt produkt, bool selected)
        {
            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategoryProduktFavorit, produkt.ItemNo);
            if (produkt.IsMedizinischeKompression && !produkt.IsZubehoer)
            {
                var produkte = await RensanixSingleton.Instance.RensanixRepo.GetProductsMedizinischeKompression(produkt.MedKompKategorie);
                foreach (var einzelProdukt in produkte)
                {
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                    einzelProdukt.FavoritMarkiert = selected;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(einzelProdukt);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                }

            }
            else
            {
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                produkt.FavoritMarkiert = selected;
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
            }
            FavoritenRefreshAction.Invoke();
        }
        /// <summary>
        /// Makes the product a favourite and clears both selection marks. A medical compression
        /// item that is not an accessory updates every product of its MedKompKategorie, matching
        /// FavoritSelection.
        /// </summary>
        public async Task FavoritHinzufuegen(RensanixProdukt produkt)
        {
                UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategoryProduktFavorit, produkt.ItemNo);
            if (produkt.IsMedizinischeKompression && !produkt.IsZubehoer)
            {
                var produkte = await RensanixSingleton.Instance.RensanixRepo.GetProductsMedizinischeKompression(produkt.MedKompKategorie);
                foreach (var einzelProdukt in produkte)
                {
                    einzelProdukt.Favorit = true;
                    einzelProdukt.FavoritMarkiert = false;
                    einzelProdukt.TableViewFavoritSelected = false;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(einzelProdukt);
                }

            }
            else
            {
                produkt.Favorit = true;
                produkt.FavoritMarkiert = false;
                produkt.TableViewFavoritSelected = false;
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
            }
            FavoritenRefreshAction.Invoke();
        }
        /// <summary>
        /// Reverse of FavoritHinzufuegen, with the same per-category rule for medical compression
        /// items. No tracking event is recorded here.
        /// </summary>
        public async Task FavoritEntfernen(RensanixProdukt produkt)
        {
            if (produkt.IsMedizinischeKompression && !produkt.IsZubehoer)
            {
                var produkte = await RensanixSingleton.Instance.RensanixRepo.GetProductsMedizinischeKompression(produkt.MedKompKategorie);
                foreach (var einzelProdukt in produkte)
                {
                    einzelProdukt.Favorit = false;
                    einzelProdukt.FavoritMarkiert = false;
                    einzelProdukt.TableViewFavoritSelected = false;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(einzelProdukt);
                }

            }
            else
            {
                produkt.Favorit = false;
                produkt.FavoritMarkiert = false;
                produkt.TableViewFavoritSelected = false;
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(produkt);
            }
            FavoritenRefreshAction.Invoke();
        }

        /// <summary>
        /// Builds a plain-text mail body. Products are sorted by category sort order, then by
        /// position, and grouped by category name. GroupBy keeps the order of first appearance, so
        /// the groups come out in sort order. Each group starts with its name followed by one block
        /// per product. Optional lines (position numbers, insurance text, shop link) appear only
        /// when filled. Null or empty input gives an empty string.
        /// </summary>
        public string FavoritenEmailBodyErzeugenText(List<RensanixProdukt> produkte)
        {
            if (produkte== null || produkte.Count == 0)
            {
                return String.Empty;
            }
            var produktTexteAlleUnsortiert = "";

            produkte = produkte.OrderBy(x => x.SortOrderAnzeigeKategorie).ThenBy(y => y.ProjectCategoryRelationsPosNo).ToList();
                        var gruppiert = produkte.GroupBy(s => s.AnzeigeKategorieRemovedSpecialCharacters).ToArray();

            foreach (var gruppe in gruppiert)
            {
                produktTexteAlleUnsortiert = produktTexteAlleUnsortiert + gruppe.Key + Environment.NewLine + Environment.NewLine;
                foreach (var produkt in gruppe)
                {
                    var satz = "";
                    satz = satz + produkt.ProductDescriptionFormatted + Environment.NewLine;
                    satz = satz + produkt.TextArtNr + Environment.NewLine;
                    if (!String.IsNullOrEmpty(produkt.PosNoGermany))
                    {
                        satz = satz + produkt.TextPosNrGermany() + Environment.NewLine;
                    }
                    if (!String.IsNullOrEmpty(produkt.PosNoGermanyPrev))
                    {
                        satz = satz + produkt.TextPosNoGermanyPrev() + Environment.NewLine;
                    }
                    if (!String.IsNullOrEmpty(produkt.HealthInsuranceCodeDescription))
                    {
                        satz = satz + produkt.HealthInsuranceCodeDescription + Environment.NewLine;
                    }
                    if (!String.IsNullOrEmpty(produkt.OnlineShopLink))
                    {
                        satz = satz + produkt.OnlineShopLink + Environment.NewLine;
                    }
                    produktTexteAlleUnsortiert = produktTexteAlleUnsortiert + satz + Environment.NewLine + Environment.NewLine;
                }
                produktTexteAlleUnsortiert = produktTexteAlleUnsortiert + Environment.NewLine + Environment.NewLine;
            }
            return produktTexteAlleUnsortiert;
        }

        /// <summary>
        /// Builds the HTML mail body from three embedded text resources: an intro, a per-product
        /// template and a closing part. For each product, the k-prefixed placeholders in the
        /// template are replaced with product values. Each product's pictures are loaded from the
        /// repository, so the whole build takes one repository call per product.
        /// </summary>
        public async Task<string> FavoritenEmailBodyErzeugenHtml(List<RensanixProdukt> produkte)
        {
            var htmlBody = await EmbeddedResourceLoader.LoadTextFromEmbeddedResourceAsync("MimeNia.EmbeddedResources.FavoritenExportFormatEinleitung.txt");
            var htmlVarText = await EmbeddedResourceLoader.LoadTextFromEmbeddedResourceAsync("MimeNia.EmbeddedResources.FavoritenExportFormatVartext.txt");

            produkte = produkte.OrderBy(x => x.SortOrderAnzeigeKategorie).ThenBy(y => y.ProjectCategoryRelationsPosNo).ToList();
            var gruppiert = produkte.GroupBy(s => s.AnzeigeKategorieRemovedSpecialCharacters).ToArray();
            htmlBody = htmlBody + "<br/>";

            foreach (var gruppe in gruppiert)
            {
                htmlBody = htmlBody + gruppe.Key + "<br/><br/>";
                foreach (var produkt in gruppe)
                {
                    // A fresh copy of the template for each product; if the template resource came
                    // back null, the product adds no template text.
                    var satz = htmlVarText ?? "";

                    var bilder = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktPictures(produkt);
                    var bildname = string.Empty;
                    if (bilder != null && bilder.Count > 0)
                    {
                        // Only the first picture is used, as a 200x200 image URL on the settings
                        // HTTP server.
                        bildname = bilder.First().PictureJpg;
                    }
                    if (!string.IsNullOrEmpty(bildname))
                    {
                        var bildpfad = RensanixSettings.RensanixHTTPServer + "200x200/" + bildname;
                        satz = satz.Replace("kImagePath", bildpfad);
                    }
                    satz = satz.Replace("kImageTitle", produkt.ProductDescriptionFormatted);
                    satz = satz.Replace("kProduct_Description_formatted", produkt.ProductDescriptionFormatted);
                    satz = satz.Replace("kItem_No", produkt.ItemNo);
                    satz = satz.Replace("kOnlineShopLink", produkt.OnlineShopLink);
                    // Position number, previous position number and insurance text are joined with
                    // line breaks into kMainText; missing values are skipped.
                    var mainText = "";
                    if (!string.IsNullOrEmpty(produkt.PosNoGermany))
                    {
                        mainText = "<br/>Pos. Nr. " + produkt.PosNoGermany;
                        
                    }
                    if (!string.IsNullOrEmpty(produkt.PosNoGermanyPrev))
                    {
                        mainText = mainText + "<br/>(Bisher " + produkt.PosNoGermanyPrev + ")";
                    }
                    if (!string.IsNullOrEmpty(produkt.HealthInsuranceCodeDescription))
                    {
                        mainText = mainText + "<br/>" + produkt.HealthInsuranceCodeDescription;
                    }
                    satz = satz.Replace("kMainText", mainText);
                    htmlBody = htmlBody + satz;
                }
                htmlBody = htmlBody + "<br/><br/>";
            }
            var htmlEnde = await EmbeddedResourceLoader.LoadTextFromEmbeddedResourceAsync("MimeNia.EmbeddedResources.FavoritenExportFormatEnde.txt");
            htmlBody = htmlBody + htmlEnde;
            return htmlBody;
        }
        /// <summary>
        /// Builds the contact, imprint and privacy HTML, including the embedded dsgvo text. The
        /// result is escaped as a JavaScript string, so it is meant to be injected into a web view
        /// through script rather than loaded as plain HTML. The version line keeps the placeholders
        /// kversion and kbuildnummer, which are not replaced here.
        /// </summary>
        public string KontaktViewHtmlString()
        {
            var boldAnfang = "<strong>";
            var boldEnde = "</strong>";

            // On iOS, bold text uses a styled div instead of strong.
            if (JKTools.JKAktivePlattform =="iOS")
            {
                boldAnfang = "<div class='StyleBoldCn'>";
                boldEnde = "</div>";
            }


            var txtwebseite = "";
            txtwebseite = txtwebseite + boldAnfang;
            txtwebseite = txtwebseite + "RENSANIX GmbH<br/>";
            txtwebseite = txtwebseite + boldEnde;
            txtwebseite = txtwebseite + "Musterweg 1<br/>";
            txtwebseite = txtwebseite + "12345 Musterstadt<br/>";
            txtwebseite = txtwebseite + "<br/>";
            txtwebseite = txtwebseite + "Telefon: +49 00 00 - 0 00 00 - 0<br/>";
            txtwebseite = txtwebseite + "Telefax: +49 00 00 - 0 00 00 - 00<br/>";
            txtwebseite = txtwebseite + "<br/>";
            txtwebseite = txtwebseite + "E-Mail: app.admin@firma.example<br/>";
            txtwebseite = txtwebseite + "Internet: www.firma.example<br/>";
            txtwebseite = txtwebseite + "<br/>";
            txtwebseite = txtwebseite + boldAnfang + "Impressum / Haftungsauschluss<br/>" + boldEnde;
            txtwebseite = txtwebseite + "Vertretungsberechtigter Geschäftsführer:<br/>Max Mustermann, Erika Musterfrau, Hans Beispiel<br/>";
            txtwebseite = txtwebseite + "<br/>";
            txtwebseite = txtwebseite + "Registergericht: Amtsgericht Musterstadt<br/>";
            txtwebseite = txtwebseite + "Registernummer: HRB 000000<br/>";
            txtwebseite = txtwebseite + "<br/>";
            txtwebseite = txtwebseite + boldAnfang + "Datenschutzbestimmungen" + boldEnde;
            txtwebseite = txtwebseite + "<br/>";
            var stringText = EmbeddedResourceLoader.LoadTextFromEmbeddedResource("MimeNia.EmbeddedResources.dsgvo.txt");

            txtwebseite = txtwebseite + stringText;

            txtwebseite = txtwebseite + "<p>Data collected for the Crash Reporting features iOS, OS X and tvOS";
            txtwebseite = txtwebseite + "App Center for iOS, OS X and tvOS collects the following non-personal data:</p>";
            txtwebseite = txtwebseite + "Bundle identifier, bundle version, and short bundle version string of your app.<br/>";
            txtwebseite = txtwebseite + "Device type, CPU architecture, and version of the operating system.<br/>";
            txtwebseite = txtwebseite + "Timestamp when the crash happened.<br/>";
            txtwebseite = txtwebseite + "A generated UUID to prevent duplicate crash reports.<br/>";
            txtwebseite = txtwebseite + "If an exception was thrown, the plain-text class name and message value of the exception.<br/>";
            txtwebseite = txtwebseite + "Low level crash data like instruction pointer, method or function names, signal data, pointer registers, and information about the loaded binary images.<br/>";
            txtwebseite = txtwebseite + "<p>Android ";
            txtwebseite = txtwebseite + "App Center for Android collects the following non-personal data:</p>";
            txtwebseite = txtwebseite + "Package name, version code, and version name of your app.<br/>";
            txtwebseite = txtwebseite + "Device oem, device type, and version of the operating system.<br/>";
            txtwebseite = txtwebseite + "Timestamp when the crash happened.<br/>";
            txtwebseite = txtwebseite + "Exception data like exception message, package, class, file names,<br/>";
            txtwebseite = txtwebseite + "and line numbers of the crashed thread App Center for Windows The<br/>";
            txtwebseite = txtwebseite + "App Center for Windows collects the following non-personal data.This also applies for the AppCenter.UWP for Windows 10.<br/>";
            txtwebseite = txtwebseite + "Package name and version version of your app.<br/>";
            txtwebseite = txtwebseite + "Device oem, device type, and version of the operating system.<br/>";
            txtwebseite = txtwebseite + "Timestamp when the crash happened.<br/>";
            txtwebseite = txtwebseite + "Exception data like exception message, package, class, file names, and line numbers of the crashed thread, assembly UUID.<br/>";
            txtwebseite = txtwebseite + "All App Center versions allow to add additional data to each crash report.<br/>";

            txtwebseite = txtwebseite + "<p>Für weitere Informationen oder Fragen, wenden Sie sich an unseren Datenschutzbeauftragten<br/>";
            txtwebseite = txtwebseite + "Herrn Peter Beispielmann<br/>";
            txtwebseite = txtwebseite + "Beispielstr. 1<br/>";
            txtwebseite = txtwebseite + "12345 Musterstadt<br/>";
            txtwebseite = txtwebseite + "Tel: +49 0000 0000000<br/>";
            txtwebseite = txtwebseite + "Mobil: +49 000 0000000<br/>";
            txtwebseite = txtwebseite + "E-Mail datenschutz@firma.example<br/><br/>";
            txtwebseite = txtwebseite + "<font color='#BBBBBB'>Version kversion (kbuildnummer)</font><br/>";
            txtwebseite = txtwebseite + "<br/>";

            // On iOS, strong tags in any of the listed spellings and some h3 tags are also removed
            // from the whole text, including the embedded dsgvo text.
            if (JKTools.JKAktivePlattform == "iOS")
            {
                txtwebseite = txtwebseite.Replace("<strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("<STRONG>", String.Empty);
                txtwebseite = txtwebseite.Replace("<Strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("</strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("</STRONG>", String.Empty);
                txtwebseite = txtwebseite.Replace("</Strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("</ strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("</ STRONG>", String.Empty);
                txtwebseite = txtwebseite.Replace("</ Strong>", String.Empty);
                txtwebseite = txtwebseite.Replace("<h3 class=\"p3\">", String.Empty);
                txtwebseite = txtwebseite.Replace("</h3>", String.Empty);
                txtwebseite = txtwebseite.Replace("<h3 class=\"p4\">", String.Empty);
            }
            txtwebseite = JKEncoderManager.Encoder.EncodeJavaScriptString(txtwebseite);


            return txtwebseite;
        }
        /// <summary>
        /// Collects the distinct indications of all given products, sorted. Each
        /// ProjectIndicationsShortText is split on the exact, case-sensitive "&lt;/P&gt;" tag.
        /// Empty pieces are skipped, and the HashSet keeps only the first copy of a repeated entry.
        /// </summary>
        public List<string> IndikationsListeErstellen(List<RensanixProdukt> produkte)
        {
            HashSet<string> indikationSchwarz = new HashSet<string>();
            List<string> indikationen = new List<string>();
            foreach (var produkt in produkte)
            { 
                var indikationsListe = produkt.ProjectIndicationsShortText.Split(new string[] { "</P>"}, StringSplitOptions.None);
                foreach (var indikation in indikationsListe)
                {
                    if (!String.IsNullOrEmpty(indikation) && !indikationSchwarz.Contains(indikation))
                    {
                        indikationSchwarz.Add(indikation);
                        indikationen.Add(indikation);
                    }
                }
            }
            indikationen.Sort();
            return indikationen;
        }

        /// <summary>
        /// Cache lookup. Empty, "alle" and "alles" in any casing all share the key "alles". Returns
        /// null when nothing is cached for that key in the half chosen by
        /// BereichMedizinischeKompression.
        /// </summary>
        private List<string> IndikationsListeFuerKategorieDict(string kategorie)
        {
            if (String.IsNullOrEmpty(kategorie) || kategorie.ToLower() == "alle" || kategorie.ToLower() == "alles")
            {
                kategorie = "alles";
            }

            List<string> liste = null;
            if (RensanixSingleton.Instance.BereichMedizinischeKompression)
            {
                if (!_indikationsListeMedizinischeKompressionDict.TryGetValue(kategorie, out liste))
                {
                    return null;
                }
            }
            else
            {
                if (!_indikationsListeOrthopaedieDict.TryGetValue(kategorie, out liste))
                {
                    return null;
                }
            }
            return liste;
        }
        /// <summary>
        /// Stores a list under the same normalised key. A null or empty list is not cached, so that
        /// category is queried again on the next request.
        /// </summary>
        private void AddIndikationsListeFuerKategorieDict(string kategorie, List<string> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            if (String.IsNullOrEmpty(kategorie) || kategorie.ToLower() == "alle" || kategorie.ToLower() == "alles")
            {
                kategorie = "alles";
            }

            if (RensanixSingleton.Instance.BereichMedizinischeKompression)
            {
                _indikationsListeMedizinischeKompressionDict[kategorie] = list;
            }
            else
            {
                _indikationsListeOrthopaedieDict[kategorie] = list;
            }
        }

        /// <summary>
        /// Returns the cached indications for a category or builds and caches them. The parameter
        /// only decides how products are queried. The cache half comes from the
        /// BereichMedizinischeKompression property, so both should agree or a list ends up in the
        /// other half. Example: "Alle" → cache key "alles" → query with an empty category.
        /// </summary>
        public async Task<List<string>> IndikationsListeFuerKategorie(string kategorie, bool bereichMedizinischeKompression = false)
        {
            List<string> indikationsListe = IndikationsListeFuerKategorieDict(kategorie);
            if (indikationsListe == null)
            {
                // Only the exact spelling "Alle" becomes an empty (all-categories) query. Other
                // spellings such as "alle" are passed to the repository as they are, even though
                // they share the cache key "alles".
                var kategorieAbfrage = kategorie == "Alle" ? string.Empty : kategorie;
                if (String.IsNullOrEmpty(kategorieAbfrage))
                {
                    var produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProdukteAsync(String.Empty, kategorieAbfrage, string.Empty, 0, bereichMedizinischeKompression);
                    indikationsListe = IndikationsListeErstellen(produkte);
                }
                else
                {
                    // For a named category, medical compression products are loaded by
                    // MedKompKategorie rather than through the general product query.
                    if (bereichMedizinischeKompression)
                    {
                        var produkte = await RensanixSingleton.Instance.RensanixRepo.GetProductsMedizinischeKompression(kategorieAbfrage);

                        indikationsListe = IndikationsListeErstellen(produkte);
                    }
                    else
                    {
                        var produkte = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProdukteAsync(String.Empty, kategorieAbfrage, string.Empty, 0, bereichMedizinischeKompression);
                        indikationsListe = IndikationsListeErstellen(produkte);
                    }
                }
                AddIndikationsListeFuerKategorieDict(kategorie, indikationsListe);
            }
            return indikationsListe;
        }
        /// <summary>
        /// Empties both cache halves, so the next request queries the repository again.
        /// </summary>
        internal void IndikationsListeDictReset()
        {
            _indikationsListeOrthopaedieDict.Clear();
            _indikationsListeMedizinischeKompressionDict.Clear();
        }

        /// <summary>
        /// Returns the entries that contain every space-separated search word, ignoring case.
        /// Example: "knie schmerz" matches "Knieschmerzen". Split always yields at least one word,
        /// and an empty search string gives [""], which every entry contains, so all entries are
        /// returned. Double spaces likewise add empty words that match everything.
        /// </summary>
        public List<string> IndikationsListeDurchsuchen(List<string> liste, string suchString)
        {
            var suchWortListe = suchString.Split(new string[] { " " }, StringSplitOptions.None);
            var resultListe = new List<string>();

            if (suchWortListe.Any())
            {
                foreach (var listItem in liste)
                {
                    if (listItem.ToLower().Contains(suchWortListe[0].ToLower()))
                    {
                        if (suchWortListe.Count() > 1)
                        {
                            // Weitere Suchwerte gefunden
                            var result = true;
                            for (int i = 1; i < suchWortListe.Count(); i++)
                            {
                                if (!listItem.ToLower().Contains(suchWortListe[i].ToLower()))
                                {
                                    result = false;
                                }
                            }
                            if (result)
                            {
                                resultListe.Add(listItem);
                            }
                        }
                        else
                        {
                            resultListe.Add(listItem);
                        }
                    }
                }
            }
            return resultListe;
        }

        /// <summary>
        /// Geocodes an address with up to five attempts, waiting one second before each. A null
        /// answer adds a wait that grows with the attempt count: 10 s after the first, 20 s after
        /// the second, and so on. A (-1, -1) answer counts as "not found" and ends the search at
        /// once. Any exception stops the retries. Every failure path returns null.
        /// </summary>
        public async Task<Position> LocationForAddress(string stringAddress)
        {
            if (String.IsNullOrEmpty(stringAddress))
            {
                return null;
            }

            var geolocator = IocContainer.Resolve<Geocoding.IGeocoder>();
            var cancelCount = 0;
            try
            {
                while (cancelCount < 5)
                {
                    await Task.Delay(1000);
                    cancelCount++;
                    var apiReturn = await geolocator.Geocode(stringAddress);
                    if (apiReturn == null)
                    {
                        await Task.Delay(10000 * cancelCount);
                        continue;
                    }

                    if ((int)apiReturn.Item1 == -1 && (int)apiReturn.Item2 == -1)
                    {
                        SOLLAZO.JKTools.JKLog("Location not found by Apple API: " + stringAddress);
                        return null;
                    }

                    return (new Position(apiReturn.Item1, apiReturn.Item2));
                }
            } catch (Exception)
            {
            }

            SOLLAZO.JKTools.JKLog("Adresse konnte nicht ermittelt werden: " + stringAddress);
            return null;
        }

        /// <summary>
        /// Returns the first non-empty shop link in list order, or an empty string.
        /// </summary>
        public string OnlineShopLink(List<RensanixProdukt> products)
        {
            if (products == null || products.Count == 0)
            {
                return string.Empty;
            }
            foreach (var product in products)
            {
                if (!string.IsNullOrEmpty(product.OnlineShopLink))
                {
                    return product.OnlineShopLink;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gathers the picture paths of one file type across all products. Duplicate file names
        /// keep only the first occurrence, and the result is ordered by FileSorting. Null or empty
        /// input returns null, while products without matching files give an empty list.
        /// </summary>
        public async Task<List<RensanixProductPicturePath>> GetItemListOfType(List<RensanixProdukt> products, string fileType)
        {
            if (products == null || products.Count == 0)
            {
                return null;
            }
            var resultList = new List<RensanixProductPicturePath>();
            foreach (var product in products)
            {
                var picturePathList = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktPicturePaths(product);
                var picturePathsOfType = picturePathList.Where(y => y.FileType == fileType).ToList();
                foreach (var picturePath in picturePathsOfType)
                {
                    var existierendesBild = resultList.Where(x => x.FileName == picturePath.FileName).FirstOrDefault();
                    if (existierendesBild == null)
                    {
                        resultList.Add(picturePath);
                    }
                }
            }
            resultList = resultList.OrderBy(x => x.FileSorting).ToList();
            return resultList;
        }
        
        /// <summary>
        /// Reduces medical compression products to one entry per MedKompKategorie: the first one
        /// met, flagged with TableViewLayoutMedKomp. Accessories and all other products stay as
        /// they are, and the result is ordered by position number. The flag is set on the passed-in
        /// product objects themselves.
        /// </summary>
        public List<RensanixProdukt> MedKompFiltering(List<RensanixProdukt> products)
        {
            List<RensanixProdukt> returnListe = new List<RensanixProdukt>();
            var hashset = new HashSet<string>();
            foreach (var product in products)
            {
                if (product.IsMedizinischeKompression && !product.IsZubehoer)
                {
                    if (!hashset.Contains(product.MedKompKategorie))
                    {
                        hashset.Add(product.MedKompKategorie);
                        product.TableViewLayoutMedKomp = true;
                        returnListe.Add(product);
                    }
                }
                else
                {
                    returnListe.Add(product);
                }
            }
            return returnListe.OrderBy(x => x.ProjectCategoryRelationsPosNo).ToList();
        }
    }
}
