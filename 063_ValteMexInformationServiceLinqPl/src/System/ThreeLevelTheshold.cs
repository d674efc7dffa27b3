/*
 * Defines the "System.ThreeLevelTheshold" entity as a subclass of Threshold. It adds three pairs
 * of expression and state strings, Level1 through Level3, alongside the Scope inherited from
 * Threshold. Every setter calls SetValue with its name before storing the value. Create and Read
 * wrap the generic base methods with this class and its literal type name, spelled as in the
 * EntityAttribute. The instance Update and Delete pass this to the static overloads declared here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    /// <summary>
    /// The attribute's string and the literals in both Create overloads are identical and must
    /// change together.
    /// </summary>
    [EntityAttribute("System.ThreeLevelTheshold")]
    public class ThreeLevelTheshold : Threshold, ISwisEntity
    {
		private string _Level1Expression;
		private string _Level1State;
		private string _Level2Expression;
		private string _Level2State;
		private string _Level3Expression;
		/// <summary>
		/// String and string are the same type, so this field is declared the same way as the
		/// others.
		/// </summary>
		private String _Level3State;

        public ThreeLevelTheshold()
        {
            // Threshold's constructor runs first and assigns an empty map; this line then replaces
            // it with another empty one. As a result, none of the six Level properties and not the
            // inherited Scope has an entry.
            propertyMapping = new Dictionary<String, String>();
        }

        #region Properties
        /// <summary>
        /// Each level pairs an expression with a state. The class stores the pairs independently
        /// and does not check that a state is set whenever its expression is.
        /// </summary>
        [PropertyAttribute("Level1Expression")]
        public String Level1Expression {
            get { return _Level1Expression; }
            // SetValue runs first, so if it throws, the previous expression is kept.
            set { SetValue("Level1Expression", value); _Level1Expression = value; }
        }

        [PropertyAttribute("Level1State")]
        public String Level1State {
            get { return _Level1State; }
            set { SetValue("Level1State", value); _Level1State = value; }
        }

        [PropertyAttribute("Level2Expression")]
        public String Level2Expression {
            get { return _Level2Expression; }
            set { SetValue("Level2Expression", value); _Level2Expression = value; }
        }

        [PropertyAttribute("Level2State")]
        public String Level2State {
            get { return _Level2State; }
            set { SetValue("Level2State", value); _Level2State = value; }
        }

        [PropertyAttribute("Level3Expression")]
        public String Level3Expression {
            get { return _Level3Expression; }
            set { SetValue("Level3Expression", value); _Level3Expression = value; }
        }

        [PropertyAttribute("Level3State")]
        public String Level3State {
            get { return _Level3State; }
            set { SetValue("Level3State", value); _Level3State = value; }
        }
        #endregion

        #region Static CRUD operations
        public static ThreeLevelTheshold Create(SwisContext db, ThreeLevelTheshold entityToCreate)
        {
            // Passes the subclass name, not System.Threshold, to Create<ThreeLevelTheshold>.
            return Create<ThreeLevelTheshold>(db, "System.ThreeLevelTheshold", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public ThreeLevelTheshold Create(SwisContext db)
        {
            // Instance form of Create, with this as the payload.
            return Create<ThreeLevelTheshold>(db, "System.ThreeLevelTheshold", this);
        }
        #endregion

        #region Static CRUD operations
        public static ThreeLevelTheshold Read(SwisContext db, string Uri)
        {
            return Read<ThreeLevelTheshold>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public ThreeLevelTheshold Read(SwisContext db)
        {
            // Reads by the inherited Uri and returns the result typed as this subclass.
            return Read<ThreeLevelTheshold>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, ThreeLevelTheshold entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Resolves to this class's static Update, not to anything on Threshold. The argument
            // this is a ThreeLevelTheshold, and C# considers overloads from the most derived type
            // first.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, ThreeLevelTheshold entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, ThreeLevelTheshold[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Resolves to this class's static Delete for the same reason.
            Delete(db, this);
        }
        #endregion
    }
}
