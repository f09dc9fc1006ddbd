/*
 * PluralRule whose evaluator is a compiled delegate, built from a plural count and that delegate.
 */
using System;
using NGettext.Plural;

namespace GameLibrary.Core.UI.Localization.NGettext.PluralCompile
{
	public class CompiledPluralRule : PluralRule
	{
		public CompiledPluralRule(Int32 numPlurals, PluralRuleEvaluatorDelegate evaluatorDelegate) : base(numPlurals, evaluatorDelegate) { }
	}
}
