/*
 * Holds a filter on exactly one class-map id, parsed from text such as "CM:7". The constructor
 * upper-cases the text, then validates and normalizes it through FilterUtils.ParseFilterID,
 * converts the first id to a long and rejects zero. FilterID keeps the normalized text, and
 * FilterIDs holds the number as a string.
 */
using System;
using ValteMex.Netflow.Strings;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Netflow.Common.Filters
{
    public class CBQoSClassMapFilter : NetflowFilterWithNameBase, INetflowCBQoSClassMapFilter
    {
        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }

        private const string _REGEX_ID = @"^CM:\d+$";

        private readonly string _filterID;
        private readonly long _classID;
        private string[] filterIDs;

        public CBQoSClassMapFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            // Upper-casing lets a lower-case "cm:7" satisfy the upper-case pattern. A bare "7" is
            // prefixed to "CM:7" by ParseFilterID, which updates newID through the ref argument.
            string newID = newFilterID.ToUpper();
            // A run of digits beyond the Int64 range makes Convert.ToInt64 throw
            // OverflowException.
            _classID = Convert.ToInt64(FilterUtils.ParseFilterID(ref newID, _REGEX_ID, "CM:")[0]);
            filterIDs = new string[] { _classID.ToString() };

            // The pattern admits only digits, so this check catches ids such as "CM:0" or "CM:000"
            // that parse to zero. FilterIDs has already been assigned by this point.
            if (_classID <= 0)
            {
                throw new LocalizedExceptionBase(() => Resources.NTAWEBCODE_OSC_113);
            }

            _filterID = newID;
        }

        public long ClassID
        {
            get { return _classID; }
        }

        public override bool IsViewDefinition => true;

        public override string FilterID
        {
            get { return _filterID; }
        }

        public override string[] FilterNames
        {
            get { return new[] { FilterID }; }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_29;
            pluralTitle = Resources.NTALIBCODE_VB1_30;
        }

        public override string[] FilterIDs
        {
            get { return filterIDs; }
        }

        public override bool IsExclusive
        {
            get { return false; }
        }

        public override string Prefix
        {
            get { return "CCM:"; }
        }

        public override void Include(string[] ids)
        {
            throw new NotImplementedException();
        }

        public override void Exclude(string[] ids)
        {
            // Any call leaves FilterIDs as an empty array, whatever ids are passed.
            filterIDs = new string[0];
        }

        public override bool IsBidirectional => false;
    }
}
