/*
 * Turns a parsed plural formula into runnable code. CompileToDynamicMethod walks the token tree
 * through Emit, which pushes each subtree's value as a long. Emit sends &&, || and ?: to
 * EmitBranch for their jumps, and uses the two is-zero helpers to turn comparison results into 0
 * or 1. The final long is narrowed to the int plural index.
 */
using System;
using System.Reflection.Emit;
using NGettext.Plural.Ast;

namespace GameLibrary.Core.UI.Localization.NGettext.PluralCompile.Compiler
{
    /// <summary>
    /// Compiles the syntax tree of a plural formula (over n) into a dynamic method: n (long) in,
    /// the index of the plural form (int) out
    /// </summary>
    public class PluralRuleCompiler
    {
        public Delegate CompileToDynamicMethod(Token _ast, Type _delegateType)
        {
            // The method takes one long and returns an int, so _delegateType must have that shape
            // or CreateDelegate throws.
            var method = new DynamicMethod("PluralRule", typeof(int), new[] { typeof(long) }, typeof(PluralRuleCompiler).Module);
            var il = method.GetILGenerator();
            Emit(il, _ast);
            // The tree leaves a long, which is narrowed to int; for example, n % 10 with n = 21
            // returns 1.
            il.Emit(OpCodes.Conv_I4);
            il.Emit(OpCodes.Ret);
            return method.CreateDelegate(_delegateType);
        }

        /// <summary>
        /// Leaves the value of _token on the stack as a long; comparisons and logic give 0 or 1
        /// </summary>
        private static void Emit(ILGenerator _il, Token _token)
        {
            switch (_token.Type)
            {
                case TokenType.N:
                    _il.Emit(OpCodes.Ldarg_0);
                    return;
                case TokenType.Number:
                    _il.Emit(OpCodes.Ldc_I8, _token.Value);
                    return;
                case TokenType.Not:
                    Emit(_il, _token.Children[0]);
                    EmitIsZero(_il);
                    return;
                case TokenType.And:
                case TokenType.Or:
                case TokenType.TernaryIf:
                    EmitBranch(_il, _token);
                    return;
            }

            // Every remaining token is binary. The left operand is pushed first, then the right,
            // so Sub, Div, Rem and the comparisons see them in formula order.
            Emit(_il, _token.Children[0]);
            Emit(_il, _token.Children[1]);
            switch (_token.Type)
            {
                case TokenType.Plus: _il.Emit(OpCodes.Add); return;
                case TokenType.Minus: _il.Emit(OpCodes.Sub); return;
                case TokenType.Multiply: _il.Emit(OpCodes.Mul); return;
                // This is long division and remainder, so a formula that divides by zero throws
                // when the delegate is called.
                case TokenType.Divide: _il.Emit(OpCodes.Div); return;
                case TokenType.Modulo: _il.Emit(OpCodes.Rem); return;
                case TokenType.Equals: _il.Emit(OpCodes.Ceq); break;
                case TokenType.GreaterThan: _il.Emit(OpCodes.Cgt); break;
                case TokenType.LessThan: _il.Emit(OpCodes.Clt); break;
                // Comparisons leave an int 0 or 1. Not-equal, >= and <= are the negations of ==, <
                // and >; for example, n >= 2 is computed as !(n < 2). Conv_I8 below then widens
                // the result back to long.
                case TokenType.NotEquals: _il.Emit(OpCodes.Ceq); EmitIntIsZero(_il); break;
                case TokenType.GreaterOrEquals: _il.Emit(OpCodes.Clt); EmitIntIsZero(_il); break;
                case TokenType.LessOrEquals: _il.Emit(OpCodes.Cgt); EmitIntIsZero(_il); break;
                default: throw new InvalidOperationException("Cannot compile the plural formula token " + _token.Type);
            }
            _il.Emit(OpCodes.Conv_I8);
        }

        /// <summary>
        /// a &amp;&amp; b, a || b (short-circuit, 0 or 1) and c ? a : b
        /// </summary>
        private static void EmitBranch(ILGenerator _il, Token _token)
        {
            var second = _il.DefineLabel();
            var end = _il.DefineLabel();
            Emit(_il, _token.Children[0]);
            if (_token.Type == TokenType.TernaryIf)
            {
                // Both arms leave exactly one long, so the stack has the same depth at end
                // whichever arm runs.
                _il.Emit(OpCodes.Brfalse, second);
                Emit(_il, _token.Children[1]);
                _il.Emit(OpCodes.Br, end);
                _il.MarkLabel(second);
                Emit(_il, _token.Children[2]);
                _il.MarkLabel(end);
                return;
            }
            // the first operand alone decides: false for &&, true for ||
            _il.Emit(_token.Type == TokenType.And ? OpCodes.Brtrue : OpCodes.Brfalse, second);
            // This is the short-circuit result: 0 when && found the first operand zero, 1 when ||
            // found it nonzero. In both cases the right operand is never evaluated.
            _il.Emit(OpCodes.Ldc_I8, _token.Type == TokenType.And ? 0L : 1L);
            _il.Emit(OpCodes.Br, end);
            _il.MarkLabel(second);
            Emit(_il, _token.Children[1]);
            // Negating twice maps any nonzero value to 1 and zero to 0; for example, 5 becomes 0,
            // then 1.
            EmitIsZero(_il);
            EmitIsZero(_il);
            _il.MarkLabel(end);
        }

        private static void EmitIsZero(ILGenerator _il)
        {
            _il.Emit(OpCodes.Ldc_I8, 0L);
            _il.Emit(OpCodes.Ceq);
            _il.Emit(OpCodes.Conv_I8);
        }

        private static void EmitIntIsZero(ILGenerator _il)
        {
            // This helper is only for int comparison results; the caller's Conv_I8 widens its
            // result afterwards.
            _il.Emit(OpCodes.Ldc_I4_0);
            _il.Emit(OpCodes.Ceq);
        }
    }
}
