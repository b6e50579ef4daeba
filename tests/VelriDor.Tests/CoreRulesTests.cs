/*
 * Unit tests of the RENSANIX core rules, run straight against the shared RensanixSingleton and a
 * repository opened through CoreHost, with no screen involved. Two helpers build products in
 * memory: Produkt fills the fields the rules read, and Kompression adds the compression flags on
 * top, one flag per line name. The facts share state through the singleton, RensanixSettings and
 * the repository. The assertions pin exact strings, orders and counts, so any change to name
 * wrapping, mail bodies, sorting, filtering or searching shows up here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MimeNia;
using MimeNia.Model;
using RENSANIX.Core;
using RENSANIX.Core.Model;
using SOLLAZO;
using Xunit;

namespace VelriDor.Tests
{
    /// <summary>
    /// Belongs to the xUnit collection "App", so these facts never run in parallel with the other
    /// classes that touch the same singleton and settings.
    /// </summary>
    [Collection("App")]
    public class CoreRulesTests
    {
        /// <summary>
        /// Every call goes to the one process-wide instance rather than to a fresh object for each
        /// fact.
        /// </summary>
        static RensanixSingleton Core => RensanixSingleton.Instance;

        /// <summary>
        /// Fills only the fields these rules read. ProductNo is "P" plus the item number, so 1001
        /// gives P1001. posNo becomes ProjectCategoryRelationsPosNo, and the orders asserted below
        /// follow it.
        /// </summary>
        static RensanixProdukt Produkt(string itemNo, string name, string anzeige, int posNo = 0, string indikationen = "")
        {
            return new RensanixProdukt { ItemNo = itemNo, ProductNo = "P" + itemNo, ProductDescriptionFormatted = name, AnzeigeKategorie = anzeige, ProjectCategoryRelationsPosNo = posNo, ProjectIndicationsShortText = indikationen };
        }

        /// <summary>
        /// Name is the line plus the item number, and the display category is the line itself. Each
        /// flag compares linie with a different name, so at most one of them is true.
        /// </summary>
        static RensanixProdukt Kompression(string itemNo, string linie, int posNo = 0)
        {
            var p = Produkt(itemNo, linie + " " + itemNo, linie, posNo);
            p.IsMedizinischeKompression = true;
            p.IsVital = linie == "VITAL"; p.IsExtra = linie == "EXTRA"; p.IsTrend = linie == "TREND"; p.Is100 = linie == "100"; p.IsZubehoer = linie == "Zubehör";
            return p;
        }

        [Fact]
        public void ProductNamesWrapOntoTwoBalancedLines()
        {
            // A name that fits stays as one entry, and an empty name gives one empty line rather
            // than an empty array.
            Assert.Equal(new[] { "Kniebandage" }, Core.ProduktNameStringArrayZeilen("Kniebandage", 2f));
            Assert.Equal(new[] { "" }, Core.ProduktNameStringArrayZeilen("", 2f));
            // 39 characters a row at density 2: a 45-character name is balanced, the first line
            // ending once it passes 60 % of the row, and a hyphen is a break point.
            Assert.Equal(new[] { "Aktive Knie-Bandage mit", "Silikonring und Gurt" }, Core.ProduktNameStringArrayZeilen("Aktive Knie-Bandage mit Silikonring und Gurt", 2f));
            // Here the break comes after the hyphen inside the compound word, and the hyphen stays
            // at the end of the first line.
            Assert.Equal(new[] { "Aktive Kniegelenkorthesen-", "Bandage mit Silikonring" }, Core.ProduktNameStringArrayZeilen("Aktive Kniegelenkorthesen-Bandage mit Silikonring", 2f));
            // At density 3 the row holds 48 characters, so the same name stays on one line.
            Assert.Single(Core.ProduktNameStringArrayZeilen("Aktive Knie-Bandage mit Silikonring und Gurt", 3f));
        }

        [Fact]
        public void FavouritesTextMailGroupsByCategoryAndLeavesOutMissingFields()
        {
            // An empty list gives an empty body, with no heading and no blank lines.
            Assert.Equal("", Core.FavoritenEmailBodyErzeugenText(new List<RensanixProdukt>()));
            var knie = Produkt("1001", "Kniebandage", "Knie", 2);
            knie.PosNoGermany = "05.04.02.1000"; knie.OnlineShopLink = "https://shop.example/1001";
            var hals = Produkt("2001", "Halskrawatte", "Hals | Schulter", 1);
            hals.HealthInsuranceCodeDescription = "Hilfsmittel";
            var text = Core.FavoritenEmailBodyErzeugenText(new List<RensanixProdukt> { knie, hals });
            var nl = Environment.NewLine;
            // Each group is the category, a blank line, the name and the article number. Fields
            // left unset add no line, while the insurance text adds one.
            Assert.StartsWith("Hals | Schulter" + nl + nl + "Halskrawatte" + nl + "Art. Nr. 2001" + nl + "Hilfsmittel" + nl, text);
            Assert.Contains("Knie" + nl + nl + "Kniebandage" + nl + "Art. Nr. 1001" + nl + "Pos. Nr. 05.04.02.1000" + nl + "https://shop.example/1001" + nl, text);
            // Neither product has a previous position number, so no "Bisher" text is written.
            Assert.DoesNotContain("Bisher", text);
        }

        [Fact]
        public async Task FavouritesHtmlMailFillsTheTemplateForEachProduct()
        {
            // Opens the repository so that picture records can be stored. The server address set
            // here is the prefix of the image URL expected below.
            var repo = CoreHost.OpenRepository();
            RensanixSettings.RensanixHTTPServer = "http://127.0.0.1:9/";
            var mitBild = Produkt("1001", "Kniebandage", "Knie");
            mitBild.PosNoGermany = "05.04"; mitBild.PosNoGermanyPrev = "05.03"; mitBild.OnlineShopLink = "https://shop.example/1001";
            // Only 1001 gets a picture record. Its expected URL is the server address, then the
            // 200x200 folder, then the JPG name.
            await repo.AddOrUpdateRensanixProductFileStorage(mitBild, new RensanixProductFileStorage { PictureJpg = "knie.jpg", PictureSorting = 1 });
            var ohneBild = Produkt("1002", "Knieorthese", "Knie");
            var html = await Core.FavoritenEmailBodyErzeugenHtml(new List<RensanixProdukt> { mitBild, ohneBild });
            Assert.Contains("http://127.0.0.1:9/200x200/knie.jpg", html);
            // A previous position number adds "(Bisher ...)" after the current one.
            Assert.Contains("<br/>Pos. Nr. 05.04<br/>(Bisher 05.03)", html);
            Assert.Contains("1002", html);
            // Without a picture the placeholder stays, as the code says.
            Assert.Single(html.Split("kImagePath").Skip(1));
            // The article and text placeholders are replaced for both products.
            Assert.DoesNotContain("kItem_No", html);
            Assert.DoesNotContain("kMainText", html);
        }

        [Fact]
        public void IndicationListIsUniqueSortedAndSearchedByAllWords()
        {
            // The expected list shows the entries split at "</P>". "Arthrose im Knie" appears in
            // both products but is listed once, and the result is sorted.
            var liste = Core.IndikationsListeErstellen(new List<RensanixProdukt>
            {
                Produkt("1", "a", "Knie", 0, "Meniskusreizung</P>Arthrose im Knie</P>"),
                Produkt("2", "b", "Knie", 0, "Arthrose im Knie</P>Bänderschwäche"),
            });
            Assert.Equal(new[] { "Arthrose im Knie", "Bänderschwäche", "Meniskusreizung" }, liste);
            // Matching ignores case, and every word must occur in the entry in any order, so "knie
            // ARTH" finds only the arthrosis entry.
            Assert.Equal(new[] { "Arthrose im Knie" }, Core.IndikationsListeDurchsuchen(liste, "knie ARTH"));
            // No entry holds both "knie" and "meniskus", so the result is empty even though each
            // word alone matches an entry.
            Assert.Empty(Core.IndikationsListeDurchsuchen(liste, "knie meniskus"));
        }

        [Fact]
        public void MedKompFilteringKeepsOneRowPerLineAndEveryAccessory()
        {
            var ergebnis = Core.MedKompFiltering(new List<RensanixProdukt>
            {
                Kompression("6111", "VITAL", 5), Kompression("6211", "VITAL", 5), Kompression("7111", "EXTRA", 3),
                Kompression("9001", "Zubehör", 4), Kompression("9002", "Zubehör", 4), Produkt("1001", "Kniebandage", "Knie", 1),
            });
            // The two VITAL products collapse into one row, 6111, while both accessories stay. The
            // rows follow position numbers 1, 3, 4, 4, 5.
            Assert.Equal(new[] { "1001", "7111", "9001", "9002", "6111" }, ergebnis.Select(p => p.ItemNo));
            // The row standing for the VITAL line gets the compression table layout, and an
            // accessory does not.
            Assert.True(ergebnis.Single(p => p.ItemNo == "6111").TableViewLayoutMedKomp);
            Assert.False(ergebnis.Single(p => p.ItemNo == "9001").TableViewLayoutMedKomp);
        }

        [Fact]
        public void CategoryColoursFollowTheDisplayCategory()
        {
            // Assert.Same checks that the very array from the settings is returned, so the
            // combined category and the single one share one object.
            Assert.Same(RensanixSettings.RensanixFarbeHalsSchulterEllenbogen, Core.RensanixFarbeFuerKategorie("Hals | Schulter"));
            Assert.Same(RensanixSettings.RensanixFarbeHalsSchulterEllenbogen, Core.RensanixFarbeFuerKategorie("Schulter"));
            Assert.Same(RensanixSettings.RensanixFarbeVital, Core.RensanixFarbeFuerKategorie("VITAL"));
            // A null category gets a fixed RGBA array, compared by value.
            Assert.Equal(new[] { 0.505f, 0.405f, 0.4f, 1f }, Core.RensanixFarbeFuerKategorie(null));
        }

        [Fact]
        public void CompressionLineSplitsItsProductsIntoFormsToesAndColours()
        {
            // The products are given out of item order, and FirstProduct below shows that the line
            // sorts them.
            var linie = new RensanixProduktMedKomp(new List<RensanixProdukt> { Kompression("6121", "VITAL"), Kompression("6111", "VITAL"), Kompression("6211", "VITAL") });
            Assert.Equal("VITAL", linie.Category);
            Assert.Equal(RensanixSettings.RensanixHexFarbeVital, linie.HexColor);
            // Entries come sorted by item number, each followed by the text for its toe.
            Assert.Equal(new[] { "6111 offene Spitze", "6121 geschlossene Spitze" }, linie.ArtikelNummern(MedKompFormType.AD));
            Assert.Equal(new[] { "6211 offene Spitze" }, linie.ArtikelNummern(MedKompFormType.AG));
            // A form the line has no product for gives a single "n/a" entry rather than an empty
            // list.
            Assert.Equal(new[] { "n/a" }, linie.ArtikelNummern(MedKompFormType.AT));
            Assert.Equal("6111", linie.FirstProduct.ItemNo);
            // The VITAL line offers five colours, while the 100 line offers only natural and
            // black.
            Assert.Equal(5, linie.MedKompColors.Count);
            Assert.Equal(new[] { MedKompColor.Natur, MedKompColor.Schwarz }, new RensanixProduktMedKomp(new List<RensanixProdukt> { Kompression("5111", "100") }).MedKompColors);
        }

        [Fact]
        public void EmbeddedResourceStreamIsReadableFromItsStart()
        {
            const string name = "MimeNia.EmbeddedResources.dsgvo.txt";
            // The stream from the loader must start at position 0: read to its end, it gives the
            // same text as the text loader.
            Assert.Equal(EmbeddedResourceLoader.LoadTextFromEmbeddedResource(name), new StreamReader(EmbeddedResourceLoader.LoadStreamFromEmbeddedResource(name)).ReadToEnd());
        }

        [Fact]
        public void CompressionLayoutsCarryTheFieldsOfTheProductLayout()
        {
            // Sets up the repository, the active platform and the encoder that the layout calls
            // below run with.
            CoreHost.OpenRepository();
            JKTools.JKAktivePlattform = JKTools.JKAktivePlattformDroid;
            JKEncoderManager.Encoder = new JKEncoder();
            var p = Kompression("6111", "VITAL");
            // Fields are separated by "#jk5123#". Both compression layouts must give as many
            // fields as the general product layout.
            var felder = p.HtmlJavaScriptLayout1ArgumentAsString(17, false, 80, "VITAL").Split("#jk5123#");
            foreach (var layout in new[] { p.HtmlJavaScriptLayoutMedizinischeKompressionProduktmerkmale(17, 80), p.HtmlJavaScriptLayoutMedizinischeKompressionIndikationen(17, 80) })
                Assert.Equal(felder.Length, layout.Split("#jk5123#").Length);
        }

        [Fact]
        public async Task SearchesSelectTheirGroupAndRegionAndASupersededSearchGivesNothing()
        {
            var repo = CoreHost.OpenRepository();
            var hals = Produkt("2001", "Halskrawatte", "Hals");
            hals.Kategorie = "Hals"; hals.IsOrthopaedie = true; hals.SqlSearchContentString = "halskrawatte";
            var schulter = Kompression("6911", "VITAL");
            schulter.Kategorie = "Schulter"; schulter.SqlSearchContentString = "schulter";
            await repo.SaveRensanixProduktAsync(hals);
            await repo.SaveRensanixProduktAsync(schulter);
            // Filtering by the combined group "Hals | Schulter" returns only the orthopaedic item
            // 2001, not the compression product filed under Schulter.
            Assert.Equal(new[] { "2001" }, (await repo.GetRensanixProdukteAsync("", "Hals | Schulter", "", 0)).Select(x => x.ItemNo));

            // The first search is started but not awaited. A second search starts 200 ms later and
            // supersedes it.
            var erste = repo.GetRensanixProdukteAsync("hals", "", "", 0);
            await Task.Delay(200);
            Assert.Single(await repo.GetRensanixProdukteAsync("halskr", "", "", 0));
            // Although "hals" matches the stored product, the superseded search ends with an empty
            // list.
            Assert.Empty(await erste);

            // Four dealers on the edges of the 4xxxx range: 39999 and 50000 lie outside it, 40000
            // and 49999 inside.
            foreach (var plz in new[] { "39999", "40000", "49999", "50000" })
                await repo.SaveRensanixHaendlerAsync(new RensanixHaendler { CustomerNoAndShipToAddress = plz, CustomerName = "Händler " + plz, CustomerPostCode = plz, CustomerCity = "Stadt", SqlSearchContentString = "haendler " + plz });
            // Region 40000 selects postcodes 40000 to 49999, both without and with a search text.
            Assert.Equal(new[] { "40000", "49999" }, (await repo.GetRensanixHaendlerAsync(40000)).Select(h => h.CustomerPostCode));
            Assert.Equal(new[] { "40000", "49999" }, (await repo.GetRensanixHaendlerAsync("haendler", 40000)).Select(h => h.CustomerPostCode));
            // Region 0 covers only 0xxxx postcodes, so none of these dealers comes back even
            // though all of them match the text.
            Assert.Empty(await repo.GetRensanixHaendlerAsync("haendler", 0));
        }

        [Fact]
        public async Task RepeatedXmlReadingMakesNoNewAssemblies()
        {
            // Each call reads a new stream holding one empty protocol element under Root.
            Task<List<PIM_XML_Export_Protocol>> Lesen() => RensanixXMLReader.RensanixXmlReader_PIM_XML_Export_Protocol(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Root><PIM_XML_Export_Protocol/></Root>")), "Root", "test");
            // The first read runs before counting, so anything built once on first use is left out
            // of the count.
            await Lesen();
            var vorher = AppDomain.CurrentDomain.GetAssemblies().Count(a => a.IsDynamic);
            Assert.Single(await Lesen());
            // A dynamic assembly made on each read would raise this count after the second read.
            Assert.Equal(vorher, AppDomain.CurrentDomain.GetAssemblies().Count(a => a.IsDynamic));
        }
    }
}
