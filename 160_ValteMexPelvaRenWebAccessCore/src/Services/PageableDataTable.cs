/*
 * Holds one page of rows as a list of objects, together with a total row count that callers set
 * themselves.
 */
using ValteMex.PelvaRen.WebAccess.Core;
using System;
using System.Collections.Generic;
using System.Web;

namespace ValteMex.PelvaRen.WebAccess.Core.Services
{
    public class PageableDataTable
    {
       int _totalRows;
       List<Object> _dataTable;

        public PageableDataTable()
        {
            _dataTable = new List<Object>();
        } 

        /// <summary>
        /// Set separately from DataTable and never derived from it, so it can report every matching
        /// row while the list holds only one page.
        /// </summary>
        public Int32 TotalRows
        {
            get { return _totalRows; }
            set { _totalRows = value; }
        }
        public List<Object> DataTable
        {
            get { return _dataTable; }
            set { _dataTable = value; }
        }
    }
}
