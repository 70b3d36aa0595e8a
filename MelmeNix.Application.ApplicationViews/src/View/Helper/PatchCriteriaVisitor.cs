/*
 * Rebuilds a DevExpress filter criteria tree so that In conditions on chosen fields become matches
 * against comma-separated text. PatchCriteriaByFieldName stores the field names and visits the
 * root; each Visit method visits its children and builds a new operator from their results.
 * Properties and values are returned unchanged, so the new tree shares them with the input. A null
 * child result usually voids the parent, but group and In operands just drop null children.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;

namespace MelmeNix.Application.ApplicationViews.View.Helper
{
  public class PatchCriteriaVisitor : IClientCriteriaVisitor
  {
    /// <summary>
    /// Names of properties whose In conditions get rewritten. PatchCriteriaByFieldName sets this
    /// before the visit starts, and only Visit(InOperator) reads it.
    /// </summary>
    private string[] _fieldToPatch;

    public CriteriaOperator PatchCriteriaByFieldName(string[] fieldToPatch, CriteriaOperator op)
    {
      // With no fields to patch, the result is null rather than the unchanged criteria, so callers
      // must handle a null return.
      if (fieldToPatch.Any() == false)
      {
        return null;
      }
      _fieldToPatch = fieldToPatch;

      return op.Accept(this) as CriteriaOperator;
    }

    public object Visit(JoinOperand theOperand)
    {
      // A missing Condition or AggregatedExpression stays null; only a present part that fails to
      // rebuild voids the join.
      var condOperator = theOperand.Condition == null ? null : theOperand.Condition.Accept(this)as CriteriaOperator;
      var aggregatedOperator = theOperand.AggregatedExpression == null ? null : theOperand.AggregatedExpression.Accept(this)as CriteriaOperator;
      if ((theOperand.Condition != null && condOperator == null)
          || (theOperand.AggregatedExpression != null && aggregatedOperator == null))
      {
        return null;
      }

      return new JoinOperand(theOperand.JoinTypeName, condOperator, theOperand.AggregateType, aggregatedOperator);
    }

    public object Visit(OperandProperty theOperand)
    {
      return theOperand;
    }

    public object Visit(AggregateOperand theOperand)
    {
      // The collection property must rebuild as an OperandProperty, or the aggregate is discarded.
      var op1 = theOperand.CollectionProperty.Accept(this) as OperandProperty;
      var condOperator = theOperand.Condition == null ? null : theOperand.Condition.Accept(this) as CriteriaOperator;
      var aggregatedOperator = theOperand.AggregatedExpression == null ? null : theOperand.AggregatedExpression.Accept(this) as CriteriaOperator;
      if ((theOperand.Condition != null && condOperator == null)
          || (theOperand.AggregatedExpression != null && aggregatedOperator == null)
          || op1 == null)
      {
        return null;
      }

      return new AggregateOperand(op1, aggregatedOperator, theOperand.AggregateType, condOperator);
    }

    public object Visit(FunctionOperator theOperator)
    {
      var operators = new List<CriteriaOperator>();
      foreach (var op in theOperator.Operands)
      {
        var res = op.Accept(this) as CriteriaOperator;
        // One failed argument voids the whole function rather than leaving it with fewer
        // arguments.
        if (res == null)
        {
          return null;
        }
        operators.Add(res);
      }

      return new FunctionOperator(theOperator.OperatorType, operators);
    }

    public object Visit(OperandValue theOperand)
    {
      return theOperand;
    }

    public object Visit(GroupOperator theOperator)
    {
      var operators = new List<CriteriaOperator>();
      foreach (var op in theOperator.Operands)
      {
        var res = op.Accept(this) as CriteriaOperator;
        // Skipping null children lets an And or Or keep its remaining conditions; if all drop out,
        // the group is empty.
        if (res != null)
        {
          operators.Add(res);
        }
      }

      return new GroupOperator(theOperator.OperatorType, operators);
    }


    /// <summary>
    /// Turns each value into four Like patterns that match it as one item of a comma-separated
    /// list: alone, first, middle or last. For value 5 the patterns are 5, 5,%, %,5,% and %,5, so
    /// 3,5,7 matches via %,5,% but 35 matches none. Every operand must be an OperandValue for the
    /// cast to succeed, and no values gives an empty Or group.
    /// </summary>
    public CriteriaOperator IntoContains(List<CriteriaOperator> operators, OperandProperty property)
    {
      var entries = new List<CriteriaOperator>();
      foreach (var op in operators)
      {
        var value = ((OperandValue)op);
        var c1 = new BinaryOperator(property, string.Format(CultureInfo.InvariantCulture, "{0}", value.Value), BinaryOperatorType.Like);
        var c2 = new BinaryOperator(property, string.Format(CultureInfo.InvariantCulture, "{0},%", value.Value), BinaryOperatorType.Like);
        var c3 = new BinaryOperator(property, string.Format(CultureInfo.InvariantCulture, "%,{0},%", value.Value), BinaryOperatorType.Like);
        var c4 = new BinaryOperator(property, string.Format(CultureInfo.InvariantCulture, "%,{0}", value.Value), BinaryOperatorType.Like);
        entries.Add(c1);
        entries.Add(c2);
        entries.Add(c3);
        entries.Add(c4);
      }

      return new GroupOperator(GroupOperatorType.Or, entries);
    }


    public object Visit(InOperator theOperator)
    {
      var op1 = theOperator.LeftOperand.Accept(this) as CriteriaOperator;

      var operators = new List<CriteriaOperator>();
      foreach (var op in theOperator.Operands)
      {
        var res = op.Accept(this) as CriteriaOperator;
        if (res != null)
        {
          operators.Add(res);
        }
      }

      if (op1 == null)
      {
        return null;
      }

      var prop = op1 as OperandProperty;
      // Only a bare property on the left qualifies; any other left expression rebuilds as a plain
      // In.
      if (prop != null && _fieldToPatch.Any(field => field == prop.PropertyName))
      {
        return IntoContains(operators, prop);
      }
      return new InOperator(op1, operators);

    }

    public object Visit(UnaryOperator theOperator)
    {
      var op = theOperator.Operand.Accept(this) as CriteriaOperator;
      if (op == null)
      {
        return null;
      }
      return new UnaryOperator(theOperator.OperatorType, op);
    }

    public object Visit(BinaryOperator theOperator)
    {
      var op1 = theOperator.LeftOperand.Accept(this) as CriteriaOperator;
      var op2 = theOperator.RightOperand.Accept(this) as CriteriaOperator;
      // Both sides must rebuild, so a null on either side discards the comparison.
      if (op1 == null
          || op2 == null)
      {
        return null;
      }

      return new BinaryOperator(op1, op2, theOperator.OperatorType);
    }

    public object Visit(BetweenOperator theOperator)
    {
      var op1 = theOperator.TestExpression.Accept(this) as CriteriaOperator;
      var op2 = theOperator.BeginExpression.Accept(this) as CriteriaOperator;
      var op3 = theOperator.EndExpression.Accept(this) as CriteriaOperator;
      if (op1 == null
          || op2 == null
          || op3 == null)
      {
        return null;
      }

      return new BetweenOperator(op1, op2, op3);
    }
  }
}
