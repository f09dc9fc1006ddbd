/*
 * Builds NGettext plural rules by compiling the parsed plural formula into a delegate, instead of
 * using the base AST-based rule. Constructors that take no compiler create a PluralRuleCompiler.
 * CreateRule falls back to the base generator when no plural rule text was given.
 */
using System.Globalization;
using NGettext.Plural;
using NGettext.Plural.Ast;
using GameLibrary.Core.UI.Localization.NGettext.PluralCompile.Compiler;

namespace GameLibrary.Core.UI.Localization.NGettext.PluralCompile
{
	public class CompiledPluralRuleGenerator : AstPluralRuleGenerator
	{
		public CompiledPluralRuleGenerator() : this(new PluralRuleCompiler()) { }

		public CompiledPluralRuleGenerator(PluralRuleCompiler compiler)
		{
			Compiler = compiler;
		}

		public CompiledPluralRuleGenerator(AstTokenParser parser) : this(parser, new PluralRuleCompiler()) { }

		public CompiledPluralRuleGenerator(AstTokenParser parser, PluralRuleCompiler compiler) : base(parser)
		{
			Compiler = compiler;
		}

		public CompiledPluralRuleGenerator(string pluralRuleText) : this(pluralRuleText, new PluralRuleCompiler()) { }

		public CompiledPluralRuleGenerator(string pluralRuleText, PluralRuleCompiler compiler) : base(pluralRuleText)
		{
			Compiler = compiler;
		}

		public CompiledPluralRuleGenerator(string pluralRuleText, AstTokenParser parser)
			: this(pluralRuleText, parser, new PluralRuleCompiler()) { }

		public CompiledPluralRuleGenerator(string pluralRuleText, AstTokenParser parser, PluralRuleCompiler compiler)
			: base(pluralRuleText, parser)
		{
			Compiler = compiler;
		}

		public PluralRuleCompiler Compiler { get; protected set; }

		public override IPluralRule CreateRule(CultureInfo cultureInfo)
		{
			if (PluralRuleText != null)
			{
				// For gettext text such as nplurals=2; plural=(n != 1);, the count 2 and the
				// expression n != 1 are taken out separately.
				int numPlurals = ParseNumPlurals(PluralRuleText);
				string transCountExpression = ParsePluralFormulaText(PluralRuleText);

				Token ast = Parser.Parse(transCountExpression);
				// The AST is compiled into a PluralRuleEvaluatorDelegate, which the new
				// CompiledPluralRule calls for each count.
				var evaluatorDelegate =
					(PluralRuleEvaluatorDelegate) Compiler.CompileToDynamicMethod(ast,
						typeof (PluralRuleEvaluatorDelegate));

				return new CompiledPluralRule(numPlurals, evaluatorDelegate);
			}

			return base.CreateRule(cultureInfo);
		}
	}
}
