// Stands in for Remote.Linq.Expressions.Expression: one node of a LINQ expression tree in a form that serialises
// (types, members and methods by name, constants as JSON), so an expression can travel as text.
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;

namespace Remote.Linq.Expressions
{
    public class Expression
    {
        public ExpressionType NodeType { get; set; }

        /// <summary>Assembly-qualified name of the node's type (constant, parameter, conversion target, lambda delegate).</summary>
        public string? Type { get; set; }

        /// <summary>Parameter, member or method name.</summary>
        public string? Name { get; set; }

        /// <summary>Assembly-qualified name of the type declaring the member or method.</summary>
        public string? DeclaringType { get; set; }

        /// <summary>Generic arguments of a generic method.</summary>
        public List<string>? GenericArguments { get; set; }

        /// <summary>Parameter types of a method, to tell overloads apart.</summary>
        public List<string>? ParameterTypes { get; set; }

        /// <summary>The value of a constant.</summary>
        public JToken? Value { get; set; }

        /// <summary>Child nodes: operands, instance and arguments of a call, test/if-true/if-false, lambda body.</summary>
        public List<Expression> Operands { get; set; } = new();
    }
}
