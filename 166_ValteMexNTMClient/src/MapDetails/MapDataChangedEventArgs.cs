/*
 * Event payload with one settable MapData reference, null until assigned.
 */
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;

namespace ValteMex.NTM.Client.MapDetails
{
    public class MapDataChangedEventArgs : EventArgs
    {
        public MapData MapData { get; set; }
    }
}
