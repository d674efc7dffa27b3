/*
 * Variant of the format-string icon presenter that hands URI building to a supplied function. The
 * function receives the presenter, the row values and the current format, and its result then gets
 * only the base class's remote-server prefixing.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Icons
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Orion.Core.Common.Federation;
    using ValteMex.Reporting;
    using ValteMex.Reporting.Models.Data;

	internal class CoreIconImgsFormatFn : CoreIconImgsFormat
    {
        private Func<CoreIcons, IDataPresenterValues, string, string> _fnUri;

        public CoreIconImgsFormatFn(IEnumerable<ContextValue> defValues, string imageUriFormat, int height, int width, Func<CoreIcons, IDataPresenterValues, string, string> fnUri) : base(defValues, imageUriFormat, height, width)
        {
            this._fnUri = fnUri;
            if (_uriFormat == null)
            {
                _uriFormat = imageUriFormat;
            }
        }

        protected override string GetImageUri(IDataPresenterValues values)
        {
            // This skips the base class's blank-value and icon-existence checks, so the function's
            // result goes straight to the prefix step.
            string uri = this._fnUri(this, values, this._uriFormat);
            return ConvertRelativeRemoteServerUriToImageHandlerUri(values, uri);
        }
    }
}
