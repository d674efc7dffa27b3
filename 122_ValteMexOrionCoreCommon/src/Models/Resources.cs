/*
 * Holds a resource list together with an error number and message, plus a status object that
 * reports discovery progress: how many interfaces and volumes were found, the resources gathered
 * and whether listing has finished.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [CollectionDataContract(Name = "Resources", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class Resources : List<Resource>
    {
        [DataMember(Name = "errorNumber", Order = 1)] private uint errorNumber;

        [DataMember(Name = "errorMessage", Order = 1)] private string errorMessage;
        /// <summary>
        /// The fields have no initializers, so an unset ErrorNumber reads as zero and an unset
        /// ErrorMessage as null.
        /// </summary>
        public uint ErrorNumber { get { return errorNumber; } set { errorNumber = value; } }

        public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }
    }

    [Serializable]
    public class ListResourcesStatus
    {
        [DataMember] private int interfacesDiscovered;

        [DataMember] private int volumesDiscovered;

        [DataMember] private Resources resources;

        /// <summary>
        /// IsComplete starts false, and Resources stays null until it is assigned.
        /// </summary>
        [DataMember] private bool isComplete;
        public int InterfacesDiscovered { get { return interfacesDiscovered; } set { interfacesDiscovered = value; } }

        public int VolumesDiscovered { get { return volumesDiscovered; } set { volumesDiscovered = value; } }
        public Resources Resources { get { return resources; } set { resources = value; } }

        public bool IsComplete { get { return isComplete; } set { isComplete = value; } }
    }
}
