// Stand-in for the DevExpress data library (DevExpress.Data.Filtering): the filter criteria tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType
    {
        Equal,
        NotEqual,
        Greater,
        Less,
        LessOrEqual,
        GreaterOrEqual,
        Like,
        BitwiseAnd,
        BitwiseOr,
        BitwiseXor,
        Divide,
        Modulo,
        Multiply,
        Plus,
        Minus
    }

    public enum GroupOperatorType
    {
        And,
        Or
    }

    public enum UnaryOperatorType
    {
        BitwiseNot,
        Plus,
        Minus,
        Not,
        IsNull
    }

    /// <summary>
    /// The public DevExpress FunctionOperatorType has many more members, such as Custom, Now and
    /// Abs; this stub defines only these thirteen, so criteria that use any other function cannot
    /// be built with it.
    /// </summary>
    public enum FunctionOperatorType
    {
        Iif,
        IsNull,
        IsNullOrEmpty,
        Trim,
        Len,
        Substring,
        Upper,
        Lower,
        Concat,
        ToStr,
        Contains,
        StartsWith,
        EndsWith
    }

    public enum Aggregate
    {
        Exists,
        Count,
        Max,
        Min,
        Avg,
        Sum,
        Single
    }

    /// <summary>
    /// Visitor over every kind of criteria node; each Visit returns what the visitor builds.
    /// </summary>
    public interface IClientCriteriaVisitor
    {
        object Visit(BetweenOperator theOperator);

        object Visit(BinaryOperator theOperator);

        object Visit(UnaryOperator theOperator);

        object Visit(InOperator theOperator);

        object Visit(GroupOperator theOperator);

        object Visit(OperandValue theOperand);

        object Visit(FunctionOperator theOperator);

        object Visit(OperandProperty theOperand);

        object Visit(AggregateOperand theOperand);

        object Visit(JoinOperand theOperand);
    }

    /// <summary>
    /// A node of a filter criteria tree. Two criteria are equal when they print the same text, and
    /// the text parses back to an equal criteria.
    /// </summary>
    public abstract class CriteriaOperator
    {
        public abstract object Accept(IClientCriteriaVisitor visitor);

        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return CriteriaParser.Parse(criteria, parameters);
        }

        public static string ToString(CriteriaOperator criteria)
        {
            return ReferenceEquals(criteria, null) ? string.Empty : criteria.ToString();
        }

        public override string ToString()
        {
            return CriteriaFormatter.Format(this);
        }

        public override bool Equals(object obj)
        {
            var other = obj as CriteriaOperator;
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return ReferenceEquals(this, other) || (GetType() == other.GetType() && ToString() == other.ToString());
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Joins both sides with And; a null side gives the other side unchanged.
        /// </summary>
        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right)
        {
            return GroupOperator.Combine(GroupOperatorType.And, left, right);
        }

        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right)
        {
            return GroupOperator.Combine(GroupOperatorType.Or, left, right);
        }

        public static CriteriaOperator operator !(CriteriaOperator operand)
        {
            return ReferenceEquals(operand, null) ? null : new UnaryOperator(UnaryOperatorType.Not, operand);
        }

        internal static CriteriaOperator FromValue(object value)
        {
            var criteria = value as CriteriaOperator;
            return ReferenceEquals(criteria, null) ? new OperandValue(value) : criteria;
        }
    }

    /// <summary>
    /// Operand list of a group, function or In operator.
    /// </summary>
    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
        public CriteriaOperatorCollection()
        {
        }

        public CriteriaOperatorCollection(IEnumerable<CriteriaOperator> operands)
            : base(operands)
        {
        }
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue()
        {
        }

        public OperandValue(object value)
        {
            Value = value;
        }

        public virtual object Value { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty()
        {
        }

        public OperandProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator()
        {
        }

        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = type;
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
            : this((CriteriaOperator)new OperandProperty(propertyName), FromValue(value), type)
        {
        }

        public BinaryOperator(OperandProperty property, object value, BinaryOperatorType type)
            : this((CriteriaOperator)property, FromValue(value), type)
        {
        }

        public BinaryOperator(string propertyName, object value)
            : this(propertyName, value, BinaryOperatorType.Equal)
        {
        }

        public CriteriaOperator LeftOperand { get; set; }

        public CriteriaOperator RightOperand { get; set; }

        public BinaryOperatorType OperatorType { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator()
        {
        }

        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }

        public CriteriaOperator Operand { get; set; }

        public UnaryOperatorType OperatorType { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator()
        {
        }

        public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression)
        {
            TestExpression = testExpression;
            BeginExpression = beginExpression;
            EndExpression = endExpression;
        }

        public CriteriaOperator TestExpression { get; set; }

        public CriteriaOperator BeginExpression { get; set; }

        public CriteriaOperator EndExpression { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class InOperator : CriteriaOperator
    {
        private readonly CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        public InOperator()
        {
        }

        public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            _operands.AddRange(operands);
        }

        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands)
            : this(leftOperand, (IEnumerable<CriteriaOperator>)operands)
        {
        }

        /// <summary>
        /// Each element of the values becomes one value operand.
        /// </summary>
        public InOperator(string propertyName, IEnumerable values)
        {
            LeftOperand = new OperandProperty(propertyName);
            foreach (var value in values)
            {
                _operands.Add(FromValue(value));
            }
        }

        public CriteriaOperator LeftOperand { get; set; }

        public CriteriaOperatorCollection Operands
        {
            get { return _operands; }
        }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class GroupOperator : CriteriaOperator
    {
        private readonly CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        /// <summary>
        /// An empty And group.
        /// </summary>
        public GroupOperator()
        {
        }

        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            _operands.AddRange(operands);
        }

        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands)
            : this(type, (IEnumerable<CriteriaOperator>)operands)
        {
        }

        public GroupOperator(params CriteriaOperator[] operands)
            : this(GroupOperatorType.And, operands)
        {
        }

        public GroupOperatorType OperatorType { get; set; }

        public CriteriaOperatorCollection Operands
        {
            get { return _operands; }
        }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Joins the non-null operands; a group of the same type on either side is flattened into
        /// the result, and a single operand is returned as it is.
        /// </summary>
        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            var result = new GroupOperator { OperatorType = type };
            foreach (var operand in operands)
            {
                if (ReferenceEquals(operand, null))
                {
                    continue;
                }
                var group = operand as GroupOperator;
                if (group != null && group.OperatorType == type)
                {
                    result.Operands.AddRange(group.Operands.Where(o => !ReferenceEquals(o, null)));
                }
                else
                {
                    result.Operands.Add(operand);
                }
            }

            if (result.Operands.Count == 0)
            {
                return null;
            }
            return result.Operands.Count == 1 ? result.Operands[0] : result;
        }
    }

    public class FunctionOperator : CriteriaOperator
    {
        private readonly CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        public FunctionOperator()
        {
        }

        public FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            _operands.AddRange(operands);
        }

        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands)
            : this(type, (IEnumerable<CriteriaOperator>)operands)
        {
        }

        public FunctionOperatorType OperatorType { get; set; }

        public CriteriaOperatorCollection Operands
        {
            get { return _operands; }
        }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Aggregate over a collection property of the evaluated object, for example the count of
    /// its items that meet a condition.
    /// </summary>
    public class AggregateOperand : CriteriaOperator
    {
        public AggregateOperand()
        {
        }

        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty;
            AggregatedExpression = aggregatedExpression;
            AggregateType = aggregateType;
            Condition = condition;
        }

        public OperandProperty CollectionProperty { get; set; }

        public CriteriaOperator AggregatedExpression { get; set; }

        public Aggregate AggregateType { get; set; }

        public CriteriaOperator Condition { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Aggregate over the objects of another type named by JoinTypeName; the evaluator takes
    /// those objects from its join source.
    /// </summary>
    public class JoinOperand : CriteriaOperator
    {
        public JoinOperand()
        {
        }

        public JoinOperand(string joinTypeName, CriteriaOperator condition, Aggregate type, CriteriaOperator aggregatedExpression)
        {
            JoinTypeName = joinTypeName;
            Condition = condition;
            AggregateType = type;
            AggregatedExpression = aggregatedExpression;
        }

        public string JoinTypeName { get; set; }

        public CriteriaOperator Condition { get; set; }

        public Aggregate AggregateType { get; set; }

        public CriteriaOperator AggregatedExpression { get; set; }

        public override object Accept(IClientCriteriaVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
