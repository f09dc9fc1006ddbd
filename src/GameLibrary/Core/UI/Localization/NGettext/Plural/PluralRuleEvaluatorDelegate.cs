namespace GameLibrary.Core.UI.Localization.NGettext.Plural
{
    /// <summary>
    /// A delegate type for getting the index for a specific plural form.
    /// </summary>
    /// <param name="number">The quantifier value to check.</param>
    /// <returns>The index for the plural form for the specified number.</returns>
    public delegate int PluralRuleEvaluatorDelegate(long number);
}
