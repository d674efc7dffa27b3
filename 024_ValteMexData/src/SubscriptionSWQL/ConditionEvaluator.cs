using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Data;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SubscriptionSWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Decides whether a subscription condition holds for one indication by visiting the condition
    /// tree and reducing each node to an IComparable value. Property names are looked up in the
    /// supplied dictionary. A name that is absent yields a PropertyNotFound marker, which spreads
    /// up through the unary and binary nodes unless AND/OR logic can decide without it. Evaluate
    /// builds a new evaluator for each call, returns false whenever the final value is a marker,
    /// and reports the distinct missing names collected along the way. Type rules come from the
    /// schema: it is used for IS A checks and for matching event kinds against the indication type.
    /// </summary>
    public class ConditionEvaluator : DefaultExpressionVisitor<IComparable>
    {
        /// <summary>
        /// Marker value meaning "no value known", which is different from a property that is
        /// present but null.
        /// </summary>
        public class PropertyNotFound : IComparable
        {
            public string PropertyName { get; private set; }

            private PropertyNotFound()
            {
            }

            public PropertyNotFound(string propertyName)
            {
                if (string.IsNullOrEmpty(propertyName))
                    throw new ArgumentNullException(nameof(propertyName));

                PropertyName = propertyName;
            }

            /// <summary>
            /// Since the class does not overload !=, this compares references, so CompareTo returns
            /// 0 only for the same instance and 1 for anything else.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (this != obj)
                {
                    return 1;
                }
                return 0;
            }

            /// <summary>
            /// A shared marker with no property name, returned when an unknown value spreads
            /// upward. It is never added to the missing-property list.
            /// </summary>
            public static PropertyNotFound Empty = new PropertyNotFound();
        }

        private readonly IDictionary<string, object> properties;
        private readonly ISchema schema;
        private readonly string indicationType;
        /// <summary>
        /// Holds one marker for each missing property name, compared ordinally, so a name
        /// referenced several times is reported once.
        /// </summary>
        private readonly IDictionary<string, PropertyNotFound> missingProperties;

        public ConditionEvaluator(IDictionary<string, object> properties, ISchema schema, string indicationType)
        {
            this.properties = properties;
            this.schema = schema;
            this.missingProperties = new Dictionary<string, PropertyNotFound>(StringComparer.Ordinal);
            this.indicationType = indicationType;
        }

        public static bool Evaluate(Expression condition, IDictionary<string, object> properties, ISchema schema, string indicationType)
        {
            List<PropertyNotFound> missingProperties;
            return Evaluate(condition, properties, schema, indicationType, out missingProperties);
        }

        public static bool Evaluate(Expression condition, IDictionary<string, object> properties, ISchema schema, string indicationType, out List<PropertyNotFound> missingProperties)
        {
            ConditionEvaluator evaluator = new ConditionEvaluator(properties, schema, indicationType);
            // The condition as a whole must reduce to a bool or to a marker, because the value is
            // cast to bool below.
            var result = condition.Accept(evaluator);
            if (result is PropertyNotFound)
            {
                // The list holds only the names actually visited. A property sitting in a branch
                // that AND/OR short-circuiting skipped is not reported.
                missingProperties = evaluator.missingProperties.Values.ToList();

                return false;
            }
            missingProperties = new List<PropertyNotFound>();
            return (bool)result;
        }

        public override IComparable Visit(BinaryExpression binaryExpression)
        {
            object leftOperand = null;
            object rightOperand = null;

            leftOperand = binaryExpression.LeftOperand.Accept(this);

            // left expression is not a constant. I had to contuinue evaluation
            // when op=AND under some condition - leftOperand = true and rightOperand = PropertyNotFound
            bool unkownLeftOperand = !(leftOperand is PropertyNotFound);

            if (unkownLeftOperand) // avoid a.b as PropertyNotFound and a.b as FALSE
            {
                // A known true on the left of OR, or a known false on the left of AND, decides the
                // result without visiting the right operand.
                if (binaryExpression.Operator == Operator.Or && (bool)leftOperand == true)
                {
                    return true;
                }
                if (binaryExpression.Operator == Operator.And && (bool)leftOperand == false)
                {
                    return false;
                }
            }

            rightOperand = binaryExpression.RightOperand.Accept(this);

            // PropertyNotFound - different from Null operand
            if (rightOperand is PropertyNotFound)
            {
                return PropertyNotFound.Empty;
            }

            switch (binaryExpression.Operator)
            {
                // With a missing left, missing AND false is false. Missing AND true breaks out of
                // the switch and becomes unknown further down.
                case Operator.And:
                    if ((bool)rightOperand == false || unkownLeftOperand)
                    {
                        return (bool)rightOperand;
                    }
                    break;
                // Likewise, missing OR true is true, and missing OR false breaks out and becomes
                // unknown.
                case Operator.Or:
                    if ((bool)rightOperand == true || unkownLeftOperand)
                    {
                        return (bool)rightOperand;
                    }
                    break;
                case Operator.IsA:
                    if (unkownLeftOperand)
                    {
                        // IS A compares the two values as entity names, using their text forms.
                        return CheckEntityInheritance(leftOperand.ToString(), rightOperand.ToString());
                    }
                    break;
            }

            // Every other operator with a missing left operand yields the marker.
            if (unkownLeftOperand == false)
            {
                return PropertyNotFound.Empty;
            }

            TypeInformation leftType = leftOperand == null ? TypeInformation.NullType : Utility.TypeHelper.GetTypeInformation(leftOperand.GetType());
            TypeInformation rightType = rightOperand == null ? TypeInformation.NullType : Utility.TypeHelper.GetTypeInformation(rightOperand.GetType());

            var compatibleType = leftType;
            if (leftType != rightType)
            {
                // If one side is null, both sides are converted to the null type. Otherwise the
                // helper picks a type that both values can be converted to before they are
                // compared.
                compatibleType = (leftType == TypeInformation.NullType || rightType == TypeInformation.NullType)
                    ? TypeInformation.NullType
                    : Utility.TypeHelper.GetCompatibleType(leftType, rightType);
            }

            leftOperand = leftType == compatibleType ? leftOperand : Utility.TypeHelper.ChangeType(leftOperand, compatibleType);
            rightOperand = rightType == compatibleType ? rightOperand : Utility.TypeHelper.ChangeType(rightOperand, compatibleType);

            var compareResult = Utility.TypeHelper.GetTypeComparer(compatibleType).Compare(leftOperand, rightOperand);

            switch (binaryExpression.Operator)
            {
                case Operator.EqualTo:
                    return compareResult == 0;
                case Operator.NotEqualTo:
                    return compareResult != 0;
                case Operator.LessThan:
                    return compareResult < 0;
                case Operator.GreaterThan:
                    return compareResult > 0;
                case Operator.LessThanOrEqualTo:
                    return compareResult <= 0;
                case Operator.GreaterThanOrEqualTo:
                    return compareResult >= 0;
                case Operator.Like:
                    // LIKE takes the pattern from the right operand and the input from the left,
                    // so the argument order here is reversed.
                    return OperatorLike((string)rightOperand, (string)leftOperand);
                case Operator.NotLike:
                    return !OperatorLike((string)rightOperand, (string)leftOperand);
                default:
                    throw new NotSupportedException(string.Format("Unknown binary operator {0} in expression.", binaryExpression.Operator));
            }
        }

        private bool OperatorLike(string pattern, string input)
        {
            if (input == null)
                return false;

            // After escaping, % becomes any run of characters and _ becomes one character, and
            // both ends are anchored, so "ab%" matches "abc" but "ab" does not.
            pattern = "^" + Regex.Escape(pattern)
                .Replace("%", ".*")
                .Replace("_", ".") + "$";

            // Because Regex.Escape escapes spaces, IgnorePatternWhitespace does not drop them from
            // the pattern. Multiline lets ^ and $ anchor at line breaks, and matching is
            // case-sensitive.
            return Regex.IsMatch(input, pattern, RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
        }

        public override IComparable Visit(UnaryExpression unaryExpression)
        {
            var operandClosureResult = unaryExpression.Operand.Accept(this);
            // A missing operand makes NOT, IS NULL and IS NOT NULL all unknown rather than true or
            // false.
            if ((operandClosureResult) is PropertyNotFound)
            {
                return PropertyNotFound.Empty;
            }

            switch (unaryExpression.Operator)
            {
                case UnaryOperator.Not:
                    return !(bool)operandClosureResult;
                case UnaryOperator.IsNull:
                    // A property that is present but whose value is not IComparable reaches here
                    // as null, because of the as cast in the property visit.
                    return operandClosureResult == null;
                case UnaryOperator.IsNotNull:
                    return operandClosureResult != null;
                default:
                    throw new NotSupportedException(string.Format("Unknown unary operator {0} in expression.", unaryExpression.Operator));
            }
        }

        private IComparable CheckEntityInheritance(string entityName, string parentEntityName)
        {
            IEntityType entityType;
            // An entity name the schema does not know makes IS A false, not unknown.
            if (schema.GetEntity(entityName, out entityType) == false)
            {
                return false;
            }
            IEntityType parentEntityType;
            if (schema.GetEntity(parentEntityName, out parentEntityType) == false)
            {
                return false;
            }

            return entityType.IsSubclassOf(parentEntityType);
        }

        public override IComparable Visit(EventExpression eventExpression)
        {
            // CHANGED is false outright unless the indication type derives from
            // System.InstanceModified. ADDED and DELETED are true outright when the indication
            // type derives from the creation or deletion type respectively.
            if (eventExpression.Event == Event.Changed &&
                IsSubclassOf(schema, indicationType, "System.InstanceModified") == false)
            {
                return false;
            }
            if (eventExpression.Event == Event.Added &&
                IsSubclassOf(schema, indicationType, "System.InstanceCreated"))
            {
                return true;
            }
            if (eventExpression.Event == Event.Deleted &&
                IsSubclassOf(schema, indicationType, "System.InstanceDeleted"))
            {
                return true;
            }
            // In every other case the event holds only when its subject is a property present in
            // the dictionary.
            return eventExpression.Subject is PropertyExpression &&
                   properties.ContainsKey(((PropertyExpression)eventExpression.Subject).Name.FullName);
        }

        public override IComparable Visit(PropertyExpression propertyExpression)
        {
            object propertyValue;
            if (properties.TryGetValue(propertyExpression.Name.FullName, out propertyValue))
            {
                // A found value that is not IComparable comes back as null.
                return propertyValue as IComparable;
            }
            PropertyNotFound notFound;
            // The same missing name always returns the same cached marker, so the marker is
            // recorded only once.
            if (missingProperties.TryGetValue(propertyExpression.Name.FullName, out notFound))
            {
                return notFound;
            }
            notFound = new PropertyNotFound(propertyExpression.Name.FullName);
            missingProperties.Add(notFound.PropertyName, notFound);
            return notFound;
        }

        public override IComparable Visit(ConstantExpression constantExpression)
        {
            return constantExpression.Value;
        }

        public override IComparable Visit(NullConstantExpression nullConstantExpression)
        {
            return null;
        }

        public override IComparable Visit(FunctionExpression functionExpression)
        {
            // previous(x) is matched by name regardless of case. It reads x from the dictionary
            // stored under "PreviousProperties". Each failure along the way returns the shared
            // marker: no such entry, an entry that is not a string-keyed dictionary, a first
            // argument that is not a property, or a missing x. These failures are not added to the
            // missing-property list.
            if (functionExpression.FunctionName.ToLower().Equals("previous"))
            {
                object previousProperties = null;
                if (properties.TryGetValue("PreviousProperties", out previousProperties) == false)
                {
                    return PropertyNotFound.Empty;
                }
                IDictionary<string, object> previousPropertyValues = previousProperties as IDictionary<string, object>;
                if (previousPropertyValues == null)
                {
                    return PropertyNotFound.Empty;
                }

                PropertyExpression subject = functionExpression.Arguments.FirstOrDefault() as PropertyExpression;
                if (subject == null)
                {
                    return PropertyNotFound.Empty;
                }
                if (previousPropertyValues.TryGetValue(subject.Name.FullName, out previousProperties) == false)
                {
                    return PropertyNotFound.Empty;
                }

                return previousProperties as IComparable;
            }
            else
            {
                return base.Visit(functionExpression);
            }
        }

        /// <summary>
        /// Returns false when either type name is unknown to the schema.
        /// </summary>
        private static bool IsSubclassOf(ISchema schema, string subTypeName, string baseTypeName)
        {
            IEntityType entityType, baseType;
            if (schema.GetEntity(subTypeName, out entityType) == false ||
                schema.GetEntity(baseTypeName, out baseType) == false)
            {
                return false;
            }

            return entityType.IsSubclassOf(baseType);
        }
    }
}
