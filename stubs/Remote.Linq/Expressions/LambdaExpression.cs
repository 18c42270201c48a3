// Stands in for Remote.Linq.Expressions.LambdaExpression: a lambda (body in Operands[0]) with its parameters.
namespace Remote.Linq.Expressions
{
    public class LambdaExpression : Expression
    {
        public List<Expression> Parameters { get; set; } = new();
    }
}
