// Stands in for Remote.Linq.ExpressionTranslator: turns a System.Linq lambda into the serialisable
// Remote.Linq.Expressions form and back (parameters, constants, captured variables, members, calls, lambdas,
// conditionals, unary and binary operators).
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;
using RExpression = Remote.Linq.Expressions.Expression;
using RLambdaExpression = Remote.Linq.Expressions.LambdaExpression;
using SExpression = System.Linq.Expressions.Expression;
using SLambdaExpression = System.Linq.Expressions.LambdaExpression;

namespace Remote.Linq
{
    public static class ExpressionTranslator
    {
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static RLambdaExpression ToRemoteLinqExpression(this SLambdaExpression expression) =>
            (RLambdaExpression)ToRemote(expression);

        public static SLambdaExpression ToLinqExpression(this RLambdaExpression expression) =>
            ToLinqLambda(expression, new Dictionary<string, ParameterExpression>());

        private static RExpression ToRemote(SExpression expression)
        {
            switch (expression)
            {
                case ParameterExpression parameter:
                    return new RExpression { NodeType = parameter.NodeType, Type = TypeName(parameter.Type), Name = parameter.Name };
                case ConstantExpression constant:
                    return Constant(constant.Value, constant.Type);
                case MemberExpression { Expression: ConstantExpression closure } captured:
                    // A captured variable: send its value, not the compiler's closure object.
                    return Constant(ReadMember(captured.Member, closure.Value), captured.Type);
                case MemberExpression member:
                    return new RExpression
                    {
                        NodeType = member.NodeType,
                        Name = member.Member.Name,
                        DeclaringType = TypeName(member.Member.DeclaringType!),
                        Operands = member.Expression is null ? new() : new() { ToRemote(member.Expression) },
                    };
                case MethodCallExpression call:
                    var operands = call.Object is null ? new List<RExpression>() : new List<RExpression> { ToRemote(call.Object) };
                    operands.AddRange(call.Arguments.Select(ToRemote));
                    return new RExpression
                    {
                        NodeType = call.NodeType,
                        Name = call.Method.Name,
                        DeclaringType = TypeName(call.Method.DeclaringType!),
                        GenericArguments = call.Method.IsGenericMethod ? call.Method.GetGenericArguments().Select(TypeName).ToList() : null,
                        ParameterTypes = call.Method.GetParameters().Select(p => TypeName(p.ParameterType)).ToList(),
                        Operands = operands,
                    };
                case SLambdaExpression lambda:
                    return new RLambdaExpression
                    {
                        NodeType = lambda.NodeType,
                        Type = TypeName(lambda.Type),
                        Parameters = lambda.Parameters.Select(ToRemote).ToList(),
                        Operands = new() { ToRemote(lambda.Body) },
                    };
                case ConditionalExpression conditional:
                    return new RExpression
                    {
                        NodeType = conditional.NodeType,
                        Type = TypeName(conditional.Type),
                        Operands = new() { ToRemote(conditional.Test), ToRemote(conditional.IfTrue), ToRemote(conditional.IfFalse) },
                    };
                case BinaryExpression binary:
                    return new RExpression { NodeType = binary.NodeType, Operands = new() { ToRemote(binary.Left), ToRemote(binary.Right) } };
                case UnaryExpression unary:
                    return new RExpression { NodeType = unary.NodeType, Type = TypeName(unary.Type), Operands = new() { ToRemote(unary.Operand) } };
                default:
                    throw new NotSupportedException($"Expression node '{expression.NodeType}' is not supported.");
            }
        }

        private static SExpression ToLinq(RExpression expression, Dictionary<string, ParameterExpression> parameters)
        {
            var operands = expression is RLambdaExpression ? new List<SExpression>() : expression.Operands.Select(o => ToLinq(o, parameters)).ToList();
            switch (expression.NodeType)
            {
                case ExpressionType.Parameter:
                    return parameters[expression.Name!];
                case ExpressionType.Constant:
                    var type = ResolveType(expression.Type!);
                    var value = expression.Value is null || expression.Value.Type == JTokenType.Null ? null : expression.Value.ToObject(type);
                    return SExpression.Constant(value, type);
                case ExpressionType.MemberAccess:
                    var member = ResolveType(expression.DeclaringType!).GetMember(expression.Name!, AnyMember)
                        .First(m => m is PropertyInfo or FieldInfo);
                    return SExpression.MakeMemberAccess(operands.FirstOrDefault(), member);
                case ExpressionType.Call:
                    var method = ResolveMethod(expression);
                    return method.IsStatic
                        ? SExpression.Call(method, operands)
                        : SExpression.Call(operands[0], method, operands.Skip(1));
                case ExpressionType.Lambda:
                    return ToLinqLambda((RLambdaExpression)expression, parameters);
                case ExpressionType.Conditional:
                    return SExpression.Condition(operands[0], operands[1], operands[2], ResolveType(expression.Type!));
                default:
                    return operands.Count == 2
                        ? SExpression.MakeBinary(expression.NodeType, operands[0], operands[1])
                        : SExpression.MakeUnary(expression.NodeType, operands[0], ResolveType(expression.Type!));
            }
        }

        private static SLambdaExpression ToLinqLambda(RLambdaExpression lambda, Dictionary<string, ParameterExpression> outer)
        {
            var scope = new Dictionary<string, ParameterExpression>(outer);
            var lambdaParameters = lambda.Parameters
                .Select(p => scope[p.Name!] = SExpression.Parameter(ResolveType(p.Type!), p.Name))
                .ToList();
            return SExpression.Lambda(ResolveType(lambda.Type!), ToLinq(lambda.Operands[0], scope), lambdaParameters);
        }

        private static MethodInfo ResolveMethod(RExpression call)
        {
            var parameterTypes = call.ParameterTypes!.Select(ResolveType).ToList();
            var genericArguments = call.GenericArguments?.Select(ResolveType).ToArray() ?? Array.Empty<Type>();
            foreach (var candidate in ResolveType(call.DeclaringType!).GetMethods(AnyMember))
            {
                if (candidate.Name != call.Name || candidate.GetGenericArguments().Length != genericArguments.Length)
                    continue;
                var method = candidate.IsGenericMethodDefinition ? MakeGeneric(candidate, genericArguments) : candidate;
                if (method != null && method.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameterTypes))
                    return method;
            }
            throw new InvalidOperationException($"Method '{call.Name}' not found on '{call.DeclaringType}'.");
        }

        private static MethodInfo? MakeGeneric(MethodInfo definition, Type[] genericArguments)
        {
            try { return definition.MakeGenericMethod(genericArguments); }
            catch (ArgumentException) { return null; } // generic constraints not met: another overload
        }

        private static RExpression Constant(object? value, Type type) => new()
        {
            NodeType = ExpressionType.Constant,
            Type = TypeName(type),
            Value = value is null ? JValue.CreateNull() : JToken.FromObject(value),
        };

        private static object? ReadMember(MemberInfo member, object? instance) => member switch
        {
            FieldInfo field => field.GetValue(instance),
            PropertyInfo property => property.GetValue(instance),
            _ => throw new NotSupportedException($"Member '{member.Name}' is not a field or property."),
        };

        private static string TypeName(Type type) => type.AssemblyQualifiedName!;

        private static Type ResolveType(string name) => Type.GetType(name, throwOnError: true)!;
    }
}
