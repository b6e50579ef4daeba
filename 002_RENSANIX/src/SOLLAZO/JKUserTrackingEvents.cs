/*
 * Maps article category codes to analytics event category names. UserTrackingEventCategory exposes
 * each name as a static read-only property. UserTrackingRensanix returns one of three of them for
 * a given category: product lines, joint areas or undefined.
 */
using System;
using System.Collections.Generic;

namespace SOLLAZO
{
    /// <summary>
    /// Instances carry no data; each static getter returns the same fixed literal on every call.
    /// </summary>
    public struct UserTrackingEventCategory
    {
        public static string CategoryUnternavigationsleiste { get { return "Unternavigationsleiste"; } }

        public static string CategoryProduktlinien { get { return "Produktlinien"; } }

        public static string CategoryGelenkbereiche { get { return "Gelenkbereiche"; } }

        public static string CategorySuchfunktionProdukte { get { return "SuchfunktionProdukte"; } }

        public static string CategoryProduktZugriff { get { return "ProduktZugriff"; } }

        public static string CategoryProduktWebshoplink { get { return "ProduktWebshoplink"; } }

        public static string CategoryProduktFavorit { get { return "ProduktFavorit"; } }

        public static string CategoryProduktFilm { get { return "ProduktFilm"; } }

        public static string CategoryProduktDokument { get { return "ProduktDokument"; } }

        public static string CategorySuchfunktionHaendler { get { return "SuchfunktionHaendler"; } }

        public static string CategoryHaendlerZugriff { get { return "HaendlerZugriff"; } }

        public static string CategoryHaendlerFuerPlz { get { return "HaendlerFuerPlz"; } }

        public static string CategoryUndefiniert { get { return "Undefiniert"; } }
    }

    public class UserTrackingRensanix
    {

        /// <summary>
        /// Matching is exact and case-sensitive: "Med" gives Produktlinien, while "med" or " Med"
        /// gives Undefiniert. Product lines are checked before joint areas, and null or empty input
        /// returns Undefiniert before any list is built.
        /// </summary>
        public static string GoogleAnalyticsEventCategoryForRensanixKategorie(string kategorie)
        {
            if (String.IsNullOrEmpty(kategorie))
            {
                return UserTrackingEventCategory.CategoryUndefiniert;
            }

            //Kategorien sind Strings kodiert wie in der Datei katart.txt gegeben. Sie sind Werte für die Hauptgruppierung zu den einzelnen Artikeln.

            List<string> produktlinienVorkommenNeu = new List<string>();
            // Both lists are rebuilt on every call.
            produktlinienVorkommenNeu.Add("OTC");
            produktlinienVorkommenNeu.Add("Med");
            produktlinienVorkommenNeu.Add("Kids");
            produktlinienVorkommenNeu.Add("Sport");
            produktlinienVorkommenNeu.Add("select");
            produktlinienVorkommenNeu.Add("Kids");
            produktlinienVorkommenNeu.Add("Generation");


            // A combined area matches only as the whole string: "Knie" and "Finger | Daumen"
            // match, but "Daumen | Finger" does not.
            List<string> gelenkeGestalted = new List<string>
            {
                "Hals | Schulter", "Hals", "Schulter", "Ellenbogen", "Finger | Daumen", "Finger", "Daumen", "Hand", "Leib | Rücken | Leiste", "Leib", "Rücken", "Leiste", "Knie", "Knöchel | Fuss", "Knöchel", "Fuss"
            };

            if (produktlinienVorkommenNeu.Contains(kategorie))
            {
                return UserTrackingEventCategory.CategoryProduktlinien;
            }
            else if (gelenkeGestalted.Contains(kategorie))
            {
                return UserTrackingEventCategory.CategoryGelenkbereiche;
            }
            else
            {
                return UserTrackingEventCategory.CategoryUndefiniert;
            }
            
        }
    }
}
