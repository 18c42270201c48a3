// Stands in for Remote.Linq.ExpressionTranslator.ToLinqExpression: turns a Remote.Linq lambda back into a System.Linq
// one (parameters, constants, members, method calls, lambdas, conditionals, unary and binary operators).
using System.Linq.Expressions;
using System.Reflection;
using RExpression = Remote.Linq.Expressions.Expression;
using SExpression = System.Linq.Expressions.Expression;

namespace Remote.Linq
{
    public static class ExpressionTranslator
    {
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static System.Linq.Expressions.LambdaExpression ToLinqExpression(this Expressions.LambdaExpression expression) =>
            (System.Linq.Expressions.LambdaExpression)ToLinq(expression, new Dictionary<string, ParameterExpression>());

        private static SExpression ToLinq(RExpression node, Dictionary<string, ParameterExpression> scope)
        {
            if (node.NodeType == ExpressionType.Lambda)
            {
                var inner = new Dictionary<string, ParameterExpression>(scope);
                var parameters = node.Parameters.Select(p => inner[p.Name!] = SExpression.Parameter(ResolveType(p.Type!), p.Name)).ToList();
                return SExpression.Lambda(ResolveType(node.Type!), ToLinq(node.Operands[0], inner), parameters);
            }
            var operands = node.Operands.Select(o => ToLinq(o, scope)).ToList();
            switch (node.NodeType)
            {
                case ExpressionType.Parameter:
                    return scope[node.Name!];
                case ExpressionType.Constant:
                    var type = ResolveType(node.Type!);
                    return SExpression.Constant(node.Value?.ToObject(type), type);
                case ExpressionType.MemberAccess:
                    var member = ResolveType(node.DeclaringType!).GetMember(node.Name!, AnyMember).First(m => m is PropertyInfo or FieldInfo);
                    return SExpression.MakeMemberAccess(operands.FirstOrDefault(), member);
                case ExpressionType.Call:
                    var method = ResolveType(node.DeclaringType!).GetMethods(AnyMember).First(m => m.ToString() == node.Name);
                    if (node.GenericArguments != null)
                        method = method.MakeGenericMethod(node.GenericArguments.Select(ResolveType).ToArray());
                    return method.IsStatic ? SExpression.Call(method, operands) : SExpression.Call(operands[0], method, operands.Skip(1));
                case ExpressionType.Conditional:
                    return SExpression.Condition(operands[0], operands[1], operands[2], ResolveType(node.Type!));
                default:
                    return operands.Count == 2
                        ? SExpression.MakeBinary(node.NodeType, operands[0], operands[1])
                        : SExpression.MakeUnary(node.NodeType, operands[0], ResolveType(node.Type!));
            }
        }

        /// <summary>
        /// Type.GetType resolves an assembly-unqualified name only in the calling assembly and the
        /// core library, and throws otherwise. Remote.Linq instead resolves its type infos through
        /// a type resolver that searches the loaded assemblies.
        /// </summary>
        private static Type ResolveType(string name) => Type.GetType(name, throwOnError: true)!;
    }
}
