/*
 * Defines the "System.TwoLevelTheshold" entity as a subclass of Threshold, with two pairs of
 * expression and state strings, Level1 and Level2, on top of the inherited Scope. Each setter
 * passes its name and value to SetValue and then stores the value. Create and Read wrap the
 * generic base methods with this class and its literal type name. The instance Update and Delete
 * pass this to the static overloads in the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    /// <summary>
    /// Same literal as in both Create overloads below.
    /// </summary>
    [EntityAttribute("System.TwoLevelTheshold")]
    public class TwoLevelTheshold : Threshold, ISwisEntity
    {
		/// <summary>
		/// These four mirror the first four properties of ThreeLevelTheshold, but the two classes
		/// share no base member for them, so each declares its own.
		/// </summary>
		private string _Level1Expression;
		private string _Level1State;
		private String _Level2Expression;
		private String _Level2State;

        public TwoLevelTheshold()
        {
            // Replaces the empty map set by Threshold's constructor with a new empty one, so
            // neither Level pair nor Scope is listed.
            propertyMapping = new Dictionary<String, String>();
        }

        #region Properties
        [PropertyAttribute("Level1Expression")]
        public String Level1Expression {
            get { return _Level1Expression; }
            // SetValue runs first; if it throws, the field keeps its previous expression.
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
        #endregion

        #region Static CRUD operations
        public static TwoLevelTheshold Create(SwisContext db, TwoLevelTheshold entityToCreate)
        {
            // Passes the subclass name, so the base Create receives System.TwoLevelTheshold rather
            // than System.Threshold.
            return Create<TwoLevelTheshold>(db, "System.TwoLevelTheshold", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public TwoLevelTheshold Create(SwisContext db)
        {
            return Create<TwoLevelTheshold>(db, "System.TwoLevelTheshold", this);
        }
        #endregion

        #region Static CRUD operations
        public static TwoLevelTheshold Read(SwisContext db, string Uri)
        {
            return Read<TwoLevelTheshold>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public TwoLevelTheshold Read(SwisContext db)
        {
            // Reads by the inherited Uri; the result is typed as TwoLevelTheshold.
            return Read<TwoLevelTheshold>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, TwoLevelTheshold entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Binds to this class's static Update, with this and the same propertySet, because
            // overloads in the most derived type are considered first.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, TwoLevelTheshold entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, TwoLevelTheshold[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Binds to this class's static Delete, passing this.
            Delete(db, this);
        }
        #endregion
    }
}
