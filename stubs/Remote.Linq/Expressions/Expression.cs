// Stands in for Remote.Linq.Expressions.Expression and LambdaExpression: a LINQ expression tree in a form that travels
// as JSON (types, members and methods by name, constants as JSON values).
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Remote.Linq.Expressions
{
    public class Expression
    {
        public ExpressionType NodeType { get; set; }

        /// <summary>Assembly-qualified name of the node's type (constant, parameter, unary, conditional, lambda delegate).</summary>
        public string? Type { get; set; }

        /// <summary>Parameter or member name; for a method, its signature as MethodInfo.ToString() writes it (a generic one's definition).</summary>
        public string? Name { get; set; }

        /// <summary>Assembly-qualified name of the type declaring the member or method.</summary>
        public string? DeclaringType { get; set; }

        /// <summary>Generic arguments of a generic method.</summary>
        public List<string>? GenericArguments { get; set; }

        /// <summary>The value of a constant.</summary>
        public JToken? Value { get; set; }

        /// <summary>Child nodes: operands, instance and arguments of a call, test/if-true/if-false, lambda body.</summary>
        public List<Expression> Operands { get; set; } = new();

        /// <summary>A lambda's parameters (a lambda inside the tree is a node of NodeType Lambda).</summary>
        public List<Expression> Parameters { get; set; } = new();
    }

    public class LambdaExpression : Expression
    {
    }
}
