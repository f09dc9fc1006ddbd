namespace GameLibrary.Core.UI.Localization.NGettext.Plural
{
    /// <summary>
    /// An interface used to check plural forms of messages. Use
    /// <see cref="IPluralRuleGenerator"/> to generate an implementation of this
    /// interface.
    /// </summary>
    public interface IPluralRule
    {
        /// <summary>
        /// The number of plural forms.
        /// </summary>
        int NumPlurals { get; }

        /// <summary>
        /// Get the index for the plural form.
        /// </summary>
        /// <param name="number">the quantifier value to check</param>
        /// <returns>The index for the plural form for the given quantifier.</returns>
        int Evaluate(long number);
    }
}
