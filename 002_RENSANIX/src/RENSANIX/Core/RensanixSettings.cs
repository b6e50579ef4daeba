/*
 * Holds the app's fixed configuration, category names, category colours and two persisted values
 * that are read and written through the Plugin.Settings store exposed by CrossSettings.Current.
 * The server base URL is read from that store once, cached in a static field, and written back
 * whenever it is changed. The category constants feed two lists, one built fresh on each call
 * depending on a flag of RensanixSingleton and one built lazily and cached, and they drive the
 * switches that pick display text and colours. The glyph replacement methods swap certain capital
 * letters for private-use characters, and the display strings for "Med" and "Medizinische
 * Kompression" carry the character that the NeoTechPro mapping produces for "M".
 */
using System;
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RENSANIX.Core
{
    /// <summary>
    /// Thin typed wrapper over the platform key-value settings store for the internal build number
    /// saved on the device.
    /// </summary>
    public static class Settings
    {
        const string InterneBuildNummerFromSettingsKey = "InterneBuildNummerFromSettingsKey";
        static readonly int InterneBuildNummerFromSettingsDefault = 0;

        /// <summary>
        /// Resolved on every access, so each read or write goes straight to CrossSettings.Current
        /// and nothing is cached here.
        /// </summary>
        private static ISettings AppSettings { get { return CrossSettings.Current; } }

        // Erste interne Buildnummer nach OTA-Update ...
        public static int InterneBuildNummerFromSettings
        {
            get
            {
                // Returns 0 when the key has never been written, so a fresh install reads 0 until
                // a value is stored.
                return AppSettings.GetValueOrDefault(
                    InterneBuildNummerFromSettingsKey, InterneBuildNummerFromSettingsDefault);
            }

            set
            {
                // Overwrites any previous value under the same key.
                AppSettings.AddOrUpdateValue(
                    InterneBuildNummerFromSettingsKey, value);
            }
        }
    }

	public static class RensanixSettings
    {
        /// <summary>
        /// Compile-time number held in the code itself, independent of the value persisted by
        /// Settings.InterneBuildNummerFromSettings.
        /// </summary>
        public const int InterneBuildNummer = 51;

		public const string SettingsKeyRensanixHTTPServer = "SettingsKeyRensanixHTTPServer";
		/// <summary>
		/// Used only when the store holds no value under SettingsKeyRensanixHTTPServer.
		/// </summary>
		const string SettingsDefaultRensanixHTTPServer = "https://app.musterfirma.example/live_xamarin_2021/";
        public static string RensanixHTTPServer
        {
            get
            {
                // The store is read only on the first access. After that the cached field is
                // returned, so a value written to the same key by other code is not seen until the
                // process restarts.
                if (_rensanixHTTPServerPath == null)
                {
                    _rensanixHTTPServerPath =
						Plugin.Settings.CrossSettings.Current.GetValueOrDefault(
							SettingsKeyRensanixHTTPServer, SettingsDefaultRensanixHTTPServer);
                }
                return _rensanixHTTPServerPath;
            }
            set
            {
                // The comparison uses the cached value before any slash is added. Setting "x"
                // while "x/" is cached counts as a change, becomes "x/" again and is written back
                // to the store.
                if (value != _rensanixHTTPServerPath)
                {
                    _rensanixHTTPServerPath = value;
                    // Guarantees a trailing slash so the relative paths below can be appended
                    // directly, e.g. "host/app" becomes "host/app/" and then "host/app/Filme/".
                    if (!_rensanixHTTPServerPath.EndsWith("/", StringComparison.CurrentCulture))
                    {
                        _rensanixHTTPServerPath += "/";
                    }

                    //Sichern der geänderten Settings ...
					Plugin.Settings.CrossSettings.Current.AddOrUpdateValue(
						SettingsKeyRensanixHTTPServer, _rensanixHTTPServerPath);
                }
            }
        }
        /// <summary>
        /// Null means not yet loaded. The getter fills it on first use.
        /// </summary>
        private static string _rensanixHTTPServerPath = null;

		/// <summary>
		/// Each relative path ends with "/", so it can follow RensanixHTTPServer, which also ends
		/// with "/", and be followed by a file name without adding another separator.
		/// </summary>
		public const string RensanixServerPicturePath640x427 = "640x427_px_72ppi_jpg/";
		public const string RensanixServerPicturePath200x200 = "200x200/";
		public const string RensanixServerPicturePathMesspunktAktiven = "Messpunkt_Aktiven/";
		public const string RensanixServerPicturePathMesspunkte = "Messpunkte/";
		public const string RensanixServerFilmePath = "Filme/";
		public const string RensanixServerDokumentePath = "Dokumente/";

		public const string RensanixCompanyName = "Musterfirma GmbH";
		public const string RensanixCompanyStreet = "Musterstraße 1";
		public const string RensanixCompanyPlz = "12345";
		public const string RensanixCompanyCity = "Musterstadt";
		public const string RensanixCompanyPhone = "+49 000 - 0 00 00 0";
		public const string RensanixCompanyFax = "+49 000 - 0 00 00 50";
		public const string RensanixCompanyEMail = "app.admin@musterfirma.example";
		public const double RensanixLatitude = 48.800964;
		public const double RensanixLongitude = 9.389974;
		public const string BingMapsKey = "YOUR_BING_MAPS_KEY";
        public const string DefaultCountry = "Germany";
        /// <summary>
        /// Static rather than const because Environment.NewLine is only known at run time. The
        /// greeting ends with two platform line breaks so the body starts after a blank line.
        /// </summary>
        public static string RensanixEMailAnrede = "Sehr geehrte Damen und Herren," + Environment.NewLine + Environment.NewLine;
		public const string RensanixHaendlerExportProtokollXmlFilename = "haendler_export_protokoll.xml";
		public const string RensanixAppAenderungXmlFilename = "app_aenderung.xml";
		public const string RensanixAppProdukteXmlZipFilename = "app_produkte.xml.zip";
		public const string RensanixAppProdukteXmlFilename = "app_produkte.xml";
		public const string RensanixAppBundleDatenFolder = "bortappbundledaten";
		/// <summary>
		/// Two-digit year and 24-hour clock, with dots between day, month and year and a colon
		/// between hour and minute.
		/// </summary>
		public const string RensanixXMLDateTimeStringFormat = "dd.MM.yy HH:mm";
		public const string DbFilename = "bortdb9.db3";
		public const int SqliteFetchLimit = 500;
		public const string JavaScriptTrennzeichen = "#jk5122#";
		public const string JavaScriptTrennzeichenTable = "#jk5123#";
		public const float FontSizeiPhone = 14;
		public const float FontSizeiPad = 16;
		public static int FontSizeAndroid = 17; // gemeint ist die kleine Textgröße - deprecated
		public const int FontSizeAndroidLarge = 20;
		public const int FontSizeStore = 16;
		// Kategorien ...
		public const string KategorieSelect = "select";
		public const string KategorieSport = "Sport";
		public const string KategorieMed = "Med";
        /// <summary>
        /// Equals "Med" after GlyphReplacementNeoTechPro, which maps "M" to U+E001 and leaves "ed"
        /// alone.
        /// </summary>
        public const string KategorieMedDisplay = "\uE001ed"; // display category should be replaced by Neotechno only shows up in iOS and regards exactly to one character - !fallback iOS 10.0!
		public const string KategorieGeneration = "Generation";
		public const string KategorieKids = "Kids";
		public const string KategorieHals = "Hals";
		public const string KategorieSchulter = "Schulter";
		public const string KategorieEllenbogen = "Ellenbogen";
		public const string KategorieFingerDaumen = "Finger | Daumen";
		public const string KategorieFinger = "Finger";
		public const string KategorieDaumen = "Daumen";
		public const string KategorieHand = "Hand";
		public const string KategorieLeibRueckenLeiste = "Leib | Rücken | Leiste";
		public const string KategorieLeib = "Leib";
		public const string KategorieRuecken = "Rücken";
		public const string KategorieLeiste = "Leiste";
		public const string KategorieKnie = "Knie";
		public const string KategorieKnoechelFuss = "Knöchel | Fuss";
		public const string KategorieKnoechel = "Knöchel";
		public const string KategorieFuss = "Fuss";
		public const string KategorieOtc = "OTC";
		public const string KategorieEinlagen = "Einlagen";
		public const string KategorieOrthopaedie = "KategorieOrthopaedie";
		public const string KategorieZubehoer = "Zubehör";
		public const string KategorieMedizinischeKompression = "Medizinische Kompression";
        /// <summary>
        /// Equals "Medizinische Kompression" with its leading "M" mapped by the NeoTechPro rule.
        /// The lower-case letters stay unchanged.
        /// </summary>
        public const string KategorieMedizinischeKompressionDisplay = "\uE001edizinische Kompression"; // display category should be replaced by Neotechno only shows up in iOS and regards exactly to one character - !fallback iOS 10.0!
        public const string KategorieVital = "VITAL";
		public const string KategorieExtra = "EXTRA";
		public const string KategorieTrend = "TREND";
		public const string Kategorie100 = "100";
		// RensanixColors - May 2019
        public static float[] RensanixFarbeBraun = new float[] {0.447f, 0.1647f, 0.1333f, 1f};
        public static float[] RensanixFarbeSelect = new float[] {0.505f, 0.4f, 0.4f, 1f};
		public static float[] RensanixFarbeSport = new float[] {0.1569f, 0.5882f, 0.4078f, 1f};
        public static float[] RensanixFarbeMed = new float[] {0.5882f, 0.5882f, 0.5882f, 1f};
        public static float[] RensanixFarbeKids = new float[] {1f, 0.7843f, 0.1804f, 1f};
        public static float[] RensanixFarbeDafo = new float[] {1f, 0.8f, 0.1961f, 1f};
        // deprecated Hals/Schulter/Ellenbogen
        public static float[] RensanixFarbeHalsSchulterEllenbogen = new float[] {0.4078f, 0.6196f, 0.8157f, 1f};
		public static float[] RensanixFarbeHals = new float[] {0.4078f, 0.6196f, 0.8157f, 1f};
        public static float[] RensanixFarbeSchulter = new float[] {0.4078f, 0.6196f, 0.8157f, 1f};
        public static float[] RensanixFarbeEllenbogen = new float[] {0.1882353f, 0.42352942f, 0.5568628f, 1f};
		public static float[] RensanixFarbeFingerDaumen = new float[] {0.549f, 0.3882f, 0.6392f, 1f};
		public static float[] RensanixFarbeFinger = new float[] {0.549f, 0.3882f, 0.6392f, 1f};
		public static float[] RensanixFarbeDaumen = new float[] {0.549f, 0.3882f, 0.6392f, 1f};
		public static float[] RensanixFarbeHand = new float[] {0.9098f, 0.349f, 0.2f, 1f};
		public static float[] RensanixFarbeLeibRueckenLeiste = new float[] {0.7803f, 0.1961f, 0.3451f, 1f};
		public static float[] RensanixFarbeLeib = new float[] {0.7803f, 0.1961f, 0.3451f, 1f};
		public static float[] RensanixFarbeRuecken = new float[] {0.7803f, 0.1961f, 0.3451f, 1f};
		public static float[] RensanixFarbeLeiste = new float[] {0.7803f, 0.1961f, 0.3451f, 1f};
		public static float[] RensanixFarbeKnie = new float[] {0.5765f, 0.4431f, 0.3098f, 1f};
		public static float[] RensanixFarbeKnoechelFuss = new float[] {0.1529f, 0.5725f, 0.4f, 1f};
		public static float[] RensanixFarbeKnoechel = new float[] {0.1529f, 0.5725f, 0.4f, 1f};
		public static float[] RensanixFarbeFuss = new float[] {0.1529f, 0.5725f, 0.4f, 1f};
		public static float[] RensanixFarbeOtc = new float[] {0.7059f, 0.7059f, 0.7059f, 1f};
		public static float[] RensanixFarbeGeneration = new float[] {0.3255f, 0.3961f, 0.4824f, 1f};
		public static float[] RensanixFarbeMedizinischeKompression = new float[] {0.48235294f, 0.48235294f, 0.48235294f, 1f};
		public static float[] RensanixFarbeVital = new float[] {0.5058824f, 0.70980394f, 0.13725491f, 1f};
        public static float[] RensanixFarbeExtra = new float[] {0.76862746f, 0.14509805f, 0.20784314f, 1f};
        public static float[] RensanixFarbeTrend = new float[] {0.2901961f, 0.3647059f, 0.5647059f, 1f};
        public static float[] RensanixFarbe100 = new float[] {0.48235294f, 0.48235294f, 0.48235294f, 1f};
        /// <summary>
        /// Six-digit RGB hex forms of four of the float colours, e.g. 0x81 = 129, and 129/255 ≈
        /// 0.5059 matches the red component of RensanixFarbeVital.
        /// </summary>
        public static string RensanixHexFarbeVital = "81b523";
        public static string RensanixHexFarbeExtra = "c42535";
        public static string RensanixHexFarbeTrend = "4a5d90";
        public static string RensanixHexFarbe100 = "7b7b7b";
        public const string KategorieDafoOld = "DAFO";

		// DSGVO
		public const string DsgvoAccepted = "DsgvoAcceptedKey";
		public const string DsgvoCrashReports = "DsgvoCrashReportsKey";
        public const string DsgvoAcceptText = "Bitte lesen und akzeptieren Sie zuerst unsere Datenschutzbestimmungen.";

        /// <summary>
        /// A new list is built on every access, so callers may change it freely. "Alle" is always
        /// the first entry. The flag on RensanixSingleton picks between the compression set and the
        /// general set.
        /// </summary>
        public static List<string> KategorieListe
        {
            get
            {
                // The compression set ends with Zubehör, the category that ColorForCategory maps
                // to brown.
                if (RensanixSingleton.Instance.BereichMedizinischeKompression)
                {
					return new List<string>() {"Alle", RensanixSettings.KategorieVital,
						RensanixSettings.KategorieExtra, RensanixSettings.KategorieTrend,
						RensanixSettings.Kategorie100, RensanixSettings.KategorieZubehoer};
                }
                else
                {
					// Uses the single sub-categories (Finger, Daumen, Leib …) rather than the
					// combined "A | B" names used by HauptKategorieListe.
					return new List<string>() {"Alle", RensanixSettings.KategorieSelect,
						RensanixSettings.KategorieSport, RensanixSettings.KategorieGeneration,
						RensanixSettings.KategorieMed, RensanixSettings.KategorieKids,
						RensanixSettings.KategorieHals, RensanixSettings.KategorieSchulter,
						RensanixSettings.KategorieEllenbogen, RensanixSettings.KategorieFinger,
						RensanixSettings.KategorieDaumen, RensanixSettings.KategorieHand,
						RensanixSettings.KategorieLeib, RensanixSettings.KategorieRuecken,
						RensanixSettings.KategorieLeiste, RensanixSettings.KategorieKnie,
						RensanixSettings.KategorieKnoechel, RensanixSettings.KategorieFuss,
						RensanixSettings.KategorieOtc, RensanixSettings.KategorieZubehoer};
                }
            }
        }

        /// <summary>
        /// Maps the two categories that have glyph display forms to those forms. Any other string,
        /// including null and unknown names, is returned unchanged. For example, "Med" returns
        /// KategorieMedDisplay and "Knie" returns "Knie".
        /// </summary>
        public static string DisplayKategorie(string kategorieGewaehlt)
        {
            switch (kategorieGewaehlt)
            {
                // Displaying string for Med glyph ...
                case KategorieMed:
                    {
                        return KategorieMedDisplay;
                    }
                // Displaying string for MedKom glyph ...
                case KategorieMedizinischeKompression:
                    {
                        return KategorieMedizinischeKompressionDisplay;
                    }
                default:
                    {
                        return kategorieGewaehlt;
                    }
            }
        }

		/// <summary>
		/// Null means not yet built. The getter rebuilds the default list on the next read.
		/// </summary>
		private static List<string> _hauptkategorieListe = null;
		public static List<string> HauptKategorieListe
		{
			get
			{
				// Built once and then shared: every caller gets the same instance, so changes to
				// its contents are seen by all callers.
				if (_hauptkategorieListe == null)
				{
					_hauptkategorieListe = new List<string>();
					_hauptkategorieListe.Add(RensanixSettings.KategorieSelect);
					_hauptkategorieListe.Add(RensanixSettings.KategorieSport);
					_hauptkategorieListe.Add(RensanixSettings.KategorieGeneration);
					_hauptkategorieListe.Add(RensanixSettings.KategorieMed);
					_hauptkategorieListe.Add(RensanixSettings.KategorieKids);
					_hauptkategorieListe.Add(RensanixSettings.KategorieHalsSchulter);
					_hauptkategorieListe.Add(RensanixSettings.KategorieEllenbogen);
					_hauptkategorieListe.Add(RensanixSettings.KategorieFingerDaumen);
					_hauptkategorieListe.Add(RensanixSettings.KategorieHand);
					_hauptkategorieListe.Add(RensanixSettings.KategorieLeibRueckenLeiste);
					_hauptkategorieListe.Add(RensanixSettings.KategorieKnie);
					_hauptkategorieListe.Add(RensanixSettings.KategorieKnoechelFuss);
					_hauptkategorieListe.Add(RensanixSettings.KategorieOtc);
				}
				return _hauptkategorieListe;
			}
			// Replaces the cached list. Assigning null makes the next read rebuild the default
			// thirteen entries.
			set
			{
				_hauptkategorieListe = value;
			}
		}

		/// <summary>
		/// Declared after its use in HauptKategorieListe, which is fine because the value of a
		/// const is fixed at compile time.
		/// </summary>
		public const string KategorieHalsSchulter = "Hals | Schulter";

        // New colors for medKom category
        public static string HexColorForCategory(string category)
        {
            // The match is exact and case-sensitive. Zubehör, "100" and every unknown or null
            // category all return "7b7b7b".
            switch (category)
            {
                case KategorieVital:
                    {
                        return RensanixHexFarbeVital;
                    }
                case KategorieExtra:
                    {
                        return RensanixHexFarbeExtra;
                    }
                case KategorieTrend:
                    {
                        return RensanixHexFarbeTrend;
                    }
                case Kategorie100:
                    {
                        return RensanixHexFarbe100;
                    }
                case KategorieZubehoer:
                    {
                        return RensanixHexFarbe100;
                    }
                default:
                    {
                        return RensanixHexFarbe100;
                    }
            }
        }

        /// <summary>
        /// Unlike HexColorForCategory, Zubehör gets RensanixFarbeBraun here. Unmatched or null
        /// categories get the grey RensanixFarbeMedizinischeKompression, whose components equal
        /// those of RensanixFarbe100.
        /// </summary>
        public static float[] ColorForCategory(string category)
        {
            switch (category)
            {
                case KategorieVital:
                    {
                        return RensanixFarbeVital;
                    }
                case KategorieExtra:
                    {
                        return RensanixFarbeExtra;
                    }
                case KategorieTrend:
                    {
                        return RensanixFarbeTrend;
                    }
                case Kategorie100:
                    {
						return RensanixFarbe100;
                    }
                case KategorieZubehoer:
                    {
                        return RensanixFarbeBraun;
                    }
                default:
                    {
                        return RensanixFarbeMedizinischeKompression;
                    }
            }
        }

		/// <summary>
		/// Only the capitals N, M and W are replaced, and lower-case letters stay as they are. The
		/// replacement characters are none of these letters, so the order of the three calls does
		/// not affect the result. For example, "NEW" becomes U+E002, "E", U+E007. A null argument
		/// throws NullReferenceException.
		/// </summary>
		public static string GlyphReplacementNeoTechPro(String replaceHere)
		{
			// Glyph replacement neo tech pro
			replaceHere = replaceHere.Replace("N", "\uE002");
			replaceHere = replaceHere.Replace("M", "\uE001");
			replaceHere = replaceHere.Replace("W", "\uE007");
			return replaceHere;
		}

		/// <summary>
		/// Same letters as the Pro variant but a different mapping: here "M" becomes U+E002, which
		/// the Pro variant uses for "N". Text therefore has to be converted with the variant that
		/// matches the font in use. The display constants above follow the Pro mapping.
		/// </summary>
		public static string GlyphReplacementNeoTechStd(String replaceHere)
		{
			// Glyph replacement neo tech std
			replaceHere = replaceHere.Replace("N", "\uE003");
			replaceHere = replaceHere.Replace("M", "\uE002");
			replaceHere = replaceHere.Replace("W", "\uE005");
			return replaceHere;
		}
	}
}
