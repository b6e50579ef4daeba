namespace Geocoding.Microsoft
{
    /// <summary>
    /// Declaration order gives High 0, Medium 1, Low 2, Unknown 3; parsing the service's text
    /// response relies on these names matching exactly.
    /// </summary>
    public enum ConfidenceLevel
    {
        High,
        Medium,
        Low,
        /// <summary>
        /// Unknown is open-ended, so any new value the service returns should be treated like
        /// Unknown instead of being rejected.
        /// </summary>
        Unknown
        //¬High	¬An exact match or high confidence in the returned answer(s). Example: typing "main street seattle" returns main street in seattle with confidence = high. This is because Main Street is known to our data as the most common to this pair of street and city	¬ 
        //¬Medium	¬A likely match or medium confidence in the returned answer(s).Example: typing "200 seattle" (missing street name) returns housenumber 200 in Seattle at LOW confidence †

        //¬Low	¬A low matching score or low confidence in the returned answer(s). Example: typing "commerc " (without street type) returns a match for commerce or commercial with a LOW confidence†
        //¬Unknown	¬An unknown confidence in the returned answer(s). This value is open-ended where clients should not anticipate more/different values to be given out in the future
    }
}
