namespace Jk.Helpers
{
    /// <summary>
    /// Fixed texts of the product page.
    /// </summary>
    public static class RensanixConstants
    {
        /// <summary>
        /// Second argument of Layout1 on the product detail page, after the mail salutation.
        /// </summary>
        public const string EMailMitbringselText = "Bitte bringen Sie diese Produktinformation zu Ihrem Termin im Sanitätsfachhandel mit.";
    }
}
