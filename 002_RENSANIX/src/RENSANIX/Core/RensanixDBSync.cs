/*
 * Brings local product, picture and dealer data up to date from an HTTP server in a fixed order.
 * RensanixServerSyncInit first runs the product pass: it downloads and extracts
 * app_produkte.xml.zip, tags every stored product, rebuilds or keeps each product from the XML,
 * and deletes the products still tagged. It then loads pictures product by product, applies the
 * dealer exports listed in haendler_export_protokoll.xml, and finally geocodes the dealers that
 * are flagged for it. Each long loop checks the shared CancellationTokenSource between records and
 * returns early when cancellation is requested. Resume points live in the settings row that is
 * read from and written back to the repository: change dates, a record position, completion flags
 * and the pending change-file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Threading.Tasks;
using SQLite;
using SOLLAZO;
using System.IO.Compression;
using RENSANIX.Core.Model;
using MimeNia;
using System.Threading;

namespace RENSANIX.Core
{
    /// <summary>
    /// Brings the local product and dealer tables in step with the server. Progress is kept in
    /// RensanixDBTableSettings so that interrupted runs can resume.
    /// </summary>
    public class RensanixDBSync
    {
        /// <summary>
        /// The caller's token source is held by reference, and only IsCancellationRequested is read
        /// from it. Each stage tests it between records, so a cancel takes effect at the next
        /// record boundary, not in the middle of a repository write.
        /// </summary>
        CancellationTokenSource _cancelUpdateProcess;
        /// <summary>
        /// ProduktBildPaketLaden looks each picture URL up here before downloading, and a URL found
        /// as a key is skipped. RensanixProduktUpdate replaces the dictionary with an empty one at
        /// the start of every new content load.
        /// </summary>
        Dictionary<string, string> ProduktBildPaketLadenDict = new Dictionary<string, string>();
        /// <summary>
        /// Grows over the lifetime of this instance with each distinct raw category description met
        /// while products are built. Descriptions are added before the "Medizinische Kompression"
        /// phrase is cut out of them, so the list that ProdukteUpdateDurchfuehren logs at the end
        /// shows the server's wording.
        /// </summary>
        HashSet<string> KategorienHashSet = new HashSet<string>();


        /// <summary>
        /// The token source is stored as given, so cancelling it from outside stops whichever stage
        /// is running at that stage's next check.
        /// </summary>
        public RensanixDBSync(CancellationTokenSource cts)
        {
            _cancelUpdateProcess = cts;
        }

      


        /// <summary>
        /// Returns true only when the path that FileHelper.LocalFilepath gives for filename lies
        /// inside the path it gives for the base folder. Every download in this class passes
        /// through this test before anything is written. Both paths go through Path.GetFullPath, so
        /// segments such as ".." are collapsed before the prefix test. A name whose full path ends
        /// up outside the base folder therefore yields false.
        /// </summary>
        bool DateiLiegtImAppOrdner(string filename)
        {
            // A null or empty name yields false before any path is resolved.
            if (string.IsNullOrEmpty(filename))
                return false;
            var fileHelper = IocContainer.Resolve<FileHelper>();
            var baseFolder = fileHelper.LocalFilepath(null);
            // If LocalFilepath(null) gives null or empty, the current directory is used as the
            // base, so the prefix test still has a concrete folder to compare against.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator makes the test match whole folder names. Without it, a base
            // of "/data/app" would also accept "/data/app2/file" as a prefix match.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(fileHelper.LocalFilepath(filename));
            // Ordinal comparison is case-sensitive. A path that differs from the base only in
            // letter case is refused.
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Fetches RensanixHTTPServer + filename and writes the returned data into the app folder
        /// under the same name. Failures are logged and the method returns normally, so callers
        /// find out only later, for example when extraction of the expected archive throws. A file
        /// left from an earlier run is not removed when the download fails.
        /// </summary>
        public async Task LoadAndSaveFileFromRensanixServer(string filename)
        {
            if (!DateiLiegtImAppOrdner(filename))
            {
                RensanixKonsole.Instance.Log("SOLLAZO#89# Fehler Dateiname ungültig, " + filename);
                return;
            }
            // Plain concatenation: the server base must already end with the separator the server
            // expects, because filename is appended directly.
            var myURL = RensanixSettings.RensanixHTTPServer + filename;
            var data = await JKNet.JKHttpClient(myURL);
            if (data == null)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#89# Fehler Download , " + myURL);
                return;
            }
            RensanixKonsole.Instance.Log("SOLLAZO#89# Download erfolgreich " + myURL);
            IocContainer.Resolve<FileHelper>().WriteFile(data, filename);
        }



        /// <summary>
        /// Builds the search text word by word. theString is normalised by SQLStringNormalizer and
        /// split on single spaces. Each non-empty word is appended with a leading space unless
        /// contentString already contains it as a substring. Because the test is Contains, a word
        /// that appears inside an earlier, longer word is dropped. For example, if normalisation
        /// leaves the words unchanged, content " berlin" plus "berlin lin" stays " berlin".
        /// </summary>
        string FehlendeStringKomponentenFuerSQLSucheHinzufuegen(string contentString, string theString)
        {
            // Null or empty input returns the accumulated string unchanged, so optional fields can
            // be passed in directly.
            if (theString == null || theString.Length == 0) return contentString;
            theString = RensanixRepository.SQLStringNormalizer(theString);

            foreach (var wort in theString.Split(new string[] { " " }, StringSplitOptions.None).ToList())
            {
                if (wort.Length > 0)
                    if(contentString.Contains(wort) == false)
                        contentString += " "+wort;
            }
            return contentString;
        }

        /// <summary>
        /// Collapses each run of spaces to a single space by repeated pairwise replacement. "a
        /// b" (four spaces) becomes "a  b" after the first pass and "a b" after the second. A
        /// single leading or trailing space is kept. Precondition: myString is not null, since
        /// Contains is called on it.
        /// </summary>
        string DoppelteLeerstellenEntfernen(string myString)
        {
            while (myString.Contains("  "))
            {
                myString = myString.Replace("  ", " ");
            }
            return myString;
        }


        /// <summary>
        /// Builds the dealer row for a customer's main address from the full export. The key is the
        /// customer number plus a trailing underscore, so "1234" becomes "1234_", which matches the
        /// CustomerNo_ShipToCode form of delivery addresses with an empty code. Name, second name,
        /// address, post code, city and e-mail are folded into SqlSearchContentString in that
        /// order; phone and fax are stored but not searchable. Coordinates are zeroed and
        /// NeedGPSUpdate is set, so RensanixHaendlerGPSUpdate geocodes the row later.
        /// </summary>
        RensanixHaendler NeuenRensanixHaendlerAusXmlErstellen(Customer customer)
        {

            var rensanixHaendler = new RensanixHaendler();
            // The country is fixed here. RensanixHaendlerGPSUpdate appends it as the last part of
            // the geocoding query.
            rensanixHaendler.CustomerCountry = "Germany";

            string contentString = "";


            rensanixHaendler.CustomerNoAndShipToAddress = customer.Customer_No + "_";
            rensanixHaendler.CustomerNo = customer.Customer_No;
            rensanixHaendler.CustomerName = DoppelteLeerstellenEntfernen(customer.Customer_Name);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName);
            rensanixHaendler.CustomerName2 = DoppelteLeerstellenEntfernen(customer.Customer_Name2);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName2);

            rensanixHaendler.CustomerAddress = DoppelteLeerstellenEntfernen(customer.Customer_Address);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerAddress);
            // This post-code check only logs. A code passes when it equals the text of
            // JKIntParse's result, either as is or with one "0" prefixed. If the parse reads
            // "01067" as 1067, that code passes through the prefixed form, while a code with two
            // leading zeros does not. The value is stored unchanged in both cases.
            if (JKTools.JKIntParse(customer.Customer_PostCode).ToString() != customer.Customer_PostCode)
            {
                if (("0" + JKTools.JKIntParse(customer.Customer_PostCode).ToString()) != customer.Customer_PostCode)
                    JKTools.JKLog("SOLLAZO#275# Update RensanixHaendler Fehler in Plz-Feld: " + customer.Customer_PostCode);
            }
            rensanixHaendler.CustomerPostCode = customer.Customer_PostCode;
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerPostCode);
            rensanixHaendler.CustomerCity = DoppelteLeerstellenEntfernen(customer.Customer_City);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerCity);
            rensanixHaendler.CustomerPhone = DoppelteLeerstellenEntfernen(customer.Customer_Phone);
            rensanixHaendler.CustomerFax = DoppelteLeerstellenEntfernen(customer.Customer_Fax);
            rensanixHaendler.CustomereMail = DoppelteLeerstellenEntfernen(customer.Customer_eMail);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomereMail);
            rensanixHaendler.NeedGPSUpdate = true;
            rensanixHaendler.Latitude = 0;
            rensanixHaendler.Longitude = 0;
            rensanixHaendler.SqlSearchContentString = contentString;

            return rensanixHaendler;
        }

        /// <summary>
        /// Same mapping as the Customer overload, applied to a delivery address. The key joins
        /// ShipTo_Customer_No and ShipTo_Code with an underscore, and CustomerNo holds the owning
        /// customer's number, so several rows can share one CustomerNo.
        /// </summary>
        RensanixHaendler NeuenRensanixHaendlerAusXmlErstellen(Ship_to_Address customer)
        {
            var rensanixHaendler = new RensanixHaendler();
            rensanixHaendler.CustomerCountry = "Germany";
            string contentString = "";
            string myKundenkey = customer.ShipTo_Customer_No + "_" + customer.ShipTo_Code;
            rensanixHaendler.CustomerNoAndShipToAddress = myKundenkey;
            rensanixHaendler.CustomerNo = customer.ShipTo_Customer_No;


            rensanixHaendler.CustomerName = DoppelteLeerstellenEntfernen(customer.ShipTo_Name);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName);
            rensanixHaendler.CustomerName2 = DoppelteLeerstellenEntfernen(customer.ShipTo_Name2);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName2);
            rensanixHaendler.CustomerAddress = DoppelteLeerstellenEntfernen(customer.ShipTo_Address);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerAddress);
            if (JKTools.JKIntParse(customer.ShipTo_PostCode).ToString() != customer.ShipTo_PostCode)
            {
                if (("0" + JKTools.JKIntParse(customer.ShipTo_PostCode).ToString()) != customer.ShipTo_PostCode)
                    JKTools.JKLog("SOLLAZO#274# Update RensanixHaendler Fehler in Plz-Feld: " + customer.ShipTo_PostCode);
            }
            rensanixHaendler.CustomerPostCode = customer.ShipTo_PostCode;
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerPostCode);
            rensanixHaendler.CustomerCity = DoppelteLeerstellenEntfernen(customer.ShipTo_City);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerCity);
            rensanixHaendler.CustomerPhone = DoppelteLeerstellenEntfernen(customer.ShipTo_Phone);
            rensanixHaendler.CustomerFax = DoppelteLeerstellenEntfernen(customer.ShipTo_Fax);
            rensanixHaendler.CustomereMail = DoppelteLeerstellenEntfernen(customer.ShipTo_eMail);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomereMail);
            rensanixHaendler.NeedGPSUpdate = true;
            rensanixHaendler.Latitude = 0;
            rensanixHaendler.Longitude = 0;
            rensanixHaendler.SqlSearchContentString = contentString;

            return rensanixHaendler;
        }

        /// <summary>
        /// Same mapping, applied to a record from a change file. The key joins CustomerNo and
        /// Ship_to_Code with an underscore, which is the form
        /// Haendler_PIM_Changes_Customer_Verarbeiten uses to look the dealer up.
        /// </summary>
        RensanixHaendler NeuenRensanixHaendlerAusPIM_Changes_CustomerErstellen(PIM_Changes_Customer customer)
        {
            var rensanixHaendler = new RensanixHaendler();
            rensanixHaendler.CustomerCountry = "Germany";
            string contentString = "";
            string myKundenkey = customer.CustomerNo + "_" + customer.Ship_to_Code;
            rensanixHaendler.CustomerNoAndShipToAddress = myKundenkey;
            rensanixHaendler.CustomerNo = customer.CustomerNo;


            rensanixHaendler.CustomerName = DoppelteLeerstellenEntfernen(customer.Name);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName);
            rensanixHaendler.CustomerName2 = DoppelteLeerstellenEntfernen(customer.Name2);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerName2);
            rensanixHaendler.CustomerAddress = DoppelteLeerstellenEntfernen(customer.Address);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerAddress);
            if (JKTools.JKIntParse(customer.Post_code).ToString() != customer.Post_code)
            {
                if (("0" + JKTools.JKIntParse(customer.Post_code).ToString()) != customer.Post_code)
                    JKTools.JKLog("SOLLAZO#273# Update RensanixHaendler Fehler in Plz-Feld: " + customer.Post_code);
            }
            rensanixHaendler.CustomerPostCode = customer.Post_code;
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerPostCode);
            rensanixHaendler.CustomerCity = DoppelteLeerstellenEntfernen(customer.City);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomerCity);
            rensanixHaendler.CustomerPhone = DoppelteLeerstellenEntfernen(customer.Phone_no);
            rensanixHaendler.CustomerFax = DoppelteLeerstellenEntfernen(customer.Fax_no);
            rensanixHaendler.CustomereMail = DoppelteLeerstellenEntfernen(customer.eMail);
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, rensanixHaendler.CustomereMail);
            rensanixHaendler.NeedGPSUpdate = true;
            rensanixHaendler.Latitude = 0;
            rensanixHaendler.Longitude = 0;
            rensanixHaendler.SqlSearchContentString = contentString;

            return rensanixHaendler;
        }

        /// <summary>
        /// Applies a change record to an existing dealer in place and returns that dealer, or
        /// returns null when no compared field differs. Fields are compared after spaces are
        /// collapsed; the post code is compared raw. A change of address, post code or city zeroes
        /// the coordinates and sets NeedGPSUpdate; changes of name, phone, fax or e-mail do not.
        /// The search string is rebuilt from scratch over all searchable fields, changed or not.
        /// CustomerNo and the key are left untouched.
        /// </summary>
        RensanixHaendler UpdateRensanixHaendlerAusPIM_Changes_CustomerErstellen(PIM_Changes_Customer customer,RensanixHaendler haendler)
        {
            string contentString = "";
            bool somethingnew = false;

            if (DoppelteLeerstellenEntfernen(customer.Name) != haendler.CustomerName)
            {
                haendler.CustomerName = DoppelteLeerstellenEntfernen(customer.Name);
                somethingnew = true;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomerName);
            if (DoppelteLeerstellenEntfernen(customer.Name2) != haendler.CustomerName2)
            {
                haendler.CustomerName2 = DoppelteLeerstellenEntfernen(customer.Name2);
                somethingnew = true;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomerName2);
            if (DoppelteLeerstellenEntfernen(customer.Address) != haendler.CustomerAddress)
            {
                haendler.CustomerAddress = DoppelteLeerstellenEntfernen(customer.Address);
                haendler.NeedGPSUpdate = true;
                somethingnew = true;
                haendler.Latitude = 0;
                haendler.Longitude = 0;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomerAddress);
            if (customer.Post_code != haendler.CustomerPostCode)
            {
                if (JKTools.JKIntParse(customer.Post_code).ToString() != customer.Post_code)
                {
                    if (("0" + JKTools.JKIntParse(customer.Post_code).ToString()) != customer.Post_code)
                        JKTools.JKLog("SOLLAZO#272# Update RensanixHaendler Fehler in Plz-Feld: " + customer.Post_code);
                }
                haendler.CustomerPostCode = customer.Post_code;
                haendler.NeedGPSUpdate = true;
                somethingnew = true;
                haendler.Latitude = 0;
                haendler.Longitude = 0;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomerPostCode);
            if (DoppelteLeerstellenEntfernen(customer.City) != haendler.CustomerCity)
            {
                haendler.CustomerCity = DoppelteLeerstellenEntfernen(customer.City);
                haendler.NeedGPSUpdate = true;
                somethingnew = true;
                haendler.Latitude = 0;
                haendler.Longitude = 0;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomerCity);
            if (DoppelteLeerstellenEntfernen(customer.Phone_no) != haendler.CustomerPhone)
            {
                haendler.CustomerPhone = DoppelteLeerstellenEntfernen(customer.Phone_no);
                somethingnew = true;
            }
            if (DoppelteLeerstellenEntfernen(customer.Fax_no) != haendler.CustomerFax)
            {
                haendler.CustomerFax = DoppelteLeerstellenEntfernen(customer.Fax_no);
                somethingnew = true;
            }
            if (DoppelteLeerstellenEntfernen(customer.eMail) != haendler.CustomereMail)
            {
                haendler.CustomereMail = DoppelteLeerstellenEntfernen(customer.eMail);
                somethingnew = true;
            }
            contentString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(contentString, haendler.CustomereMail);
            // No field was assigned when this point is reached, so the dealer passed in is
            // unchanged. The null result tells the caller to skip the save, and the record is
            // logged as an export error.
            if (somethingnew == false)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#204# XML-Fehler " + haendler.CustomerNoAndShipToAddress + " enthält keine Änderungen soll aber geändert werden.");
                return null;
            }
            haendler.SqlSearchContentString = contentString;
            return haendler;
        }


        /// <summary>
        /// Replaces the whole dealer table from a full export. It downloads filename + ".zip",
        /// extracts it into the app folder, reads the Customer list from the XML, and builds one
        /// row per customer and one per delivery address. Rows missing name, post code or city are
        /// logged and left out, and for a repeated key the first occurrence wins. The table is
        /// emptied and refilled only after all rows are built, so a download, extraction or parse
        /// failure returns false with the old dealers still in place.
        /// </summary>
        async Task<bool> Haendler_Komplett_xml_zip_Verarbeiten(string filename)
        {
            // The folder check runs only for a non-empty name and rejects a name whose local path
            // leaves the app folder.
            if (!string.IsNullOrEmpty(filename) && !DateiLiegtImAppOrdner(filename))
            {
                RensanixKonsole.Instance.Log("SOLLAZO#179# Fehler Dateiname ungültig, " + filename);
                return false;
            }
            

            // The server offers the XML zipped under the same name plus ".zip": "name.xml" is
            // fetched as "name.xml.zip", and extraction is expected to yield "name.xml" in the app
            // folder.
            var zipFile = filename + ".zip";
            await LoadAndSaveFileFromRensanixServer(zipFile);
            var filepath = IocContainer.Resolve<FileHelper>().LocalFilepath(zipFile);

            try
            {
                // A failed download or extraction ends here, so a missing or leftover XML is not
                // read; the export is then not taken as done.
                ZipFile.ExtractToDirectory(filepath, IocContainer.Resolve<FileHelper>().LocalFilepath(null), true);
            }
            catch (Exception)
            {
                return false;
            }
            // The archive is deleted only after a successful extraction. When extraction throws,
            // the method returns above and the archive stays on disk.
            IocContainer.Resolve<FileHelper>().DeleteFile(zipFile);


            List<Customer> customers = null;
            // The using block closes the stream before the extracted XML is deleted on the next
            // line.
            using(var fileStream = new FileStream(IocContainer.Resolve<FileHelper>().LocalFilepath(filename),FileMode.Open,FileAccess.Read))
            {
                customers = await RensanixXMLReader.RensanixXmlReaderCustomer(fileStream, "Root", filename);
            }
            IocContainer.Resolve<FileHelper>().DeleteFile(filename);



            // An empty or unreadable list returns false. The caller then returns without advancing
            // CurrentHaendlerAenderung, so the same full export is selected again on the next run.
            if (customers == null || customers.Count == 0)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#179# Fehler " + filename + " 'customers' enthält keine Werte bzw. fehlerhaft.");
                return false;
            }
            int myCounter = 0;

            List<RensanixHaendler> neueHaendler = new List<RensanixHaendler>();
            // Rows are built on a thread-pool thread. neueHaendler is filled inside the lambda and
            // read only after the await has completed.
            await Task.Run(() =>
            {
                // Holds the keys seen so far in this file, both plain customer numbers and
                // CustomerNo_ShipToCode keys. A repeated key is logged and its later occurrence
                // dropped.
                var duplicateHashSet = new HashSet<string>();


                foreach (var customer in customers)
                {
                   
                    // Customer_No is dereferenced without a null test, so the reader must supply
                    // an empty string for a missing number. An empty number skips the main row,
                    // but the customer's delivery addresses are still processed below.
                    if (customer.Customer_No.Length > 0)
                    {
                        if (duplicateHashSet.Contains(customer.Customer_No))
                        {
                            JKTools.JKLog("SOLLAZO#97# Haendler_Komplett_xml_zip_Verarbeiten bereits vorhanden: " + customer.Customer_No);
                        }
                        else
                        {
                            duplicateHashSet.Add(customer.Customer_No);
                           
                            var rensanixHaendler = NeuenRensanixHaendlerAusXmlErstellen(customer);
                            // A row missing name, post code or city is logged and dropped. Its key
                            // is already in the duplicate set, so a later record with the same key
                            // is not taken in its place.
                            if (!(string.IsNullOrEmpty(rensanixHaendler.CustomerName) || string.IsNullOrEmpty(rensanixHaendler.CustomerPostCode) || string.IsNullOrEmpty(rensanixHaendler.CustomerCity)))
                            {
                                neueHaendler.Add(rensanixHaendler);
                                myCounter++;
                            }
                            else
                            {
                                RensanixKonsole.Instance.Log("SOLLAZO#222# Händler ID " + rensanixHaendler.CustomerNo + " ungültig und wird ignoriert.");
                            }

                        }
                    }

                    // Delivery addresses are processed even when the customer's own number was
                    // empty or a duplicate. Ship_to_Address must be non-null for this loop.
                    foreach (var item in customer.Ship_to_Address)
                    {
                        // With both parts non-null, the joined key contains at least the
                        // underscore, so the length test that follows holds for every key that
                        // gets this far.
                        if (item.ShipTo_Customer_No != null && item.ShipTo_Code != null)
                        {
                            var itemIdString = item.ShipTo_Customer_No + "_" + item.ShipTo_Code;
                            if (itemIdString.Length > 0)
                            {
                                if (duplicateHashSet.Contains(itemIdString))
                                {
                                    JKTools.JKLog("SOLLAZO#97# Haendler_Komplett_xml_zip_Verarbeiten bereits vorhanden: " + itemIdString);
                                }
                                else
                                {
                                    duplicateHashSet.Add(itemIdString);

                                    var rensanixHaendler = NeuenRensanixHaendlerAusXmlErstellen(item);
                                    if (!(string.IsNullOrEmpty(rensanixHaendler.CustomerName) || string.IsNullOrEmpty(rensanixHaendler.CustomerPostCode) || string.IsNullOrEmpty(rensanixHaendler.CustomerCity)))
                                    {
                                        neueHaendler.Add(rensanixHaendler);
                                        myCounter++;
                                    }
                                    else
                                    {
                                        RensanixKonsole.Instance.Log("SOLLAZO#223# Händler ID " + rensanixHaendler.CustomerNo + " ungültig und wird ignoriert.");
                                    }

                                }
                            }
                        }
                    }
                  
                }
            });

            
            // Delete then insert: the table is emptied only now, once the new list is complete,
            // and refilled in one call. Stored coordinates are not carried over, so every dealer
            // from a full import is flagged for geocoding again.
            await RensanixSingleton.Instance.RensanixRepo.DeleteAllRensanixHaendlerAsync();
            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(neueHaendler);
            return true;
        }


        /// <summary>
        /// Applies a change file record by record, in a way that can be resumed. After download,
        /// extraction and parsing, the records are sorted newest first by Action_Date2 and reduced
        /// to one per CustomerNo_ShipToCode key, so only the latest action per dealer is applied.
        /// Records before CurrentHaendlerUpdatePosition are skipped, which lets a resumed run
        /// continue after work that was already saved. Returns false on an extraction or parse
        /// failure or on cancellation, and true after the last record.
        /// </summary>
        async Task<bool> Haendler_PIM_Changes_Customer_Verarbeiten(string filename)
        {
            if (!string.IsNullOrEmpty(filename) && !DateiLiegtImAppOrdner(filename))
            {
                RensanixKonsole.Instance.Log("SOLLAZO#165# Fehler Dateiname ungültig, " + filename);
                return false;
            }
            var zipFile = filename+".zip";
           
            await LoadAndSaveFileFromRensanixServer(zipFile);
            try
            {
                ZipFile.ExtractToDirectory(IocContainer.Resolve<FileHelper>().LocalFilepath(zipFile), IocContainer.Resolve<FileHelper>().LocalFilepath(null), true);
            }
            catch (Exception)
            {
                return false;
            }
            IocContainer.Resolve<FileHelper>().DeleteFile(zipFile);



            List<PIM_Changes_Customer> customers = null;
            using(var fileStream = new FileStream(IocContainer.Resolve<FileHelper>().LocalFilepath(filename),FileMode.Open,FileAccess.Read))
            {
                customers = await RensanixXMLReader.RensanixXmlReader(customers, fileStream, "Root", filename);
            }
            IocContainer.Resolve<FileHelper>().DeleteFile(filename);


            // Unlike the full export, an empty list is accepted here; it applies nothing and the
            // method returns true.
            if (customers == null)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#165# Fehler XML-Verarbeitung " + filename + " nicht erfolgreich.");
                return false;
            }

            // OrderByDescending is a stable sort, so records with equal Action_Date2 keep their
            // file order, and the first of them in the file is the one kept below.
            var customersNeuesteZuerst = customers.OrderByDescending(item => item.Action_Date2).ToList();
            var customersOhneDuplikate = new List<PIM_Changes_Customer>();


            await Task.Run(() =>
            {

                // The dictionary serves as a seen-set: only whether the key is present decides if
                // a record is kept. The value text stored under the key does not affect that
                // choice.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                foreach (var item in customersNeuesteZuerst)
                {
                    string found = null;
                    if (dict.TryGetValue(item.CustomerNo + "_" + item.Ship_to_Code, out found) == false)
                    {
                        dict[item.CustomerNo + "_" + item.Ship_to_Code] = item.CustomerNo + "_" + item.Ship_to_Code + " : " + item.Action_Date + " : " +  item.Action;
                        customersOhneDuplikate.Add(item);
                    }
                }
            });

            RensanixKonsole.Instance.Log("SOLLAZO#120# Haendler_PIM_Changes_Customer_Verarbeiten (" + filename + ") Dublikate entfernt. (vorher: " + customersNeuesteZuerst.Count() + ", nachher:" + customersOhneDuplikate.Count() + ", enfernt: " + (customersNeuesteZuerst.Count() - customersOhneDuplikate.Count()) + ")");
            customers = customersOhneDuplikate;
            
            // The settings row is read once. Its stored position decides how many leading records
            // are skipped, and the same object is written back as progress is saved.
            var rensanixDBTableSettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();

            // updatePosition counts the records that have a name, whether they are applied or
            // skipped by the resume test. A nameless record leaves the loop through continue
            // before the increment at the bottom. With records [A, nameless, B], A has position 0
            // and B has position 1.
            int updatePosition = 0;
            int saveCounter = 0;

            foreach (var item in customers)
            {

                if (_cancelUpdateProcess.IsCancellationRequested)
                    return false;
                // A record without a name is logged and not applied. This check comes before the
                // action test, so it also covers "Löschen" records.
                if (string.IsNullOrEmpty(item.Name))
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#201# XML-Fehler " + filename + ", Datensatz '" + item.CustomerNo + "' enhält keinen Namen.");
                    continue;
                }

                

                // Resume test: with a stored position of 500, the first 500 named records are
                // passed over and work starts with the 501st.
                if (updatePosition >= rensanixDBTableSettings.CurrentHaendlerUpdatePosition)
                {

                    var customerNoAndShipToAddress = item.CustomerNo + "_" + item.Ship_to_Code;

                    // The Action text picks the operation. "Löschen" deletes by key; "Einfügen"
                    // and "Ändern" both insert or update; any other text does nothing but still
                    // advances the position.
                    if (item.Action == "Löschen")
                    {
                        await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixHaendlerWithCustomerNoAndShipToAddress(customerNoAndShipToAddress);
                    }

                    if (item.Action == "Einfügen" || item.Action == "Ändern")
                    {
                        List<RensanixHaendler> bhList = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerWithCustomerNoAndShipToAddress(customerNoAndShipToAddress);
                        RensanixHaendler bh = null;
                        // When no row is stored under the key, an insert and a change both create
                        // a fresh row with zeroed coordinates, flagged for geocoding.
                        if (bhList == null || bhList.Count == 0)
                        {
                            bh = NeuenRensanixHaendlerAusPIM_Changes_CustomerErstellen(item);
                            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(bh);
                        }
                        else
                        {
                            RensanixHaendler bhOld = bhList.FirstOrDefault();
                            // Of several rows for one key only the first is kept; it is the
                            // base for the update.
                            if(bhList.Count>1)
                            {
                                JKTools.JKLog("SOLLAZO#133# bhList.Count > 1 wird korrigiert, "+ bhList.Count.ToString());
                                // The loop runs from the last index down to 1, so index 0, the row
                                // held in bhOld, survives. With three rows, indexes 2 and 1 are
                                // deleted.
                                for (int i = bhList.Count-1; i >0; i--)
                                {
                                    await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixHaendlerAsync(bhList[i]);
                                }
                            }
                            
                            // bh is null when the change record matches the stored row; nothing is
                            // saved in that case.
                            bh = UpdateRensanixHaendlerAusPIM_Changes_CustomerErstellen(item, bhOld);
                            if (bh != null)
                                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(bh);
                        }

                    }
                   

                    

                    // Progress is saved on every 251st applied record, because the counter must
                    // exceed 250. The position stored is the current record's own index, so a
                    // resume starts by applying this record once more. Records applied after the
                    // last save are applied again as well, because a cancel returns false without
                    // saving the position.
                    if (++saveCounter > 250)
                    {
                        saveCounter = 0;
                        rensanixDBTableSettings.CurrentHaendlerUpdatePosition = updatePosition;
                        await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);
                        RensanixKonsole.Instance.Log("SOLLAZO#169# " + filename + " bereits abgeschlossen " + updatePosition + " von " + customers.Count+ " + Ship_to Adressen");
                    }
                }
                updatePosition++;

            }
            // The caller marks the file complete on true. CurrentHaendlerUpdatePosition is not
            // reset here; it is set to 0 before the next change file starts.
            return true;

        }



       /// <summary>
       /// Reads the server's list of dealer exports and decides which ones to apply. Entries not
       /// newer than CurrentHaendlerAenderung are dropped. Of the rest, entries are kept in list
       /// order up to and including the first "Komplett", and they are processed from the last kept
       /// entry back to the first. A "Komplett" entry rebuilds the table and an "Änderungen" entry
       /// is applied as a resumable change file; each success advances CurrentHaendlerAenderung to
       /// that entry's date. A failure returns at once and leaves the remaining entries for the
       /// next run.
       /// </summary>
       async Task Haendler_export_protokoll_xml_Verarbeiten()
        {
            var rensanixDBTableSettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();

            // The protocol is parsed straight from the downloaded stream and is not written to
            // disk.
            var myStream = await JKNet.JKHttpClient(RensanixSettings.RensanixHTTPServer + "haendler_export_protokoll.xml");
            if (myStream == null)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#87# Fehler haendler_export_protokoll.xml konnte nicht verarbeitet werden");
                return;
            }
            var pimXmlExportProtocol = await RensanixXMLReader.RensanixXmlReader_PIM_XML_Export_Protocol(myStream, "Root", "haendler_export_protokoll.xml");
            if (pimXmlExportProtocol == null)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#181# Fehler XML-Verarbeitung haendler_export_protokoll.xml");
                return;
            }

            var tempList = new List<PIM_XML_Export_Protocol>();

            //Nur neuere Datensätze berücksichtigen
            foreach (var item in pimXmlExportProtocol)
            {
                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;

                DateTime exportDate;
                // When parsing fails, TryParseExact sets exportDate to DateTime.MinValue. MinValue
                // is not later than any stored change date, so such an entry is then dropped by
                // the test that follows.
                if (!DateTime.TryParseExact(item.Export_Date, "dd.MM.yy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out exportDate))
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#206# XML-Fehler " + item.Export_Filename + " Datum " + item.Export_Date + " entspricht nicht dem Format dd.MM.yy HH:mm");
                }
                item.ExportDate = exportDate;
                // Only strictly newer exports pass. An export with exactly the stored date counts
                // as already applied.
                if (item.ExportDate <= rensanixDBTableSettings.CurrentHaendlerAenderung)
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#208# " + item.Export_Filename + " ist älter als die aktive Fassung und wird ignoriert.");
                    continue;
                }
                tempList.Add(item);
            }
            tempList.OrderBy(x => x.ExportDate);
            pimXmlExportProtocol = tempList;

            //Löschen der nicht benötigten Datensätze
            tempList = new List<PIM_XML_Export_Protocol>();
            // Cut after the first full export. Types [Änderungen A, Änderungen B, Komplett C,
            // Änderungen D] keep A, B and C, and D is dropped. The loop still runs to the end only
            // for the cancellation check.
            var foundFirstKomplett = false;
            foreach (var item in pimXmlExportProtocol)
            {
                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;
                if (!foundFirstKomplett)
                {
                    tempList.Add(item);
                    if (item.Export_Type == "Komplett")
                    {
                        foundFirstKomplett = true;
                    }
                }
            }
            pimXmlExportProtocol = tempList;
            // With nothing to do, this message is logged, the loop below runs zero times, and the
            // closing message is logged as well.
            if (pimXmlExportProtocol.Count == 0)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#170# haendler_export_protokoll.xml enthält keine neuen Daten. Die Händler sind auf dem aktuellen Stand.");
            }
            // Kept entries are handled from the end backwards. With [A, B, C] from the example
            // above, the full export C runs first, then B, then A, so the change files are applied
            // on top of the full import.
            for (int counter = pimXmlExportProtocol.Count - 1; counter >= 0; counter--)
            {
                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;
                var item = pimXmlExportProtocol[counter];

                if (item.Export_Type == "Komplett")
                {
                    // A failed full import returns without advancing the change date, so the same
                    // entries are selected again on the next run.
                    if (!await Haendler_Komplett_xml_zip_Verarbeiten(item.Export_Filename))
                        return;
                    // After a full import the change date moves to that export's date and is saved
                    // at once, so a failure in a later change file does not repeat the full
                    // import.
                    rensanixDBTableSettings.CurrentHaendlerAenderung = item.ExportDate;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);
                    continue;
                }
                else if (item.Export_Type == "Änderungen")
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#172# " + item.Export_Filename + " wird jetzt verarbeitet.");
                    // The run is marked incomplete and the position is reset before the change
                    // file is processed. If it is cancelled or the app stops,
                    // RensanixServerSyncInit sees CurrentUpdateHaendlerComplete == false and
                    // resumes this file by name.
                    rensanixDBTableSettings.CurrentUpdateHaendlerComplete = false;
                    rensanixDBTableSettings.CurrentHaendlerUpdatePosition = 0;
                    rensanixDBTableSettings.CurrentHaendlerUpdateXmlFilename = item.Export_Filename;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);

                    // A file not worked through to its end stays incomplete and its date is not
                    // taken over; later files wait for it.
                    if (!await Haendler_PIM_Changes_Customer_Verarbeiten(item.Export_Filename))
                        return;
                    // The completion flag is set in memory here and saved together with the new
                    // change date below, so both reach the repository in one save.
                    rensanixDBTableSettings.CurrentUpdateHaendlerComplete = true;

                    RensanixKonsole.Instance.Log("SOLLAZO#173# " + item.Export_Filename + " Verarbeitung wurde erfolgreich abgeschlossen.");
                    rensanixDBTableSettings.CurrentHaendlerAenderung = item.ExportDate;
                    await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);
                }
                else
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#210# Export_Type fehlerhaft " + item.Export_Type + ", " + item.Export_Filename + ", Daten werden nicht verarbeitet.");
                    // An unknown type is skipped, but a newer date is still taken over in memory.
                    // It is persisted only if a later entry in this loop saves the settings.
                    if (item.ExportDate > rensanixDBTableSettings.CurrentHaendlerAenderung)
                    {
                        rensanixDBTableSettings.CurrentHaendlerAenderung = item.ExportDate;
                    }
                }
            }

            RensanixKonsole.Instance.Log("SOLLAZO#217# Händlerupdate abgeschlossen.");
        }





        /// <summary>
        /// Geocodes dealers one at a time. The repository hands out a dealer that still needs an
        /// update; its address, PlzUndStadt and country are joined with commas and resolved to a
        /// position. The row is then saved with NeedGPSUpdate cleared, even when no position was
        /// found or the city is empty, so the same dealer is not handed out again for that flag.
        /// Cancellation is checked after each save.
        /// </summary>
        async Task RensanixHaendlerGPSUpdate()
        {
            RensanixKonsole.Instance.Log("SOLLAZO#175# Händler GPS-Update startet.");
            var borthaendler = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerForGPSUpdate();

            bool abbrechen = false;
            while (borthaendler != null && abbrechen == false)
            {

                // A dealer without a city is not looked up. It still has its flag cleared below,
                // and its coordinates stay as they were, zero after a fresh import or change.
                if (!string.IsNullOrEmpty(borthaendler.CustomerCity))
                {
                    var pos = await RensanixSingleton.Instance.LocationForAddress(borthaendler.CustomerAddress + "," + borthaendler.PlzUndStadt + "," + borthaendler.CustomerCountry);
                    if (pos == null)
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#228# Fehler GPS-Koordinaten konnten nicht ermittelt werden " + borthaendler.CustomerName + ", " + borthaendler.CustomerNoAndShipToAddress + ", " + borthaendler.CustomerAddress + ", " + borthaendler.PlzUndStadt);
                    }
                    else
                    {
                        borthaendler.Latitude = pos.Latitude;
                        borthaendler.Longitude = pos.Longitude;
                        RensanixKonsole.Instance.Log("SOLLAZO#227# GPS-Koordinaten ermittelt für " + borthaendler.CustomerName + ", " + borthaendler.CustomerNoAndShipToAddress + ", " + borthaendler.Latitude.ToString() + ", " + borthaendler.Longitude.ToString());
                    }
                }

                // Clearing the flag before the next fetch is what moves the loop forward; without
                // it, the repository would return the same dealer again.
                borthaendler.NeedGPSUpdate = false;
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixHaendlerAsync(borthaendler);
                borthaendler = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerForGPSUpdate();
                if (_cancelUpdateProcess.IsCancellationRequested)
                {
                    abbrechen = true;
                    break;
                }
                borthaendler = await RensanixSingleton.Instance.RensanixRepo.GetRensanixHaendlerForGPSUpdate();
            }
            if (abbrechen == false)
            {
                RensanixKonsole.Instance.Log("SOLLAZO#176# Händler GPS-Update abgeschlossen.");
            }

        }


       /// <summary>
       /// Reads app_aenderung.xml from the server into a header object. Returns null when the
       /// download fails; otherwise returns whatever the reader produces.
       /// </summary>
       async Task<Table_Project_Header_PIM> AppAenderungXmlVerarbeiten()
        {
            var myStream = await JKNet.JKHttpClient(RensanixSettings.RensanixHTTPServer + "app_aenderung.xml");
            if (myStream == null)
            {
                return null;
            }
            
            Table_Project_Header_PIM xmlHeader = null;
            xmlHeader = await RensanixXMLReader.RensanixXmlReader(xmlHeader, myStream, "", "app_aenderung.xml");

            return xmlHeader;
        }

        /// <summary>
        /// Maps a category description from the server to the app's short category key. Tests run
        /// top to bottom and the first hit wins, and several of them are lower-case substring
        /// matches, so order matters. "Sport Kinder" contains "sport" and yields "Sport", not
        /// "Kids". Any description containing "med" yields "Med". Slash-joined names map to
        /// pipe-joined group keys, and anything unmatched is returned unchanged. xmlKategorie must
        /// be non-null for ToLower.
        /// </summary>
        string KategorieStringErzeugen(string xmlKategorie)
        {
            if (xmlKategorie == "SELECT-Serie" || xmlKategorie.ToLower().Contains("select"))
                return "select";

            if (xmlKategorie == "Sport-Serie" || xmlKategorie.ToLower().Contains("sport"))
                return "Sport";
            if (xmlKategorie == "Med" || xmlKategorie.ToLower().Contains("med"))
                return "Med";

            if (xmlKategorie == "Generation")
                return "Generation";
            if (xmlKategorie == "Für Kinder" || xmlKategorie.ToLower().Contains("kinder") || xmlKategorie.ToLower().Contains("kids"))
                return "Kids";

            // DAFO descriptions are grouped under "Kids" as well.
            if (xmlKategorie == "DAFO Orthesen" || xmlKategorie.ToLower().Contains("dafo"))
                return "Kids";
            
            if (xmlKategorie == "Hals/Schulter/Ellenbogen")
                return "Hals | Schulter";
            if (xmlKategorie == "Hals")
                return "Hals";
            if (xmlKategorie == "Schulter")
                return "Schulter";
            if (xmlKategorie == "Ellenbogen")
                return "Ellenbogen";
            if (xmlKategorie == "Finger/Daumen")
                return "Finger | Daumen";
 
            if (xmlKategorie == "Finger")
                return "Finger";
            if (xmlKategorie == "Daumen")
                return "Daumen";
            if (xmlKategorie == "Hand")
                return "Hand";

            if (xmlKategorie == "Leib/Rücken/Leiste")
                return "Leib | Rücken | Leiste";
            if (xmlKategorie == "Leib")
                return "Leib";
            if (xmlKategorie == "Rücken")
                return "Rücken";
            if (xmlKategorie == "Leiste")
                return "Leiste";

            // Descriptions mentioning thigh ("oberschenkel") or calf ("wade") also fold into
            // "Knie" by substring.
            if (xmlKategorie == "Knie/Oberschenkel" || xmlKategorie.ToLower().Contains("knie") || xmlKategorie.ToLower().Contains("oberschenkel") || xmlKategorie.ToLower().Contains("wade"))
                return "Knie";

            if (xmlKategorie == "Knöchel/Fuß")
                return "Knöchel | Fuss";
            if (xmlKategorie == "Knöchel")
                return "Knöchel";
            if (xmlKategorie == "Fuß")
                return "Fuss";

            if (xmlKategorie == "Home - Care / OTC" || xmlKategorie.ToLower().Contains("otc"))
                return "OTC";
            // Unmatched descriptions pass through unchanged. "Einlagen", for example, stays
            // "Einlagen" and is later recognised by CheckIfBereichOrthopaedie.
            return xmlKategorie;
        }

        /// <summary>
        /// Maps a key from KategorieStringErzeugen to the group shown to users. Single parts fold
        /// into their group: "Hals" and "Schulter" both give "Hals | Schulter", and "Fuss" gives
        /// "Knöchel | Fuss". A key without a display group, such as "Einlagen", gives an empty
        /// string, which RensanixProduktAusXmlErstellen treats as no display category.
        /// </summary>
        string AnzeigeKategorieStringErzeugen(string kategorieString)
        {
            if (kategorieString == "select")
                return "select";

            if (kategorieString == "Sport")
                return "Sport";
            if (kategorieString == "Med")
                return "Med";
            
            if (kategorieString == "Generation")
                return "Generation";
            if (kategorieString == "Kids")
                return "Kids";

            if (kategorieString == "Hals | Schulter")
                return "Hals | Schulter";
            if (kategorieString == "Hals")
                return "Hals | Schulter";
            if (kategorieString == "Schulter")
                return "Hals | Schulter";

            if (kategorieString == "Ellenbogen")
                return "Ellenbogen";

            if (kategorieString == "Finger | Daumen")
                return "Finger | Daumen";
            if (kategorieString == "Finger")
                return "Finger | Daumen";
            if (kategorieString == "Daumen")
                return "Finger | Daumen";

            if (kategorieString == "Hand")
                return "Hand";

            if (kategorieString == "Leib | Rücken | Leiste")
                return "Leib | Rücken | Leiste";
            if (kategorieString == "Leib")
                return "Leib | Rücken | Leiste";
            if (kategorieString == "Rücken")
                return "Leib | Rücken | Leiste";
            if (kategorieString == "Leiste")
                return "Leib | Rücken | Leiste";

            if (kategorieString == "Knie")
                return "Knie";

            if (kategorieString == "Knöchel | Fuss")
                return "Knöchel | Fuss";
            if (kategorieString == "Knöchel")
                return "Knöchel | Fuss";
            if (kategorieString == "Fuss")
                return "Knöchel | Fuss";

            if (kategorieString == "OTC")
                return "OTC";

            return "";
        }

        /// <summary>
        /// True when the product's combined Kategorie string contains any of the listed keys as a
        /// substring. Every branch sets true, so the else-if order only decides where the search
        /// stops. Because the match is by substring, a key inside a longer word also counts. An
        /// empty Kategorie gives false. Kategorie must be non-null.
        /// </summary>
        bool CheckIfBereichOrthopaedie(RensanixProdukt produkt)
        {
            var ergebnis = false;
            if (produkt.Kategorie.Contains("select"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Sport"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Med"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Generation"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Kids"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Hals | Schulter"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Hals"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Schulter"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Ellenbogen"))
                ergebnis = true;

            else if (produkt.Kategorie.Contains("Finger | Daumen"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Finger"))
                ergebnis = true;
           
            else if (produkt.Kategorie.Contains("Hand"))
                ergebnis = true;

            else if (produkt.Kategorie.Contains("Leib | Rücken | Leiste"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Leib"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Rücken"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Leiste"))
                ergebnis = true;

            else if (produkt.Kategorie.Contains("Knie"))
                ergebnis = true;

            else if (produkt.Kategorie.Contains("Knöchel | Fuss"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Knöchel"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Fuss"))
                ergebnis = true;
           
            else if (produkt.Kategorie.Contains("OTC"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Einlagen"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("KategorieOrthopaedie"))
                ergebnis = true;
            else if (produkt.Kategorie.Contains("Medizinische Kompression"))
                ergebnis = true;

            return ergebnis;
        }

        /// <summary>
        /// Turns one product line from app_produkte.xml into a RensanixProdukt. It also rewrites
        /// the product's picture paths, categories and file-storage rows in the repository: each
        /// child table is cleared for this product and filled again from the XML. Text fields are
        /// gathered into a lower-cased search string, and child lists are flattened into strings
        /// separated by "#jk5122#". It appends to lists on RensanixSingleton and to
        /// KategorienHashSet. The caller runs this before deciding whether the product changed, so
        /// child rows are rewritten for unchanged products too.
        /// </summary>
        async Task<RensanixProdukt> RensanixProduktAusXmlErstellen(Table_Project_Lines_PIM tplp)
        {
            var rensanixProdukt = new RensanixProdukt();
            // Task.Run unwraps the async lambda's task, so the outer await waits for the whole
            // body, including the repository calls awaited inside it.
            await Task.Run(async () =>
            {
                string sqlContentSearchString = "";

                rensanixProdukt.Project = tplp.Project;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.Project);

                rensanixProdukt.ProductNo = tplp.Product_No;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ProductNo);

                rensanixProdukt.ItemNo = tplp.Item_No;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ItemNo);

                rensanixProdukt.ProductDescriptionFormatted = tplp.Product_Description_formatted;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ProductDescriptionFormatted);

                rensanixProdukt.PictureChilds = tplp.Picture_Childs;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PictureChilds);

                rensanixProdukt.PosNoGermany = tplp.PosNo_Germany;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PosNoGermany);

                rensanixProdukt.PosNoGermanyInfo = tplp.PosNo_Germany_Info;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PosNoGermanyInfo);

                rensanixProdukt.PosNoGermanyPrev = tplp.PosNo_Germany_Prev;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PosNoGermanyPrev);

                rensanixProdukt.PosNoGermany2 = tplp.PosNo_Germany_2;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PosNoGermany2);

                rensanixProdukt.PosNoGermany2Info = tplp.PosNo_Germany_2_Info;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.PosNoGermany2Info);



                // Only the text before the first space is kept; "abc def" becomes "abc".
                // OnlineShopLink must be non-null for Split. A link without "http" is logged but
                // still stored.
                String theLink = tplp.OnlineShopLink;
                theLink = theLink.Split(new string[] { " " }, StringSplitOptions.None)[0];
                if (!string.IsNullOrEmpty(theLink))
                    if (!theLink.Contains("http") && !string.IsNullOrEmpty(rensanixProdukt.ItemNo))
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#264# Shop Link ungültig für Produkt: " + rensanixProdukt.ItemNo + ", " + theLink);
                    }
                rensanixProdukt.OnlineShopLink = theLink;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.OnlineShopLink);


                rensanixProdukt.HealthInsuranceCodeDescription = tplp.HealthInsuranceCode_Description;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.HealthInsuranceCodeDescription);


                rensanixProdukt.LastAppRelevantModifyDate = tplp.Last_App_relevant_modify_Date;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.LastAppRelevantModifyDate);

                rensanixProdukt.ProjectProductdescriptionComplete = tplp.ProjectProductdescriptionComplete;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ProjectProductdescriptionComplete);

                rensanixProdukt.ProjectIndicationsShortText = tplp.ProjectIndicationsShortText;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ProjectIndicationsShortText);

                rensanixProdukt.ProjectIndicationsCompleteText = tplp.ProjectIndicationsCompleteText;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, rensanixProdukt.ProjectIndicationsCompleteText);


                // Table_Picture_Path:
                List<Table_Picture_Path> ppList = tplp.Table_Picture_Path;
                // Picture paths are cleared before they are re-added, so entries dropped from the
                // XML disappear. Entries with an empty file name or type are skipped.
                await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixPicturePaths(rensanixProdukt);
                if (ppList != null)
                {
                    foreach (var item in ppList)
                    {
                        if (string.IsNullOrEmpty(item?.File_Name))
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(item?.File_Type))
                        {
                            continue;
                        }

                        var btp = new RensanixProductPicturePath();
                        btp.FileName = item.File_Name;
                        btp.FileType = item.File_Type;
                        btp.FileSorting = item.File_Sorting;
                        btp.FileDescription = item.File_Description;
                        await RensanixSingleton.Instance.RensanixRepo.AddOrUpdatePicturePaths(rensanixProdukt, btp);
                    }
                }



                // Table_Measuring_Point
                List<Table_Measuring_Point> tmpList = tplp.Table_Measuring_Point;
                var tmpProjectMeasuringDescription = "";
                var tmpProjectMeasuringDescription2 = "";
                var tmpProjectMeasuringLongDescription = "";

                // One set de-duplicates all three measuring lists together. A text already taken
                // as Measuring_Description is not added again when it turns up as a second or long
                // description.
                HashSet<String> myHashSetDescription = new HashSet<string>();

                var messpunkteBildJpg = "";
                if (tmpList != null)
                {

                    foreach (var item in tmpList)
                    {
                        if (!string.IsNullOrEmpty(item.Measuring_Description) && !myHashSetDescription.Contains(item.Measuring_Description))
                        {
                            myHashSetDescription.Add(item.Measuring_Description);
                            tmpProjectMeasuringDescription = tmpProjectMeasuringDescription + item.Measuring_Description + "#jk5122#";
                        }
                        if (!string.IsNullOrEmpty(item.Measuring_Description_2) && !myHashSetDescription.Contains(item.Measuring_Description_2))
                        {
                            myHashSetDescription.Add(item.Measuring_Description_2);
                            tmpProjectMeasuringDescription2 = tmpProjectMeasuringDescription2 + item.Measuring_Description_2 + "#jk5122#";
                        }
                        if (!string.IsNullOrEmpty(item.Measuring_Long_Description) && !myHashSetDescription.Contains(item.Measuring_Long_Description))
                        {
                            myHashSetDescription.Add(item.Measuring_Long_Description);
                            tmpProjectMeasuringLongDescription = tmpProjectMeasuringLongDescription + item.Measuring_Long_Description + "#jk5122#";
                        }

                        // The last non-empty measuring picture in list order wins.
                        if (!string.IsNullOrEmpty(item.Measuring_Picture_jpg))
                        {
                            messpunkteBildJpg = item.Measuring_Picture_jpg;
                        }


                    }
                }

                rensanixProdukt.MesspunkteBildJpg = messpunkteBildJpg;
                // MesspunkteVerwendet is a newline-separated text on the singleton that grows
                // across products. A name is added only if the text does not already contain it as
                // a substring, so "a.jpg" is not added once "ba.jpg" is present.
                if (!string.IsNullOrEmpty(messpunkteBildJpg) && RensanixSingleton.Instance.MesspunkteVerwendet.Contains(messpunkteBildJpg) == false)
                {
                    RensanixSingleton.Instance.MesspunkteVerwendet += messpunkteBildJpg+ Environment.NewLine;
                }


                // Measuring
                rensanixProdukt.JavaScriptMeasuringLongDescription = tmpProjectMeasuringLongDescription;
                rensanixProdukt.JavaScriptMeasuringDescription = JKTools.JKHtmlSchrottAusfiltern(tmpProjectMeasuringDescription);
                rensanixProdukt.JavaScriptMeasuringDescription2 = JKTools.JKHtmlSchrottAusfiltern(tmpProjectMeasuringDescription2);


                // Table_Project_Category_Relations
                var tmpProjectCategoryRelationsList = tplp.Table_Project_Category_Relations;
                // kategorie gathers "," + key for each relation in order. It is used only for the
                // log and for KategorieListe; the stored Kategorie comes from
                // FilterTableProjectCategory_Relations below.
                string kategorie = "";
                string anzeigeKategorie = "";
                int projectCategoryRelationsPosNo = 0;

                // Category rows are rewritten from scratch. Each relation is stored with its raw
                // description, before the flag and key logic below changes that description.
                await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixProduktCategories(rensanixProdukt);
                if (tmpProjectCategoryRelationsList != null)
                {
                    foreach (var item in tmpProjectCategoryRelationsList)
                    {
                        var btc = new MimeNia.Model.RensanixProductCategory();
                        btc.CategoryName = item.Project_Category_Relations_Description;
                        btc.PosNo = item.Project_Category_Relations_PosNo;
                        btc.DisplayCategory = string.Empty;
                        await RensanixSingleton.Instance.RensanixRepo.AddOrUpdateCategory(rensanixProdukt, btc);


                        if (!KategorienHashSet.Contains(item.Project_Category_Relations_Description))
                            KategorienHashSet.Add(item.Project_Category_Relations_Description);


                        // Flags come from lower-case substring tests, so one description can set
                        // several of them; both "zubehör" and "hautpflege" set IsZubehoer. In this
                        // method, flags are only set to true, on a fresh object.
                        if (item.Project_Category_Relations_Description.ToLower().Contains("vital"))
                        {
                            rensanixProdukt.IsVital = true;
                        }
                        if (item.Project_Category_Relations_Description.ToLower().Contains("extra"))
                        {
                            rensanixProdukt.IsExtra = true;
                        }
                        if (item.Project_Category_Relations_Description.ToLower().Contains("trend"))
                        {
                            rensanixProdukt.IsTrend = true;
                        }
                        if (item.Project_Category_Relations_Description.ToLower().Contains("100"))
                        {
                            rensanixProdukt.Is100 = true;
                        }
                        if (item.Project_Category_Relations_Description.ToLower().Contains("zubehör"))
                        {
                            rensanixProdukt.IsZubehoer = true;
                        }
                        if (item.Project_Category_Relations_Description.ToLower().Contains("hautpflege"))
                        {
                            rensanixProdukt.IsZubehoer = true;
                        }
                        // The phrase is cut out of the list item's description itself.
                        // "Medizinische Kompression Knie" leaves " Knie", which maps to "Knie" by
                        // substring. FilterTableProjectCategory_Relations later sees this
                        // shortened text.
                        if(item.Project_Category_Relations_Description.Contains("Medizinische Kompression"))
                        {
                            item.Project_Category_Relations_Description = item.Project_Category_Relations_Description.Replace("Medizinische Kompression", string.Empty);
                            rensanixProdukt.IsMedizinischeKompression = true;
                        }
                      
                        var kategoriePart = KategorieStringErzeugen(item.Project_Category_Relations_Description);
                        // When a single part arrives, its combined group key is removed from what
                        // has been gathered so far. ",Hals | Schulter" followed by "Hals" leaves
                        // ",", and the append then gives ",,Hals". "Ellenbogen" removes "Hals |
                        // Schulter" as well.
                        if (kategoriePart == "Hals")
                        {
                            kategorie = kategorie.Replace("Hals | Schulter", "");
                        }
                        if (kategoriePart == "Schulter")
                        {
                            kategorie = kategorie.Replace("Hals | Schulter", "");
                        }
                        if (kategoriePart == "Ellenbogen")
                        {
                            kategorie = kategorie.Replace("Hals | Schulter", "");
                        }

                        if (kategoriePart == "Finger")
                        {
                            kategorie = kategorie.Replace("Finger | Daumen", "");
                        }
                        if (kategoriePart == "Daumen")
                        {
                            kategorie = kategorie.Replace("Finger | Daumen", "");
                        }

                        if (kategoriePart == "Leib")
                        {
                            kategorie = kategorie.Replace("Leib | Rücken | Leiste", "");
                        }
                        if (kategoriePart == "Rücken")
                        {
                            kategorie = kategorie.Replace("Leib | Rücken | Leiste", "");
                        }
                        if (kategoriePart == "Leiste")
                        {
                            kategorie = kategorie.Replace("Leib | Rücken | Leiste", "");
                        }

                        if (kategoriePart == "Knöchel")
                        {
                            kategorie = kategorie.Replace("Knöchel | Fuss", "");
                        }
                        if (kategoriePart == "Fuss")
                        {
                            kategorie = kategorie.Replace("Knöchel | Fuss", "");
                        }

                        kategorie += "," + kategoriePart;


                        // The display category is taken from the last relation that has one. With
                        // "Knie" and then "Hand", the product shows under "Hand".
                        var anzeigeKategoriePart = AnzeigeKategorieStringErzeugen(kategoriePart);
                        if (!string.IsNullOrEmpty(anzeigeKategoriePart))
                        {
                            anzeigeKategorie = anzeigeKategoriePart;
                        }

                      
                        // KategorieListe on the singleton grows by one line per relation, and each
                        // line holds the running kategorie string up to that relation.
                        RensanixSingleton.Instance.KategorieListe += "#jk5122#" + kategorie + "#jk5122#" + Environment.NewLine;
                        // The last relation with a positive PosNo sets the product's position. A
                        // PosNo that parses to 0 or less leaves the earlier value.
                        var posNo = JKTools.JKIntParse(item.Project_Category_Relations_PosNo);
                        if (posNo > 0)
                        {
                            projectCategoryRelationsPosNo = posNo;
                        }
                    }
                }
                if (kategorie == "")
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#190# Produkt '" + rensanixProdukt.ProductDescriptionFormatted + "' (" + rensanixProdukt.ItemNo + ") hat keine Kategorie zugeordnet.");
                }

                // The stored category comes from a second pass. That pass rewrites each relation's
                // description to its key and joins the single-part keys with no separator.
                rensanixProdukt.Kategorie = FilterTableProjectCategory_Relations(tmpProjectCategoryRelationsList);
                rensanixProdukt.IsOrthopaedie = CheckIfBereichOrthopaedie(rensanixProdukt);


                // A product with the compression flag gets a fixed display value in place of its
                // region. A display category of "Med" is likewise replaced by a fixed value.
                if (rensanixProdukt.IsMedizinischeKompression)
                    anzeigeKategorie = "\uE001edizinische Kompression";

                if (anzeigeKategorie == "Med")
                    anzeigeKategorie = "\uE001ed";


                // A product with no display category is filed under "Ohne Kategorie".
                if (anzeigeKategorie == "")
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#190b# Produkt '" + rensanixProdukt.ProductDescriptionFormatted + "' (" + rensanixProdukt.ItemNo + ") hat keine Anzeige-Kategorie zugeordnet.");
                    anzeigeKategorie = "Ohne Kategorie";
                }
                rensanixProdukt.AnzeigeKategorie = anzeigeKategorie;
                rensanixProdukt.ProjectCategoryRelationsPosNo = projectCategoryRelationsPosNo;

                //Table_Project_File_Storage
                var tmpProjectFileStorage = tplp.Table_Project_File_Storage;
                await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixProduktFileStorage(rensanixProdukt);
                if (tmpProjectFileStorage != null && tmpProjectFileStorage.Count > 0)
                {
                    // The default small image is "small" prefixed to the picture with the lowest
                    // Picture_Sorting, so "a.jpg" gives "smalla.jpg". That entry is used even when
                    // its Picture_jpg is empty, whereas the loop below skips empty entries.
                    rensanixProdukt.SmallProductImageDefault = "small" + tmpProjectFileStorage.OrderBy(x => x.Picture_Sorting).FirstOrDefault().Picture_jpg;

                    foreach (var item in tmpProjectFileStorage.OrderBy(x => x.Picture_Sorting))
                    {
                        if (!string.IsNullOrEmpty(item.Picture_jpg))
                        {
                            var btp = new RensanixProductFileStorage();
                            btp.PictureJpg = item.Picture_jpg;
                            btp.PictureEps = item.Picture_eps;
                            btp.PictureSorting = item.Picture_Sorting;
                            btp.PictureActualization = item.Picture_Actualization;
                            await RensanixSingleton.Instance.RensanixRepo.AddOrUpdateRensanixProductFileStorage(rensanixProdukt, btp);
                        }
                    }
                }

                //Table_Project_Variant_PIM
                var tmpProjectVariantPim = tplp.Table_Project_Variant_PIM;

                var tmpProjectVariantPimSize1Description = "";
                var tmpProjectVariantPimMeasure1Description = "";
                var tmpProjectVariantPimSize2Description = "";
                var tmpProjectVariantPimMeasure2Description = "";
                myHashSetDescription = new HashSet<string>();
                HashSet<string> myHashSetDescription1 = new HashSet<string>();
                if (tmpProjectVariantPim != null)
                {

                    foreach (var item in tmpProjectVariantPim)
                    {
                        // Variants are de-duplicated on size1+measure1+measure2. Size1 and
                        // measure1 are appended once per size1+measure1 pair, while size2 and
                        // measure2 are appended for each distinct triple. With (S,10,1) and
                        // (S,10,2), size1 holds "S" once and measure2 holds "1" and "2", so the
                        // four strings can differ in entry count.
                        if (!myHashSetDescription.Contains(item.Project_Variant_PIM_Size1_Description + item.Project_Variant_PIM_Measure1_Description + item.Project_Variant_PIM_Measure2_Description))
                        {
                            myHashSetDescription.Add(item.Project_Variant_PIM_Size1_Description + item.Project_Variant_PIM_Measure1_Description + item.Project_Variant_PIM_Measure2_Description);


                            if (!myHashSetDescription1.Contains(item.Project_Variant_PIM_Size1_Description + item.Project_Variant_PIM_Measure1_Description))
                            {
                                myHashSetDescription1.Add(item.Project_Variant_PIM_Size1_Description + item.Project_Variant_PIM_Measure1_Description);
                                tmpProjectVariantPimMeasure1Description = tmpProjectVariantPimMeasure1Description + item.Project_Variant_PIM_Measure1_Description + "#jk5122#";
                                tmpProjectVariantPimSize1Description = tmpProjectVariantPimSize1Description + item.Project_Variant_PIM_Size1_Description + "#jk5122#";
                            }
                            tmpProjectVariantPimMeasure2Description = tmpProjectVariantPimMeasure2Description + item.Project_Variant_PIM_Measure2_Description + "#jk5122#";
                            tmpProjectVariantPimSize2Description = tmpProjectVariantPimSize2Description + item.Project_Variant_PIM_Size2_Description + "#jk5122#";
                        }
                    }
                }
                rensanixProdukt.JavaScriptPeojectVariantPimSize1Description = JKTools.JKHtmlSchrottAusfiltern(tmpProjectVariantPimSize1Description);
                rensanixProdukt.JavaScriptPeojectVariantPimMeasure1Description = JKTools.JKHtmlSchrottAusfiltern(tmpProjectVariantPimMeasure1Description);
                rensanixProdukt.JavaScriptPeojectVariantPimSize2Description = JKTools.JKHtmlSchrottAusfiltern(tmpProjectVariantPimSize2Description);
                rensanixProdukt.JavaScriptPeojectVariantPimMeasure2Description = JKTools.JKHtmlSchrottAusfiltern(tmpProjectVariantPimMeasure2Description);



                // Table_Project_Text
                var tmpProjectProjectText = tplp.Table_Project_Text;
                //Product Description
                var tmpProjectProjectTextDescription = "";
                myHashSetDescription = new HashSet<string>();
                myHashSetDescription1 = new HashSet<string>();
                if (tmpProjectProjectText != null)
                {
                    // Texts are taken in Project_Text_Sorting order, and identical texts are kept
                    // once.
                    foreach (var item in tmpProjectProjectText.OrderBy(x => x.Project_Text_Sorting))
                    {
                        if (!myHashSetDescription.Contains(item.Project_Text_Description))
                        {
                            myHashSetDescription.Add(item.Project_Text_Description);
                            tmpProjectProjectTextDescription = tmpProjectProjectTextDescription + item.Project_Text_Description + "#jk5122#";
                        }
                    }
                }
                rensanixProdukt.JavaScriptProjectTextDescription = JKTools.JKHtmlSchrottAusfiltern(tmpProjectProjectTextDescription);

                // Table_Project_Size_Layout
                var tmpProjectSizeLayout = tplp.Table_Project_Size_Layout;
                string pslCode = "";
                myHashSetDescription = new HashSet<string>();
                myHashSetDescription1 = new HashSet<string>();
                if (tmpProjectSizeLayout != null)
                {
                    // The last non-empty size-layout code wins. It is the only child-table value
                    // added to the search string.
                    foreach (var item in tmpProjectSizeLayout)
                    {
                        if (!string.IsNullOrEmpty(item.Project_Size_Layout_Code))
                        {
                            pslCode = item.Project_Size_Layout_Code;
                        }
                    }
                }
                rensanixProdukt.ProjectSizeLayoutCode = pslCode;
                sqlContentSearchString = FehlendeStringKomponentenFuerSQLSucheHinzufuegen(sqlContentSearchString, pslCode);




                // Lower-casing and tag removal run after the words were gathered. "<p>knie</p>"
                // becomes " knie ", and any stray "<" or ">" becomes a space.
                sqlContentSearchString = sqlContentSearchString.ToLower();
                sqlContentSearchString = sqlContentSearchString.Replace("<br>", " ");
                sqlContentSearchString = sqlContentSearchString.Replace("</br>", " ");
                sqlContentSearchString = sqlContentSearchString.Replace("<p>", " ");
                sqlContentSearchString = sqlContentSearchString.Replace("</p>", " ");
                sqlContentSearchString = sqlContentSearchString.Replace("<", " ");
                sqlContentSearchString = sqlContentSearchString.Replace(">", " ");
                rensanixProdukt.SqlSearchContentString = sqlContentSearchString;
            });


            return rensanixProdukt;
        }

        /// <summary>
        /// Rewrites each relation's description in place to its key, then keeps only the keys
        /// without "|" or "/". One remaining key is returned as it is. Otherwise the keys are
        /// concatenated with no separator: "Knie" and "Hand" give "KnieHand", and no keys give an
        /// empty string. CheckIfBereichOrthopaedie tests this joined string by substring.
        /// </summary>
        string FilterTableProjectCategory_Relations(IList<Table_Project_Category_Relations> list)
        {
            if (list == null || list.Count <= 0)
                return string.Empty;

            foreach (var item in list)
            {
                item.Project_Category_Relations_Description = KategorieStringErzeugen(item.Project_Category_Relations_Description);

            }

            var tempList = list.Where(x => !x.Project_Category_Relations_Description.Contains("|") && !x.Project_Category_Relations_Description.Contains("/")).ToList();

            if (tempList.Count == 1)
            {
                return tempList[0].Project_Category_Relations_Description;
            }
            else
            {
                var tmpInfo = string.Empty;
                foreach (var item in tempList)
                {
                    tmpInfo += item.Project_Category_Relations_Description;

                }
                return tmpInfo;
            }
        }



        /// <summary>
        /// Reconciles the product table with app_produkte.xml by mark and sweep. Every stored
        /// product gets DeleteTag set. Each XML line is then built and kept if its
        /// LastAppRelevantModifyDate is unchanged (tag cleared), replaced if the date differs
        /// (favourite flags carried over), or inserted if new. Whatever still carries the tag
        /// afterwards is deleted. CurrentUpdateProdukteComplete is set only after the sweep, so a
        /// cancelled run leaves it false and RensanixProduktUpdate runs the whole pass again next
        /// time.
        /// </summary>
        async Task ProdukteUpdateDurchfuehren()
        {
            var rensanixDBTableSettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();

            string filename = "app_produkte.xml";
            string xmlFilePath = IocContainer.Resolve<FileHelper>().LocalFilepath(filename);

            // Without the extracted XML the pass returns silently and leaves the completion flag
            // as it was.
            if (File.Exists(xmlFilePath) == false)
                return;
            List<Table_Project_Lines_PIM> tpl = null;
            // The file is read fully into memory, and parsing works on that copy.
            var xmlFileBytes = File.ReadAllBytes(xmlFilePath);
            using (MemoryStream memoryStream = new MemoryStream(xmlFileBytes))
            {

                tpl = await RensanixXMLReader.RensanixXmlReader(tpl, memoryStream, "Table_Project_Header_PIM", "app_produkte.xml");

              

                if (tpl == null || tpl.Count == 0)
                {
                    RensanixKonsole.Instance.Log("SOLLAZO#183x# Fehler XML-Verarbeitung app_produkte.xml");
                    return;
                }
            }


            var anzahlNeu = 0;
            var anzahlEdit = 0;
            var anzahlDelete = 0;
            var anzahlGesamt = 0;

            RensanixKonsole.Instance.Log("SOLLAZO#184# Produktupdate wird gestartet.");


            // Mark phase: with 300 stored products, all 300 get DeleteTag and anzahlGesamt starts
            // at 300. A cancel here returns before any tag is written.
            var listGesamt = await RensanixSingleton.Instance.RensanixRepo.GetAllRensanixProdukte();
            foreach (var item in listGesamt)
            {
                anzahlGesamt++;
                item.DeleteTag = true;

                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;
            }
            // The tags are written in one batch before any XML line is handled, so after a cancel
            // in the build loop the products not yet reached are still tagged.
            await RensanixSingleton.Instance.RensanixRepo.UpdateAllRensanixProdukteAsync(listGesamt);

            foreach (var item in tpl)
            {

                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;
                var rensanixProdukt = await RensanixProduktAusXmlErstellen(item);
               
                if (rensanixProdukt != null)
                {
                    // Products are matched across runs by ItemNo, and the modify dates are
                    // compared as strings.
                    RensanixProdukt oldRensanixProdukt = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktByItemNo(rensanixProdukt.ItemNo);
                    bool updateDurchFuehren = false;
                    bool favorit = false;
                    bool favoritMarkiert = false;

                    if (oldRensanixProdukt == null)
                    {
                        updateDurchFuehren = true;
                        anzahlNeu++;
                        anzahlGesamt++;
                    }

                    // A changed product is deleted and saved anew rather than updated. Only
                    // Favorit and FavoritMarkiert are carried over from the old row.
                    if (oldRensanixProdukt != null && oldRensanixProdukt.LastAppRelevantModifyDate != rensanixProdukt.LastAppRelevantModifyDate)
                    {
                        updateDurchFuehren = true;
                        favorit = oldRensanixProdukt.Favorit;
                        favoritMarkiert = oldRensanixProdukt.FavoritMarkiert;
                        await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixProduktAsync(oldRensanixProdukt);
                        JKTools.JKLog("xxx entfernt: " + oldRensanixProdukt.ItemNo);
                        anzahlEdit++;
                    }
                    else if (oldRensanixProdukt != null && oldRensanixProdukt.LastAppRelevantModifyDate == rensanixProdukt.LastAppRelevantModifyDate)
                    {
                        oldRensanixProdukt.DeleteTag = false;
                        await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(oldRensanixProdukt);
                    }

                    if (updateDurchFuehren)
                    {
                        // BilderErneutVomServerLaden is set for new and changed products here;
                        // NeueProduktBilderLaden clears it after a picture attempt.
                        rensanixProdukt.BilderErneutVomServerLaden = true;
                        rensanixProdukt.Favorit = favorit;
                        rensanixProdukt.FavoritMarkiert = favoritMarkiert;
                        rensanixProdukt.DeleteTag = false;
                        await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(rensanixProdukt);
                        JKTools.JKLog("xxx hinzugefügt: " + rensanixProdukt.ItemNo);
                        RensanixKonsole.Instance.Log("SOLLAZO#192# Produktinhalte für '" + rensanixProdukt.ItemNo + "' aktualisiert bzw. erstellt.");
                    }
                    else
                    {
                        JKTools.JKLog("xxx aktuell: " + rensanixProdukt.ItemNo);
                    }

                }
                else
                {
                    JKTools.JKLog("xxx Fehler new Produkt konnte nicht erstellt werden");
                }

            }

            // Sweep phase: products still tagged were not in the XML and are deleted. With 300
            // stored, 290 matched and 5 new, the count runs 300 + 5 = 305, and removing the 10
            // unmatched leaves 295.
            listGesamt = await RensanixSingleton.Instance.RensanixRepo.GetAllRensanixProdukte();
            foreach (var item in listGesamt)
            {
                if (_cancelUpdateProcess.IsCancellationRequested)
                    return;

                if (item.DeleteTag)
                {
                    anzahlDelete++;
                    anzahlGesamt--;
                    await RensanixSingleton.Instance.RensanixRepo.DeleteRensanixProduktAsync(item);
                }
            }

            // The flag is saved only at this point, so any early return above leaves the product
            // pass marked as it was before.
            rensanixDBTableSettings.CurrentUpdateProdukteComplete = true;
            await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);
            RensanixKonsole.Instance.Log("SOLLAZO#184# Produktupdate abgeschlossen; neu: " + anzahlNeu.ToString() + ", editiert: " + anzahlEdit.ToString() + ", entfernt: " + anzahlDelete.ToString() + ", Gesamtzahl: " + anzahlGesamt.ToString());

            // Derived caches are reset only when at least one product was added, changed or
            // removed.
            if (anzahlNeu != 0 || anzahlEdit != 0 || anzahlDelete != 0)
            {
                RensanixSingleton.Instance.IndikationsListeDictReset();
                SOLLAZO.JKMobile.Instance.JKNeueProdukteCacheReset();

            }

            var myKats = "";
            foreach (var s in KategorienHashSet)
            {
                myKats += s + Environment.NewLine;
            }
            RensanixKonsole.Instance.Log("SOLLAZO#254# aktuelle Kategorien: " + Environment.NewLine + myKats);
        }


        /// <summary>
        /// Returns the server's last relevant change date from app_aenderung.xml, parsed as
        /// "dd.MM.yy HH:mm". It returns default(DateTime) when the file can't be read, the field is
        /// empty, or the text doesn't parse. That default makes RensanixProduktUpdate stop at its
        /// date check.
        /// </summary>
        public async Task<DateTime> RensanixNeueInhalteVerfuegbar()
        {
            Table_Project_Header_PIM xmlHeader = await AppAenderungXmlVerarbeiten();
            if (xmlHeader == null || xmlHeader.Last_App_relevant_modify_Date == null || xmlHeader.Last_App_relevant_modify_Date.Length == 0)
            {

                RensanixKonsole.Instance.Log("SOLLAZO#129# Fehler RensanixProduktUpdate table_Project_Header_PIM == null");
                return new DateTime();
            }


            DateTime appAenderungDate;
            if (!DateTime.TryParseExact(xmlHeader.Last_App_relevant_modify_Date, "dd.MM.yy HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out appAenderungDate))
            {
                return new DateTime();
            }
            return appAenderungDate;

        }


       

        /// <summary>
        /// With neueInhalteLaden set, downloads and extracts the product archive, records
        /// appAenderungDate and an unfinished product pass, and then runs
        /// ProdukteUpdateDurchfuehren. Otherwise it runs that pass again only when the stored flag
        /// shows the last one did not finish. The caller decides neueInhalteLaden; this method does
        /// not compare the date with the stored one.
        /// </summary>
        async Task RensanixProduktUpdate(bool neueInhalteLaden, DateTime appAenderungDate)
        {

            // This also catches default(DateTime), which RensanixNeueInhalteVerfuegbar returns
            // when the server cannot be read.
            if (appAenderungDate < new DateTime(2015, 1, 1))
            {
                JKTools.JKLog("SOLLAZO#155r# RensanixProduktUpdate  appAenderungDate: "+ appAenderungDate.ToString()+ " ungülig. Bitte Serververbindung prüfen.");
                JKTools.JKLog("SOLLAZO#155t# Abbruch");
                return;
            }


            var rensanixDBTableSettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();

            if (neueInhalteLaden)
            {
              

                JKTools.JKLog("SOLLAZO#155# rensanixDBTableSettings.CurrentAppAenderung != table_Project_Header_PIM.Last_App_relevant_modify_Date " + rensanixDBTableSettings.CurrentAppAenderung + ", " + appAenderungDate);

                // The URL skip list for picture downloads starts empty on each new content load.
                ProduktBildPaketLadenDict = new Dictionary<string, string>();
                // The new change date is recorded and the product pass is marked incomplete once
                // the download is extracted. An interrupted update is then finished by the else
                // branch on the next start.
                rensanixDBTableSettings.CurrentAppAenderung = appAenderungDate;
                rensanixDBTableSettings.CurrentProdukteUpdatePosition = 0;
                rensanixDBTableSettings.CurrentUpdateProdukteComplete = false;
                await LoadAndSaveFileFromRensanixServer("app_produkte.xml.zip");
                
                string src = IocContainer.Resolve<FileHelper>().LocalFilepath("app_produkte.xml.zip");
                
                if (File.Exists(src))
                {


                    try
                    {
                        // Extraction overwrites existing files. A failed download or extraction
                        // ends the product pass before the new change date is saved, so a
                        // leftover app_produkte.xml is not taken for the new content.
                        ZipFile.ExtractToDirectory(src, IocContainer.Resolve<FileHelper>().LocalLibFolder,true);
                      


                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
                else
                    return;


                // The settings are saved only after a successful extraction, so the stored change
                // date moves only once the new archive has been unpacked.
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixDBTableSettings(rensanixDBTableSettings);

                await ProdukteUpdateDurchfuehren();


                //Nach Datenbankupdate wieder löschen
                if (_cancelUpdateProcess.IsCancellationRequested == false)
                    IocContainer.Resolve<FileHelper>().DeleteFile("app_produkte.xml.zip");

            }
            else
            {
                // Resume path: an unfinished product pass runs again from the first XML line,
                // using the XML already on disk.
                if (!rensanixDBTableSettings.CurrentUpdateProdukteComplete)
                {
                    JKTools.JKLog("SOLLAZO#141# RensanixDBTableSettings.CurrentUpdateProdukteComplete == false");
                    
                    await ProdukteUpdateDurchfuehren();
                }
                else
                {
                    JKTools.JKLog("SOLLAZO#141# RensanixDBTableSettings.CurrentUpdateProdukteComplete == true");
                }

                if(_cancelUpdateProcess.IsCancellationRequested == false)
                    RensanixKonsole.Instance.Log("SOLLAZO#130# Alle Produkte sind aktuell Last_App_relevant_modify_Date " + appAenderungDate + ", Serverpfad: " + RensanixSettings.RensanixHTTPServer);
            }



        }

        /// <summary>
        /// Downloads the pictures of one product and returns the number of failures. A failure is
        /// either an empty server response or a local name that falls outside the app folder. Three
        /// groups are fetched: size-table files from Messpunkt_Aktiven, each picture in a large and
        /// a small size, and the measuring-point image. A URL found in ProduktBildPaketLadenDict is
        /// skipped. NeueProduktBilderLaden marks the product's pictures as loaded only on a result
        /// of 0.
        /// </summary>
        public async Task<int> ProduktBildPaketLaden(RensanixProdukt bp)
        {
            int resultInt = 0;

            RensanixKonsole.Instance.Log("SOLLAZO#218# " + bp.ItemNo + " fordert neue Produktbilder an. Vorhandene Bilder (small, large, Messpunkte) werden entfernt, Cache wird geleert.");

            string url = "";
            string inDict = "";


            //SVGs
            List<RensanixProductFileStorage> tmpSingleFileStorageList = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktGroessenTabellenSvgs(bp);

            foreach (var item in tmpSingleFileStorageList)
            {
                url = RensanixSettings.RensanixHTTPServer + "Messpunkt_Aktiven/" + item.PictureJpg;
                inDict = "";
                // The URL uses PictureJpg, and the file is written under that same name. An entry
                // without a name is skipped.
                if (ProduktBildPaketLadenDict.TryGetValue(url, out inDict) == false && string.IsNullOrEmpty(item.PictureJpg) == false)
                {
                    var myStream = await JKNet.JKHttpClient(url);
                    if (myStream == null)
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#171b# " + bp.ItemNo + " Bilddaten (large) fehlerhaft oder nicht vorhanden " + url);
                        resultInt++;
                    }
                    else if (!DateiLiegtImAppOrdner(item.PictureJpg))
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#171b# " + bp.ItemNo + " Dateiname ungültig " + item.PictureJpg);
                        resultInt++;
                    }
                    else
                    {
                        IocContainer.Resolve<FileHelper>().WriteFile(myStream, item.PictureJpg);
                        RensanixKonsole.Instance.Log("SOLLAZO#219# " + bp.ItemNo + " großes Produktbild geladen. " + item.PictureJpg);
                    }
                   
                }
            }




            List<RensanixProductFileStorage> pictureList = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktPictures(bp);
            foreach (var picture in pictureList)
            {
                //Produktbilder
                url = RensanixSettings.RensanixHTTPServer + "640x427_px_72ppi_jpg/" + picture.PictureJpg;
                 
                inDict = "";
                // Large pictures are fetched from the 640x427 folder by PictureJpg and stored
                // under LargeProduktBildJpg. A picture without a large name is not fetched.
                if (ProduktBildPaketLadenDict.TryGetValue(url, out inDict) == false && string.IsNullOrEmpty(picture.LargeProduktBildJpg) == false)
                {
                    var myStream = await JKNet.JKHttpClient(url);
                    if (myStream == null)
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#171b# " + bp.ItemNo + " Bilddaten (large) fehlerhaft oder nicht vorhanden " + url);
                        resultInt++;
                    }
                    else if (!DateiLiegtImAppOrdner(picture.LargeProduktBildJpg))
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#171b# " + bp.ItemNo + " Dateiname ungültig " + picture.LargeProduktBildJpg);
                        resultInt++;
                    }
                    else
                    {
                        IocContainer.Resolve<FileHelper>().WriteFile(myStream, picture.LargeProduktBildJpg);
                        RensanixKonsole.Instance.Log("SOLLAZO#219# " + bp.ItemNo + " großes Produktbild geladen. " + picture.LargeProduktBildJpg);
                    }
                }

              

                url = RensanixSettings.RensanixHTTPServer + "200x200/" + picture.PictureJpg;

                inDict = "";
                if (ProduktBildPaketLadenDict.TryGetValue(url, out inDict) == false && string.IsNullOrEmpty(picture.SmallProduktBildJpg) == false)
                {
                    var myStream = await JKNet.JKHttpClient(url);
                    if (myStream == null)
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#172# " + bp.ItemNo + " Bilddaten (small) fehlerhaft oder nicht vorhanden " + url);
                        resultInt++;
                   
                        //Wenn Defaultbild fehlt
                        if(picture.SmallProduktBildJpg == bp.SmallProductImageDefault)
                        {
                            //wird dann das "nächste" kleine Bild als Default genommen.

                            var tempList = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktPictures(bp);
                            // When the default small image fails, the next picture in repository
                            // order becomes the default and the product is saved. With pictures
                            // [a, b, c] and a failing default a, b becomes the default. When the
                            // last picture fails, the default stays unchanged.
                            var index = tempList.FindIndex(x => x.Id == picture.Id);
                            if(index + 1 < tempList.Count )
                            {
                                bp.SmallProductImageDefault = tempList[index + 1].SmallProduktBildJpg;
                                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(bp);
                            }
                        }

                    }
                    else if (!DateiLiegtImAppOrdner(picture.SmallProduktBildJpg))
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#172# " + bp.ItemNo + " Dateiname ungültig " + picture.SmallProduktBildJpg);
                        resultInt++;
                    }
                    else
                    {
                        IocContainer.Resolve<FileHelper>().WriteFile(myStream, picture.SmallProduktBildJpg);
                        RensanixKonsole.Instance.Log("SOLLAZO#220# " + bp.ItemNo + " kleines Produktbild geladen. " + picture.SmallProduktBildJpg);
                    }
                    
                }

            }

            //Messpunkte
            if (string.IsNullOrEmpty(bp.MesspunkteBildJpg))
            {
                RensanixKonsole.Instance.Log("SOLLAZO#218c# " + bp.ItemNo + " hat keinen Dateinamen für ein Messpunkte-Bild. (Messpunkte-Bild fehlt)");
            }
            // The URL is built even when the name is empty; the download below is then skipped by
            // its name test.
            url = RensanixSettings.RensanixHTTPServer + "Messpunkte/" + bp.MesspunkteBildJpg;
           

            inDict = "";
            if (ProduktBildPaketLadenDict.TryGetValue(url, out inDict) == false && string.IsNullOrEmpty(bp.MesspunkteBildJpg) == false)
            {
                // MesspunkteDownloadHashSet is reset at the start of NeueProduktBilderLaden, so a
                // measuring image shared by several products is fetched once per run. The name is
                // added before the download, so a failed download is not retried for the next
                // product in the same run.
                if (RensanixSingleton.Instance.MesspunkteDownloadHashSet.Contains(bp.MesspunkteBildJpg) == false)
                {
                    RensanixSingleton.Instance.MesspunkteDownloadHashSet.Add(bp.MesspunkteBildJpg);
                    var myStream = await JKNet.JKHttpClient(url);
                    if (myStream == null)
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#173# " + bp.ItemNo + " Bilddaten (Messpunkte) fehlerhaft oder nicht vorhanden " + url);
                        resultInt++;
                    }
                    else if (!DateiLiegtImAppOrdner(bp.MesspunkteBildJpg))
                    {
                        RensanixKonsole.Instance.Log("SOLLAZO#173# " + bp.ItemNo + " Dateiname ungültig " + bp.MesspunkteBildJpg);
                        resultInt++;
                    }
                    else
                    {
                        IocContainer.Resolve<FileHelper>().WriteFile(myStream, bp.MesspunkteBildJpg);
                        RensanixKonsole.Instance.Log("SOLLAZO#221# " + bp.ItemNo + " Messpunkte Grafik geladen. " + bp.MesspunkteBildJpg);
                    }
                }
               
               
            }
            return resultInt;
        }

        /// <summary>
        /// Works through the products the repository returns for a picture update, one at a time,
        /// until none is left or cancellation is requested. Each product has
        /// BilderErneutVomServerLaden cleared and ProduktBilderAusDownloadOrderladen set to whether
        /// all its pictures succeeded. It is saved before the next fetch, so the loop moves on only
        /// because the repository stops returning a saved product. The picture cache is reset only
        /// when the run finishes and at least one product loaded fully.
        /// </summary>
        async Task NeueProduktBilderLaden()
        {
            JKTools.JKLog("SOLLAZO#189# Produktbilder werden überprüft.");
            RensanixSingleton.Instance.MesspunkteDownloadHashSet = new HashSet<string>();
            var bp = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktForPictureUpdate();
            bool abbruch = false;
            int anzahl = 0;
            while (bp != null)
            {
                int myBildRueckgabe = await ProduktBildPaketLaden(bp);
                bp.BilderErneutVomServerLaden = false;

                if (myBildRueckgabe == 0)
                {
                    bp.ProduktBilderAusDownloadOrderladen = true;
                    anzahl++;
                }
                else
                {
                    bp.ProduktBilderAusDownloadOrderladen = false;
                }

                //save
                await RensanixSingleton.Instance.RensanixRepo.SaveRensanixProduktAsync(bp);
                // Cancellation is checked after the save, so the product just handled keeps its
                // saved state.
                bp = await RensanixSingleton.Instance.RensanixRepo.GetRensanixProduktForPictureUpdate();
                if (_cancelUpdateProcess.IsCancellationRequested)
                {
                    abbruch = true;
                    break;
                }

            }
            if (abbruch == false)
            {
                if (anzahl > 0)
                    SOLLAZO.JKMobile.Instance.JKNeueBilderCacheReset();

                JKTools.JKLog("SOLLAZO#160# Produktbilder update abgeschlossen.");
            }



        }


        /// <summary>
        /// Runs one sync: products, then pictures, then dealers, then geocoding. It stops after the
        /// product or the picture stage if cancellation was requested. For dealers, an unfinished
        /// change file named in the settings is resumed first and the protocol processed
        /// afterwards. Between the dealer stages and geocoding there is no check here; each of them
        /// tests the token in its own loop.
        /// </summary>
        public async Task RensanixServerSyncInit(bool neueInhalteLaden, DateTime appAenderungDate)
        {
            await RensanixProduktUpdate(neueInhalteLaden, appAenderungDate);
            if (_cancelUpdateProcess.IsCancellationRequested)
                return;
            await NeueProduktBilderLaden();
            if (_cancelUpdateProcess.IsCancellationRequested)
                return;
            var rensanixDBTableSettings = await RensanixSingleton.Instance.RensanixRepo.GetRensanixDBTableSettings();
            // CurrentUpdateHaendlerComplete is false when a change file was started and not
            // finished. Its name was saved together with that flag before processing began.
            if (rensanixDBTableSettings.CurrentUpdateHaendlerComplete)
            {
                await Haendler_export_protokoll_xml_Verarbeiten();
            }
            else
            {
                RensanixKonsole.Instance.Log("SOLLAZO#178# " + rensanixDBTableSettings.CurrentHaendlerUpdateXmlFilename + " Verarbeitung wird wieder aufgenommen.");
                
                await Haendler_PIM_Changes_Customer_Verarbeiten(rensanixDBTableSettings.CurrentHaendlerUpdateXmlFilename);
                await Haendler_export_protokoll_xml_Verarbeiten();

              
            }

            await RensanixHaendlerGPSUpdate();
        }
    }
}
