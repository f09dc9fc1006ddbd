namespace GameLibrary.Core.UI.Localization.NGettext.Plural
{
    /// <summary>
    /// Defines an interface for providing a plural rule implementation with
    /// pluralization rule text.
    /// </summary>
    public interface IPluralRuleTextParser : IPluralRuleGenerator
    {
        /// <summary>
        /// Sets the plural rule text.
        /// </summary>
        /// <param name="pluralRuleText">The plural rule text.</param>
        void SetPluralRuleText(string pluralRuleText);
    }
}
