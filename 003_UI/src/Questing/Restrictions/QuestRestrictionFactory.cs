/*
 * Looks a definition up by its key, builds the restriction class its QuestRestrictionType selects
 * and hands that restriction the definition's data. The factory only constructs and initializes:
 * the event-driven restrictions subscribe their handlers in Restart, which the caller has to
 * invoke before they count anything.
 */
using Util;

namespace Questing.Restrictions
{
    /// <summary>
    /// Holds the restriction definitions by key and creates the restriction each one names,
    /// initialized with its data.
    /// </summary>
    public class QuestRestrictionFactory : DefinitionObjectBuilder<string, QuestRestrictionDefinition, QuestRestriction>
    {
        public QuestRestriction CreateRestriction(string key)
        {
            return CreateByType(key);
        }

        public override QuestRestriction CreateByType(string key)
        {
            QuestRestrictionDefinition definition = GetDefinitionByType(key);
            QuestRestriction restriction = Create(definition.Type);
            // Initialize runs before the restriction is returned; for the BaseQuestRestriction
            // subclasses a null list becomes empty, which Booster and Objective read as any value
            // and Score as a minimum of 0.
            restriction.Initialize(definition.Data);
            return restriction;
        }

        /// <summary>
        /// Definitions are stored under their Key field, so the string passed in is a definition
        /// key such as "blue", not a type name.
        /// </summary>
        protected override string GetKeyForDefinition(QuestRestrictionDefinition definition)
        {
            return definition.Key;
        }

        private static QuestRestriction Create(QuestRestrictionType type)
        {
            switch (type)
            {
                case QuestRestrictionType.BubbleType:
                    return new BubbleTypeRestriction();
                case QuestRestrictionType.SingleThrow:
                    return new SingleThrowRestriction();
                case QuestRestrictionType.WallBounce:
                    return new WallBounceRestriction();
                case QuestRestrictionType.PowerUp:
                    return new PowerUpRestriction();
                case QuestRestrictionType.Booster:
                    return new BoosterRestriction();
                case QuestRestrictionType.Objective:
                    return new ObjectiveRestriction();
                case QuestRestrictionType.Streak:
                    return new StreakRestriction();
                case QuestRestrictionType.AllBirdsObjective:
                    return new AllBirdsObjectiveRestriction();
                case QuestRestrictionType.Score:
                    return new ScoreRestriction();
                case QuestRestrictionType.Level:
                    return new LevelRestriction();
                case QuestRestrictionType.FirstTry:
                    return new FirstTryRestriction();
                // Any type without its own case falls through to NewRestriction.
                default:
                    return new NewRestriction();
            }
        }
    }
}
