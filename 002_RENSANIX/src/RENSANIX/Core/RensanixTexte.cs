/*
 * Defines German UI strings as compile-time constants for alerts, buttons and view titles.
 */
namespace RENSANIX.Core
{
    /// <summary>
    /// Because these are const values, they are copied into every assembly that uses them when it
    /// is compiled.
    /// </summary>
    public class RensanixTexte
    {
    public const string T_AlertViewNeueInhalteTitel = "Neue Inhalte verfügbar";
    public const string T_AlertViewNeueInhalteText =
        "Möchten Sie die neuen Inhalte jetzt laden?";
    public const string T_Indikationen = "Indikationen";
    public const string T_EigenerStandort = "Eigener Standort";
    public const string T_Haendlerverzeichnis = "Händlerverzeichnis";
    public const string T_Exportieren = "Exportieren";
    public const string T_Bearbeiten = "Bearbeiten";
    public const string T_Karte = "Karte";
    public const string T_AlleAbwaehlen = "Alle abwählen";
    public const string T_AlleAuswaehlen = "Alle auswählen";
    public const string T_Email = "E-Mail";
    public const string T_Entfernen = "Entfernen";
    }
}
