/*
 * Serializable base for stored credentials, carrying ID, Name, Description, Owner and IsBroken.
 * Owner and IsBroken can be set only inside this assembly. CopyFrom lets derived copy constructors
 * take over these base fields.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.SharedCredentials
{
    
    [Serializable]
    [DataContract(Name = "Credential", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public abstract class Credential
    {
        [DataMember]
        public int? ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Owner { get; internal set; }

        [DataMember]
        public bool IsBroken { get; internal set; }

        /// <summary>
        /// A null ID is what ToString shows as -1.
        /// </summary>
        public void SetIdToNull()
        {
            ID = null;
        }

        /// <summary>
        /// Copies all five base fields, including the internal-set ones. A null copySrc throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(Credential copySrc)
        {
            ID = copySrc.ID;
            Name = copySrc.Name;
            Description = copySrc.Description;
            Owner = copySrc.Owner;
            IsBroken = copySrc.IsBroken;
        }

        /// <summary>
        /// Prints -1 for a missing ID and empty text for null strings. For example, ID null with
        /// Name "a" gives "ID:-1,Name:a,Description:,Owner:,IsBroken:False".
        /// </summary>
        public override string ToString()
        {
            return string.Format("ID:{0},Name:{1},Description:{2},Owner:{3},IsBroken:{4}", (ID.HasValue ? ID.GetValueOrDefault() : -1), Name != null ? Name : string.Empty, Description != null ? Description : string.Empty, Owner != null ? Owner : string.Empty, IsBroken);
        }

    }
}
