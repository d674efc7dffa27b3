using System;
using System.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SubscriptionSWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Validates subscription consitency against the specified schema, throws <see cref="InvalidSubscriptionQueryException"/> if schema is inconsitent
    /// </summary>
    public class SubscriptionValidator : DefaultExpressionVisitor
    {
        /// <summary>
        /// All validation messages go to this one logger, whichever mode is in use.
        /// </summary>
        private static readonly Log Log = new Log(@"ChangeBroker.Validator");
        private readonly ISchema _schema;
        private readonly IEntityType _entityType;
        private readonly StrictMode _strictMode;

        /// <summary>
        /// Without strictMode the constructor cannot report a missing entity correctly, so it is
        /// assigned before the lookup. A blank type name throws no matter which mode is in use.
        /// </summary>
        private SubscriptionValidator(ISchema schema, string entityTypeName, StrictMode strictMode)
        {
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (string.IsNullOrWhiteSpace(entityTypeName))
                throw new ArgumentNullException("entityTypeName");

            _schema = schema;
            _strictMode = strictMode;
            if (!_schema.GetEntity(entityTypeName, out _entityType) ||
                _entityType == null)
            {
                // In None mode a missing entity is ignored and _entityType may stay null.
                ReportError(string.Format(@"Entity {0} does not exists.", entityTypeName));
            }
        }

        /// <summary>
        /// Validates subscription against values.
        /// </summary>
        /// <param name="subcription"></param>
        /// <param name="schema"></param>
        /// <param name="isStrictMode"></param>
        public static void Validate(SubscriptionQuery subcription, ISchema schema, bool isStrictMode = false)
        {
            // When isStrictMode is true, problems are only logged. When it is false, properties
            // are not checked at all. Condition subscriptions override both cases below.
            StrictMode strictModeToUse = isStrictMode ? StrictMode.LogOnly : StrictMode.None;
            QualifiedName typeName;
            switch (subcription.SubscriptionType)
            {
                case SubscriptionType.ChangeSubscription:
                    var changeSubscriptionQuery = subcription as ChangeSubscriptionQuery;
                    typeName = changeSubscriptionQuery.EntityType;
                    break;
                case SubscriptionType.EventSubscription:
                    var eventSubscriptionQuery = subcription as EventSubscriptionQuery;
                    typeName = eventSubscriptionQuery.IndicationType;
                    break;
                case SubscriptionType.ConditionSubscription:
                    var conditionSubscriptionQuery = subcription as ConditionSubscriptionQuery;
                    // Only the first source entity is used as the type that properties are checked
                    // against. If Sources is empty, First throws.
                    typeName = conditionSubscriptionQuery.ConditionClause.Sources.First().Entity.Name;
                    strictModeToUse = StrictMode.ThrowException; // always strict for now
                    
                    break;
                default:
                    typeName = null;
                    break;
            }
            // An unrecognised subscription type gives an empty name, which the constructor rejects
            // with ArgumentNullException.
            var validator = new SubscriptionValidator(schema, typeName != null ? typeName.FullName : String.Empty, strictModeToUse);
            subcription.Accept(validator);
        }

        /// <summary>
        /// Noop
        /// </summary>
        /// <param name="entityExpression"></param>
        public override void Visit(EntityExpression entityExpression)
        {
            // NOOP
        }

        /// <summary>
        /// Noop
        /// </summary>
        /// <param name="nestedSubscriptionExpression"></param>
        public override void Visit(NestedSubscriptionExpression nestedSubscriptionExpression)
        {
            // NOOP
        }

        /// <summary>
        /// Checks if property is valid
        /// </summary>
        /// <param name="propertyExpression"></param>
        public override void Visit(PropertyExpression propertyExpression)
        {
            // The base visit runs first, so any nested expressions are visited before this name is
            // checked.
            base.Visit(propertyExpression);
            ValidateProperty(propertyExpression.Name);
        }
        
        private void ValidateProperty(QualifiedName propertyName)
        {
            // This keeps None free of lookups against a type that may be null, and LogOnly past a
            // missing entity type, which the constructor has already logged.
            if (_strictMode == StrictMode.None || _entityType == null)
            {
                return;
            }

            if (propertyName.Prefix == null)
            {
                // have a simple property
                if (_entityType.GetProperty(propertyName.FullName, true) == null)
                {
                    ReportError(string.Format(@"Entity {0} does not have property {1}.", _entityType.Identity, propertyName.FullName));
                }
            }
            else
            {
                // we have navigable property, check all components in prefix and the property itself
                // Subscription schema doesn't have any navigation properties atm.
                if (!_entityType.HasNavigationProperties)
                {
                    ReportError(string.Format(@"Entity {0} does not have navigation properties", _entityType.Identity));
                    return;
                }

                IEntityType currentEntityType = _entityType;
                // Each prefix component has to be a navigation property, and each step moves to
                // that property's target type. An inherited property is unwrapped to its original
                // property before the check.
                foreach (var prefixComponent in propertyName.Prefix.Components)
                {
                    var property = currentEntityType.GetProperty(prefixComponent, true);
                    var inheritedProp = property as IInheritedProperty;
                    var navigationProperty = (inheritedProp != null ? inheritedProp.OriginalProperty : property) as INavigationProperty;
                    if (navigationProperty == null)
                    {
                        ReportError(string.Format(@"Entity {0} does not have navigation property {1}.", currentEntityType.Identity, prefixComponent));
                        return;
                    }

                    currentEntityType = navigationProperty.TargetEntityType;
                }

                // The final name is looked up on the entity type reached at the end of the prefix,
                // not on the root entity type.
                if (currentEntityType.GetProperty(propertyName.Name, true) == null)
                {
                    ReportError(string.Format(@"Entity {0} does not have property {1}.", currentEntityType.Identity, propertyName.FullName));
                }
            }
        }

        /// <summary>
        /// LogOnly logs a warning and continues. ThrowException logs the same warning and then
        /// throws. None does nothing.
        /// </summary>
        private void ReportError(string message)
        {
            switch (_strictMode)
            {
                case StrictMode.None:
                    return;
                case StrictMode.LogOnly:
                case StrictMode.ThrowException:
                    Log.Warn(message);
                    if (_strictMode == StrictMode.ThrowException)
                    {
                        throw new InvalidSubscriptionQueryException(message);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
