using System.Globalization;

namespace GameLibrary.Core.UI.Localization.NGettext.Plural
{
    /// <summary>
    /// Defines an interface for generating a plural rule evaluator based on
    /// culture info.
    /// </summary>
    public interface IPluralRuleGenerator
    {
        /// <summary>
        /// Creates a plural rule using the specified culture info.
        /// </summary>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>The <see cref="IPluralRule"/>.</returns>
        IPluralRule CreateRule(CultureInfo cultureInfo);
    }
}
