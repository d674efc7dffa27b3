/*
 * Wraps a status-calculator record keyed by a short ID. The constructor maps the two scalar
 * properties to dbo.StatusCalculators qualified names, and each setter passes its value to
 * base.SetValue before storing it. GetContainer loads the related Container entities into a cache,
 * which AssociatedContainer then reads. Create, Read, Update, Delete and BulkDelete forward to
 * SwisEntity with the type name used in the EntityAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.StatusCalculators SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.StatusCalculators")]
    public class StatusCalculators : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public StatusCalculators()
        {
            // The mapped names use the dbo prefix rather than the type name that Create passes.
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"Name", "dbo.StatusCalculators.Name"},
                {"StatusCalculatorID", "dbo.StatusCalculators.StatusCalculatorID"}
            };
        }

        private string _Name;
        [PropertyAttribute("Name", Key = false)]
        public string Name
        {
            get { return _Name; }
            set
            {
                base.SetValue("Name", value);
                _Name = value;
            }
        }

        /// <summary>
        /// A short? holds -32768 through 32767 or null. A caller with an int needs a cast, and in
        /// unchecked code (short)40000 becomes -25536 before the setter sees it.
        /// </summary>
        private short? _StatusCalculatorID;
        [PropertyAttribute("StatusCalculatorID", Key = true)]
        public short? StatusCalculatorID
        {
            get { return _StatusCalculatorID; }
            set
            {
                base.SetValue("StatusCalculatorID", value);
                _StatusCalculatorID = value;
            }
        }

        /// <summary>
        /// This cache stays null until GetContainer fills it. The Container auto-property is
        /// separate, and GetContainer leaves it alone.
        /// </summary>
        private List<Object> _Container;

        [PropertyAttribute("Container", NavigationProperty = true)]
        public Container Container { get; set; }

        [PropertyAttribute("AssociatedContainer", NavigationPropertyCollection = true)]
        public List<Container> AssociatedContainer
        {
            get
            {
                // Each read returns a fresh list from ToList, or null when the cast yields null.
                List<Container> items = CastCollection<Container>(_Container);
                return items == null ? null : items.ToList();
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context or for a null or empty Uri. It then
        /// lists every Container whose StatusCalculators navigation has this Uri, runs the query at
        /// once with ToList, and caches the result for AssociatedContainer. Each call queries
        /// again.
        /// </summary>
        public List<Container> GetContainer(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");

            if (string.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");

            var container = ctx.Entity<Container>().Where(p => p.StatusCalculators.Uri == Uri).ToList();

            _Container = CastCollection<Object>(container);
            return container;
        }

        public static StatusCalculators Create(SwisContext db, StatusCalculators entityToCreate)
        {
            return SwisEntity.Create<StatusCalculators>(db, "Orion.StatusCalculators", entityToCreate);
        }

        public StatusCalculators Create(SwisContext db)
        {
            return SwisEntity.Create<StatusCalculators>(db, "Orion.StatusCalculators", this);
        }

        public static StatusCalculators Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<StatusCalculators>(db, Uri);
        }

        public StatusCalculators Read(SwisContext db)
        {
            return SwisEntity.Read<StatusCalculators>(db, this.Uri);
        }

        public static void Update(SwisContext db, StatusCalculators entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, StatusCalculators entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, StatusCalculators[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
