/*
 * Stores and queries the app's local SQLite data: products with their categories, picture paths
 * and file entries, dealers, and one settings row, all through one shared async connection.
 * RensanixRepositoryInit has to run before any other method, because it opens the database,
 * creates the tables and starts a one-time favourites migration from older database files. Most
 * reads and writes try up to ten times, log each failure and then fall back to null, 0 or an empty
 * list. The search methods share one cancellation source, so starting a new search cancels the
 * previous one. Several searches also wait 750 ms before they query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENSANIX.Core.Model;
using MimeNia;
using MimeNia.Model;
using SOLLAZO;
using SQLite;

namespace RENSANIX.Core
{
    /// <summary>
    /// The only state is the connection and the search cancellation source. Every table access goes
    /// through _connection, so the methods only work on an instance whose RensanixRepositoryInit
    /// has already run.
    /// </summary>
    public class RensanixRepository
    {
        /// <summary>
        /// Cancellation source of the search now running. JKSQLSearchInit cancels the source held
        /// here and stores a fresh one on each call. The search methods read this field for their
        /// cancellation checks and for the token they pass to Task.Run.
        /// </summary>
        CancellationTokenSource _cancellationTokenSourceSuche;

        string _statusMessage { get; set; }
        /// <summary>
        /// Null until RensanixRepositoryInit assigns it. No method here checks it for null before
        /// use.
        /// </summary>
        SQLiteAsyncConnection _connection;

        /// <summary>
        /// Opens the database once per instance and prepares it. Each CreateTableAsync is blocked
        /// on with Wait(), so all tables exist when this method returns. DataMigration is started
        /// but not awaited, so it can still be running after this method has returned.
        /// </summary>
        public void RensanixRepositoryInit()
        {
            // Makes repeated calls harmless. A second call keeps the open connection and neither
            // recreates tables nor restarts the migration.
            if (_connection != null)
            {
                return;
            }

            // Die DB direkt im Bundle benutzen - Hier nicht von Clouddaten überschrieben
            string dBBundlePath = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck("bortdb9.db3");
            string dBPath = dBBundlePath; 
            // When LocalFilepathWithBundleCheck yields null or an empty string, the same file name
            // is resolved through LocalFilepath instead.
            if (String.IsNullOrEmpty(dBPath))
            {
                dBPath = IocContainer.Resolve<FileHelper>().LocalFilepath("bortdb9.db3");
            }
            // The second argument is sqlite-net's storeDateTimeAsTicks flag, so DateTime columns
            // are stored as tick counts rather than as text.
            _connection = new SQLiteAsyncConnection(dBPath, true);

            // In sqlite-net, CreateTableAsync creates a missing table and adds any column the
            // model has that the file lacks, and existing rows stay. Wait() blocks until each step
            // has finished, so the six tables are created one after another before the migration
            // reads them.
            _connection.CreateTableAsync<RensanixProdukt>().Wait();
            _connection.CreateTableAsync<RensanixProductFileStorage>().Wait();
            _connection.CreateTableAsync<RensanixHaendler>().Wait();
            _connection.CreateTableAsync<RensanixDBTableSettings>().Wait();
            _connection.CreateTableAsync<RensanixProductCategory>().Wait();
            _connection.CreateTableAsync<RensanixProductPicturePath>().Wait();
            // Has to come after the table creation, because it reads and saves RensanixProdukt
            // rows on _connection through GetRensanixProduktByProductNo and
            // SaveRensanixProduktAsync.
            DataMigration();
        }

        /// <summary>
        /// Normalizes search text before it is matched against SqlSearchContentString with LIKE or
        /// Contains. For example, "Haupt  Straße" becomes "Haupt Straße", then "haupt straße", then
        /// "haupt strasse", and finally "haupt str". Because ß is turned into ss before the last
        /// step, "Straße" and "Strasse" end the same way. Null and empty input are returned
        /// unchanged. A single leading or trailing space is kept, since nothing trims the text.
        /// </summary>
        public static String SQLStringNormalizer(string searchString)
        {
            if (!String.IsNullOrEmpty(searchString))
            {
                // Collapses runs of spaces. One Replace pass only halves a run, so it repeats
                // until no double space is left: five spaces become three, then two, then one.
                do
                {
                    searchString = searchString.Replace("  ", " ");
                } while (searchString.Contains("  "));
                // Lowercasing comes before the replacements, so capital umlauts such as Ä are
                // caught as well. ToLower uses the current culture.
                searchString = searchString.ToLower();
                searchString = searchString.Replace("ß", "ss");
                searchString = searchString.Replace("ä", "ae");
                searchString = searchString.Replace("ö", "oe");
                searchString = searchString.Replace("ü", "ue");
                // This also applies inside words: "hauptstrasse" becomes "hauptstr". A stored text
                // that still holds "strasse" will therefore not contain a search word that passed
                // through here.
                searchString = searchString.Replace("strasse", "str");
            }
            return searchString;
        }

        /// <summary>
        /// Moves favourites from older DB files into the current one, once. It scans bortdb100 down
        /// to bortdb1 and skips bortdb9, because that is the file opened in Init. The first file
        /// holding favourites is merged and deleted, and the scan stops. Files without favourites
        /// are left in place. The build number RensanixSettings.InterneBuildNummer marks the migration
        /// as done, and it is also stored when nothing was found.
        /// </summary>
        async void DataMigration()
        {
            // The build number acts as the done marker. Changing InterneBuildNummer makes the scan
            // run again.
            if (Settings.InterneBuildNummerFromSettings == RensanixSettings.InterneBuildNummer)
                return;

            // The loop ends when i reaches 0, so at most 99 file names are checked: bortdb100 down
            // to bortdb1, without bortdb9.
            int i = 100;

            while (i > 0)
            {
                // The name comes from the counter; for example, i = 42 gives "bortdb42.db3".
                var filename = $"bortdb{i}.db3";

                // die Lokale DB wird nur benutzt wenn sie nicht die Bundle DB ist
                if(filename == "bortdb9.db3")
                {
                    // The counter has to be lowered before continue. Otherwise the loop would test
                    // bortdb9 again and again and never end.
                    i--;
                    continue;
                }

                // Only numbers for which the FileHelper returns a non-empty path are opened. Other
                // numbers are skipped without a log entry.
                var dbPath = IocContainer.Resolve<FileHelper>().LocalFilepathWithBundleCheck(filename);
                if (!String.IsNullOrEmpty(dbPath))
                {
                    // A separate connection to the old file. It is closed right after the read,
                    // before anything is written to the current database and before the file can
                    // be deleted.
                    var connection = new SQLiteAsyncConnection(dbPath, true);
                    // Gives the old file a RensanixProdukt table with the current columns, so the
                    // Favorit query below does not fail on an older schema. This writes to the old
                    // file.
                    connection.CreateTableAsync<RensanixProdukt>().Wait();
                    // Only the favourite rows are read. Everything else in that old file is lost
                    // when the file is deleted further down.
                    var favProducts = await connection.Table<RensanixProdukt>().Where(x => x.Favorit == true).ToListAsync();
                    await connection.CloseAsync();
                    if (favProducts != null && favProducts.Count > 0)
                    {
                        foreach(var productWithFav in favProducts)
                        {
                            // Rows are matched by ProductNo, not by Id. A favourite whose
                            // ProductNo is not in the current database is not carried over, and
                            // the old file is deleted all the same.
                            var existingProduct = await GetRensanixProduktByProductNo(productWithFav.ProductNo);
                            if ( existingProduct != null)
                            {
                                // Only the favourite state is copied: the Favorit flag and the
                                // FavoritMarkiert value. Every other field of the current row
                                // keeps its value.
                                existingProduct.Favorit = true;
                                existingProduct.FavoritMarkiert = productWithFav.FavoritMarkiert;
                                await SaveRensanixProduktAsync(existingProduct);

                                Settings.InterneBuildNummerFromSettings = RensanixSettings.InterneBuildNummer;
                            }
                        }
                        // Runs after all favourites of the file have been handled, whether or not
                        // any of them found a matching product.
                        File.Delete(dbPath);
                        break;
                    }
                }
                i--;
            }
            // Reached both after the break and after a full scan. The marker is therefore written
            // on every run that gets past the first check and finishes without an exception.
            Settings.InterneBuildNummerFromSettings = RensanixSettings.InterneBuildNummer;
        }

        #region BORTDBTableSettings

        /// <summary>
        /// Returns the settings row and creates one with default values when none exists. There are
        /// up to ten attempts. The wait before attempt n+1 is 100 + 100·n ms: 200 ms before the
        /// second attempt and 1000 ms before the tenth, 5.4 s in total. If every attempt throws,
        /// null is returned.
        /// </summary>
        public async Task<RensanixDBTableSettings> GetRensanixDBTableSettings()
        {
            RensanixDBTableSettings ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(100 + (100 * abbruchzaehler));
                }

                abbruchzaehler++;

                try
                {
                    // Rows with Id 0 are not counted. A row stored without an assigned key would
                    // not be found, and a new default row would be added.
                    var ergebnisList = await _connection.Table<RensanixDBTableSettings>().Where(s => s.Id != 0).ToListAsync();
                    if (ergebnisList == null || ergebnisList.Count == 0)
                    {
                        ergebnis = new RensanixDBTableSettings();
                        ergebnis.CurrentHaendlerUpdatePosition = 0;
                        ergebnis.CurrentHaendlerUpdateXmlFilename = "";
                        ergebnis.CurrentUpdateHaendlerComplete = true;
                        // The new row is inserted right away, so the next call finds it instead of
                        // creating another default row.
                        await _connection.InsertAsync(ergebnis);
                        JKTools.JKLog($"SOLLAZO#118# wir legen einen neuen rensanixDBTableSettings an.");
                    }
                    else
                    {
                        // With several rows, the first one the query returns is used. The extra
                        // rows stay in the table and are only reported by the log entry below.
                        ergebnis = ergebnisList.FirstOrDefault();
                    }
                    if (ergebnisList.Count > 1)
                    {
                        JKTools.JKLog($"SOLLAZO#140# GetRensanixDBTableSettings rensanixDBTableSettingsList > 1, {ergebnisList.Count.ToString()}");
                    }
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#119# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Inserts when Id is 0 or below, otherwise updates by key, and returns item.Id as read
        /// after the call. Retries like GetRensanixDBTableSettings, with waits from 200 to 1000 ms.
        /// After ten failures it returns 0 and the item is not stored.
        /// </summary>
        public async Task<int> SaveRensanixDBTableSettings(RensanixDBTableSettings item)
        {
            int ergebnis = 0;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(100 + (100 * abbruchzaehler));
                }

                abbruchzaehler++;

                try
                {
                    if (item.Id <= 0)
                    {
                        await _connection.InsertAsync(item);
                        ergebnis = item.Id;
                    }
                    else
                    {
                        await _connection.UpdateAsync(item);
                        ergebnis = item.Id;
                    }
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#120# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        #endregion BORTDBTableSettings

        #region RENSANIXProdukt

        /// <summary>
        /// Debounce and cancellation step shared by the searches. Each call cancels the previous
        /// source and installs a new one. With keineSuche false it then waits 750 ms and returns
        /// false if a newer call cancelled it in the meantime. For example, typing "kn" and then
        /// "kne" 300 ms later cancels the first wait: the first search returns an empty list, and
        /// only the second continues after its full 750 ms. With keineSuche true there is no wait
        /// and the result is true.
        /// </summary>
        async Task<bool> JKSQLSearchInit(bool keineSuche)
        {
            if (_cancellationTokenSourceSuche == null)
            {
                _cancellationTokenSourceSuche = new CancellationTokenSource();
            }
            else
            {
                // Cancelling the old source signals every Task.Delay or Task.Run that still holds
                // its token. The fresh source belongs to the call now running.
                _cancellationTokenSourceSuche.Cancel();
                _cancellationTokenSourceSuche = new CancellationTokenSource();
            }
            // This call's own source: a newer call replaces the field while this one waits.
            var cancellationTokenSource = _cancellationTokenSourceSuche;

            if (!keineSuche)
            {
                try
                {
                    // A cancelled delay throws TaskCanceledException, which is swallowed here. The
                    // result is read from this call's own source below.
                    await Task.Delay(750, cancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {

                }
            }

            return !cancellationTokenSource.IsCancellationRequested;
        }

        /// <summary>
        /// Turns null into an empty list, so the product search returns a list even after a
        /// cancellation.
        /// </summary>
        private List<RensanixProdukt> JKSQLSearchFinalizeProdukte(List<RensanixProdukt> resultList)
        {
            if (resultList == null)
                resultList = new List<RensanixProdukt>();

            return resultList;
        }

        /// <summary>
        /// Same null-to-empty rule for dealer results. GetHaendlerForArea also relies on it when
        /// all ten of its attempts fail.
        /// </summary>
        private List<RensanixHaendler> JKSQLSearchFinalizeHaendler(List<RensanixHaendler> resultList)
        {
            if (resultList == null)
                resultList = new List<RensanixHaendler>();

            return resultList;
        }

        /// <summary>
        /// Chooses by the three states of the nullable flag: false selects IsOrthopaedie rows, true
        /// selects IsMedizinischeKompression rows, and null selects every row. False therefore does
        /// not mean "not compression": a product with neither flag set appears only with null. The
        /// query task is returned directly, without the retry loop most other methods use.
        /// </summary>
        public Task<List<RensanixProdukt>> GetAllRensanixProdukte(bool? medizinischeKompression = null)
        {
            if(medizinischeKompression == false)
                return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsOrthopaedie == ?", true);

            if (medizinischeKompression == true)
                return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsMedizinischeKompression == ?", true);

            return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt");
        }

        /// <summary>
        /// Same rows as GetAllRensanixProdukte(null), with no ORDER BY.
        /// </summary>
        public Task<List<RensanixProdukt>> TestGetAllRensanixProdukte()
        {
            return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt");
        }

        /// <summary>
        /// Returns the rows that both filtered calls of GetAllRensanixProdukte leave out, because
        /// both flags have to be false here.
        /// </summary>
        public Task<List<RensanixProdukt>> TestGetAllRensanixProdukteWithoutMainCategory()
        {
            return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsOrthopaedie == ? AND IsMedizinischeKompression == ?", false, false);
        }

        /// <summary>
        /// A null or empty kategorie lists all compression products. Otherwise the key has to match
        /// one of the five case labels exactly, such as "VITAL". "Vital", or any other text,
        /// returns an empty list without a query. Each label selects only by its own flag column;
        /// IsMedizinischeKompression is not checked in those queries.
        /// </summary>
        public Task<List<RensanixProdukt>> GetProductsMedizinischeKompression(string kategorie = null)
        {
            if (String.IsNullOrEmpty(kategorie))
            {
                return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsMedizinischeKompression == ?", true);
            }

            switch (kategorie)
            {
                case "VITAL":
                    return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsVital == ?", true);

                case "EXTRA":
                    return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsExtra == ?", true);

                case "TREND":
                    return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsTrend == ?", true);

                case "100":
                    return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE Is100 == ?", true);

                case "Zubehör":
                    return _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsZubehoer == ?", true);

                default:
                    return Task.FromResult(new List<RensanixProdukt>());
            }
        }
        /// <summary>
        /// Uses the same category selection as the one-argument overload, then narrows the rows by
        /// form type through GetProductsMedizinischeKompressionHelper. Without a category the form
        /// type is not applied and all compression products come back. An unknown category keeps
        /// the empty list created below.
        /// </summary>
        public async Task<List<RensanixProdukt>> GetProductsMedizinischeKompression(string kategorie, MedKompFormType formType)
        {
            if (String.IsNullOrEmpty(kategorie))
            {
                return await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsMedizinischeKompression == ?", true);
            }

            List<RensanixProdukt> ergebnis = new List<RensanixProdukt>();


            switch (kategorie)
            {
                case "VITAL":
                    var vital = await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsVital == ?", true);
                    ergebnis = GetProductsMedizinischeKompressionHelper(vital, formType);
                    break;

                case "EXTRA":
                    var extra = await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsExtra == ?", true);
                    ergebnis = GetProductsMedizinischeKompressionHelper(extra, formType);
                    break;

                case "TREND":
                    var trend = await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsTrend == ?", true);
                    ergebnis = GetProductsMedizinischeKompressionHelper(trend, formType);
                    break;

                case "100":
                    var hundert = await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE Is100 == ?", true);
                    ergebnis = GetProductsMedizinischeKompressionHelper(hundert, formType);
                    break;

                case "Zubehör":
                    var zubehoer = await _connection.QueryAsync<RensanixProdukt>("SELECT * FROM RensanixProdukt WHERE IsZubehoer == ?", true);
                    ergebnis = GetProductsMedizinischeKompressionHelper(zubehoer, formType);
                    break;
            }
            return ergebnis;
        }

        /// <summary>
        /// Picks rows by the second character of ItemNo: AD keeps "1", AG keeps "2", AT keeps "3",
        /// and any other form type gives an empty list. For example, ItemNo "A2B" has "2" at index
        /// 1, so it is kept for AG. The result is sorted by ItemNo. An ItemNo shorter than two
        /// characters makes Substring throw, and nothing here catches that.
        /// </summary>
        List<RensanixProdukt> GetProductsMedizinischeKompressionHelper(List<RensanixProdukt> products, MedKompFormType formType)
        {
            switch (formType)
            {
                case MedKompFormType.AD:

                    return products.Where(x => x.ItemNo.Substring(1, 1) == "1").OrderBy(x => x.ItemNo).ToList();

                case MedKompFormType.AG:

                    return products.Where(x => x.ItemNo.Substring(1, 1) == "2").OrderBy(x => x.ItemNo).ToList();

                case MedKompFormType.AT:

                    return products.Where(x => x.ItemNo.Substring(1, 1) == "3").OrderBy(x => x.ItemNo).ToList();

            }
            return new List<RensanixProdukt>();
        }

        /// <summary>
        /// Returns an empty string for a null product, an empty category, or no category row whose
        /// name contains the text. Otherwise it returns the first matching name in PosNo order. The
        /// match is an ordinal, case-sensitive substring test, so "VITAL" does not match a name
        /// written "Vital".
        /// </summary>
        public async Task<string> MedKompCategoryText(RensanixProdukt produkt, string category)
        {
            if (produkt == null)
                return String.Empty;

            if (String.IsNullOrEmpty(category))
                return String.Empty;

            var cat = (await GetRensanixProduktCategories(produkt)).FirstOrDefault(x => x.CategoryName.Contains(category));
            if (String.IsNullOrEmpty(cat?.CategoryName))
                return String.Empty;

            return cat.CategoryName;
        }

        /// <summary>
        /// Product search that tries several shortcuts in order before the general path. "Alle"
        /// counts as no category. With no search text, no category and no indication,
        /// GetAllRensanixProdukte runs with the compression flag. For compression products without
        /// search text, a category returns that category's list, and an indication without a
        /// category filters all compression products. A compression category with search text is
        /// filtered in memory. Everything else goes through tracking, the 750 ms debounce and the
        /// retried SQL search further down.
        /// </summary>
        public async Task<List<RensanixProdukt>> GetRensanixProdukteAsync(string searchstring, string kategorie, string indikation, int mode, bool isMedizinischeKompression = false)
        {
            if (kategorie == "Alle")
            {
                kategorie = String.Empty;
            }

            if (String.IsNullOrEmpty(searchstring) && String.IsNullOrEmpty(kategorie) && String.IsNullOrEmpty(indikation))
            {
                return await GetAllRensanixProdukte(isMedizinischeKompression);
            }

            // Returns before the indication is checked. For compression products with a category
            // and no search text, an indication therefore has no effect.
            if (String.IsNullOrEmpty(searchstring) && !String.IsNullOrEmpty(kategorie))
            {
                if (isMedizinischeKompression == true)
                {
                    return await GetProductsMedizinischeKompression(kategorie);
                }
            }

            // The category is always empty here when isMedizinischeKompression is true, because
            // the case with a category has already returned. GetProductsMedizinischeKompression
            // then gets an empty key and lists all compression products.
            if (String.IsNullOrEmpty(searchstring))
            {
                if (isMedizinischeKompression == true && !String.IsNullOrEmpty(indikation))
                {
                    var products = await GetProductsMedizinischeKompression(kategorie);
                    List<RensanixProdukt> indikationTreffer = new List<RensanixProdukt>();
                    foreach (var item in products)
                    {
                        // This is a case-sensitive substring match on ProjectIndicationsShortText.
                        if (item.ProjectIndicationsShortText.Contains(indikation))
                        {
                            indikationTreffer.Add(item);
                        }
                    }
                    return indikationTreffer;
                }
            }

            // Compression search with both a category and search text. It has no debounce, no
            // tracking and no cancellation. Each word of the raw text is normalized on its own,
            // and all words have to occur in SqlSearchContentString. The indication, if given, is
            // matched against ProjectIndicationsCompleteText here, not against the short text used
            // elsewhere. Searches without the compression flag skip this block.
            if (!String.IsNullOrEmpty(kategorie))
            {
                if (isMedizinischeKompression == true)
                {
                    var products = await GetProductsMedizinischeKompression(kategorie);
                    if (!String.IsNullOrEmpty(searchstring))
                    {
                        var erg = new List<RensanixProdukt>();
                        foreach(var item in products)
                        {
                            var treffer = true;
                            // The text is split on single spaces before normalizing, so a double
                            // space yields an empty word. The normalizer returns it unchanged, and
                            // Contains of an empty string is true, so that word filters nothing.
                            foreach(var suchwort in searchstring.Split(" "))
                            {
                                var normalisiertesSuchwort = SQLStringNormalizer(suchwort);
                                if (!item.SqlSearchContentString.Contains(normalisiertesSuchwort))
                                {
                                    treffer = false;
                                    break;
                                }

                                // Checked inside the word loop, so it is tested once per word. The
                                // outcome is the same as a single test.
                                if (!String.IsNullOrEmpty(indikation) && !item.ProjectIndicationsCompleteText.Contains(indikation))
                                {
                                    treffer = false;
                                    break;
                                }
                            }
                            if (treffer)
                            {
                                erg.Add(item);
                            }
                        }
                        return erg;
                    }
                }
            }

            // Tracks the raw category and text before nulls are replaced. A null value shows as an
            // empty part of the event text.
            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategorySuchfunktionProdukte, $"{kategorie} {searchstring}");

            // From here on the three values are non-null, because the code below calls Length and
            // Contains on them.
            if (kategorie == null)
                kategorie = "";

            if (indikation == null)
                indikation = "";

            if (searchstring == null)
                searchstring = "";

            List<RensanixProdukt> ergebnis = new List<RensanixProdukt>();

            // A call that is superseded during the 750 ms wait returns an empty list without
            // querying.
            var jksqlsearchinitsuccess = await JKSQLSearchInit(false);
            if (!jksqlsearchinitsuccess)
            {
                return JKSQLSearchFinalizeProdukte(ergebnis);
            }

            // Reguläre Suche rein auf dem System
            searchstring = SQLStringNormalizer(searchstring);
            // Without spaces, the whole normalized text is a single word. That includes an empty
            // text, which later matches every row.
            List<string> searchstrings = new List<string>();
            searchstrings.Add(searchstring);

            // Normalization has already collapsed double spaces, so empty pieces come only from a
            // leading or trailing space, and they are dropped. For example, " knie bandage " gives
            // "knie" and "bandage".
            if (searchstring.Contains(" "))
            {
                searchstrings = new List<string>();
                foreach (var item in searchstring.Split(new string[] { " " }, StringSplitOptions.None))
                {
                    if (item.Length > 0)
                    {
                        searchstrings.Add(item);
                    }
                }
            }
            bool ausfuehren = true;
            int abbruchzaehler = 0;
            // Up to ten attempts with a fixed 1000 ms pause. If all of them throw, the result is
            // whatever list ergebnis held last, starting with the empty list above.
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    // Only one of two fixed column names is put into the SQL text; the flag value
                    // itself is passed as the parameter true. Searches without the compression
                    // flag therefore only see IsOrthopaedie products.
                    string mainSelection = "IsOrthopaedie == ?";
                    if (isMedizinischeKompression)
                    {
                        mainSelection = "IsMedizinischeKompression == ?";
                    }
                    // bei 2.4 wird von echt vielen Stellen noch mit der Kategorie selektiert.
                    if (kategorie.Length > 0)
                    {
                        ergebnis = await Task.Run(async () =>
                        {
                            List<RensanixProdukt> ergebnisTask = null;

                            // Combined category names are matched by the whole name and by each
                            // part, joined with OR. Some names add further patterns: "Knöchel |
                            // Fuss" also matches "Einlagen", and "Kids" also matches "DAFO".
                            // Results come ordered by ProjectCategoryRelationsPosNo.
                            if (kategorie == "Hals | Schulter")
                            {
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND (Kategorie LIKE ? OR Kategorie LIKE ?) ORDER BY ProjectCategoryRelationsPosNo", true, "%Hals%", "%Schulter%");
                            }
                            else if (kategorie == "Finger | Daumen")
                            {
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND (Kategorie LIKE ? OR Kategorie LIKE ? OR Kategorie LIKE ?) ORDER BY ProjectCategoryRelationsPosNo", true, "%Finger | Daumen%", "%Finger%", "%Daumen%");
                            }
                            else if (kategorie == "Leib | Rücken | Leiste")
                            {
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND (Kategorie LIKE ? OR Kategorie LIKE ? OR Kategorie LIKE ? OR Kategorie LIKE ?) ORDER BY ProjectCategoryRelationsPosNo", true, "%Leib | Rücken | Leiste%", "%Leib%", "%Rücken%", "%Leiste%");
                            }
                            else if (kategorie == "Knöchel | Fuss")
                            {
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND (Kategorie LIKE ? OR Kategorie LIKE ? OR Kategorie LIKE ? OR Kategorie LIKE ?) ORDER BY ProjectCategoryRelationsPosNo", true, "%Knöchel | Fuss%", "%Knöchel%", "%Fuss%", "%Einlagen%");
                            }
                            else if (kategorie == "Kids")
                            {
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND (Kategorie LIKE ? OR Kategorie LIKE ?) ORDER BY ProjectCategoryRelationsPosNo", true, "%Kids%", "%DAFO%");
                            }
                            else
                            {
                                // Any other category is a substring LIKE on Kategorie. SQLite's
                                // LIKE ignores case only for ASCII letters, so "knöchel" would not
                                // match "KNÖCHEL".
                                ergebnisTask = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND Kategorie LIKE ? ORDER BY ProjectCategoryRelationsPosNo", true, "%" + kategorie + "%");
                            }
                            // A result that finishes after the source was cancelled is replaced by
                            // an empty list.
                            if (_cancellationTokenSourceSuche.IsCancellationRequested)
                            {
                                return new List<RensanixProdukt>();
                            }

                            return ergebnisTask;
                        }, _cancellationTokenSourceSuche.Token);

                        JKTools.JKLog($"Suche ausgeführt count: {ergebnis.Count.ToString()}, {searchstrings?.ToString()}");

                        if (_cancellationTokenSourceSuche.IsCancellationRequested)
                        {
                            JKTools.JKLog("Suche Cancel 1");
                            return JKSQLSearchFinalizeProdukte(null);
                        }

                        // The category query did not look at search words, so here every word,
                        // starting at index 0, filters the list in memory. Each pass keeps only
                        // the rows that contain its word, which means all words have to match. For
                        // example, with 40 category rows and the words "knie" and "links", the
                        // first pass keeps the rows with "knie" and the second keeps those of them
                        // that also contain "links".
                        if (searchstrings.Count() > 0)
                        {
                            for (int stringindex = 0; stringindex < searchstrings.Count(); stringindex++)
                            {
                                string searchstringtask = searchstrings[stringindex];
                                List<RensanixProdukt> suchergebnistasks = new List<RensanixProdukt>();
                                foreach (var suchergebnis in ergebnis)
                                {
                                    if (_cancellationTokenSourceSuche.Token.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                    if (suchergebnis.SqlSearchContentString.Contains(searchstringtask))
                                    {
                                        suchergebnistasks.Add(suchergebnis);
                                    }
                                    if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                    {
                                        JKTools.JKLog("Suche Cancel 2");
                                        return JKSQLSearchFinalizeProdukte(null);
                                    }
                                }
                                ergebnis = suchergebnistasks;
                            }
                        }

                    }
                    else if (String.IsNullOrEmpty(searchstring))
                    {
                        ergebnis = await Task.Run(async () =>
                        {
                            Stopwatch stopwatch = new Stopwatch();
                            stopwatch.Start();
                            var ergebnisInnen = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} ORDER BY ProductDescriptionFormatted", true);
                            stopwatch.Stop();
                            JKTools.JKLog("SELECT * Fetch Dauer: " + stopwatch.ElapsedMilliseconds.ToString());

                            if (_cancellationTokenSourceSuche.IsCancellationRequested)
                            {
                                return new List<RensanixProdukt>();
                            }

                            return ergebnisInnen;

                        }, _cancellationTokenSourceSuche.Token);
                    }
                    else
                    {
                        // Search text without a category: the first word is matched in SQL with
                        // LIKE, which reduces the rows read from the database. The other words are
                        // applied in memory below.
                        ergebnis = await Task.Run(async () =>
                        {
                            Stopwatch stopwatch = new Stopwatch();
                            stopwatch.Start();
                            var ergebnisInnen = await _connection.QueryAsync<RensanixProdukt>($"SELECT * FROM RensanixProdukt WHERE {mainSelection} AND SqlSearchContentString LIKE ? ORDER BY ProductDescriptionFormatted", true, "%" + searchstrings[0] + "%");
                            stopwatch.Stop();
                            JKTools.JKLog("SELECT * Fetch Dauer: " + stopwatch.ElapsedMilliseconds.ToString());

                            if (_cancellationTokenSourceSuche.IsCancellationRequested)
                            {
                                return new List<RensanixProdukt>();
                            }

                            return ergebnisInnen;

                        }, _cancellationTokenSourceSuche.Token);

                        JKTools.JKLog($"Suche ausgeführt count: {ergebnis.Count.ToString()}, {searchstrings?.ToString()}");

                        if (_cancellationTokenSourceSuche.IsCancellationRequested)
                        {
                            JKTools.JKLog("Suche Cancel 3");
                            return JKSQLSearchFinalizeProdukte(null);
                        }

                        if (searchstrings.Count() > 1)
                        {
                            // Starts at 1 because word 0 was already applied by the LIKE query.
                            // LIKE ignores ASCII case, while Contains here is case-sensitive; the
                            // normalized words are lowercase.
                            for (int stringindex = 1; stringindex < searchstrings.Count(); stringindex++)
                            {
                                string searchstringtask = searchstrings[stringindex];
                                List<RensanixProdukt> suchergebnistasks = new List<RensanixProdukt>();
                                foreach (var suchergebnis in ergebnis)
                                {
                                    if (_cancellationTokenSourceSuche.Token.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                    if (suchergebnis.SqlSearchContentString.Contains(searchstringtask))
                                    {
                                        suchergebnistasks.Add(suchergebnis);
                                    }
                                    if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                    {
                                        JKTools.JKLog("Suche Cancel 4");
                                        return JKSQLSearchFinalizeProdukte(null);
                                    }
                                }
                                ergebnis = suchergebnistasks;
                            }
                        }
                    }

                    // The indication filter runs after whichever branch produced the list. It
                    // keeps rows whose ProjectIndicationsShortText contains the indication, and an
                    // empty indication skips it.
                    if (indikation.Length > 0)
                    {
                        List<RensanixProdukt> indikationTreffer = new List<RensanixProdukt>();
                        foreach (var element in ergebnis)
                        {
                            if (_cancellationTokenSourceSuche.Token.IsCancellationRequested)
                            {
                                break;
                            }
                            if (element.ProjectIndicationsShortText.Contains(indikation))
                            {
                                indikationTreffer.Add(element);
                            }
                            if (_cancellationTokenSourceSuche.IsCancellationRequested)
                            {
                                JKTools.JKLog("Suche Cancel 5");
                                return JKSQLSearchFinalizeProdukte(null);
                            }
                        }
                        ergebnis = indikationTreffer;
                    }
                    ausfuehren = false;
                    // Clears the selection flag on each row. The rows are objects created by this
                    // query, so this only affects what the caller receives.
                    foreach (var item in ergebnis)
                    {
                        item.TableViewProduktSelected = false;
                        if (_cancellationTokenSourceSuche.IsCancellationRequested)
                        {
                            JKTools.JKLog("Suche Cancel 6");
                            return JKSQLSearchFinalizeProdukte(null);
                        }
                    }
                    if (_cancellationTokenSourceSuche.IsCancellationRequested)
                    {
                        JKTools.JKLog("Suche Cancel 7");
                        return JKSQLSearchFinalizeProdukte(null);
                    }
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#103# DB Fehler {fehler.Message}");
                }
            }
            return JKSQLSearchFinalizeProdukte(ergebnis);
        }

        /// <summary>
        /// Looks up a product by primary key. Returns null when no row has that Id, or when all ten
        /// attempts, one second apart, throw.
        /// </summary>
        public async Task<RensanixProdukt> GetRensanixProduktByIDAsync(int id)
        {
            RensanixProdukt ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.Table<RensanixProdukt>().Where(s => s.Id == id).FirstOrDefaultAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#105# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Returns the first product flagged BilderErneutVomServerLaden, or null when none is
        /// flagged. Nothing here clears the flag, so repeated calls return the same row until the
        /// caller saves it with the flag cleared.
        /// </summary>
        public async Task<RensanixProdukt> GetRensanixProduktForPictureUpdate()
        {
            RensanixProdukt ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.Table<RensanixProdukt>().Where(s => s.BilderErneutVomServerLaden == true).FirstOrDefaultAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#158# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        // wird benutzt um zu überprüfen, ob ein Produkt schon in der Datenbank ist
        public async Task<RensanixProdukt> GetRensanixProduktByItemNo(string itemNo)
        {
            RensanixProdukt ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    // With several rows for one ItemNo, the first row SQLite returns is taken,
                    // since no order is given.
                    ergebnis = await _connection.Table<RensanixProdukt>().Where(s => s.ItemNo == itemNo).FirstOrDefaultAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#137# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Looks up by ProductNo, the key that links products to their categories, picture paths
        /// and file entries. DataMigration uses it to match favourites. Returns null when the
        /// product is absent or after ten failed attempts.
        /// </summary>
        public async Task<RensanixProdukt> GetRensanixProduktByProductNo(string productNo)
        {
            RensanixProdukt ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.Table<RensanixProdukt>().Where(s => s.ProductNo == productNo).FirstOrDefaultAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#137# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Removes all category rows linked by the product's ProductNo, with one DeleteAsync per
        /// row. There is no retry: an exception reaches the caller, and rows already deleted stay
        /// deleted.
        /// </summary>
        public async Task DeleteRensanixProduktCategories(RensanixProdukt bp)
        {
            var bpList = await _connection.Table<RensanixProductCategory>().Where(s => s.ProductNoRelationship == bp.ProductNo).ToListAsync();
            foreach(var item in bpList)
            {
                await _connection.DeleteAsync(item);
            }
        }

        /// <summary>
        /// Sets ProductNoRelationship from the product before saving, so the category is linked to
        /// this product whatever it held before. Id 0 or below inserts, otherwise it updates. The
        /// task is returned unawaited and without retry.
        /// </summary>
        public Task AddOrUpdateCategory(RensanixProdukt produkt, RensanixProductCategory category)
        {
            category.ProductNoRelationship = produkt.ProductNo;
            if (category.Id <= 0)
            {
                return _connection.InsertAsync(category);
            }

            else
            {
                return _connection.UpdateAsync(category);
            }
        }

        /// <summary>
        /// Ordered by PosNo. MedKompCategoryText takes the first matching name in this order.
        /// </summary>
        public Task<List<RensanixProductCategory>> GetRensanixProduktCategories(RensanixProdukt produkt)
        {
            return _connection.Table<RensanixProductCategory>().Where(s => s.ProductNoRelationship == produkt.ProductNo).OrderBy(x=>x.PosNo).ToListAsync();
        }

        /// <summary>
        /// Same per-row deletion as for categories, applied to the product's picture path rows,
        /// without retry.
        /// </summary>
        public async Task DeleteRensanixPicturePaths(RensanixProdukt bp)
        {
            var bpList = await _connection.Table<RensanixProductPicturePath>().Where(s => s.ProductNoRelationship == bp.ProductNo).ToListAsync();
            foreach (var item in bpList)
            {
                await _connection.DeleteAsync(item);
            }
        }

        /// <summary>
        /// Links the path to the product's ProductNo, then inserts for Id 0 or below and updates
        /// otherwise.
        /// </summary>
        public Task AddOrUpdatePicturePaths(RensanixProdukt produkt, RensanixProductPicturePath picturePath)
        {
            picturePath.ProductNoRelationship = produkt.ProductNo;
            if (picturePath.Id <= 0)
            {
                return _connection.InsertAsync(picturePath);
            }

            else
            {
                return _connection.UpdateAsync(picturePath);
            }
        }

        public Task<List<RensanixProductPicturePath>> GetRensanixProduktPicturePaths(RensanixProdukt produkt)
        {
            return _connection.Table<RensanixProductPicturePath>().Where(s => s.ProductNoRelationship == produkt.ProductNo).OrderBy(x => x.FileSorting).ToListAsync();
        }

        /// <summary>
        /// Entries whose PictureJpg contains ".svg" are size charts and are left out here.
        /// GetRensanixProduktGroessenTabellenSvgs returns exactly that complement.
        /// </summary>
        public Task<List<RensanixProductFileStorage>> GetRensanixProduktPictures(RensanixProdukt produkt)
        {
            return _connection.Table<RensanixProductFileStorage>().Where(s => s.ProductNoRelationship == produkt.ProductNo && !s.PictureJpg.Contains(".svg")).OrderBy(x => x.PictureSorting).ToListAsync();
        }

        public Task<List<RensanixProductFileStorage>> GetRensanixProduktGroessenTabellenSvgs(RensanixProdukt produkt)
        {
            return _connection.Table<RensanixProductFileStorage>().Where(s => s.ProductNoRelationship == produkt.ProductNo && s.PictureJpg.Contains(".svg")).OrderBy(x => x.PictureSorting).ToListAsync();
        }

        /// <summary>
        /// Deletes every file entry of the product, size charts included, one row at a time and
        /// without retry.
        /// </summary>
        public async Task DeleteRensanixProduktFileStorage(RensanixProdukt produkt)
        {
            var bpList = await _connection.Table<RensanixProductFileStorage>().Where(s => s.ProductNoRelationship == produkt.ProductNo).OrderBy(x => x.PictureSorting).ToListAsync();
            foreach (var item in bpList)
            {
                await _connection.DeleteAsync(item);
            }
        }

        /// <summary>
        /// Same linking and insert-or-update rule as for categories and picture paths.
        /// </summary>
        public Task AddOrUpdateRensanixProductFileStorage(RensanixProdukt produkt, RensanixProductFileStorage picture)
        {
            picture.ProductNoRelationship = produkt.ProductNo;
            if (picture.Id <= 0)
            {
                return _connection.InsertAsync(picture);
            }

            else
            {
                return _connection.UpdateAsync(picture);
            }
        }


        /// <summary>
        /// Inserts when Id is 0 or below, otherwise updates, and returns item.Id afterwards. Ten
        /// attempts, one second apart; 0 is returned if all fail. DataMigration and
        /// AppBundleBrennenDatenUpdate store their changes through this method.
        /// </summary>
        public async Task<int> SaveRensanixProduktAsync(RensanixProdukt item)
        {
            int ergebnis = 0;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    if (item.Id <= 0)
                    {
                        await _connection.InsertAsync(item);
                        ergebnis = item.Id;
                    }
                    else
                    {
                        await _connection.UpdateAsync(item);
                        ergebnis = item.Id;
                    }
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#106# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Null or empty input returns at once. The second argument runs the whole insert in one
        /// transaction. If any row fails, the batch is rolled back and the next attempt inserts all
        /// rows again.
        /// </summary>
        public async Task InsertAllRensanixProdukteAsync(IEnumerable<RensanixProdukt> bortprodukte)
        {
            if (bortprodukte == null || bortprodukte.Count() == 0)
            {
                return;
            }
            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    await _connection.InsertAllAsync(bortprodukte, true);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#107# DB Fehler {fehler.Message}");
                }
            }
        }

        /// <summary>
        /// Same transaction and retry rule as the batch insert, for updates by primary key.
        /// </summary>
        public async Task UpdateAllRensanixProdukteAsync(IEnumerable<RensanixProdukt> bortprodukte)
        {
            if (bortprodukte == null || bortprodukte.Count() == 0)
            {
                return;
            }
            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    await _connection.UpdateAllAsync(bortprodukte, true);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#107# DB Fehler {fehler.Message}");
                }
            }
        }

        /// <summary>
        /// Deletes by primary key and returns the number of deleted rows. That is 0 when the row
        /// was not there or when all attempts failed.
        /// </summary>
        public async Task<int> DeleteRensanixProduktAsync(RensanixProdukt rensanixProdukt)
        {
            var ausfuehren = true;
            var abbruchzaehler = 0;
            int ergebnis = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.DeleteAsync(rensanixProdukt);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#107# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Empties RensanixProdukt with a single statement. Category, picture path and file storage
        /// rows linked by ProductNo remain.
        /// </summary>
        public async Task DeleteAllRensanixProdukteAsync()
        {
            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    await _connection.ExecuteAsync("DELETE FROM RensanixProdukt;");
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#109# DB Fehler {fehler.Message}");
                }
            }
        }

        #endregion RENSANIXProdukt

        #region RENSANIXHaendler

        /// <summary>
        /// Lists every dealer ordered by CustomerPostCode. JKSQLSearchInit(true) cancels a running
        /// search without the 750 ms wait. The tracking event is sent after that step and before
        /// the query.
        /// </summary>
        public async Task<List<RensanixHaendler>> GetRensanixHaendlerAsync()
        {
            List<RensanixHaendler> ergebnis = new List<RensanixHaendler>();

            var jksqlsearchinitsuccess = await JKSQLSearchInit(true);
            if (!jksqlsearchinitsuccess)
            {
                return JKSQLSearchFinalizeHaendler(ergebnis);
            }

            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategorySuchfunktionHaendler, "");

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {

                    ergebnis = await Task.Run(async () =>
                    {
                        var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler ORDER BY CustomerPostCode");

                        if (_cancellationTokenSourceSuche.IsCancellationRequested)
                        {
                            return new List<RensanixHaendler>();
                        }

                        return ergebnisInnen;
                    }, _cancellationTokenSourceSuche.Token);

                    ausfuehren = false;
                    // Clears the selection flag on each returned dealer, as the other dealer
                    // searches do.
                    foreach (var element in ergebnis)
                    {
                        element.TableViewHaendlerSelected = false;
                    }
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#104# DB Fehler {fehler.Message}");
                }
            }
            return JKSQLSearchFinalizeHaendler(ergebnis);
        }

        /// <summary>
        /// Looks up a dealer by primary key. Returns null when the dealer is absent or after ten
        /// failed attempts.
        /// </summary>
        public async Task<RensanixHaendler> GetRensanixHaendlerAsyncWithID(int id)
        {
            RensanixHaendler ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;
                try
                {
                    ergebnis = await _connection.Table<RensanixHaendler>().Where(s => s.Id == id).FirstOrDefaultAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    ausfuehren = true;
                    JKTools.JKLog($"SOLLAZO#201# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Post code region search. plzGebiet is the lower bound and the upper bound is plzGebiet +
        /// 9999, inclusive. Example: 40000 selects codes from 40000 up to 49999. -1 means all
        /// dealers. The selection flags of the result are reset.
        /// </summary>
        public async Task<List<RensanixHaendler>> GetRensanixHaendlerAsync(int plzGebiet)
        {
            // The event is sent before the cancellation step, so it is recorded on every call.
            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategoryHaendlerFuerPlz, plzGebiet.ToString());

            List<RensanixHaendler> ergebnis = new List<RensanixHaendler>();

            var jksqlsearchinitsuccess = await JKSQLSearchInit(true);
            if (!jksqlsearchinitsuccess)
            {
                return JKSQLSearchFinalizeHaendler(ergebnis);
            }

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = null;

                    if (ergebnis == null)
                    {
                        if (plzGebiet != -1)
                        {
                            // CustomerPostCode is text, so the bounds are compared as five-digit text.
                            string plzStart = plzGebiet.ToString("00000");
                            // ToString("00000") pads to five digits, so 3000 gives "03000" and
                            // "12999". Because the comparison is on text, a four-character code
                            // such as "4711" also lies between "40000" and "49999".
                            string plzEnde = (plzGebiet + 9999).ToString("00000");

                            ergebnis = await Task.Run(async () =>
                            {
                                var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE CustomerPostCode >= ? AND CustomerPostCode <= ? ORDER BY CustomerPostCode", plzStart, plzEnde);

                                if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                {
                                    return new List<RensanixHaendler>();
                                }

                                return ergebnisInnen;
                            }, _cancellationTokenSourceSuche.Token);
                        }
                        else
                        {
                            ergebnis = await Task.Run(async () =>
                            {
                                var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler ORDER BY CustomerPostCode");

                                if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                {
                                    return new List<RensanixHaendler>();
                                }

                                return ergebnisInnen;
                            }, _cancellationTokenSourceSuche.Token);
                        }
                    }

                    ausfuehren = false;

                    if (ergebnis == null)
                    {
                        return JKSQLSearchFinalizeHaendler(ergebnis);
                    }

                    foreach (var element in ergebnis)
                    {
                        element.TableViewHaendlerSelected = false;
                    }
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#116# DB Fehler {fehler.Message}");
                }
            }
            return JKSQLSearchFinalizeHaendler(ergebnis);
        }

        /// <summary>
        /// Dealer text search, optionally limited to a post code range as in the overload that
        /// takes only plzGebiet. The event is tracked first, even for empty text. Empty text
        /// returns an empty list without cancelling other searches; otherwise the 750 ms debounce
        /// applies. The first word is matched in SQL, ordered by CustomerName and capped at
        /// SqliteFetchLimit rows. Later words only filter those rows in memory, so a dealer cut off
        /// by the limit is not found even if it matches every word.
        /// </summary>
        public async Task<List<RensanixHaendler>> GetRensanixHaendlerAsync(string searchString, int plzGebiet)
        {
            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategorySuchfunktionHaendler, plzGebiet.ToString() + " " + searchString);

            List<RensanixHaendler> ergebnis = new List<RensanixHaendler>();

            if (searchString == null || searchString.Length == 0)
            {
                return ergebnis;
            }

            var jksqlsearchinitsuccess = await JKSQLSearchInit(false);
            if (!jksqlsearchinitsuccess)
            {
                return JKSQLSearchFinalizeHaendler(ergebnis);
            }

            var ausfuehren = true;
            var abbruchzaehler = 0;

            // Normalizing before the split collapses double spaces, so empty pieces come only from
            // a leading or trailing space.
            searchString = SQLStringNormalizer(searchString);

            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    string[] searchStrings = searchString.Split(new string[] { " " }, StringSplitOptions.None);

                    // An empty first piece ends the search with an empty list. For example, "
                    // meier" splits into "" and "meier".
                    if (searchStrings.Count() == 0 || searchStrings[0].Length == 0)
                    {
                        return JKSQLSearchFinalizeHaendler(ergebnis);
                    }

                    var searchItem = searchStrings[0];
                    ergebnis = null;

                    if (ergebnis == null)
                    {
                        if (plzGebiet != -1)
                        {
                            string plzStart = plzGebiet.ToString("00000");
                            string plzEnde = (plzGebiet + 9999).ToString("00000");

                            ergebnis = await Task.Run(async () =>
                            {
                                // The fetch limit is appended to the SQL text as a number, while
                                // the range bounds and the pattern are passed as parameters.
                                var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE CustomerPostCode >= ? AND CustomerPostCode <= ? AND SqlSearchContentString LIKE ? ORDER BY CustomerName LIMIT " + RensanixSettings.SqliteFetchLimit.ToString(), plzStart, plzEnde, "%" + searchItem + "%");

                                if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                {
                                    return new List<RensanixHaendler>();
                                }

                                return ergebnisInnen;
                            }, _cancellationTokenSourceSuche.Token);
                        }
                        else
                        {
                            var fetchDauer = DateTime.Now;
                            ergebnis = await Task.Run(async () =>
                            {
                                var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE SqlSearchContentString LIKE ? ORDER BY CustomerName LIMIT " + RensanixSettings.SqliteFetchLimit.ToString(), "%" + searchItem + "%");

                                if (_cancellationTokenSourceSuche.IsCancellationRequested)
                                {
                                    return new List<RensanixHaendler>();
                                }

                                return ergebnisInnen;
                            }, _cancellationTokenSourceSuche.Token);
                            JKTools.JKLog("fetchDauer: " + (DateTime.Now - fetchDauer).TotalSeconds.ToString());
                        }
                    }

                    if (searchStrings.Count() != 1)
                    {
                        for (int i = 1; i < searchStrings.Count(); i++)
                        {
                            searchItem = searchStrings[i];
                            var normaleTrefferList = ergebnis;
                            ergebnis = new List<RensanixHaendler>();
                            foreach (var haendler in normaleTrefferList)
                            {
                                if (_cancellationTokenSourceSuche.Token.IsCancellationRequested)
                                {
                                    break;
                                }

                                // An empty later piece, from a trailing space as in "meier ",
                                // keeps every row.
                                if (searchItem.Length > 0)
                                {
                                    if (haendler.SqlSearchContentString.Contains(searchItem))
                                    {
                                        ergebnis.Add(haendler);
                                    }
                                }
                                else
                                {
                                    ergebnis.Add(haendler);
                                }
                            }
                            JKTools.JKLog("Eine Suchtrfferliste sollte noch erstellt werden: " + searchItem);
                        }
                    }

                    ausfuehren = false;

                    if (ergebnis == null)
                    {
                        return JKSQLSearchFinalizeHaendler(ergebnis);
                    }

                    foreach (var element in ergebnis)
                    {
                        element.TableViewHaendlerSelected = false;
                    }
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#239# DB Fehler {fehler.Message}");
                }
            }
            return JKSQLSearchFinalizeHaendler(ergebnis);
        }

        /// <summary>
        /// Same steps as the overload with plzGebiet, without a range: tracking, debounce, the
        /// first word in SQL up to SqliteFetchLimit rows ordered by CustomerName, and later words
        /// in memory.
        /// </summary>
        public async Task<List<RensanixHaendler>> GetRensanixHaendlerAsync(string searchString)
        {
            UserTrackingService.TrackAppEvent(UserTrackingEventCategory.CategorySuchfunktionHaendler, searchString);

            List<RensanixHaendler> ergebnis = new List<RensanixHaendler>();

            if (searchString == null || searchString.Length == 0)
            {
                return ergebnis;
            }

            var jksqlsearchinitsuccess = await JKSQLSearchInit(false);
            if (!jksqlsearchinitsuccess)
            {
                return JKSQLSearchFinalizeHaendler(ergebnis);
            }

            var ausfuehren = true;
            var abbruchzaehler = 0;

            searchString = SQLStringNormalizer(searchString);

            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    string[] searchStrings = searchString.Split(new string[] { " " }, StringSplitOptions.None);

                    if (searchStrings.Count() == 0 || searchStrings[0].Length == 0)
                    {
                        return JKSQLSearchFinalizeHaendler(ergebnis);
                    }

                    var searchItem = searchStrings[0];
                    ergebnis = null;

                    if (ergebnis == null)
                    {
                        var fetchDauer = DateTime.Now;
                        ergebnis = await Task.Run(async () =>
                        {
                            var ergebnisInnen = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE SqlSearchContentString LIKE ? ORDER BY CustomerName LIMIT " + RensanixSettings.SqliteFetchLimit.ToString(), "%" + searchItem + "%");

                            if (_cancellationTokenSourceSuche.IsCancellationRequested)
                            {
                                return new List<RensanixHaendler>();
                            }

                            return ergebnisInnen;
                        }, _cancellationTokenSourceSuche.Token);
                        JKTools.JKLog("fetchDauer: " + (DateTime.Now - fetchDauer).TotalSeconds.ToString());
                    }

                    // Each later word replaces the list with the rows of the previous list that
                    // contain it, so every word has to match.
                    if (searchStrings.Count() != 1)
                    {
                        for (int i = 1; i < searchStrings.Count(); i++)
                        {
                            searchItem = searchStrings[i];
                            var normaleTrefferList = ergebnis;
                            ergebnis = new List<RensanixHaendler>();
                            foreach (var haendler in normaleTrefferList)
                            {
                                if (_cancellationTokenSourceSuche.Token.IsCancellationRequested)
                                {
                                    break;
                                }

                                if (searchItem.Length > 0)
                                {
                                    if (haendler.SqlSearchContentString.Contains(searchItem))
                                    {
                                        ergebnis.Add(haendler);
                                    }
                                }
                                else
                                {
                                    ergebnis.Add(haendler);
                                }
                            }
                            JKTools.JKLog("Eine Suchtrfferliste sollte noch erstellt werden: " + searchItem);
                        }
                    }

                    ausfuehren = false;

                    if (ergebnis == null)
                    {
                        return JKSQLSearchFinalizeHaendler(ergebnis);
                    }

                    foreach (var element in ergebnis)
                    {
                        element.TableViewHaendlerSelected = false;
                    }
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#240# DB Fehler {fehler.Message}");
                }
            }
            return JKSQLSearchFinalizeHaendler(ergebnis);
        }

        /// <summary>
        /// Returns one dealer with needGPSUpdate set. Nothing here clears the flag, so the same
        /// dealer keeps coming back until it is saved with the flag cleared.
        /// </summary>
        public async Task<RensanixHaendler> GetRensanixHaendlerForGPSUpdate()
        {
            List<RensanixHaendler> ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE needGPSUpdate == ? LIMIT 1", true);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#117# DB Fehler {fehler.Message}");
                }
            }

            if (ergebnis.Count > 0)
            {
                return ergebnis[0];
            }

            return null;
        }

        // Diese Funktion wird benutzt um zu überprüfen welche Händler-IDs schon in der DB sind
        public async Task<List<RensanixHaendler>> GetRensanixHaendlerWithCustomerNoAndShipToAddress(string customerNoAndShipToAddress)
        {
            List<RensanixHaendler> ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    // All rows with that key are returned, so more than one entry means
                    // duplicates. An empty list means no dealer is stored under that key.
                    ergebnis = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE CustomerNoAndShipToAddress == ?", customerNoAndShipToAddress);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#150# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Batch insert in one transaction, with retry. Unlike the single-item overload, it does
        /// not check name, post code or city.
        /// </summary>
        public async Task SaveRensanixHaendlerAsync(IEnumerable<RensanixHaendler> rensanixHaendler)
        {
            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    await _connection.InsertAllAsync(rensanixHaendler, true);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#115# DB Fehler {fehler.Message}");
                }
            }
        }

        /// <summary>
        /// Dealers without a name, post code or city are logged and skipped; the method then
        /// returns 1001 and writes nothing. Valid items are inserted for Id 0 or below, otherwise
        /// updated, and their Id is returned. The result is 0 after ten failed attempts.
        /// </summary>
        public async Task<int> SaveRensanixHaendlerAsync(RensanixHaendler item)
        {
            if (String.IsNullOrEmpty(item.CustomerName) || String.IsNullOrEmpty(item.CustomerPostCode) || String.IsNullOrEmpty(item.CustomerCity))
            {
                RensanixKonsole.Instance.Log($"SOLLAZO#224# Händler ID {item.CustomerNo} ungültig und wird ignoriert.");
                return 1001;
            }

            int ergebnis = 0;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    if (item.Id <= 0)
                    {
                        if (String.IsNullOrEmpty(item.CustomerName))
                        {
                            throw new System.NotSupportedException();
                        }
                        await _connection.InsertAsync(item);
                        ergebnis = item.Id;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(item.CustomerName))
                        {
                            throw new System.NotSupportedException();
                        }
                        await _connection.UpdateAsync(item);
                        ergebnis = item.Id;
                    }
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#114# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Deletes every dealer row with the given key and logs when there was none. The method
        /// returns 0 in every case.
        /// </summary>
        public async Task<int> DeleteRensanixHaendlerWithCustomerNoAndShipToAddress(string customerNoAndShipToAddress)
        {
            int ergebnis = 0;

            var ausfuehren = true;
            var abbruchzaehler = 0;
            List<RensanixHaendler> bhList;

            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    // A retry reads the list again, so rows removed by an earlier, failed attempt
                    // are not deleted twice.
                    bhList = await _connection.Table<RensanixHaendler>().Where(u => u.CustomerNoAndShipToAddress == customerNoAndShipToAddress).ToListAsync();

                    foreach (var bh in bhList)
                    {
                        await _connection.DeleteAsync(bh);

                    }

                    if (bhList.Count == 0)
                    {
                        JKTools.JKLog($"SOLLAZO#123# DeleteRensanixHaendlerWithCustomerNoAndShipToAddress Objekt zum löschen nicht gefunden {customerNoAndShipToAddress}");
                    }

                    ausfuehren = false;

                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#122# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Empties RensanixHaendler with one statement, retried like the other writes.
        /// </summary>
        public async Task DeleteAllRensanixHaendlerAsync()
        {
            var ausfuehren = true;
            var abbruchzaehler = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    await _connection.ExecuteAsync("DELETE FROM RensanixHaendler;");
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#110# DB Fehler {fehler.Message}");
                }
            }
        }

        #endregion RENSANIXHaendler

        #region Map

        /// <summary>
        /// Returns up to SqliteFetchLimit dealers whose Latitude and Longitude are both non-zero
        /// and lie strictly between the bounds passed to the placeholders. Rows with either
        /// coordinate exactly 0.0 are left out. If all ten attempts fail, the list stays null and
        /// is turned into an empty list.
        /// </summary>
        public async Task<List<RensanixHaendler>> GetHaendlerForArea(double north, double east, double south, double west, System.Threading.CancellationTokenSource getHaendlerForAreaCancellationTokenSource)
        {
            List<RensanixHaendler> ergebnis = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;

            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.QueryAsync<RensanixHaendler>("SELECT * FROM RensanixHaendler WHERE Latitude != 0.0 AND Longitude != 0.0 AND Latitude > ? AND Longitude > ? AND Latitude < ? AND Longitude < ? LIMIT ?", west, south, east, north, RensanixSettings.SqliteFetchLimit);

                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#199# DB Fehler {fehler.Message}");
                }
            }

            return JKSQLSearchFinalizeHaendler(ergebnis);
        }


        #endregion Map

        #region Favoriten

        /// <summary>
        /// Deletes a dealer by primary key and returns the count of deleted rows. That is 0 when
        /// the dealer is missing or after ten failures.
        /// </summary>
        public async Task<int> DeleteRensanixHaendlerAsync(RensanixHaendler rensanixHaendler)
        {
            var ausfuehren = true;
            var abbruchzaehler = 0;
            int ergebnis = 0;
            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;

                try
                {
                    ergebnis = await _connection.DeleteAsync(rensanixHaendler);
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#111# DB Fehler {fehler.Message}");
                }
            }
            return ergebnis;
        }

        /// <summary>
        /// Lists favourite products sorted by ProductDescriptionFormatted, with the favourite
        /// selection flag cleared. Compression products that are not accessories are reduced to one
        /// per MedKompKategorie, the first in sort order; all others are kept. For example,
        /// favourites A1 and A2 in category "A", B1 in category "B" and one accessory give A1, B1
        /// and the accessory. A null MedKompKategorie is a valid HashSet entry, so such products
        /// also count as one group.
        /// </summary>
        public async Task<List<RensanixProdukt>> GetRensanixFavoritenAsync()
        {
            List<RensanixProdukt> favoritenListe = null;

            var ausfuehren = true;
            var abbruchzaehler = 0;

            while (ausfuehren && abbruchzaehler < 10)
            {
                if (abbruchzaehler > 0)
                {
                    await Task.Delay(1000);
                }

                abbruchzaehler++;
                try
                {
                    favoritenListe = await _connection.Table<RensanixProdukt>().Where(x => x.Favorit == true).OrderBy(d => d.ProductDescriptionFormatted).ToListAsync();
                    ausfuehren = false;
                }
                catch (Exception fehler)
                {
                    JKTools.JKLog($"SOLLAZO#195# DB Fehler {fehler.Message}");
                }
            }
            // Only flags that are set are changed. The objects are the ones just read, so this
            // affects only the returned list, not the database.
            foreach (var produkt in favoritenListe)
            {
                if (produkt.TableViewFavoritSelected == true)
                {
                    produkt.TableViewFavoritSelected = false;
                }
            }


            var uniqueFavoritenListe = new List<RensanixProdukt>();

            var tempKatSet = new HashSet<String>();

            // The foreach has no braces: its body is the whole if/else that follows.
            foreach(var favorit in favoritenListe)

            if(favorit.IsMedizinischeKompression == false || favorit.IsZubehoer == true)
                uniqueFavoritenListe.Add(favorit);
            else
                {
                    if (tempKatSet.Contains(favorit.MedKompKategorie) == false)
                    {
                        tempKatSet.Add(favorit.MedKompKategorie);
                        uniqueFavoritenListe.Add(favorit);
                    }
                }

            return uniqueFavoritenListe;
        }

        #endregion Favoriten

        #region AppBundleBrennen

        /// <summary>
        /// Resets per-product state on every product: the ProduktBilderAusDownloadOrderladen flag
        /// and all favourite fields. Each row is read again by Id and saved on its own. With n
        /// products this means n reads and n writes outside any transaction.
        /// </summary>
        public async Task AppBundleBrennenDatenUpdate()
        {
            var bpList = await GetAllRensanixProdukte(null);
            foreach (var item in bpList)
            {
                var produkt = await GetRensanixProduktByIDAsync(item.Id);
                produkt.ProduktBilderAusDownloadOrderladen = false;
                produkt.Favorit = false;
                produkt.FavoritMarkiert = false;
                produkt.TableViewFavoritSelected = false;
                await SaveRensanixProduktAsync(produkt);
            }
        }

        #endregion AppBundleBrennen
    }
}
